using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelbeRen
{
    /// <summary>
    /// Shows an 8-digit "yyyyMMdd" Text as a weekday and date, adding the year only when it is
    /// not the current year, as NewsDateLabel does for news times.
    /// </summary>
    public class DateLabel : Label
    {
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            DateTime date;
            if (propertyName == TextProperty.PropertyName && Text != null && Text.Length == 8
                && DateTime.TryParseExact(Text, "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
            {
                Text = date.ToString(date.Year == DateTime.Now.Year ? "dddd, dd MMM" : "dddd, dd MMM, yyyy");
            }
        }
    }
}
