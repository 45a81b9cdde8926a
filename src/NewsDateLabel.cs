/*
 * A label that turns a 14-character timestamp in yyyyMMddHHmmss form into a readable
 * weekday-and-date string the first time Text receives such a value. The year is appended only
 * when it differs from the current year.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace MelbeRen
{
    public class NewsDateLabel : Label
    {
        /// <summary>
        /// Assigning Text inside the handler raises OnPropertyChanged again. This flag stops the
        /// new text being parsed a second time. A formatted value such as "Monday, 05 Jan" is also
        /// 14 characters long, so without the flag it would be parsed again.
        /// </summary>
        bool didSetDate;
        public NewsDateLabel() : base()
        {
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (string.Equals(propertyName, "Text") && !didSetDate && this.Text != null && this.Text.Length == 14)
            {
                DateTime dateTime = DateTime.Now;
                // If parsing fails, TryParseExact sets dateTime to DateTime.MinValue. Its year
                // 0001 then differs from the current year, so the long format with the year is
                // used.
                DateTime.TryParseExact(this.Text, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTime);

                string currentYear = DateTime.Now.ToString("yyyy");
                string newsYear = dateTime.ToString("yyyy");
                string dateString = string.Empty;
                if (!currentYear.Equals(newsYear))
                {
                    dateString = dateTime.ToString("dddd, dd MMM, yyyy");
                }
                else
                {
                    dateString = dateTime.ToString("dddd, dd MMM");
                }
                didSetDate = true;
                this.Text = dateString;
            }
        }
    }
}
