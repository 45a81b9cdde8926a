// Stand-ins for the device services that each phone platform registers for the app: SQLite in
// the data folder, the language, a keychain kept in the settings store, and badge, local
// notifications and e-mail, which are recorded and printed instead of shown.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MelbeRen;
using Plugin.Settings;
using SQLite;
using XLabs.Platform.Device;

namespace PhoneStandIn
{
	class SQLiteService : ISQLite
	{
		static readonly Dictionary<string, SQLiteConnection> connections = new Dictionary<string, SQLiteConnection>();

		/// <summary>One connection for the database file in the current data folder.</summary>
		public SQLiteConnection GetConnection()
		{
			string path = Path.GetFullPath(Path.Combine(Phone.DataFolder, "MelbeRen.db3"));
			lock (connections)
			{
				SQLiteConnection connection;
				if (!connections.TryGetValue(path, out connection))
				{
					Directory.CreateDirectory(Phone.DataFolder);
					connections[path] = connection = new SQLiteConnection(path);
				}
				return connection;
			}
		}
	}

	public class LocalizeService : ILocalize
	{
		CultureInfo culture;

		public List<string> TabTexts { get; private set; }

		/// <summary>The kept language, else the machine's, else en-US.</summary>
		public CultureInfo GetCurrentCultureInfo()
		{
			if (culture != null)
				return culture;
			var machine = CultureInfo.CurrentUICulture;
			return string.IsNullOrEmpty(machine.Name) ? new CultureInfo("en-US") : machine;
		}

		public void SetDeviceLanguage(string language)
		{
			culture = new CultureInfo(language);
			CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
		}

		public void SetTabText(List<string> labels)
		{
			TabTexts = labels;
			Phone.Print("tabs: " + string.Join(" | ", labels));
		}
	}

	class CredentialsService : ICredentials
	{
		const string UsernameKey = "keychain_username";
		const string PasswordKey = "keychain_password";

		public void SaveCredentials(string username, string password)
		{
			CrossSettings.Current.AddOrUpdateValue(UsernameKey, username);
			CrossSettings.Current.AddOrUpdateValue(PasswordKey, password);
		}

		public void DeleteCredentials()
		{
			CrossSettings.Current.AddOrUpdateValue<string>(UsernameKey, null);
			CrossSettings.Current.AddOrUpdateValue<string>(PasswordKey, null);
		}

		public string Username { get { return CrossSettings.Current.GetValueOrDefault<string>(UsernameKey, null); } }
		public string Password { get { return CrossSettings.Current.GetValueOrDefault<string>(PasswordKey, null); } }
	}

	class BadgeService : IBadge
	{
		public void DisplayBadge(int count) { Phone.Badges.Add(count); }
	}

	class LocalNotificationsService : ILocalNotifications
	{
		public void SendLocalNotification(string title, string description, int count)
		{
			Phone.Notifications.Add(title + ": " + description + " (" + count + ")");
		}
	}

	class EmailService : IEmail
	{
		public void SendEmail(string to, string subject) { Phone.Emails.Add(to + ": " + subject); }
	}

	class PhoneDevice : IDevice, IDisplay
	{
		public IDisplay Display { get { return this; } }
		public int Height { get { return 1920; } }
		public int Width { get { return 1080; } }
		public double Scale { get { return 3; } }
	}
}
