/*
 * A TableView subclass whose reload method has an empty body and does nothing.
 */
using Xamarin.Forms;

namespace MelbeRen
{
	public class CustomTableView : TableView
	{
		public CustomTableView ()
		{

		}

		public void reload(){}

	}
}
