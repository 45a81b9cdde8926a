using System;
using MelbeRen.Models;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using MelbeRen.ViewModels;
using System.Globalization;

namespace MelbeRen
{
	public class ResourceViewModel: BaseViewModel
	{
		//not using MVVM, so commands are binded here
		public ReservationModelDelegate reservationDelegate;
		public delegate void ReservationModelDelegate(object sender);

		public ResourceViewModel ()
		{
			Reservations = new ObservableCollection<Reservations>();
		}

		public ObservableCollection<Reservations> Reservations {get; set;}

		public void loadReservations(ReservationStatusResponse reservationStatusResponse,String _resourceKey, String _resourceName) {

			if (null == reservationStatusResponse)
				return;

			//clear old data for reload
			Reservations.Clear();

			var reservationStatus = reservationStatusResponse.result;

			var maxSlotsPerRow = 0;
			if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Phone)
				maxSlotsPerRow = 4;
			else
				maxSlotsPerRow = 6;

			// Each day with a parseable date before today is skipped; an unparseable date leaves
			// DateTime.MinValue, so it is skipped as well.
			foreach (var item in reservationStatus)
			{
					//Build a date
				System.DateTime reservationDate;
				DateTime.TryParseExact(item.reservation_status.ReservationDate, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out reservationDate); 
				if (reservationDate.Date < System.DateTime.Now.Date)
					continue;
				
				// Days with no slots are dropped here, so the slotCount == 0 branch further down
				// is never reached.
				if (item.reservation_status.slot.Count() == 0)
					continue; //dont add empty! or show og just display message.

				var reservationRow = new Reservations ();
				reservationRow.date = item.reservation_status.date;
				int slotCount = item.reservation_status.slot.Count;
				// Splits the day's slots into rows of maxSlotsPerRow, e.g. 10 slots on a phone
				// give rows of 4, 4 and 2.
				for (int i=0;i<slotCount;) 
				{
					int diff = slotCount - i;
					int range = diff > maxSlotsPerRow ? maxSlotsPerRow : diff;
					// GetRange returns a new list, so the padding added below never changes the
					// day's own slot list.
					var slots = item.reservation_status.slot.ToList ().GetRange (i, range);
					//set the local variables
					foreach (var slot in slots) 
					{
						slot.date = item.reservation_status.ReservationDate;
						slot.resourceKey = _resourceKey;
						slot.resourceName = _resourceName;
					}

					// The row is added before padding, but it holds the same list, so the padding
					// still shows in it.
					reservationRow.Add (new ReservationSlots(){Slots = slots});
					i+= diff>maxSlotsPerRow?maxSlotsPerRow:diff;
					//Fill out with dummy fields 
					if (slots.Count < maxSlotsPerRow)
					{
						// Pads a short last row with dummy slots so every row has the same column
						// count, e.g. 2 real slots plus 2 dummies on a phone.
						int extraSlots = maxSlotsPerRow - slots.Count;
						for (int t = 0; t < extraSlots;t++)
						{
							slots.Add(new MelbeRenSlot(true));
						}
					}

				}
				//No Data available just display - No data avilable
				if (slotCount == 0) {
					reservationRow.Add (new ReservationSlots(){Slots = new List<MelbeRenSlot>()});
				}
					
				Reservations.Add (reservationRow);
			}

		}
			
		/// <summary>
		/// Throws if no delegate is assigned, and the cast fails for any sender that is not a
		/// ReservationButton.
		/// </summary>
		public void DidClickReservation(object sender, EventArgs args) {
			var button = (ReservationButton)sender;

			//trigger the delegate instead of listener.  Listener is not working for this combo
			reservationDelegate(button);
		}

	}
}
