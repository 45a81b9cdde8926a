/*
 * A Picker subclass whose constructor adds nothing, so it behaves as its base.
 */
using Xamarin.Forms;

namespace MelbeRen
{
	public class CustomPicker : Picker
	{
		public CustomPicker ()
		{

		}
	}
}
