using System;
using System.Globalization;
using MelbeRen.Globalization;

namespace MelbeRen
{
	/// <summary>
	/// The app's two languages and the key under which the chosen one is kept in
	/// Application.Properties.
	/// </summary>
	public static class MelbeRenCulture
	{
		public const string Culture = "Culture";
		public const string CultureInfoEn = "en-US";
		public const string CultureInfoDe = "de-DE";

		/// <summary>
		/// The month of a "yyyy MM" key, named in the app's language, e.g. "2024 03" gives "March"
		/// or "März".
		/// </summary>
		public static string GetLocalizationForMonth(string month)
		{
			DateTime date = DateTime.ParseExact(month, "yyyy MM", CultureInfo.InvariantCulture);
			return date.ToString("MMMM", AppResources.Culture ?? CultureInfo.CurrentCulture);
		}
	}
}
