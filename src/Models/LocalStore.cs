using SQLite;

namespace MelbeRen.Models
{
	/// <summary>
	/// LocalStore: SQLite model class, the one row of the app's local settings.
	/// </summary>
	public class LocalStore
	{
		public LocalStore()
		{
		}

		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }
		public string language { get; set; }
		public bool notifications { get; set; }
		public string serverTimeStamp { get; set; }
	}
}
