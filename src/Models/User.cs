/*
 * SQLite table row for a user profile; ID is assigned automatically on insert, and every other
 * field, poll_interval included, is stored as a string.
 */
using SQLite;
using Xamarin.Forms;

namespace MelbeRen.Models
{
	/// <summary>
	/// User: SQLite model class. Defines the schema of the SQLite database, User Table
	/// </summary>
	public class User
	{
		public User()
		{
		}

        [AutoIncrement, PrimaryKey]
        public int ID { get; set; }
		public string employee_id { get; set; }
		public string first_name { get; set; }
		public string last_name { get; set; }
		public string email_id { get; set; }
		public string company_name { get; set; }
        public string country_code { get; set; }
        public string poll_interval { get; set; }
	}
}
