/*
 * Tests texts that follow the language, and the links the app opens. Tab finds a tab page without
 * showing it, Show selects it and waits for it to appear, and TapCellOf taps the cell around a
 * named label. Switching language from Settings must rename every tab, redraw month names and info
 * texts, save "de-DE", and survive Restart. The gallery link, info links, feedback email and
 * notification switch are checked through Phone's recorded URIs and emails and the saved settings.
 */
using System;
using System.Globalization;
using System.Linq;
using PhoneStandIn;
using Xamarin.Forms;
using Xunit;

namespace MelbeRen.Tests
{
	public class TextsTests : PhoneTest
	{
		static T Tab<T>(RootPage root) where T : Page
		{
			return Phone.Invoke(() => root.tabsPage.Children.OfType<T>().Single());
		}

		static T Show<T>(RootPage root) where T : Page
		{
			Phone.Invoke(() => root.tabsPage.CurrentPage = root.tabsPage.Children.OfType<T>().Single());
			return Shown<T>();
		}

		static string Text(Page page, string label)
		{
			return Phone.Invoke(() => page.FindByName<Label>(label).Text);
		}

		static void TapCellOf(Page page, string label)
		{
			Phone.Tap(Phone.Invoke(() => (Cell)page.FindByName<Label>(label).Parent.Parent));
		}

		static string[] MonthNames(EventsPage events)
		{
			// Each month label's text starts with the month name before the first space.
			return Phone.Invoke(() => events.FindByName<Grid>("monthsGrid").Children.OfType<Label>().Select(l => l.Text.Split(' ')[0]).ToArray());
		}

		[Fact]
		public void LanguageSwitchChangesEveryTabAndSurvivesARestart()
		{
			var root = SignIn();
			var events = Tab<EventsPage>(root);
			// Before the switch, the current month must appear in its en-US form.
			Assert.True(Phone.WaitFor(() => MonthNames(events).Contains(DateTime.Now.ToString("MMMM", new CultureInfo("en-US")))));
			Assert.Equal("Vision", Text(Tab<InfoPage>(root), "Button1"));
			var settings = Show<SettingsPage>(root);
			Assert.Equal("English", Text(settings, "currentLanguage"));

			// One tap on the language cell switches from English to Deutsch.
			TapCellOf(settings, "cell_language");

			Assert.Equal("Deutsch", Text(settings, "currentLanguage"));
			Assert.Equal("Abmelden", Text(settings, "cell_logout"));
			Assert.Equal("de-DE", App.localSettingsDB.GetLanguage());
			// The Events texts change asynchronously, so they are waited for.
			Assert.True(Phone.WaitFor(() => events.Title == "Veranstaltungen" && Text(events, "recentsHeader") == "Letzte Veranstaltungen"));
			Assert.True(Phone.WaitFor(() => MonthNames(events).Contains(DateTime.Now.ToString("MMMM", new CultureInfo("de-DE")))));
			Assert.Equal("Ressourcen", Phone.Invoke(() => Tab<ResourcesPage>(root).Title));
			Assert.Equal("Leitbild", Text(Tab<InfoPage>(root), "Button1"));
			// The texts passed to Phone.Localize must match the new tab titles.
			Assert.Equal(new[] { "Veranstaltungen", "Ressourcen", "Info", "Galerie", "Einstellungen" }, Phone.Localize.TabTexts);

			Restart();
			root = (RootPage)Phone.App.MainPage;
			Assert.Equal("Deutsch", Text(Tab<SettingsPage>(root), "currentLanguage"));
			Assert.Equal("Ressourcen", Phone.Invoke(() => Tab<ResourcesPage>(root).Title));
		}

		[Fact]
		public void InfoLinksOpenTheirAddresses()
		{
			var info = Show<InfoPage>(SignIn());
			foreach (var section in new[] { "Button1", "Button3", "Button5" })
			{
				Phone.Tap(Phone.Invoke(() => info.FindByName<Label>(section)));
				// Links are the children of tabContent that carry a gesture recognizer, and each
				// section must have at least one.
				var links = Phone.Invoke(() => info.FindByName<StackLayout>("tabContent").Children.Where(v => v.GestureRecognizers.Count > 0).ToList());
				Assert.NotEmpty(links);
				foreach (var link in links)
				{
					int opened = Phone.OpenedUris.Count;
					Phone.Tap(link);
					// Each tap must open exactly one URI.
					Assert.Equal(opened + 1, Phone.OpenedUris.Count);
				}
			}
			Assert.Contains("http://intranet.company.example/en/magazine/", Phone.OpenedUris);
			Assert.Contains("http://intranet.company.example/en/fitness/rules/", Phone.OpenedUris);
			Assert.Contains("http://intranet.company.example/fileadmin/data/documents/Site_Plan.pdf", Phone.OpenedUris);
		}

		[Fact]
		public void GalleryOpensTheAddressOfTheLanguage()
		{
			var root = SignIn();
			var gallery = Show<GalleryPage>(root);
			Phone.Tap(Phone.Invoke(() => gallery.FindByName<Image>("galleryLink")));
			Assert.StartsWith("http://intranet.company.example/en/gallery/pictures/", Phone.OpenedUris.Last());

			TapCellOf(Show<SettingsPage>(root), "cell_language");
			Show<GalleryPage>(root);
			// The same page instance is tapped again, so its link must follow the new language.
			Phone.Tap(Phone.Invoke(() => gallery.FindByName<Image>("galleryLink")));
			Assert.StartsWith("http://intranet.company.example/de/galerie/fotos/", Phone.OpenedUris.Last());
			Assert.DoesNotContain(Phone.OpenedUris, uri => uri.Contains("anna123"));
		}

		[Fact]
		public void NotificationSwitchAndFeedback()
		{
			var settings = Show<SettingsPage>(SignIn());
			// Turning the switch off must be written to localSettingsDB at once.
			Phone.Invoke(() => settings.FindByName<SwitchCell>("settings_news_update").On = false);
			Assert.False(App.localSettingsDB.GetNotifications());

			TapCellOf(settings, "cell_feedback");
			// Tapping the feedback cell must compose exactly one email.
			Assert.Equal(new[] { "feedback@company.example: MelbeRen Feedback" }, Phone.Emails);

			// The choice outlives a restart.
			settings = Phone.Invoke(() => ((RootPage)Restart().MainPage).tabsPage.Children.OfType<SettingsPage>().Single());
			Assert.False(App.localSettingsDB.GetNotifications());
			// After the restart, the switch must be built from the saved setting.
			Assert.False(Phone.Invoke(() => settings.FindByName<SwitchCell>("settings_news_update").On));
		}
	}
}
