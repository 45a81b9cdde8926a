/*
 * Login screen: it creates a LoginViewModel as binding context and binds both entries, the
 * activity indicator and the sign-in button to it. Typing therefore updates the view model, and
 * tapping sign-in runs its LoginCommand. OnSignIn separately warns when either field is empty.
 */
using System;
using Xamarin.Forms;
using MelbeRen.ViewModels;

namespace MelbeRen
{
    public partial class LoginPage : ContentPage
    {
        // Model Controller for the Login Page
        LoginViewModel loginViewModel;

        // Constructor. 
        public LoginPage()
        {
            // Must run first, because the named controls used below only exist after
            // InitializeComponent.
            InitializeComponent();

            // Different behaviors for Android and iOS
            if (Device.OS.Equals(TargetPlatform.iOS)) {
                username.TextColor = Color.Black;
                password.TextColor = Color.Black;
                signin.TextColor = Color.White;
            }

            // Other MVVM related bindings
            BindingContext = loginViewModel = new LoginViewModel(this);
            // Both visibility and spinning follow IsBusy, so the indicator is hidden whenever the
            // view model is not busy.
            activity.SetBinding(ActivityIndicator.IsVisibleProperty, "IsBusy");
            activity.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            username.SetBinding(Entry.TextProperty, LoginViewModel.UsernamePropertyName);
            password.SetBinding(Entry.TextProperty, LoginViewModel.PasswordPropertyName);
            signin.SetBinding(Button.CommandProperty, LoginViewModel.LoginCommandPropertyName);

        }

        /// <summary>
        /// Only shows an alert; it does not stop or replace the bound LoginCommand.
        /// </summary>
        public void OnSignIn(object sender, EventArgs args)
        {
            if (String.IsNullOrEmpty(username.Text) || String.IsNullOrEmpty(password.Text))
            {
                DisplayAlert(Globalization.AppResources.LoginValidationError, Globalization.AppResources.LoginValidationErrorMessage, Globalization.AppResources.LoginRetry);
            }           
        }
    }
}
