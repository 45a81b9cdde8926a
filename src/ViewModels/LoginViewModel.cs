/*
 * Login screen view model: Username and Password are bound to the page entries and raise change
 * notifications through SetProperty. LoginCommand sends them to the MelbeRenInterface taken from
 * DependencyService. A null error from DoLogin counts as success: the credentials are then saved
 * and the app switches to RootPage. Otherwise the error description is shown in an alert.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

using MelbeRen.Models;

namespace MelbeRen.ViewModels
{
    /// <summary>
    /// Login View Model. Holds data and controller for the login page
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        // Declarations
        readonly MelbeRenInterface melberenInterface;

        /// <summary>
        /// These strings must match the property names, because LoginPage binds to the properties
        /// by these names.
        /// </summary>
        public const string UsernamePropertyName = "Username";
        public const string PasswordPropertyName = "Password";
        public const string LoginCommandPropertyName = "LoginCommand";

        private Command loginCommand;
        private string username = string.Empty;
        private string password = string.Empty;

        // Constructor. Get reference to Login Interface
        public LoginViewModel(Page page) : base(page)
        {
            melberenInterface = DependencyService.Get<MelbeRenInterface>();
        }

        public string Username
        {
            get { return username; }
            set
            {
                SetProperty<string>(ref username, value, UsernamePropertyName);
            }
        }

        public string Password
        {
            get { return password; }
            set
            {                
                SetProperty<string>(ref password, value, PasswordPropertyName);
			}
		}

        // This is bound to the Login Button. Controller for the Login Page
        public Command LoginCommand
        {
            get
            {
                // The command is built once on first read and then cached, so the button keeps the
                // same instance.
                return loginCommand ?? (loginCommand = new Command(async () => {
                    await ExecuteLoginCommand();
                }));
            }
        }

        // Actual method to do any cleanup internally and invoke methods in the Login Business Logic
        async Task ExecuteLoginCommand()
        {
            // Reads the backing fields, which the two-way bound entries have already updated;
            // empty strings are passed on as they are.
            MelbeRenError error = await melberenInterface.DoLogin(username, password);

            if (error != null)
            {
                 await Page.DisplayAlert(Globalization.AppResources.LoginFailed, error.error_description, Globalization.AppResources.LoginRetry);
            }
            else
            {
                // The user is saved before ShowRootPage replaces the login page.
                App.userDB.SaveUser(username, password);
                // Application.Current is cast to App, so this works only when App is the running
                // Application.
                var app = ((App)Xamarin.Forms.Application.Current);
                app.ShowRootPage();
            }
        }
    }   
}
