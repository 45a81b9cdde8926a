/*
 * Loads events through a dependency-service interface and sorts them into several collections.
 * These are a month map keyed "yyyy MM", a list for the selected or current month, two lists of
 * recent events, and a month list handed, sorted, to evmDelegate. GetEventsCommand runs the load,
 * guarded by IsBusy. Setting SelectedMonth rebuilds the month list from the map built by the last
 * load. A "reload" message from the registration page copies registration fields onto the matching
 * event in the month list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using System.Collections.ObjectModel;

using MelbeRen.Models;
using System.Net.Http;
using MelbeRen.ViewModels;
using System.Net.Http.Headers;
using System.Globalization;

namespace MelbeRen
{
	public class EventViewModel : BaseViewModel
	{
		public delegate void EventViewModelDelegate(List<String> list);
		/// <summary>
		/// Receives the ordered month keys after each load; on success it is invoked without a null
		/// check, so it must be set before a load completes.
		/// </summary>
		public EventViewModelDelegate evmDelegate;

		private readonly MelbeRenInterface melberenInterface;
		public MelbeRenInterface GetMelbeRenInterface
		{
			get { return melberenInterface; }
		}

		public EventViewModel()
		{
			melberenInterface = DependencyService.Get<MelbeRenInterface>();

			EventsList = new ObservableCollection<Event>();
			RecentsList = new List<Event>();
			AllRecentsList = new ObservableCollection<Event> ();
			monthsList = new List<string> ();

			DateTime now = DateTime.Now;
			// Month number 1–12, used to choose events only while no month has been selected.
			currentMonth = Convert.ToInt32 (now.ToString ("MM"));

			// Runs on the main thread because updateEvent changes items of a collection the UI may
			// be bound to.
			MessagingCenter.Subscribe<EventRegisterPage, Event> (this, "reload", (sender, eventObj) => {
				Device.BeginInvokeOnMainThread (() => {
					updateEvent(eventObj);
					reload();
				});
			});
		}

		public ObservableCollection<Event> EventsList { get; set; }
		public List<Event> RecentsList { get; set; }
		public List<String> monthsList { get; set; }
		public ObservableCollection<Event> AllRecentsList { get; set; }

		/// <summary>
		/// Maps a "yyyy MM" key to that month's events, in reverse of the order they arrived.
		/// </summary>
		private Dictionary<string,List<Event>> eventMap = new Dictionary<string,List<Event>>();

		public void reload(){
		}


		private int currentMonth;

		#region EventsCommand



		Command getEventsCommand;
		public Command GetEventsCommand {
			// Created once and cached; it reports it can execute only while no load is running.
			get { return getEventsCommand ?? (getEventsCommand = new Command (async () => await ExecuteGetEvents (), ()=>{ return !IsBusy; })); }
		}

		async Task ExecuteGetEvents()
		{
			// Stops a second load from starting while one is still running.
			if (IsBusy)
				return;

			IsBusy = true;
			try 
			{
				var result = await melberenInterface.GetEventsAsync();

				// Every collection is emptied first, so a load replaces earlier results instead of
				// appending to them.
				eventMap.Clear();
				EventsList.Clear();
				RecentsList.Clear();
				AllRecentsList.Clear ();
				monthsList.Clear ();

				foreach (var eventObj in result.result)
				{
					string monthName = getMonthNameFromDate (eventObj.event_date);

					int monthIndex = getMonthIndexFromDate (eventObj.event_date);
					int yearIndex = getYearIndexFromDate (eventObj.event_date);

					List<MelbeRen.Models.Event> eventsInMonth = null;
					if (eventMap.ContainsKey (monthName)) {
						eventMap.TryGetValue (monthName, out eventsInMonth);
					} else {
						List<MelbeRen.Models.Event> newList = new List<MelbeRen.Models.Event> ();
						eventMap.Add (monthName, newList);
						eventsInMonth = newList;
					}

					// Inserting at index 0 reverses the server's order within each month, and the
					// same holds for EventsList and the recent lists.
					eventsInMonth.Insert(0,eventObj);

					var eventYear = monthName.Substring (0, 4);


					// selectedMonth has the "yyyy MM" form, so characters 5–6 hold the month and
					// 0–3 the year; e.g. "03" in positions 5–6 matches events whose month index is
					// 3.
					if (!string.IsNullOrWhiteSpace (selectedMonth) && (monthIndex == Convert.ToInt32 (selectedMonth.Substring (5, 2)))) {
						var selectedYear = selectedMonth.Substring (0, 4);
						if (eventYear.Equals (selectedYear)) {
							EventsList.Insert (0, eventObj);
						}
					} else if (string.IsNullOrWhiteSpace (selectedMonth) && currentMonth == getMonthIndexFromDate (eventObj.event_date)) {			
						if (yearIndex == DateTime.Now.Year) {
							EventsList.Insert (0, eventObj);
						}
					}

					// Only the exact string "Y" marks an event as recent.
					if (String.Equals (eventObj.is_recent, "Y")) {
						RecentsList.Insert(0, eventObj);
						AllRecentsList.Insert(0, eventObj);
					}

					if (!monthsList.Contains (monthName)) {
						monthsList.Add (monthName);
					}
				}

				// Months are ordered by year, then by month within a year.
				var orderedMonths = monthsList.Select (x => new { Name = x, Sort = DateTime.ParseExact(x, "yyyy MM", CultureInfo.CurrentCulture)})
					.OrderBy (x => x.Sort.Year).ThenBy (x => x.Sort.Month);
				var months = (from x in orderedMonths select x.Name).ToList ();

				evmDelegate.Invoke (months);		
			} 
			catch (Exception e)
			{
				// The page still gets the months it has, so that its refresh ends, and the user is told.
				evmDelegate?.Invoke (monthsList.OrderBy (x => x).ToList ());
				await Application.Current.MainPage.DisplayAlert (Globalization.AppResources.EventsTabLabel, e.Message, Globalization.AppResources.OK);
			}

			// Reached after both a successful load and a caught error, so the command becomes
			// executable again.
			IsBusy = false;
		}

		/// <summary>
		/// Key format "yyyy MM" is what the month sort and SelectedMonth parse; an unparsable date
		/// counts as today.
		/// </summary>
		private string getMonthNameFromDate(string date){
			DateTime newDate = DateTime.Now;
			if (!DateTime.TryParseExact (date, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out newDate))
				newDate = DateTime.Now;

			string monthName = newDate.ToString ("yyyy MM");

			return monthName;
		}

		/// <summary>
		/// Returns the current culture's abbreviated name for a month number 1–12; any other number
		/// makes the DateTime constructor throw.
		/// </summary>
		private string getMonthNameFromIndex(int index){
			DateTime newDate = new DateTime(2001,index,1);
			string monthName = newDate.ToString ("MMM", CultureInfo.CurrentCulture);
			return monthName;
		}

		private int getMonthIndexFromDate(string date){
			DateTime newDate = DateTime.Now;
			if (!DateTime.TryParseExact (date, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out newDate))
				newDate = DateTime.Now;

			int monthIndex = Convert.ToInt32(newDate.ToString ("MM"));

			return monthIndex;
		}

		private int getYearIndexFromDate(string date){
			DateTime newDate = DateTime.Now;
			if (!DateTime.TryParseExact (date, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out newDate))
				newDate = DateTime.Now;

			int yearIndex = Convert.ToInt32(newDate.ToString ("yyyy"));

			return yearIndex;
		}

		#endregion

		/// <summary>
		/// Matches on event_key and updates only the first match in EventsList, so events outside
		/// the shown month are not changed.
		/// </summary>
		public void updateEvent(Event newEvent){
			foreach (Event eventObj in EventsList) {
				if (eventObj.event_key.Equals (newEvent.event_key)) {
					eventObj.is_registered = newEvent.is_registered;
					eventObj.registration_open = newEvent.registration_open;
					break;
				}
			}
		}

		private string selectedMonth;
		public string SelectedMonth{
			get {
				return selectedMonth;
			}
			set {			
				selectedMonth = value;
				List<Event> eventsInMonth = null;
				// A null value makes TryGetValue throw, so the value must be a non-null key.
				bool found = eventMap.TryGetValue (selectedMonth, out eventsInMonth);

				// For a month that has no events in the map, the list is left empty.
				EventsList.Clear ();
				if (found) {
					foreach (Event eventObj in eventsInMonth) {
						EventsList.Add (eventObj);
					}
				}
			}
		}
	}
}
