using SQLite;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using MelbeRen.Helpers;
using MelbeRen.Models;

namespace MelbeRen
{
    public class UserDatabase
    {
        static object locker = new object();
        SQLiteConnection database;

        /// <summary>
        /// Creates the User table if it does not exist.
        /// </summary>
        public UserDatabase()
        {
            database = DependencyService.Get<ISQLite>().GetConnection();
            database.CreateTable<User>();
        }

        public IEnumerable<User> GetItems()
        {
            lock (locker)
            {
                return database.Table<User>().ToList();
            }
        }

        /// <summary>
        /// Keeps the credentials and one User row with the profile the server gave at sign-in.
        /// </summary>
        public void SaveUser(string username, string password)
        {
            Settings.SaveCredentials(username, password);
            var user = DependencyService.Get<MelbeRenInterface>().Profile ?? new User();
            lock (locker)
            {
                database.DeleteAll<User>();
                user.ID = 0;
                database.Insert(user);
            }
        }

        public void DeleteUser()
        {
            lock (locker)
            {
                database.DeleteAll<User>();
            }
        }
    }
}
