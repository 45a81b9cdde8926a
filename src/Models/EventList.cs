/*
 * The events call's reply: a result list of events plus an error part.
 */
using System.Collections.Generic;

namespace MelbeRen.Models
{
	public class EventList
	{
		public EventList()
		{
		}

		public IList<Event> result { get; set; }
		public MelbeRenError error { get; set; }
	}
}
