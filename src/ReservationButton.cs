/*
 * A CustomButton that carries the MelbeRenSlot it shows, so a click handler can read the slot from
 * the sender.
 */
using MelbeRen.Models;

namespace MelbeRen
{
	public class ReservationButton:CustomButton
	{
		public ReservationButton ()
		{
		}
		public MelbeRenSlot slot{get;set;}
	}
}
