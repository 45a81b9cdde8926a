/*
 * A settings page that shows the stored user's details and the app preferences, and applies
 * changes when the user toggles or taps an entry. The constructor fills the page from the first
 * user record and the first local-store record. The language handler switches between English and
 * German. It updates the application properties, the platform localization service, the local
 * database and the thread and resource cultures. It then broadcasts a "reload" message and
 * relabels this page. Logout clears the stored credentials and replaces the main page with the
 * login page.
 */
using MelbeRen.Helpers;
using MelbeRen.Models;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace MelbeRen
{
    public partial class SettingsPage : ContentPage
    {
        User user;
        LocalStore localStore;

        public SettingsPage()
        {
            InitializeComponent();
            // FirstOrDefault returns null when a table has no rows. Only the first row of each
            // table is used.
            user = App.userDB.GetItems().FirstOrDefault();
            localStore = App.localSettingsDB.GetItems().FirstOrDefault();
            if(user != null)
            {
                cell_name.Text = user.first_name + " " + user.last_name;
                cell_email.Text = user.email_id;
                cell_company.Text = user.company_name;
            }
            if (localStore.notifications)
            {
                settings_news_update.On = true;
            }
            else
            {
                settings_news_update.On = false;
            }
            // Any stored language code that does not contain "en" is shown as Deutsch.
            currentLanguage.Text = (localStore.language.Contains("en")) ? "English" : "Deutsch";

        }

        /// <summary>
        /// Rereads every localized label on this page from AppResources. It is called after the
        /// resource culture changes, so the labels show the new language. The name, email and
        /// company cells hold user data and are left unchanged.
        /// </summary>
        void reload()
        {
            this.Title = Globalization.AppResources.SettingsTabLabel;
            cell_language.Text = Globalization.AppResources.LanguageLabel;
            settings_news_update.Text = Globalization.AppResources.NewsUpdatesLabel;
            cell_feedback.Text = Globalization.AppResources.SendFeedbackLabel;
            cell_version.Text = Globalization.AppResources.AppVersionLabel;
            cell_logout.Text = Globalization.AppResources.LogoutLabel;
            cell_company_label.Text = Globalization.AppResources.CompanyLabel;
        }

        /// <summary>
        /// The calendar choice is stored as the string "1" or "0", not as a boolean.
        /// </summary>
        private void Handle_Calendar(object sender, ToggledEventArgs e)
        {
            SwitchCell s = (SwitchCell)sender;
            if (s.On)
            {
                Settings.Calendar = "1";
            }
            else
            {
                Settings.Calendar = "0";
            }
        }

        private void Handle_Notifications(object sender, ToggledEventArgs e)
        {
            SwitchCell s = (SwitchCell)sender;
            if (s.On)
            {
                App.localSettingsDB.SetNotifications(true);
            }
            else
            {
                App.localSettingsDB.SetNotifications(false);
            }
        }

        private void Handle_Language(object sender, System.EventArgs e)
        {
            // Acts as a toggle. Only a stored English culture switches to German; any other stored
            // value, German included, switches to English.
            if (App.localSettingsDB.GetLanguage().Equals(MelbeRenCulture.CultureInfoEn))
            {
                Application.Current.Properties[MelbeRenCulture.Culture] = MelbeRenCulture.CultureInfoDe;
                DependencyService.Get<ILocalize>().SetDeviceLanguage(MelbeRenCulture.CultureInfoDe);
                currentLanguage.Text = "Deutsch";
                App.localSettingsDB.SaveLanguage(MelbeRenCulture.CultureInfoDe);
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(MelbeRenCulture.CultureInfoDe);
            }
            else
            {
                Application.Current.Properties[MelbeRenCulture.Culture] = MelbeRenCulture.CultureInfoEn;
                DependencyService.Get<ILocalize>().SetDeviceLanguage(MelbeRenCulture.CultureInfoEn);
                currentLanguage.Text = "English";
                App.localSettingsDB.SaveLanguage(MelbeRenCulture.CultureInfoEn);
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(MelbeRenCulture.CultureInfoEn);
            }
            // The resource culture is set before reload below, so the relabelled cells resolve
            // against the new culture.
            Globalization.AppResources.Culture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            // The save is not awaited, so the handler continues while the properties are still
            // being written.
            Application.Current.SavePropertiesAsync();
            // Sent with this page as the sender, so pages subscribed to "reload" from SettingsPage
            // can refresh their own text.
            MessagingCenter.Send<SettingsPage>(this, "reload");
            reload();
        }

        void Handle_Help(object sender, System.EventArgs e)
        {
        }

        void Handle_Feedback(object sender, System.EventArgs e)
        {
            
            // The recipient and subject come from localized resources, so they follow the current
            // language.
            DependencyService.Get<IEmail>().SendEmail(Globalization.AppResources.EmailTo, Globalization.AppResources.EmailSubject);
        }

        void Handle_Logout(object sender, System.EventArgs e)
        {
            // Credentials are removed before the main page is replaced with a new login page.
            Settings.RemoveLoginCredentials();
            Application.Current.MainPage = new LoginPage();
        }
    }
}
