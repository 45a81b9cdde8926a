/*
 * Shows a list of events, a horizontal strip of month labels and a row of recent events above
 * them. The constructor gives the view model refresh as its delegate, and refresh receives the
 * month list. refresh rebuilds the recents row and the month strip and passes the chosen month
 * back to the view model. Events are fetched again in the constructor, on every appearance, on
 * pull-to-refresh and on a SettingsPage "reload" message. selectedMonth keeps the user's month
 * choice across rebuilds, while selectedButton points at the currently highlighted label. Taps
 * push detail, all-recents or register pages.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Device;
using FFImageLoading.Forms;
using System.Windows.Input;
using XLabs;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Globalization;
using MelbeRen.Models;
using MelbeRen.Helpers;
using MelbeRen.ViewModels;
using MelbeRen.Services;
using MelbeRen.Globalization;

namespace MelbeRen
{
	public partial class EventsPage : ContentPage
	{
		EventViewModel eventViewModel;
		Label selectedButton;
		double recentsItemsStackHeight;
		double screenHeight;
		double monthButtonHeight = 30;
		double monthButtonWidth = 50;

		string selectedMonth = string.Empty;
		public EventsPage()
		{
			InitializeComponent();

			if (Device.OS.Equals(TargetPlatform.Android))
			{
				// On Android the month strip loses its padding, and larger month button sizes are
				// set before populateMonths receives them.
				monthsScrollView.Padding = 0;
				monthButtonHeight = 40;
				monthButtonWidth = 90;

				recentsSeeAllButton.HeightRequest = 50;
				recentsSeeAllButton.BackgroundColor = Color.Transparent;

			}
			else if (Device.OS.Equals(TargetPlatform.iOS))
			{

			}

			recentsHeader.TextColor = MelbeRenColor.Grey;

			//Event View Model 
			eventViewModel = new EventViewModel();
			// The delegate is assigned before the first GetEventsCommand runs, so it is already in
			// place when results come back.
			eventViewModel.evmDelegate = new EventViewModel.EventViewModelDelegate(refresh);
			eventViewModel.GetEventsCommand.Execute(null);

			// The list displays whatever the view model's EventsList collection holds.
			eventsList.ItemsSource = eventViewModel.EventsList;

			eventsList.Refreshing += OnEventsRefresh;

			// Only the display height is read here; populateRecents reads it again on each
			// rebuild.
			screenHeight = Resolver.Resolve<IDevice>().Display.Height;

			if (Device.Idiom == TargetIdiom.Tablet)
			{
				eventsList.RowHeight = 70;
				monthsScrollView.HeightRequest = 40;
			}
			else
			{
				eventsList.RowHeight = 110;
				monthsScrollView.HeightRequest = 70;
			}
			// Both message callbacks touch UI, so they are moved onto the main thread.
			MessagingCenter.Subscribe<SettingsPage>(this, "reload", (sender) =>
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						reload();
					});

				});

			// The message value is an event key, which RegisterClicked matches against event_key.
			MessagingCenter.Subscribe<App, string>(this, "eventClicked", (sender, value) =>
				{

					Device.BeginInvokeOnMainThread(() =>
					{
						RegisterClicked(value);

					});

				});




		}

		/// <summary>
		/// Reapplies the localized strings as well as fetching again, so a language change sent
		/// from SettingsPage updates the title and the labels.
		/// </summary>
		public void reload()
		{
			eventViewModel.GetEventsCommand.Execute(null);
			Title = AppResources.EventsTabLabel;
			this.recentsHeader.Text = AppResources.RecentsLabel;
			this.recentsSeeAllButton.Text = AppResources.SeeAllLabel;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			InvalidateMeasure();
			// The events are fetched again every time the page appears, not only on first display.
			reload();
		}

		async void RecentsSeeAllClicked(object sender, EventArgs args)
		{
			await Navigation.PushAsync(new AllRecentsPage(eventViewModel));
		}


		/// <summary>
		/// Recents are built before months. The spinner is stopped, and the highlighted label's
		/// StyleId ("yyyy MM") is handed to the view model.
		/// </summary>
		public void refresh(List<string> monthList)
		{
			//button populate methods are called, months & recents

			populateRecents();
			populateMonths(monthList, monthButtonWidth, monthButtonHeight);
			eventsList.IsRefreshing = false;
			// selectedButton is set only by populateMonths when a month matches the remembered
			// selection or the current month; if neither appears in monthList no month is chosen.
			if (selectedButton != null)
			{
				eventViewModel.SelectedMonth = selectedButton.StyleId;
			}

		}

		void OnEventsRefresh(object sender, EventArgs e)
		{

			eventViewModel.GetEventsCommand.Execute(null);
		}

		/// <summary>
		/// There are three layouts. A null list hides the recents and gives topStack zero height.
		/// An empty list does the same and gives bottomStack the whole parent. Otherwise the parent
		/// is split 30/70 on tablets and 25/75 elsewhere; for example, on a phone with a parent
		/// height of 800, topStack is 200 tall and bottomStack starts at y=200 with a height of
		/// 600.
		/// </summary>
		void populateRecents()
		{
			//Handle the case where there are no recents
			if (eventViewModel.RecentsList == null)
			{
				recentsHeaderStack.IsVisible = false;
				recentsScrollView.IsVisible = false;

				RelativeLayout.SetBoundsConstraint(topStack, BoundsConstraint.FromExpression(() => new Rectangle(0, 0, topStack.Width, 0), null));



			}
			else
			{
				screenHeight = Resolver.Resolve<IDevice>().Display.Height;

				int i = 0;

				recentsStack.Children.Clear();

				double viewHeight = 120;
				// Screens shorter than 1000 units get 85-unit recent views; for example, a height
				// of 960 gives 85, and a height of 1200 keeps 120.
				if (screenHeight < 1000)
				{
					viewHeight = 85;
				}

				foreach (Event eventObj in eventViewModel.RecentsList)
				{
					// Each view receives its position i, and didClickRecentAtIndex uses that
					// position to index RecentsList, so the two orders must match.
					recentsStack.Children.Add(RecentView.CreateRecent(eventObj.image_url, eventObj.event_date, eventObj.event_title, i++, viewHeight, recentsItemsStackHeight, didClickRecentAtIndex));
				}




				if (eventViewModel.RecentsList.Count == 0)
				{

					RelativeLayout.SetBoundsConstraint(topStack, BoundsConstraint.FromExpression(() => new Rectangle(0, 0, parentLayout.Width, 0), null));
					RelativeLayout.SetBoundsConstraint(bottomStack, BoundsConstraint.FromExpression(() => new Rectangle(0, 0, parentLayout.Width, parentLayout.Height), null));

					recentsHeaderStack.IsVisible = false;
					recentsScrollView.IsVisible = false;

				}
				else
				{
					if (Device.Idiom == TargetIdiom.Tablet)
					{
						RelativeLayout.SetBoundsConstraint(topStack, BoundsConstraint.FromExpression(() => new Rectangle(0, 0, parentLayout.Width, parentLayout.Height * .30), null));
						RelativeLayout.SetBoundsConstraint(bottomStack, BoundsConstraint.FromExpression(() => new Rectangle(0, parentLayout.Height * .30, parentLayout.Width, parentLayout.Height * .70), null));
					}
					else
					{
						RelativeLayout.SetBoundsConstraint(topStack, BoundsConstraint.FromExpression(() => new Rectangle(0, 0, parentLayout.Width, parentLayout.Height * .25), null));
						RelativeLayout.SetBoundsConstraint(bottomStack, BoundsConstraint.FromExpression(() => new Rectangle(0, parentLayout.Height * .25, parentLayout.Width, parentLayout.Height * .75), null));
					}
					recentsHeaderStack.IsVisible = true;
					recentsScrollView.IsVisible = true;
				}

				InvalidateMeasure();


			}
		}

		public void didClickRecentAtIndex(int index)
		{
			// ElementAt relies on RecentsList still having the contents it had when
			// populateRecents built the views.
			Event eventObj = eventViewModel.RecentsList.ElementAt(index);
			displayDetailForEvent(eventObj, false);
		}


		void populateMonths(List<string> monthList, double monthButtonWidth, double monthButtonHeight)
		{
			int i = 0;

			// Children are cleared, but columns are only ever added, so the grid keeps the largest
			// column count seen so far.
			monthsGrid.Children.Clear();
			selectedButton = null;

			foreach (string month in monthList)
			{
				if (monthsGrid.ColumnDefinitions.Count < monthList.Count)
				{
					monthsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
				}



				DateTime currDate;
				// If parsing fails, currDate stays DateTime.MinValue and the month becomes "0001
				// 01".
				DateTime.TryParseExact(month, "yyyy MM", CultureInfo.CurrentCulture, DateTimeStyles.None, out currDate);

				// The month is normalised to "yyyy MM", because the StyleId and both selection
				// comparisons use that exact form.
				string monthStr = currDate.ToString("yyyy MM");

				string monthLabel = MelbeRenCulture.GetLocalizationForMonth(monthStr);

				string yearDisplayAppenderLabel = string.Empty;

				// The year is appended only for months outside the current year; for example,
				// "yyyy 03" from another year shows the localized month followed by " yyyy".
				if (DateTime.Now.Year != Convert.ToInt32(monthStr.Substring(0, 4)))
				{
					yearDisplayAppenderLabel = monthStr.Substring(0, 4);
					monthLabel = monthLabel + " " + yearDisplayAppenderLabel;
				}

				if (Device.OS == TargetPlatform.iOS)
				{
					// iOS labels get two trailing spaces.
					monthLabel = monthLabel + "  ";
				}


				var label = new PaddedLabel
				{
					Text = monthLabel,
					TextColor = Color.Black,
					HeightRequest = 30,
					StyleId = monthStr,
					BackgroundColor = Color.Transparent,
					HorizontalOptions = LayoutOptions.FillAndExpand,// this is the part that makes the textview size to available space and pulls all text to left
					VerticalOptions = LayoutOptions.Center,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};

				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.Tapped += (sender, e) => { MonthClicked(sender, e); };
				label.GestureRecognizers.Add(tapGestureRecognizer);

				// The remembered choice wins on a match. However, the else branch runs for every
				// other label, so the current month can also claim selectedButton, and whichever
				// of the two comes later in monthList ends up highlighted.
				if (!string.IsNullOrEmpty(selectedMonth) && selectedMonth.Equals(monthStr))
				{
					selectedButton = label;
				}
				else
				{
					string currentMonth = DateTime.Now.ToString("yyyy MM");

					if (currentMonth.Equals(monthStr))
					{
						selectedButton = label;
					}
				}
				// Each label goes in column i of row 0, one column per month.
				monthsGrid.Children.Add(label, i++, 0);

			}

			// With no match above, no month is highlighted.
			if (selectedButton != null)
			{
				selectedButton.TextColor = Color.Red;
				selectedButton.FontAttributes = FontAttributes.Bold;
			}

		}


		/// <summary>
		/// The previous label is reset to black, and the tapped label's StyleId is stored in
		/// selectedMonth so the next populateMonths highlights it again.
		/// </summary>
		public void MonthClicked(object sender, EventArgs args)
		{
			if (selectedButton != null)
			{
				selectedButton.TextColor = Color.Black;
				selectedButton.FontAttributes = FontAttributes.None;
			}
			Label label = (Label)sender;

			string monthStyleIdStr = label.StyleId;

			eventViewModel.SelectedMonth = monthStyleIdStr;

			selectedButton = label;

			selectedMonth = monthStyleIdStr;

			selectedButton.TextColor = Color.Red;
			selectedButton.FontAttributes = FontAttributes.Bold;

		}
		public void DidSelectItem(object sender, EventArgs args)
		{
			// Clearing SelectedItem at the end raises selection again with null; this early return
			// ignores that second call.
			if (((ListView)sender).SelectedItem == null)
			{
				return;
			}
			Event eventObj = (Event)eventsList.SelectedItem;

			displayDetailForEvent(eventObj, false);

			((ListView)sender).SelectedItem = null;
		}

		/// <summary>
		/// Pushes the detail page onto this page's navigation stack.
		/// </summary>
		public async void displayDetailForEvent(Event eventObj, bool showEdit)
		{
			await Navigation.PushAsync(new EventDetailPage(eventObj));
		}

		public async void displayEventRegisterForEvent(Event eventObj)
		{
			await Navigation.PushAsync(new EventRegisterPage(eventObj));
		}


		/// <summary>
		/// Opens the register page for the first event whose key equals the button's EventKey; if
		/// no event matches, nothing happens.
		/// </summary>
		public void OnRegisterClicked(object sender, EventArgs args)
		{
			RegisterButton btn = (RegisterButton)sender;

			string eventKeyStr = btn.EventKey;

			foreach (Event eventObj in eventViewModel.EventsList)
			{
				if (string.Equals(eventKeyStr, eventObj.event_key))
				{
					displayEventRegisterForEvent(eventObj);
					break;
				}
			}

		}

		public void RegisterClicked(string eventKeyStr)
		{

			// ToList iterates over a snapshot, so changes to EventsList during the loop do not
			// disturb it.
			foreach (Event eventObj in eventViewModel.EventsList.ToList())
			{
				if (string.Equals(eventKeyStr, eventObj.event_key))
				{
					displayEventRegisterForEvent(eventObj);
					break;
				}
			}

		}

		/// <summary>
		/// Opens the same all-recents page as RecentsSeeAllClicked, sharing this page's view model.
		/// </summary>
		async public void OnTapGestureRecognizerTapped(object sender, EventArgs args)
		{
			await Navigation.PushAsync(new AllRecentsPage(eventViewModel));
		}
	}
}
