/*
 * Shows the view model's recent events in a list and opens a detail page for the tapped event. Row
 * height depends on the device idiom, and a tablet gets a different detail page than other
 * devices. The selection is cleared after navigation starts, so tapping the same row again opens
 * it again.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Ioc;
using XLabs.Platform.Device;
using FFImageLoading.Forms;
using MelbeRen.Models;
using Newtonsoft.Json;
using MelbeRen.Globalization;

namespace MelbeRen
{
	public partial class AllRecentsPage : ContentPage 
	{
		private EventViewModel eventViewModel;

		public AllRecentsPage(EventViewModel _eventViewModel)
		{
			InitializeComponent();

			this.eventViewModel = _eventViewModel;
			this.eventsList.ItemsSource = eventViewModel.AllRecentsList;

			// Tablets get rows of 70 and phones rows of 110; any other idiom keeps the height set
			// in XAML.
			if (Device.Idiom == TargetIdiom.Tablet) {
				eventsList.RowHeight = 70;
			} else if (Device.Idiom == TargetIdiom.Phone) {
				eventsList.RowHeight = 110;
			}
		}

		public void DidSelectItem(object sender, EventArgs args){				
			if (((ListView)sender).SelectedItem == null) {
				return;
			}
			Event selectedEvent = (Event)eventsList.SelectedItem;

			displayDetailForEvent (selectedEvent);

			((ListView)sender).SelectedItem = null;
		}

		public async void displayDetailForEvent(Event eventObj){
			if (Device.Idiom == TargetIdiom.Tablet) {
				await Navigation.PushAsync (new EventDetailPage (eventObj));
			} else {
				await Navigation.PushAsync (new EventDetailTabPage (eventObj));
			}
		}
	}
}
