using Xamarin.Forms;

namespace MelbeRen
{
	/// <summary>
	/// Lets a user choose among the app's modules; the app has none to choose yet, so start-up
	/// goes from login straight to the root page.
	/// </summary>
	public class ModuleSelectionPage : ContentPage
	{
		public static bool shouldShowModuleSelection()
		{
			return false;
		}
	}
}
