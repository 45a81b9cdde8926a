using SQLite;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq.Expressions;
using System.Linq;
using MelbeRen.Models;

namespace MelbeRen
{
    public class NewsDatabase
    {
        /// <summary>
        /// Static, so all NewsDatabase instances take turns on the one lock.
        /// </summary>
        static object locker = new object();
        SQLiteConnection database;

        /// <summary>
        /// Initializes a new instance of the NewsDatabase. 
        /// if the database does not exist, it will create the database and all the tables.
        /// </summary>
        public NewsDatabase()
        {
            database = DependencyService.Get<ISQLite>().GetConnection();
            // create the tables
            database.CreateTable<News>();
        }
        /// <summary>
        /// Get all the News.
        /// </summary>
        public IEnumerable<News> GetItems()
        {
            lock (locker)
            {
                // ToList runs the query while the lock is still held.
                return database.Table<News>().ToList();
            }
        }
        public IEnumerable<News> GetItemsNotRead()
        {
            lock (locker)
            {
                // read is stored as an integer; 0 marks unread news.
                return database.Query<News>("SELECT * FROM [News] WHERE [read] = 0");
            }
        }
        /// <summary>
        /// Insert or Update a News.
        /// </summary>
        public int SaveItem(News item)
        {
            lock (locker)
            {
                // ID 0 marks a news item never saved. The Update branch returns the ID, while
                // Insert returns SQLite-net's count of rows added.
                if (item.ID != 0)
                {
                    database.Update(item);
                    return item.ID;
                }
                else
                {
                    return database.Insert(item);
                }
            }
        }
        /// <summary>
        /// Delete a News.
        /// </summary>
        /// <returns>The item.</returns>
        /// <param name="id">Identifier.</param>
        public int DeleteItem(int id)
        {
            lock (locker)
            {
                // Returns the number of rows deleted; 0 when no news has this id.
                return database.Delete<News>(id);
            }
        }
		/// <summary>
		/// Resets the database by eliminating all the registers
		/// </summary>
		public void Reset()
		{
			lock(locker)
			{
				database.DeleteAll<News>();
			}
		}
    }
}
