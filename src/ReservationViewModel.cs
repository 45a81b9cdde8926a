/*
 * Data shapes for reservation slots. ReservationStatus holds one day's slots as received, and
 * MelbeRenSlot holds a single time. Reservations groups a day's rows of ReservationSlots, which
 * loadReservations fills by splitting the day's slots into rows and stamping each slot with its
 * date and resource.
 */
using System;
using System.Collections.Generic;
using MelbeRen.Models;
using System.Globalization;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace MelbeRen
{
	public class ReservationStatus
	{
		
		public string day {get; set;}
		public IList<MelbeRenSlot> slot {get; set;}
		private String _date= string.Empty;

		//Override for basic and no UI label changes needed. 
		public string date {
			get { DateTime date = DateTime.Now; 
				// Shows _date (yyyyMMdd) as weekday plus day and short month; unparseable input
				// shows DateTime.MinValue, since TryParseExact overwrites the initial Now on
				// failure.
				DateTime.TryParseExact (_date, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out date); return date.ToString("dddd")+" "+date.ToString("dd MMM");}
			set { _date = value;}
		}
		//Used for actual date, cannot touch date property...it is override by UI
		public string ReservationDate {
			get { return _date;}
		}
	}


	public class Reservations: ObservableCollection<ReservationSlots>
	{
		public Reservations(){
		}

		public string date {get; set;}
			
	}

	public class ReservationSlots
	{
		public ReservationSlots(){
		}
		public List<MelbeRenSlot> Slots{ get; set;}
	}



	public class MelbeRenSlot
	{
		public MelbeRenSlot(Boolean _isDummy)
		{
			isDummy = _isDummy;
		}
		public int status{get;set;}
		public int type{ get; set; }
		public string time{get;set;}
		public String resourceKey{get;set;}
		public String date{get;set;}
		public String resourceName{get;set;}
		public Boolean isDummy{get;set;}
	}
}
