/*
 * Static entry point for settings and login state, spread over several stores. These are key/value
 * pairs through the Settings plugin's CrossSettings, platform credential storage through the
 * ICredentials dependency service, the user and local settings databases on App, and
 * Application.Current.Properties for the notification and calendar flags. Login presence is judged
 * from the user database, while credentials themselves live in the platform store.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using MelbeRen.Models;
using System.Collections.Generic;
using System.Linq;

namespace MelbeRen.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static partial class Settings
    {
		private const string SettingsKey = "settings_key";
		static readonly string SettingsDefault = string.Empty;

		static string PasswordKey = "Password_Key";
		static string LastServerTimeStampKey = "ServerTimestamp";
		static string NewsNotifications = "NewsNotifications";
		static string CalendarIntegration = "CalendarIntegration";

		/// <summary>
		/// Resolved on every access, so each getter and setter goes through the plugin's current
		/// instance.
		/// </summary>
		static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

		#region Setting Constants

		static string authToken = "auth_token_key";
		static string authLoginToken = "auth_login_token_key";


        #endregion

        public static string GeneralSettings
        {
            get
            {
				// A missing key yields the empty-string default rather than null.
				return AppSettings.GetValueOrDefault<string>(SettingsKey, SettingsDefault);
            }
            set
            {
				AppSettings.AddOrUpdateValue<string>(SettingsKey, value);
            }
        }

		public static string AuthToken
        {
            get
            {
                // Null when no token has been stored yet.
                return AppSettings.GetValueOrDefault<string>(authToken,null);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(authToken, value);
            }
        }

		public static string AuthLoginToken
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(authLoginToken, null);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(authLoginToken, value);
            }
        }

		public static bool DoCredentialsExist()
		{
			// Only the presence of a first row counts; its fields are not checked.
			var user = App.userDB.GetItems().FirstOrDefault();
			if (user == null)
					{
				return false;
					}
			else
					{
				return true;
			}
		}

		/// <summary>
		/// Saves username and password.
		/// </summary>
		public static void SaveCredentials(string username, string password)
		{
			DependencyService.Get<ICredentials>().SaveCredentials(username, password);
		}

		public static void RemoveLoginCredentials()
		{
			// Clears state in several places in turn: the user row, notifications reset to on, the
			// stored server timestamp, App.Database, the platform credentials and the username. An
			// exception part way leaves the earlier stores already cleared.
			App.userDB.DeleteUser();
			App.localSettingsDB.SetNotifications(true);
			App.localSettingsDB.ServerTimeStamp = string.Empty;
			App.Database.Reset();
			DependencyService.Get<ICredentials>().DeleteCredentials();
			Username = string.Empty;
		}

		public static string GetUsername
		{
			get
			{
				// Read from the platform credential store on each access; nothing is cached here.
				return DependencyService.Get<ICredentials>().Username;
			}
		}
		public static string GetPassword
		{
			get
			{
				return DependencyService.Get<ICredentials>().Password;
			}
		}

		public static void SaveServerTimestamp(string serverTimestamp)
		{
			if (!string.IsNullOrEmpty(serverTimestamp))
			{
			}
		}

		public static string GetLastServerTimestamp
		{
			get
			{
				if (Application.Current.Properties.ContainsKey(LastServerTimeStampKey))
				{
				}

				return null;
			}
		}

		/// <summary>
		/// The app settings we can use
		/// </summary>
		/// <value>The notifications.</value>
		public static string Notifications
		{
			get
			{
				// Values are kept as strings. A missing key reports "1", and a stored value of
				// another type reads as null because of the as cast.
				if (Application.Current.Properties.ContainsKey(NewsNotifications))
				{
					return Application.Current.Properties[NewsNotifications] as string;
				}

				return "1";
			}

			set
			{
				// Writes only to the in-memory Properties dictionary; this setter does not call
				// SavePropertiesAsync.
				Application.Current.Properties[NewsNotifications] = value;
			}
		}

		/// <summary>
		/// Notifications from Calendar app.
		/// </summary>
		public static string Calendar
		{
			get
			{
				// Same rules as Notifications: a missing key reports "1", and a non-string value
				// reads as null.
				if (Application.Current.Properties.ContainsKey(CalendarIntegration))
				{
					return Application.Current.Properties[CalendarIntegration] as string;
				}

				return "1";
			}

			set
			{
				Application.Current.Properties[CalendarIntegration] = value;
			}
		}
    }
}
