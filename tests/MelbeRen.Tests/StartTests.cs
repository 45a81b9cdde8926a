/*
 * Tests app start. With no saved data the app shows LoginPage and stores the device culture; with
 * a saved user it shows RootPage with five tabs in a fixed order. Restart builds a new App, and
 * Shown<T> returns a page once it has appeared, so tab switches are checked through which pages
 * are visible.
 */
using System.Linq;
using MelbeRen.Globalization;
using PhoneStandIn;
using Xamarin.Forms;
using Xunit;

namespace MelbeRen.Tests
{
	public class StartTests : PhoneTest
	{
		[Fact]
		public void EmptyDataFolderShowsLoginAndSavesTheDeviceLanguage()
		{
			var app = Restart();

			Assert.IsType<LoginPage>(Phone.Invoke(() => app.MainPage));
			// Both the saved language and AppResources.Culture must be the device's en-US.
			Assert.Equal("en-US", App.localSettingsDB.GetLanguage());
			Assert.Equal("en-US", AppResources.Culture.Name);
		}

		[Fact]
		public void SavedUserShowsTheTabsInOrderAndTheirPagesAppear()
		{
			SignIn();
			var app = Restart();

			var root = Assert.IsType<RootPage>(Phone.Invoke(() => app.MainPage));
			var tabs = Shown<TabsPage>();
			// RootPage's tabsPage must be the same instance that appeared.
			Assert.Same(root.tabsPage, tabs);
			Assert.Equal(new[] { typeof(EventsPage), typeof(ResourcesPage), typeof(InfoPage), typeof(GalleryPage), typeof(SettingsPage) },
				Phone.Invoke(() => tabs.Children.Select(p => p.GetType()).ToArray()));
			Assert.Equal(new[] { "Events", "Resources", "Info", "Gallery", "Settings" }, Phone.Invoke(() => tabs.Children.Select(p => p.Title).ToArray()));
			Assert.NotNull(Shown<EventsPage>());
			// The news poll (after 5 seconds) needs the service that RootPage's OnAppearing sets.
			Assert.True(Phone.WaitFor(() => App.Database.GetItems().Any(), 15));

			// A tab change makes the new tab appear: the Resources tab fills its week picker.
			Phone.Invoke(() => tabs.CurrentPage = tabs.Children[1]);
			// After the switch, EventsPage must no longer be visible.
			Assert.DoesNotContain(Phone.Invoke(() => Phone.Visible.ToList()), p => p is EventsPage);
			var resources = Shown<ResourcesPage>();
			// The week picker is filled only when the tab appears, and it must hold 10 entries.
			Assert.Equal(10, Phone.Invoke(() => resources.FindByName<Picker>("weekPicker").Items.Count));
		}
	}
}
