/*
 * Response wrapper holding an error object and a list of reservation status entries.
 */
using System.Collections.Generic;

namespace MelbeRen.Models
{
	public class ReservationStatusResponse
	{
		public ReservationStatusResponse ()
		{
		}
        public MelbeRenError error { get; set; }
        public IList<Reservation_Status> result { get; set; }
	}
}
