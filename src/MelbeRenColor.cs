/*
 * Named app colours parsed from hex strings. ReservationCell tints slot buttons with Green and
 * Blue for available slot types, LightGrey for status 1 and Yellow for status 2.
 */
using Xamarin.Forms;
using MelbeRen.Models;

namespace MelbeRen
{
	public static class MelbeRenColor
	{
		/// <summary>
		/// These are static fields, not readonly, so assigning one changes the colour for every
		/// later reader.
		/// </summary>
		public static Xamarin.Forms.Color Green = Xamarin.Forms.Color.FromHex("00b300");
		public static Xamarin.Forms.Color Blue = Xamarin.Forms.Color.FromHex("57afdb");
		public static Xamarin.Forms.Color Yellow = Xamarin.Forms.Color.FromHex("ffcc00");
		public static Xamarin.Forms.Color Red = Xamarin.Forms.Color.FromHex("cc0000");
		public static Xamarin.Forms.Color DarkGrey = Xamarin.Forms.Color.FromHex("808080");
		public static Xamarin.Forms.Color Grey = Xamarin.Forms.Color.FromHex("999999");
		public static Xamarin.Forms.Color LightGrey = Xamarin.Forms.Color.FromHex("bfbfbf");
		public static Xamarin.Forms.Color VeryLightGray = Xamarin.Forms.Color.FromHex("e5e5e5");
	}

}
