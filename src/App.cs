/*
 * Starts the app: on Android and iOS it picks the UI language from the saved setting or else the
 * device culture, and stores it. It then chooses the first page from the login and
 * module-selection state. Shared NewsDatabase, UserDatabase and LocalSettings instances live in
 * static fields, and their getters create them lazily, so every caller gets the same object. The
 * ILoginManager methods swap MainPage between LoginPage and RootPage, and the other methods
 * broadcast MessagingCenter messages with this App as sender.
 */
using System.Net.Http;
using Xamarin.Forms;

using MelbeRen.Globalization;
using MelbeRen.Helpers;
using MelbeRen.Models;
using MelbeRen.ViewModels;

namespace MelbeRen
{
	// Main application class for the MelbeRen App, inherits Application property from Xamarin.Forms base class
	public class App : Application, ILoginManager
	{
        // Static variables for database and model
        static NewsDatabase database;
        static UserDatabase userDataBase;
        /// <summary>
        /// Filled through localSettingsDB in the constructor, so the constructor and that getter
        /// share one instance.
        /// </summary>
        static LocalSettings localSettings;

		public App()
        {
            // Initialize Local Settings
            localSettings = localSettingsDB;

            // Language setup runs only on Android and iOS; on other platforms neither the culture
            // nor the notification default is touched.
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                string defaultSavedPreference = null;
                // A saved language wins; an empty one means no language has been stored yet, so
                // the device culture name, such as en-US, is used instead.
                if (localSettings.GetLanguage().Length > 0)
                {
                    defaultSavedPreference = localSettings.GetLanguage();
                }
                else
                {
                    var ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
                    defaultSavedPreference = ci.Name;
                }

                // The language is only saved further down, so this check is true on the very first
                // start and false on every later one. Moving SaveLanguage above it would stop
                // notifications from being switched on by default.
                if (localSettings.GetLanguage().Length == 0)
                    localSettings.SetNotifications(true);  // default, on the first start only

                // The device language is set before AppResources.Culture is read back, so
                // localized strings follow the chosen culture rather than the previous one.
                DependencyService.Get<ILocalize>().SetDeviceLanguage(defaultSavedPreference);
                AppResources.Culture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();

                localSettings.SaveLanguage(defaultSavedPreference);
                // Threads created later default to this culture as well; a name that is not a
                // valid culture makes the CultureInfo constructor throw.
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo(defaultSavedPreference);
            } 
				
            // User has not logged in. Take him to the login screen
            if (!Settings.DoCredentialsExist())
            {
                // The checks run in order: missing credentials always lead to login, even if
                // module selection would apply, and RootPage is shown only when both checks pass.
                MainPage = new LoginPage();
            }

            else if (ModuleSelectionPage.shouldShowModuleSelection())
            {
                MainPage = new ModuleSelectionPage();
            }
				
            // user has logged in, has data. Take him to the root page
            else
            {
                MainPage = new RootPage();
            }
        }

        // convenience properties for all classes
		public static string AppName { get { return "MelbeRenApp"; } }
		public static string AppPassword { get { return "APP_PASSWORD_PLACEHOLDER"; } }

		public static double EventDetailBaseFontSize { get { return 15; } }
		public static double EventDetailTabBaseFontSize { get { return 18; } }

		protected override void OnStart()
		{
		}

		protected override void OnSleep()
		{
		}

		protected override void OnResume()
		{
		}

        // Getter for Database from locations other than Framework code in App Context
        public static NewsDatabase Database
        {
            // Created on first access and then returned to every caller, so all pages share one
            // NewsDatabase.
            get
            {
                if (database == null)
                {
                    database = new NewsDatabase();
                }
                return database;
            }
        }

        public static UserDatabase userDB
        {
            get
            {
                if (userDataBase == null)
                {
                    userDataBase = new UserDatabase();
                }
                return userDataBase;
            }
        }

        /// <summary>
        /// The same lazy pattern; the constructor reads this first, so localSettings is set before
        /// any other startup step uses it.
        /// </summary>
        public static LocalSettings localSettingsDB
        {
            get
            {
                if (localSettings == null)
                {
                    localSettings = new LocalSettings();
                }
                return localSettings;
            }
        }

        public int GoBackForWebView()
        {
            var rootPage = (RootPage)MainPage;
            var rootPageTabs = rootPage.tabsPage;
            switch (rootPageTabs.selectedTabIndex)
            {
                case TabsPage.TabIndex.TabIndexEvents:
                case TabsPage.TabIndex.TabIndexResources:
                case TabsPage.TabIndex.TabIndexSettings:
                case TabsPage.TabIndex.TabIndexGallery:
                case TabsPage.TabIndex.TabIndexInfo:
                    // do nothing
                    break;
            }

            return 0;
        }

        #region ILoginManager implementation

        /// <summary>
        /// Replaces the whole navigation root with a fresh RootPage; LoginViewModel calls this
        /// after a successful login.
        /// </summary>
        public void ShowRootPage()
        {
            MainPage = new RootPage();
        }

        /// <summary>
        /// Marks the app as logged out in the persisted Properties dictionary and returns to a new
        /// LoginPage; the credentials checked at startup are not cleared here.
        /// </summary>
        public void Logout()
        {
            Properties["IsLoggedIn"] = false;
            MainPage = new LoginPage();
        }

        /// <summary>
        /// Broadcasts the event key under the eventClicked message; only subscribers registered for
        /// App as sender with a string argument receive it.
        /// </summary>
        public void EventButtonClicked(string event_key)
        {
            MessagingCenter.Send<App, string>(this, "eventClicked", event_key);
        }

		/// <summary>
		/// Sends shownews with a null payload, so receivers get only the signal and no news data.
		/// </summary>
		public void DisplayNews()
		{
			MessagingCenter.Send<App, string>(this, "shownews", null);
		}

		private bool HandleShowNews()
		{
			MessagingCenter.Send<App, string>(this, "shownews", null);
			return true;
		}

        #endregion
    }
}
