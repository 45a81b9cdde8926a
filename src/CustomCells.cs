/*
 * A SwitchCell subclass that adds no members, so it behaves exactly as its base.
 */
using Xamarin.Forms;
using  MelbeRen;
using MelbeRen.Models;

namespace MelbeRen
{
	public class CustomSwitchCell : SwitchCell
	{
	}
}
