/*
 * Exposes user-profile values as static properties backed by the cross-platform settings store
 * from Plugin.Settings. Each property reads its value under a fixed string key and falls back to a
 * default when nothing has been stored under that key: an empty string, or 0 for points. Each
 * setter adds the key or overwrites its earlier value. StoreUploadDate writes the current day
 * through the UploadDate property, so callers never format the date themselves.
 */
using System;
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace MelbeRen.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static partial class Settings
    {
        /// <summary>
        /// Records today's date as the upload date, replacing any earlier value.
        /// </summary>
        public static void StoreUploadDate()
        {
            // DateTime.Now.Date keeps only the day, with the time set to midnight.
            // Convert.ToString formats it with the current culture, so the stored text depends on
            // the device locale at the time of the call.
            UploadDate = Convert.ToString(DateTime.Now.Date);
        }

        #region Setting Constants
		
		/// <summary>
		/// Each key below names a stored entry, and its paired default is returned when that entry
		/// is absent.
		/// </summary>
		private const string UsernameKey = "username_key";
		private static readonly string UsernameDefault = string.Empty;

        private const string FirstNameKey = "firstname_key";
        private static readonly string FirstNameDefault = string.Empty;

        private const string LastNameKey = "lastname_key";
        private static readonly string LastNameDefault = string.Empty;

        private const string DateKey = "uploaddate_key";
        private static readonly string DateDefault = string.Empty;

        private const string PointsKey = "points_key";
        private static readonly int PointsDefault = 0;

        private const string BannerKey = "banner_key";
        private static readonly string BannerDefault = string.Empty;

        private const string CalendarKey = "calendar_key";
        private static readonly string CalendarDefault = string.Empty;
        #endregion
        
        public static string Username
        {
            get { return CrossSettings.Current.GetValueOrDefault(UsernameKey, UsernameDefault); }
            set { CrossSettings.Current.AddOrUpdateValue(UsernameKey, value); }
        }

        public static string FirstName
        {
            get { return CrossSettings.Current.GetValueOrDefault(FirstNameKey, FirstNameDefault); }
            set { CrossSettings.Current.AddOrUpdateValue(FirstNameKey, value); }
        }

        public static string LastName
        {
            get { return CrossSettings.Current.GetValueOrDefault(LastNameKey, LastNameDefault); }
            set { CrossSettings.Current.AddOrUpdateValue(LastNameKey, value); }
        }

        /// <summary>
        /// Holds the culture-formatted date string written by StoreUploadDate, or an empty string
        /// before the first call.
        /// </summary>
        public static string UploadDate
        {
            get { return CrossSettings.Current.GetValueOrDefault(DateKey, DateDefault); }
            set { CrossSettings.Current.AddOrUpdateValue(DateKey, value); }
        }

        public static string Banner
        {
            get { return CrossSettings.Current.GetValueOrDefault(BannerKey, BannerDefault); }
            set { CrossSettings.Current.AddOrUpdateValue(BannerKey, value); }
        }

        /// <summary>
        /// Stored as an integer rather than a string, and reads as 0 until a value is first set.
        /// </summary>
        public static int Points
        {
            get { return CrossSettings.Current.GetValueOrDefault(PointsKey, PointsDefault); }
            set { CrossSettings.Current.AddOrUpdateValue(PointsKey, value); }
        }
    }
}
