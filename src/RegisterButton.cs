using MelbeRen.Globalization;
using Xamarin.Forms;

namespace MelbeRen
{
	/// <summary>
	/// Takes an event's RegistrationStatus code as Text ("0" closed, "1" registered, "2" open,
	/// "3" past) and shows words for it; only an open event lets a tap through.
	/// </summary>
	public class RegisterButton : CustomButton
	{
		public static readonly BindableProperty EventKeyProperty = BindableProperty.Create("EventKey", typeof(string), typeof(RegisterButton), null);

		public string EventKey
		{
			get { return (string)GetValue(EventKeyProperty); }
			set { SetValue(EventKeyProperty, value); }
		}

		public string Status { get; private set; }

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName != TextProperty.PropertyName)
				return;

			string words;
			switch (Text)
			{
				case "0": words = AppResources.RegistrationClosed; break;
				case "1": words = AppResources.RegistrationDone; break;
				case "2": words = AppResources.RegistrationOpen; break;
				case "3": words = AppResources.RegistrationPast; break;
				default: return;
			}
			Status = Text;
			IsEnabled = Status == "2";
			Text = words;
		}
	}

	public class EventDetailRegisterButton : RegisterButton
	{
	}
}
