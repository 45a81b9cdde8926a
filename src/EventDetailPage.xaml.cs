/*
 * Fills a detail page for one event. It sets the event's image to a quarter of the screen height,
 * a formatted date, title, descriptions, notes and registration status, with every font size
 * offset from one shared base size. The register handler pushes a registration page for the same
 * event.
 */
using System;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Device;
using FFImageLoading.Forms;
using MelbeRen.Models;
using Newtonsoft.Json;
using MelbeRen.Globalization;
using System.Globalization;

namespace MelbeRen
{
	public partial class EventDetailPage : ContentPage 
	{
		private Event mEvent;

		public EventDetailPage(Event eventObj)
		{
			InitializeComponent();

			this.mEvent = eventObj;

			IDisplay display = Resolver.Resolve<IDisplay>();
			// Dividing the pixel height by the display scale gives layout units, and the extra
			// factor of 4 takes a quarter of that; e.g. height 2000 at scale 2.0 gives 2000 / 8.0
			// = 250.
			eventDetailImage.HeightRequest = display.Height / (display.Scale * 4.0);
			eventDetailImage.Source = mEvent.image_url;


			// If event_date is not yyyyMMdd, today's date is displayed.
			DateTime date=DateTime.Now;
			if (!DateTime.TryParseExact (mEvent.event_date, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
				date = DateTime.Now;

			// Shows the full weekday name, a two-digit day, the full month name and a four-digit
			// year.
			this.eventDetailDate.Text = date.ToString("dddd, dd MMMM yyyy");
			this.eventDetailTitle.Text = mEvent.event_title;
			this.eventDetailShortDesc.Text = mEvent.short_desc;
			this.eventDetailLongDesc.Text = mEvent.long_desc;
			this.eventDetailSpecialNotes.Text = mEvent.special_notes;

			// The title is 3 points above the base size, the date 2 below, and the descriptions
			// and notes 1 below.
			this.eventDetailDate.FontSize = App.EventDetailBaseFontSize - 2.0;
			this.eventDetailTitle.FontSize = App.EventDetailBaseFontSize + 3.0;
			this.eventDetailShortDesc.FontSize = App.EventDetailBaseFontSize - 1.0;
			this.eventDetailLongDesc.FontSize = App.EventDetailBaseFontSize - 1.0;
			this.eventDetailSpecialNotes.FontSize = App.EventDetailBaseFontSize - 1.0;

			this.eventDetailRegister.Text = mEvent.RegistrationStatus;

			Title = mEvent.event_title;
		}

		public async void RegisterClicked(object sender, System.EventArgs args){
			await Navigation.PushAsync (new EventRegisterPage (mEvent));
		}
	}
}
