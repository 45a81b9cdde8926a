// Stand-in for ExtensionsCore, which no registry here serves: TabsPage derives from its
// CustomTabbedPage, whose platform renderer only restyles the tabs.
using Xamarin.Forms;

namespace ExtensionsCore
{
	public class CustomTabbedPage : TabbedPage
	{
	}
}
