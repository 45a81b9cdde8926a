/*
 * Holds an event's string fields and derives a registration status code from its date and its
 * registration flags.
 */
using System;
using System.Globalization;

namespace MelbeRen.Models
{
	public class Event
	{
        private string registrationStatus = string.Empty;

		public Event ()
		{
		}

		public string event_key { get; set; }
		public string event_title { get; set; }
		public string event_date { get; set; }
		public string short_desc { get; set; }
		public string long_desc { get; set; }
        public string special_notes { get; set; }
		public string www_url { get; set; }
        public string www_gallery { get; set; }
		public string image_url { get; set; }
		public string registration_open { get; set; }
		public string is_recent { get; set; }
        public string is_registered { get; set; }

        /// <summary>
        /// Computed on every read; the private setter ignores assignments, so the value always
        /// comes from the other fields.
        /// </summary>
        public string RegistrationStatus 
        {
            get 
            {
                var currentDateTime = DateTime.Now;

                var eventDateTime = currentDateTime;
                // event_date must be in yyyyMMdd form; when it is missing or malformed, the event
                // is treated as happening now and is never counted as past.
                if (!DateTime.TryParseExact(event_date, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out eventDateTime))
                    eventDateTime = currentDateTime;

                // An event is past from the day after its date.
                if (eventDateTime.CompareTo(currentDateTime.Date) == -1)
                {
                    return "3";
                }


                // Flags are compared to exact uppercase Y and N: closed and not registered gives
                // 0, registered gives 1 whether open or not, open and not registered gives 2, and
                // any other value falls through to 0.
                if (registration_open.Equals("N") && is_registered.Equals("N"))
                {
                    return "0";
                }

                if (registration_open.Equals("N") && is_registered.Equals("Y"))
                {
                    return "1";
                }

                if (registration_open.Equals("Y") && is_registered.Equals("Y"))
                {
                    return "1"; 
                }

                if (registration_open.Equals("Y") && is_registered.Equals("N"))
                {
                    return "2"; 
                }

                return "0"; 
            }
            private set { }
        }
	}
}
