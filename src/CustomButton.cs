/*
 * Overrides any FontSize change with a fixed size for the device: 16 on tablets, 12 on phones,
 * while other idioms keep the value set.
 */
using System;
using Xamarin.Forms;

namespace MelbeRen
{
	public class CustomButton : Button
	{
		public CustomButton ()
		{

		}

		protected override void OnPropertyChanged (string propertyName = null)
		{
			base.OnPropertyChanged (propertyName);
			if (string.Equals (propertyName, "FontSize")) {

				if (Xamarin.Forms.Device.Idiom == TargetIdiom.Tablet)
					this.FontSize = 16;
				else if (Xamarin.Forms.Device.Idiom == TargetIdiom.Phone)
					this.FontSize = 12;
			}
				
			
		}

	}
}
