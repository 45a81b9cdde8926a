/*
 * Shows a horizontal strip of resource labels above a list of reservation slots for the selected
 * resource and week, and books a slot when the user confirms a tap on it. OnAppearing loads the
 * resources from the MelbeRenInterface service. populateResources then rebuilds the strip and
 * reselects the stored column by calling ResourceClicked, which turns the picker's week into a
 * Monday to Friday range and runs fetchReservations. Network calls run on background tasks and
 * pass their results back to the main thread before any UI is touched. The activity indicator is
 * shown before each fetch or booking and hidden by the step that applies the result.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using XLabs.Platform.Device;
using MelbeRen.Models;

using System.Globalization;
using System.Net.Http;
using XLabs;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using MelbeRen.Globalization;
using XLabs.Ioc;



namespace MelbeRen
{
	public partial class ResourcesPage : ContentPage
	{
        ResourceList resourceList;
		ReservationStatusResponse reservationStatusResponse;
		MelbeRenInterface melberenInterface;

        PaddedLabel selectedResourceButton;
        /// <summary>
        /// Grid column of the selected label, not its position in the resource list, because
        /// separators take the odd columns. It keeps its value across refreshes, so the same column
        /// is selected again after a reload.
        /// </summary>
        private int selectedResourceButtonIndex;
		double resourceButtonHeight = 38;
        double resourceButtonWidth = 100;

        ActivityIndicator activityIndicator;
		ResourceViewModel resourceViewModel;


		public ResourcesPage()
		{
			InitializeComponent();
			// Top padding is 20 on iOS and 0 on Android and Windows Phone.
			this.Padding = new Thickness(0, Device.OnPlatform<int>(20, 0, 0), 0, 0);

			resourceViewModel = new ResourceViewModel();
			// Taps on reservation buttons inside the cells come back to this page through this
			// delegate.
			resourceViewModel.reservationDelegate = reservationDelegateHandler;

			reservationsList.ItemsSource = resourceViewModel.Reservations;
			reservationsList.ItemTemplate = new DataTemplate(() =>
			{
				return new ReservationCell(resourceViewModel);
			});
			// Each ReservationCell gets its SlotsProperty bound to the Slots member of its item.
			reservationsList.ItemTemplate.SetBinding(ReservationCell.SlotsProperty, new Binding("Slots")); 



            // Pull-to-refresh reloads the resource strip. populateResources clears IsRefreshing
            // when it finishes.
            reservationsList.Refreshing += ResourcesRefresh;

			activityIndicator = new ActivityIndicator();
			activityIndicator.IsVisible = false;
			activityIndicator.IsRunning = true;
			activityIndicator.Color = Color.Black;

			activityIndicator.VerticalOptions = LayoutOptions.CenterAndExpand;
			activityIndicator.HorizontalOptions = LayoutOptions.CenterAndExpand;

			// The position constraints centre the indicator by taking half the parent's size minus
			// half the indicator's own size.
			resourcesLayout.Children.Add(activityIndicator,
			                             Constraint.RelativeToParent((parent) => { return ((RelativeLayout)parent).Width * 0.5 - activityIndicator.Width * 0.5; }),
			                             Constraint.RelativeToParent((parent) => { return ((RelativeLayout)parent).Height * 0.5 - activityIndicator.Height * 0.5; })
										);

			// When SettingsPage sends "reload", the title is reset on the main thread so it picks
			// up the current AppResources text.
			Xamarin.Forms.MessagingCenter.Subscribe<SettingsPage>(this, "reload", (sender) =>
			{
				Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
				{
					reload();
				});

			});


			// This height matches the label height chosen in populateResources: 40 on phones and
			// 70 on other idioms.
			if (Xamarin.Forms.Device.Idiom == TargetIdiom.Phone)
			{
				resourcesScrollView.HeightRequest = 40;
			}
			else {
				resourcesScrollView.HeightRequest = 40 + 30 ;
			}

			if (Device.OS == TargetPlatform.iOS)
			{
				weekPickerStack.Padding = new Thickness(0, 0);
			}
		}



		public void reload()
		{
			Title = AppResources.ResourcesTabLabel;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			activityIndicator.IsVisible = true;

			// The service is resolved on every appearance and before fetchResources, which uses it
			// on a background task.
			melberenInterface = DependencyService.Get<MelbeRenInterface>();
			fetchResources(0);

			populateWeekSelection();

			// populateWeekSelection fills ten entries, so index 0 is always valid here and means
			// the week containing today.
			weekPicker.SelectedIndex = 0;

			weekPicker.Title = AppResources.SelectWeek;
		}

		public void ResourcesRefresh(object sender, EventArgs args)
		{
			fetchResources(0);
		}

		public async void reservationDelegateHandler(object sender)
		{
			ReservationButton reservationButton = (ReservationButton)sender;
			DateTime date = DateTime.Now;
			// If parsing fails, TryParseExact sets date to DateTime.MinValue, so the DateTime.Now
			// assigned above is not kept.
			DateTime.TryParseExact(reservationButton.slot.date,
								   "yyyyMMdd",
								   System.Globalization.CultureInfo.CurrentCulture,
								   System.Globalization.DateTimeStyles.None,
								   out date);
            
			string reserveDate = date.ToString("dddd dd, MMM");

			FormattedString attMsg = new FormattedString();
			attMsg.Spans.Add(new Span { Text = "Book " });
			attMsg.Spans.Add(new Span { Text = reservationButton.slot.resourceName, FontAttributes = FontAttributes.Bold });
			attMsg.Spans.Add(new Span { Text = " on \r\n" });
			attMsg.Spans.Add(new Span { Text = reserveDate + " at \r\n" });
			attMsg.Spans.Add(new Span { Text = reservationButton.slot.time, FontAttributes = FontAttributes.Bold });

			// DisplayAlert only takes a plain string, so the bold attributes on the spans do not
			// reach the dialog.
			string reservationMessage = attMsg.ToString();
			bool answer = await DisplayAlert(AppResources.Reservation, reservationMessage, "Reserve", "Cancel");
			if (answer)
			{

				activityIndicator.IsVisible = true;
				try
				{
					// This local hides the resourceList field, so a booking reply never replaces
					// the resources shown in the strip.
					ResourceList resourceList = await melberenInterface.ReserveResource(reservationButton.slot.resourceKey,
					                                                                reservationButton.slot.date,
					                                                                reservationButton.slot.time,
					                                                                reservationButton.slot.type);

					// Only an "ok" status marks the slot as booked and stops further taps on it; on
					// any other status the button is left tappable and no message is shown. A failed
					// call or an unexpected reply shows why.
					if(string.Equals(resourceList.error.status, "ok")){
						reservationButton.BackgroundColor = MelbeRenColor.Yellow;
	                    reservationButton.Clicked -= resourceViewModel.DidClickReservation;
					}
				}
				catch (Exception ex)
				{
					await DisplayAlert(AppResources.Reservation, ex.Message, AppResources.OK);
				}

				// This runs on both the success path and the exception path, because the catch
				// does not rethrow.
				activityIndicator.IsVisible = false;
			}
            

		}

        private void fetchResources(int minutes)
		{
			// The callback returns false, so the timer fires only once, after the given number of
			// minutes. Callers pass 0 to fetch at once.
			Device.StartTimer(TimeSpan.FromMinutes(minutes), () =>
			{
				Task.Factory.StartNew(async () =>
				{
                    // The result is stored in the field, and populateResources reads it back from
                    // there on the main thread.
                    resourceList = await melberenInterface.GetResourceList();

                    Device.BeginInvokeOnMainThread(() =>
					{

						populateResources();
					});

				});





				return false;
			});
		}


		private void populateResources()
		{
			int index = 0;

            // A null list leaves the strip and the activity indicator as they were.
            if(resourceList == null) return;

			var resourceListNames = resourceList.result;
			resourcesGrid.ColumnDefinitions.Clear();
			resourcesGrid.Children.Clear();

			foreach (var resource in resourceListNames)
			{

				resourcesGrid.ColumnDefinitions.Add(new ColumnDefinition()
				{
					Width = new GridLength(resourceButtonWidth, GridUnitType.Auto)
				});
                
				// If a resource has no title, its key is shown instead.
				var name = string.IsNullOrEmpty(resource.resource_title) ? resource.resource_key : resource.resource_title;

				if (Device.OS == TargetPlatform.iOS)
				{

					name += "  ";
                }

				// Same values as the scroll view height set in the constructor, so each label
				// fills the strip.
				var height = 0;

				if (Xamarin.Forms.Device.Idiom == TargetIdiom.Phone)
				{
					height = 40;
				}
				else { 
				    height = 40 + 30;
				}


				// StyleId carries the resource key, and ResourceClicked later sends it to the
				// service as the resource key together with the label text.
				PaddedLabel button = new PaddedLabel
				{

					Text = name,
					TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
					StyleId = resource.resource_key,
					BackgroundColor = Color.Transparent,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					HeightRequest = height,
					index = index
				};



				// ResourceClicked first resets the style of selectedResourceButton, which at this
				// point is already this new label, and then starts loading reservations for it.
				if (selectedResourceButtonIndex == index) {
					selectedResourceButton = button;
                    ResourceClicked(selectedResourceButton, null);
				}

				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.Tapped += (sender, e) =>
				{
					ResourceClicked(sender, e);
				};

				button.GestureRecognizers.Add(tapGestureRecognizer);

				resourcesGrid.Children.Add(button, index++, 0);
                // Index now points one past the button just placed. For 3 resources the buttons
                // sit in columns 0, 2 and 4, and a separator is added while index is below 5, so
                // only columns 1 and 3 get one and nothing follows the last button.
                if (index < ((2 * resourceList.result.Count) - 1))
				{
					var separatorWidth = 20d;
					// Separators are 20 wide, or 5 on Android.
					if (Device.OS.Equals(TargetPlatform.Android))
					{
						separatorWidth = 5d;
					}

					resourcesGrid.ColumnDefinitions.Add(new ColumnDefinition()
					{
						Width = new GridLength(1, GridUnitType.Auto)
					});


					resourcesGrid.Children.Add(new BoxView
					{

						HeightRequest = 20,
						WidthRequest = separatorWidth,
						BackgroundColor = Color.Transparent

					}, index++, 0);
				}
			}
            // The loop above selects the button whose index equals selectedResourceButtonIndex; if
            // that index is past the last resource (the list shrank after a refresh)
            // selectedResourceButton keeps its old value, and with an empty first result nothing
            // is selected.
            if (selectedResourceButton != null)
            {
                selectedResourceButton.TextColor = Color.Red;
                selectedResourceButton.FontAttributes = FontAttributes.Bold;
            }
			activityIndicator.IsVisible = false;

            // Ends the pull-to-refresh spinner started by ResourcesRefresh.
            reservationsList.IsRefreshing = false;
		}




		void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
		{
			// Clears the selection so a tapped row does not stay highlighted.
			reservationsList.SelectedItem = null;
		}

		void fetchReservations(string resourceKey, string resourceName, string fromDate, string toDate) {
			
            activityIndicator.IsVisible = true;

            Task.Factory.StartNew(async () =>
            {

                var response = await melberenInterface.GetReservationStatus(resourceKey, fromDate, toDate);

                Device.BeginInvokeOnMainThread(() =>
                {
                    // The response is stored on the main thread, just before RefreshResourcesList
                    // reads it from the field.
                    reservationStatusResponse = response;
                    RefreshResourcesList(resourceKey, resourceName);
                });

            });

		}


		private void RefreshResourcesList(string resourceKey, string resourceName)
		{

            // The view model owns the collection bound to reservationsList, so loading into it
            // refreshes the list.
            resourceViewModel.loadReservations(reservationStatusResponse, resourceKey, resourceName);


			if(selectedResourceButton == null){
				DisplayAlert("Reservation", "NO selected button", "Reserve", "Cancel");
			}

            activityIndicator.IsVisible = false;

		}

		void ResourceClicked(object sender, EventArgs args)
		{

			// Expects selectedResourceButton to be set already. populateResources sets it before
			// its first call here.
			selectedResourceButton.TextColor = Color.Black;
			selectedResourceButton.FontAttributes = FontAttributes.None;

			selectedResourceButton = (PaddedLabel)sender;
			selectedResourceButton.TextColor = Color.Red;
            selectedResourceButton.FontAttributes = FontAttributes.Bold;

			var index = weekPicker.SelectedIndex;
            selectedResourceButtonIndex = selectedResourceButton.index;

            // The range runs Monday to Friday of the week that is the picker index times 7 days
            // from now. DayOfWeek counts Sunday as 0, so on a Wednesday (3) the offsets are -2 and
            // +2, while on a Sunday (0) they are +1 and +5, which gives the following week.
            DateTime today = DateTime.Now.AddDays(index * 7);

            DateTime startDay = today.AddDays(-(int)today.DayOfWeek + 1);
            DateTime endDay = today.AddDays(-(int)today.DayOfWeek + 5);

            string startingDate = startDay.ToString("yyyyMMdd");
            string endingDate = endDay.ToString("yyyyMMdd");
     
            fetchReservations(selectedResourceButton.StyleId, selectedResourceButton.Text, startingDate, endingDate);
		}


		private void populateWeekSelection()
		{

			weekPicker.Items.Clear();

			// Entry i covers the week 7*i days ahead, using the same offsets that ResourceClicked
			// and Handle_SelectedIndexChanged apply to the index, so the label and the fetched
			// range match.
			for (int i = 0; i < 10; i++)
			{
				DateTime today = DateTime.Now.AddDays(i * 7);

				CultureInfo cultureInfo = CultureInfo.CurrentCulture;

				// The week number comes from today, not from startDay, and counts weeks from
				// Monday, with week 1 starting on the first day of the year.
				var weekOfTheYear = cultureInfo.Calendar.GetWeekOfYear(today, CalendarWeekRule.FirstDay, DayOfWeek.Monday);

				DateTime startDay = today.AddDays(-(int)today.DayOfWeek + 1);
				DateTime endDay = today.AddDays(-(int)today.DayOfWeek + 5);

                string startingDateDay = startDay.ToString("dd");
                string startingDateMonth = startDay.ToString("MMM");
				string startingDateYear = startDay.ToString("yyyy");
				string endingDateDay = endDay.ToString("dd");
                string endingDateMonth = endDay.ToString("MMM");
				string endingDateYear = endDay.ToString("yyyy");
				string finalString = string.Empty;

				// The year is written once when Monday and Friday fall in the same year. A week
				// running from late December into January shows both years.
				if (string.Equals(startingDateYear, endingDateYear))
				{
					finalString = AppResources.WeekLabel+" " +weekOfTheYear + " : " + startingDateDay + " " + startingDateMonth + " - " + endingDateDay + " " + endingDateMonth + ", " + endingDateYear;
				}
				else {
					finalString = AppResources.WeekLabel + " "+weekOfTheYear + " : " + startingDateDay + " " + startingDateMonth + " " + startingDateYear + " - " + endingDateDay + " " + endingDateMonth + ", " + endingDateYear;
				}

				weekPicker.Items.Add(finalString);
				

			}
            
		}

		private void Handle_SelectedIndexChanged(object sender, EventArgs e)
		{
			Picker picker = (Picker)sender;

			var index = picker.SelectedIndex;

			DateTime today = DateTime.Now.AddDays(index * 7);

			DateTime startDay = today.AddDays(-(int)today.DayOfWeek + 1);
			DateTime endDay = today.AddDays(-(int)today.DayOfWeek + 5);

			string startingDate = startDay.ToString("yyyyMMdd");
            string endingDate = endDay.ToString("yyyyMMdd");


            // Before the first resource has been selected, nothing is fetched. populateResources
            // then fetches for the current picker week through ResourceClicked.
            if(selectedResourceButton != null){
                fetchReservations(selectedResourceButton.StyleId, selectedResourceButton.Text, startingDate, endingDate);
            }
		}
	}
}
