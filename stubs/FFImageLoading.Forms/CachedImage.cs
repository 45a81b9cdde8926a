// Stand-in for the FFImageLoading.Forms package, which no registry here serves: the app only
// places a CachedImage in XAML and sets its Source and size, which a plain Image does.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
	public class CachedImage : Image
	{
	}
}
