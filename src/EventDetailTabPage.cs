using MelbeRen.Models;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Device;
using System;
using System.Globalization;

namespace MelbeRen
{
	public partial class EventDetailTabPage : ContentPage
	{
		Event mEvent;

		public EventDetailTabPage(Event eventObj){
			InitializeComponent();

			mEvent = eventObj;
			var display = Resolver.Resolve<IDisplay>();

			// Display sizes are divided by Scale to turn pixels into layout units, then the image
			// takes a quarter of the height and a third of the width.
			eventDetailImage.HeightRequest = display.Height / (display.Scale * 4);
			eventDetailImage.WidthRequest = display.Width / (display.Scale * 3);

			eventDetailImage.Source = mEvent.image_url;

			DateTime dt = DateTime.Now;
			// If event_date does not parse, today's date is displayed.
			if (!DateTime.TryParseExact (mEvent.event_date, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
				dt = DateTime.Now;
			// Long form, e.g. "20240305" gives "Tuesday, 05 March 2024".
			eventDetailDate.Text = dt.ToString("dddd, dd MMMM yyyy");
			eventDetailTitle.Text = mEvent.event_title;
			eventDetailShortDesc.Text = mEvent.short_desc;
			eventDetailLongDesc.Text = mEvent.long_desc;
			eventDetailSpecialNotes.Text = mEvent.special_notes;


			// All label sizes are offsets from one base, so changing
			// App.EventDetailTabBaseFontSize scales them together.
			eventDetailDate.FontSize = App.EventDetailTabBaseFontSize-2;
			eventDetailTitle.FontSize = App.EventDetailTabBaseFontSize+3;
			eventDetailShortDesc.FontSize = App.EventDetailTabBaseFontSize-1;
			eventDetailLongDesc.FontSize = App.EventDetailTabBaseFontSize-2;
			eventDetailSpecialNotes.FontSize = App.EventDetailTabBaseFontSize-2;

			eventDetailRegister.Text = mEvent.RegistrationStatus;

			Title = mEvent.event_title; //Object binding issue..bug
		}


		/// <summary>
		/// async void is used because this is an event handler, so an exception here is not
		/// returned to the caller.
		/// </summary>
		public async void RegisterClicked(object sender, EventArgs args) {

			//Open a new Register page.

			//show the page
			await Navigation.PushAsync(new EventRegisterPage(mEvent));

		}

	}
}
