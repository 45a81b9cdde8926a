/*
 * Tests signing in, refusing wrong or empty input, and logout. A successful SignIn must fill the
 * Settings tab's profile labels and save the username. Failed attempts must leave LoginPage shown
 * and store no credentials. Logout must empty the user and news tables, clear the stored username,
 * and make a restart open LoginPage.
 */
using System.Linq;
using MelbeRen.Helpers;
using MelbeRen.Models;
using PhoneStandIn;
using Xamarin.Forms;
using Xunit;

namespace MelbeRen.Tests
{
	public class SignInTests : PhoneTest
	{
		static string Text(Page page, string label)
		{
			// Read on the UI thread through Phone.Invoke, like every page access in these tests.
			return Phone.Invoke(() => page.FindByName<Label>(label).Text);
		}

		[Fact]
		public void SigningInShowsTheUsersProfileOnTheSettingsTab()
		{
			SignIn();

			var settings = Phone.Invoke(() => ((RootPage)Phone.App.MainPage).tabsPage.Children.OfType<SettingsPage>().Single());
			Assert.Equal("Anna Berg", Text(settings, "cell_name"));
			Assert.Equal("anna.berg@company.example", Text(settings, "cell_email"));
			Assert.Equal("Company Example GmbH", Text(settings, "cell_company"));
			Assert.Equal("anna", Settings.GetUsername);
		}

		[Fact]
		public void WrongPasswordAndEmptyFieldsAreRefused()
		{
			Restart();
			var login = Shown<LoginPage>();
			Type(login, "username", "anna");
			Type(login, "password", "wrong");
			Click(login, "signin");
			// A wrong password is refused with an alert that arrives asynchronously, so it is
			// waited for.
			Assert.True(Phone.WaitFor(() => Phone.Alerts.Contains("Login failed: The user name or password is incorrect.")));

			// The empty-field alert is expected at once, so no WaitFor is used.
			Type(login, "password", "");
			Click(login, "signin");
			Assert.Contains("Missing input: Please enter user name and password.", Phone.Alerts);
			Assert.IsType<LoginPage>(Phone.Invoke(() => Phone.App.MainPage));
			Assert.False(Settings.DoCredentialsExist());
		}

		[Fact]
		public void LogoutClearsUserNewsAndCredentials()
		{
			var root = SignIn();
			// A saved news item lets the test show that logout also clears App.Database.
			App.Database.SaveItem(new News { news_update = "test", updated_on = "20260101120000" });
			var settings = Phone.Invoke(() => root.tabsPage.Children.OfType<SettingsPage>().Single());
			Phone.Invoke(() => root.tabsPage.CurrentPage = settings);

			// The label's grandparent is the tappable cell.
			Phone.Tap(Phone.Invoke(() => (Cell)settings.FindByName<Label>("cell_logout").Parent.Parent));

			Assert.NotNull(Shown<LoginPage>());
			Assert.Empty(App.userDB.GetItems());
			Assert.Empty(App.Database.GetItems());
			// After logout GetUsername is null, while Username reads as an empty string.
			Assert.Null(Settings.GetUsername);
			Assert.Equal("", Settings.Username);
			// Restarting proves that nothing is left that would sign the user in again.
			Assert.IsType<LoginPage>(Phone.Invoke(() => Restart().MainPage));
		}
	}
}
