using Xamarin.Forms;

namespace MelbeRen
{
	/// <summary>
	/// The picture of a recent event in the recents strip.
	/// </summary>
	public class RecentImage : Image
	{
		public RecentImage()
		{
			Aspect = Aspect.AspectFill;
		}
	}
}
