/*
 * Wrapper holding one ReservationStatus under reservation_status.
 */
namespace MelbeRen.Models
{
	public class Reservation_Status
	{
		public Reservation_Status ()
		{
		}

        public ReservationStatus reservation_status { get; set; }
	}
}
