using System;
using System.Collections.Generic;
using System.Linq;
using MelbeRen.Models;
using PhoneStandIn;
using Xamarin.Forms;
using Xunit;

namespace MelbeRen.Tests
{
	public class EventsTests : PhoneTest
	{
		static EventsPage OpenEvents()
		{
			SignIn();
			var page = Shown<EventsPage>();
			// Waits for at least one month label and fails the test if none appears.
			Assert.True(Phone.WaitFor(() => page.FindByName<Grid>("monthsGrid").Children.Count > 0));
			return page;
		}

		static List<Event> Listed(EventsPage page)
		{
			// Copies the list's items on the main thread into a new list, which later changes to
			// ItemsSource don't alter.
			return Phone.Invoke(() => ((IEnumerable<Event>)page.FindByName<ListView>("eventsList").ItemsSource).ToList());
		}

		static PaddedLabel[] Months(EventsPage page)
		{
			return Phone.Invoke(() => page.FindByName<Grid>("monthsGrid").Children.OfType<PaddedLabel>().ToArray());
		}

		static string[] KeysIn(IEnumerable<MelbeRenServer.EventData> events, string month)
		{
			// Month labels are "yyyy MM"; dropping the space gives the "yyyyMM" prefix of the
			// matching events' yyyyMMdd dates, and the keys are sorted so they can be compared.
			return events.Where(e => e.event_date.StartsWith(month.Replace(" ", ""))).Select(e => e.event_key).OrderBy(k => k).ToArray();
		}

		static EventRegisterPage OpenRegistration(EventsPage page, string key)
		{
			string date = Phone.Invoke(() => ((MelbeRenServer.Program.Backend.events.Single(e => e.event_key == key).event_date)));
			// Taps the month whose StyleId is the event date's year, a space and its month, which
			// is the format of the month labels.
			Phone.Tap(Months(page).Single(l => l.StyleId == date.Substring(0, 4) + " " + date.Substring(4, 2)));
			// Finds the row bound to the event, then asserts that its button offers registration
			// before clicking it.
			var row = Phone.Invoke(() => Cells(page.FindByName<ListView>("eventsList")).Single(c => ((Event)c.BindingContext).event_key == key));
			var button = Find<RegisterButton>(row);
			Assert.Equal("Register", Phone.Invoke(() => button.Text));
			Phone.Click(button);
			return Shown<EventRegisterPage>();
		}

		[Fact]
		public void RegistrationStatusRules()
		{
			string later = DateTime.Now.AddDays(2).ToString("yyyyMMdd");
			// The codes, as traced here: a past date with registration open gives 3; a future open
			// event not yet registered gives 2; registered while closed gives 1; closed and not
			// registered gives 0.
			Assert.Equal("3", new Event { event_date = DateTime.Now.AddDays(-1).ToString("yyyyMMdd"), registration_open = "Y", is_registered = "N" }.RegistrationStatus);
			Assert.Equal("2", new Event { event_date = later, registration_open = "Y", is_registered = "N" }.RegistrationStatus);
			Assert.Equal("1", new Event { event_date = later, registration_open = "N", is_registered = "Y" }.RegistrationStatus);
			Assert.Equal("0", new Event { event_date = later, registration_open = "N", is_registered = "N" }.RegistrationStatus);
		}

		[Fact]
		public void ListsThisMonthAndAnotherChosenMonthAndOpensDetails()
		{
			var page = OpenEvents();
			string thisMonth = DateTime.Now.ToString("yyyy MM");

			var months = Months(page);
			// The labels must already be in sorted order, which for "yyyy MM" strings is also
			// calendar order.
			Assert.Equal(months.Select(l => l.StyleId).OrderBy(m => m), months.Select(l => l.StyleId));
			// Exactly one label, the current month's, is red and shows the full month name; the
			// list holds only that month's events.
			var highlighted = months.Single(l => l.TextColor == Color.Red);
			Assert.Equal(thisMonth, highlighted.StyleId);
			Assert.Equal(DateTime.Now.ToString("MMMM"), highlighted.Text);
			Assert.Equal(KeysIn(Backend.events, thisMonth), Listed(page).Select(e => e.event_key).OrderBy(k => k));

			var other = months.First(l => l.StyleId != thisMonth);
			// Tapping another month moves the red mark to it and switches the list to that month's
			// events.
			Phone.Tap(other);
			Assert.Equal(Color.Red, other.TextColor);
			Assert.Equal(KeysIn(Backend.events, other.StyleId), Listed(page).Select(e => e.event_key).OrderBy(k => k));

			var first = Listed(page).First();
			Phone.Invoke(() => page.FindByName<ListView>("eventsList").SelectedItem = first);
			var detail = Shown<EventDetailPage>();
			Assert.Equal(first.long_desc, Phone.Invoke(() => detail.FindByName<Label>("eventDetailLongDesc").Text));

			Phone.Invoke(() => detail.Navigation.PopAsync());
			Click(Shown<EventsPage>(), "recentsSeeAllButton");
			var recents = Shown<AllRecentsPage>();
			// The events page fetched again as it reappeared and may rebuild the recents under this page,
			// so a row is read on the main thread once it holds an event.
			Event recent = null;
			Assert.True(Phone.WaitFor(() => (recent = Cells(recents.FindByName<ListView>("eventsList")).FirstOrDefault()?.BindingContext as Event) != null));
			Assert.Equal("Y", recent.is_recent);
			Phone.Invoke(() => recents.FindByName<ListView>("eventsList").SelectedItem = recent);
			var detailTab = Shown<EventDetailTabPage>();
			Assert.Equal(recent.event_title, Phone.Invoke(() => detailTab.FindByName<Label>("eventDetailTitle").Text));
		}

		[Fact]
		public void RegisteringTheUserAndTwoContacts()
		{
			var page = OpenEvents();
			var register = OpenRegistration(page, "E1");
			var list = register.FindByName<ListView>("contactsList");
			// The first contact row already holds a name before any row is added.
			Assert.Equal("Anna Berg", Find<Entry>(Cells(list)[0]).Text);

			// Four taps give rows 0 to 4: rows 1 and 3 keep names, row 4 is typed into and then
			// cleared, and row 2 is deleted, so three names reach the server.
			for (int i = 0; i < 4; i++)
				Phone.Tap(register.FindByName<Label>("addContactButton"));
			var rows = Cells(list);
			Phone.Invoke(() => Find<Entry>(rows[1]).Text = "Carl Adams");
			Phone.Invoke(() => Find<Entry>(rows[2]).Text = "Nobody");
			Phone.Invoke(() => Find<Entry>(rows[3]).Text = "Dora Lind");
			Phone.Invoke(() => Find<Entry>(rows[4]).Text = "Eve Stale");
			Phone.Invoke(() => Find<Entry>(rows[4]).Text = "");
			Phone.Click(Find<DeleteButton>(rows[2]));
			Phone.Invoke(() => register.FindByName<Editor>("comments").Text = "Vegetarian lunch");
			Click(register, "eventRegisterButton");

			Assert.Same(page, Shown<EventsPage>());
			Assert.Contains("Registration: You are registered for this event.", Phone.Alerts);
			var registration = Backend.events.Single(e => e.event_key == "E1").registrations.Single();
			// The non-blank names are joined with #@% in row order; the blank row and the deleted
			// row leave no trace.
			Assert.Equal("Anna Berg#@%Carl Adams#@%Dora Lind", registration.contacts);
			Assert.Equal("Vegetarian lunch", registration.comment);
			// The list is fetched again; the server now says registered, and the button lets no tap through.
			RegisterButton registered = null;
			Assert.True(Phone.WaitFor(() => (registered = Find<RegisterButton>(Cells(page.FindByName<ListView>("eventsList"))
				.Single(c => ((Event)c.BindingContext).event_key == "E1"))).Text == "Registered"));
			Assert.False(registered.IsEnabled);
		}

		[Fact]
		public void BlankNamesAndServerRefusalsAreShown()
		{
			var page = OpenEvents();
			var register = OpenRegistration(page, "E1");
			var list = register.FindByName<ListView>("contactsList");
			// Deleting the only row and adding an empty one leaves no name, so the page refuses
			// before calling the server and nothing is stored.
			Phone.Click(Find<DeleteButton>(Cells(list)[0]));
			Phone.Tap(register.FindByName<Label>("addContactButton"));
			Click(register, "eventRegisterButton");
			Assert.Contains("Registration failed: Please enter at least one name.", Phone.Alerts);
			Assert.Empty(Backend.events.Single(e => e.event_key == "E1").registrations);

			// A notification's tap opens the registration; meanwhile the server closed it.
			Phone.Invoke(() => Phone.App.EventButtonClicked("E1"));
			Assert.True(Phone.WaitFor(() => Phone.Visible.OfType<EventRegisterPage>().Any(p => p != register)));
			// Closing registration in the server's data makes the next click get the server's
			// refusal, shown with a "Registration: " prefix while the page stays open.
			Backend.events.Single(e => e.event_key == "E1").registration_open = "N";
			Click(Shown<EventRegisterPage>(), "eventRegisterButton");
			Assert.True(Phone.WaitFor(() => Phone.Alerts.Contains("Registration: Registration for this event is closed.")));
			Assert.NotNull(Shown<EventRegisterPage>());

			// Out of the back end's reach, the failure is shown.
			Offline(true);
			Click(Shown<EventRegisterPage>(), "eventRegisterButton");
			// The count is two because the blank-name attempt above already raised one
			// "Registration failed" alert.
			Assert.True(Phone.WaitFor(() => Phone.Alerts.Count(a => a.StartsWith("Registration failed: ")) == 2));
		}

		[Fact]
		public void RefreshEndsWithoutTheCurrentMonthAndWhenTheFetchFails()
		{
			// With the current month's events removed, no label turns red, and the refresh must
			// still finish.
			Backend.events.RemoveAll(e => e.event_date.StartsWith(DateTime.Now.ToString("yyyyMM")));
			var page = OpenEvents();
			var list = page.FindByName<ListView>("eventsList");
			Assert.DoesNotContain(Months(page), l => l.TextColor == Color.Red);
			Phone.Invoke(() => ((IListViewController)list).SendRefreshing());
			Assert.True(Phone.WaitFor(() => !list.IsRefreshing));

			// Out of the back end's reach, the months stay and the user is told.
			var months = Months(page).Select(l => l.StyleId).ToArray();
			Offline(true);
			// This refresh fails, yet it still ends, an Events alert appears and the month labels
			// stay as they were.
			Phone.Invoke(() => ((IListViewController)list).SendRefreshing());
			Assert.True(Phone.WaitFor(() => !list.IsRefreshing));
			Assert.Contains(Phone.Alerts, a => a.StartsWith("Events: "));
			Assert.Equal(months, Months(page).Select(l => l.StyleId));
		}
	}
}
