/*
 * Label subclasses with fixed font sizes per idiom: small 12/15, medium 15/18 and large 18/21
 * (phone/tablet). Each one acts only when a property change named Font is reported, not on
 * FontSize changes.
 */
using System;
using Xamarin.Forms;

namespace MelbeRen
{
    public class CustomLabel : Label
    {
        public CustomLabel()
        {
        }
    }

	class CustomLabelSmall : CustomLabel
	{
		public CustomLabelSmall()
		{
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
            // Custom circumstances

			if (string.Equals(propertyName, "Font"))
			{
				if (Device.Idiom == TargetIdiom.Phone)
				{
					FontSize = 12;
				}
				else if (Device.Idiom == TargetIdiom.Tablet)
				{
					FontSize = 15;
				}
			}

			// On Android the small label pins HeightRequest to 20 whenever a Height change is
			// reported. Height is updated during layout, so this can run again after each resize.
			if (string.Equals(propertyName, "Height"))
			{
				if (Device.OS == TargetPlatform.Android)
				{
					HeightRequest = 20;
				}
			}
		}
	}

	class CustomLabelMedium : CustomLabel
	{
		public CustomLabelMedium()
		{
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			// Custom circumstances

			if (string.Equals(propertyName, "Font"))
			{
				if (Device.Idiom == TargetIdiom.Phone)
				{
					FontSize = 15;
				}
				else if (Device.Idiom == TargetIdiom.Tablet)
				{
					FontSize = 18;
				}
			}
		}
	}

	class CustomLabelLarge : CustomLabel
	{
		public CustomLabelLarge()
		{
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			// Custom circumstances

			if (string.Equals(propertyName, "FontAttributes"))
			{
				// Assigns the literal family name Bold whenever FontAttributes changes. It does
				// not change FontAttributes itself.
				this.FontFamily = "Bold";
			}
			// Idioms other than phone or tablet leave the size unchanged.
			if (string.Equals(propertyName, "Font"))
			{
				if (Device.Idiom == TargetIdiom.Phone)
				{
					FontSize = 18;
				}
				else if (Device.Idiom == TargetIdiom.Tablet)
				{
					FontSize = 21;
				}
			}
		}
	}
}
