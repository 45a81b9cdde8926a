/*
 * Keeps the app's language, notification switch and last server timestamp in a single SQLite row,
 * which the constructor adds when the table is empty. Every getter reads the table and takes its
 * first row. Every setter reads that row, changes one field and writes the row back with Update. A
 * static lock shared by all instances guards the seeding, the table reads and the updates.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using MelbeRen.Models;

namespace MelbeRen
{
    /// <summary>
    /// The app's local settings, kept in the one LocalStore row, which exists from the start.
    /// </summary>
    public class LocalSettings
    {
        static object locker = new object();
        SQLiteConnection database;

        public LocalSettings()
        {
            database = DependencyService.Get<ISQLite>().GetConnection();
            database.CreateTable<LocalStore>();
            lock (locker)
            {
                // Seeding only an empty table keeps the values saved by earlier runs.
                if (database.Table<LocalStore>().Count() == 0)
                    database.Insert(new LocalStore { language = string.Empty, notifications = true, serverTimeStamp = string.Empty });
            }
        }

        public IEnumerable<LocalStore> GetItems()
        {
            lock (locker)
            {
                return database.Table<LocalStore>().ToList();
            }
        }

        LocalStore Row
        {
            // First() would throw on an empty table; the constructor's seeding keeps one row
            // there.
            get { return GetItems().First(); }
        }

        void Save(LocalStore row)
        {
            lock (locker)
            {
                database.Update(row);
            }
        }

        public string GetLanguage()
        {
            // A null language reads as empty; ServerTimeStamp has no such fallback and can return
            // null.
            return Row.language ?? string.Empty;
        }

        public void SaveLanguage(string language)
        {
            var row = Row;
            row.language = language;
            Save(row);
        }

        public bool GetNotifications()
        {
            return Row.notifications;
        }

        public void SetNotifications(bool notifications)
        {
            var row = Row;
            row.notifications = notifications;
            Save(row);
        }

        public string ServerTimeStamp
        {
            get { return Row.serverTimeStamp; }
            set
            {
                var row = Row;
                row.serverTimeStamp = value;
                Save(row);
            }
        }
    }
}
