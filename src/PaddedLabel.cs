using Xamarin.Forms;

namespace MelbeRen
{
	/// <summary>
	/// A tappable label in a strip (months, resources, info sections); index is its position.
	/// </summary>
	public class PaddedLabel : Label
	{
		public PaddedLabel()
		{
			Padding = new Thickness(10, 0);
		}

		public int index { get; set; }
	}
}
