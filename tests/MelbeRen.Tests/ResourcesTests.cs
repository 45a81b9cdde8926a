/*
 * Tests the Resources tab: listing the weekdays of the chosen week, colouring each slot button by
 * its booking, booking a slot, and hiding the loading indicator. Each test edits Backend.resources
 * before or during the run and reads the UI through Phone.Invoke. OpenResources signs in, selects
 * tab 1, waits for three resource labels and sets the week picker; Days then walks the grouped
 * list into a map from yyyyMMdd to that day's real slot buttons, which Slot and the assertions
 * query. WeekDaysFromToday computes the same dates on its own so the two can be compared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelbeRenServer;
using PhoneStandIn;
using Xamarin.Forms;
using Xunit;

namespace MelbeRen.Tests
{
	public class ResourcesTests : PhoneTest
	{
		// On a Saturday the current week (Monday to Friday) has no day left, so the next is shown.
		static readonly int week = DateTime.Now.DayOfWeek == DayOfWeek.Saturday ? 1 : 0;

		/// <summary>
		/// Keys are "status/slotType", with status 0 for free, 1 for booked by another user and 2
		/// for booked by the signed-in user; for example a free type-1 slot is "0/1", so Blue, and
		/// a booking by another user is LightGrey whatever the type.
		/// </summary>
		static readonly Dictionary<string, Color> colours = new Dictionary<string, Color>
		{
			{ "0/0", MelbeRenColor.Green }, { "0/1", MelbeRenColor.Blue },
			{ "1/0", MelbeRenColor.LightGrey }, { "1/1", MelbeRenColor.LightGrey },
			{ "2/0", MelbeRenColor.Yellow }, { "2/1", MelbeRenColor.Yellow }
		};

		/// <summary>
		/// Set by ShowResourcesTab; the helpers below read it, so one of the opening helpers must
		/// run first.
		/// </summary>
		ResourcesPage page;

		/// <summary>Signs in and opens the Resources tab on the chosen week.</summary>
		ResourcesPage OpenResources()
		{
			ShowResourcesTab();
			// Three PaddedLabels mean the resource list has been drawn.
			Assert.True(Phone.WaitFor(() => Phone.Invoke(() => page.FindByName<Grid>("resourcesGrid").Children.OfType<PaddedLabel>().Count()) == 3));
			Phone.Invoke(() => page.FindByName<Picker>("weekPicker").SelectedIndex = week);
			return page;
		}

		void ShowResourcesTab()
		{
			var root = SignIn();
			Phone.Invoke(() => root.tabsPage.CurrentPage = root.tabsPage.Children[1]);
			page = Shown<ResourcesPage>();
		}

		/// <summary>The slot buttons of each day shown, by day (yyyyMMdd).</summary>
		Dictionary<string, List<ReservationButton>> Days()
		{
			return Phone.Invoke(() =>
			{
				// TemplatedItems gives the realised cells group by group, one group per day.
				var items = ((ITemplatedItemsView<Cell>)page.FindByName<ListView>("reservationsList")).TemplatedItems;
				var days = new Dictionary<string, List<ReservationButton>>();
				for (int g = 0; g < items.Count; g++)
				{
					var group = items.GetGroup(g);
					// Each cell's view is a StackLayout whose first child Grid holds the buttons;
					// dummy slots only fill the grid and are left out.
					var buttons = Enumerable.Range(0, group.Count)
						.SelectMany(i => ((Grid)((StackLayout)((ViewCell)group[i]).View).Children[0]).Children.OfType<ReservationButton>())
						.Where(b => !b.slot.isDummy).ToList();
					// The day key comes from the first real button's slot date.
					days[buttons[0].slot.date] = buttons;
				}
				return days;
			});
		}

		static string[] WeekDaysFromToday()
		{
			// Moves one week ahead on Saturdays, matching week.
			var today = DateTime.Now.AddDays(week * 7);
			// DayOfWeek counts Sunday as 0, so this goes back (day − 1) days; for example
			// Wednesday (3) goes back 2 to Monday, and Sunday (0) goes forward 1 to the next
			// Monday.
			var monday = today.AddDays(-(int)today.DayOfWeek + 1);
			// Days already past are dropped, so mid-week the array starts at today; on a Saturday
			// all five days of next week stay.
			return Enumerable.Range(0, 5).Select(i => monday.AddDays(i)).Where(d => d.Date >= DateTime.Now.Date)
				.Select(d => d.ToString("yyyyMMdd", CultureInfo.InvariantCulture)).ToArray();
		}

		ReservationButton Slot(string date, string time)
		{
			// Single throws unless exactly one button on that day has the time.
			return Days()[date].Single(b => b.slot.time == time);
		}

		[Fact]
		public void DaysShowTheirSlotsColouredByStatus()
		{
			string first = WeekDaysFromToday()[0];
			var massage = Backend.resources.Single(r => r.resource_key == "R1");
			massage.bookings.Add(new Booking { date = first, time = "08:00", user = "bob" });
			massage.bookings.Add(new Booking { date = first, time = "10:00", user = "anna" });
			OpenResources();

			// The listed days must be exactly the remaining weekdays, in order.
			Assert.True(Phone.WaitFor(() => Days().Keys.SequenceEqual(WeekDaysFromToday())));
			foreach (var day in Days())
			{
				var expected = massage.slots.Select(s =>
				{
					var booking = massage.bookings.FirstOrDefault(b => b.date == day.Key && b.time == s.time);
					// Status 0 when free, 2 when the booking belongs to the signed-in user, 1
					// otherwise; joined with the slot type it picks the colour from colours.
					int status = booking == null ? 0 : booking.user == "anna" ? 2 : 1;
					return s.time + " " + colours[status + "/" + s.type];
				});
				// Compared as "time colour" strings, so a mismatch shows which slot differs.
				Assert.Equal(expected, day.Value.Select(b => b.Text + " " + b.BackgroundColor));
			}
			Assert.Equal(MelbeRenColor.LightGrey, Slot(first, "08:00").BackgroundColor);
			Assert.Equal(MelbeRenColor.Yellow, Slot(first, "10:00").BackgroundColor);

			// Another resource fetches its own slots.
			Phone.Tap(Phone.Invoke(() => page.FindByName<Grid>("resourcesGrid").Children.OfType<PaddedLabel>().Single(l => l.StyleId == "R2")));
			// Tapping the label with StyleId R2 must replace the first day's buttons with that
			// resource's own three times.
			Assert.True(Phone.WaitFor(() => Days()[first].Select(b => b.Text).SequenceEqual(new[] { "07:00", "12:00", "17:00" })));
		}

		/// <summary>Opens the last day of the week shown, and the slot at that time.</summary>
		ReservationButton OpenSlot(string time, out string day)
		{
			OpenResources();
			// The last weekday is used because it is never in the past, even on a Friday.
			string last = day = WeekDaysFromToday().Last();
			Assert.True(Phone.WaitFor(() => Days().ContainsKey(last)));
			return Slot(day, time);
		}

		[Fact]
		public void BookingAFreeSlot()
		{
			string day;
			var button = OpenSlot("14:00", out day);
			// Blue is the colour of a free type-1 slot in colours.
			Assert.Equal(MelbeRenColor.Blue, button.BackgroundColor);

			Phone.Click(button);

			Assert.True(Phone.WaitFor(() => button.BackgroundColor == MelbeRenColor.Yellow));
			Assert.Contains(Phone.Alerts, a => a.StartsWith("Reservation: Book Massage room on") && a.EndsWith("14:00"));
			// Exactly one booking must exist for that day, at 14:00 and owned by the signed-in
			// user.
			Assert.Equal(new { time = "14:00", user = "anna" }, Backend.resources[0].bookings.Where(b => b.date == day).Select(b => new { b.time, b.user }).Single());
			var alerts = Phone.Alerts.Count;
			// A second click on a slot the user already holds must raise no alert.
			Phone.Click(button);
			Assert.Equal(alerts, Phone.Alerts.Count);

			// A fresh fetch shows it booked by the user.
			Phone.Invoke(() => page.FindByName<Picker>("weekPicker").SelectedIndex = week + 1);
			Assert.True(Phone.WaitFor(() => !Days().ContainsKey(day)));
			Phone.Invoke(() => page.FindByName<Picker>("weekPicker").SelectedIndex = week);
			Assert.True(Phone.WaitFor(() => Days().ContainsKey(day) && Slot(day, "14:00").BackgroundColor == MelbeRenColor.Yellow));
		}

		[Fact]
		public void BookingASlotTakenMeanwhileLeavesIt()
		{
			string day;
			var button = OpenSlot("08:00", out day);
			// The booking is added only on the back end, so the phone still shows the slot as free
			// when it is clicked.
			Backend.resources[0].bookings.Add(new Booking { date = day, time = "08:00", user = "bob" });

			Phone.Click(button);

			Assert.True(Phone.WaitFor(() => Phone.Alerts.Any(a => a.StartsWith("Reservation:"))));
			System.Threading.Thread.Sleep(1000); // the refusal's answer comes back
			// After the refusal the slot keeps its free type-0 colour, and the back-end booking
			// stays with the other user.
			Assert.Equal(MelbeRenColor.Green, button.BackgroundColor);
			Assert.Equal("bob", Backend.resources[0].bookings.Single(b => b.date == day && b.time == "08:00").user);

			// Out of the back end's reach, booking shows why and leaves the slot.
			Offline(true);
			int alerts = Phone.Alerts.Count;
			var free = Slot(day, "14:00");
			Phone.Click(free);
			// Offline, the click is expected to raise two alerts, and the slot must stay Blue.
			Assert.True(Phone.WaitFor(() => Phone.Alerts.Count == alerts + 2));
			Assert.StartsWith("Reservation: ", Phone.Alerts.Last());
			Assert.Equal(MelbeRenColor.Blue, free.BackgroundColor);
		}

		[Fact]
		public void NoResourcesEndsTheLoading()
		{
			// With no resources there is nothing to load, yet the ActivityIndicator must still end
			// hidden.
			Backend.resources.Clear();
			ShowResourcesTab();
			Assert.True(Phone.WaitFor(() => !page.FindByName<RelativeLayout>("resourcesLayout").Children.OfType<ActivityIndicator>().Single().IsVisible));
		}

		[Fact]
		public void SlotsSetInCodeGiveOneTappableButtonEach()
		{
			ReservationButton tapped = null;
			// The delegate records the button it is called with, so the test can check which slot
			// a tap reaches.
			var model = new ResourceViewModel { reservationDelegate = sender => tapped = (ReservationButton)sender };
			var slots = new List<MelbeRenSlot> { new MelbeRenSlot(false) { time = "08:00" }, new MelbeRenSlot(false) { time = "09:00" } };
			var cell = Phone.Invoke(() => new ReservationCell(model) { Slots = slots });
			// Reads the buttons anew on each call, because rebinding may rebuild the grid.
			Func<List<Button>> buttons = () => Phone.Invoke(() => ((Grid)((StackLayout)cell.View).Children[0]).Children.OfType<Button>().ToList());

			Phone.Click(buttons()[1]);
			Assert.Same(slots[1], tapped.slot);

			// Bound afterwards, the row still holds each slot once.
			Phone.Invoke(() => cell.BindingContext = slots);
			Assert.Equal(new[] { "08:00", "09:00" }, buttons().Select(b => b.Text));
		}
	}
}
