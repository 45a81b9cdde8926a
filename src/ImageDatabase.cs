/*
 * A class with only an empty constructor; it holds no state and does nothing.
 */
using Xamarin.Forms;
using MelbeRen.Models;

namespace MelbeRen
{
	public class ImageDatabase{
		public ImageDatabase(){

		}
	}
}
