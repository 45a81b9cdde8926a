namespace MelbeRen.Models
{
	/// <summary>
	/// One person to register for an event; ContactIndex stays unique while contacts are added
	/// and deleted.
	/// </summary>
	public class Contact
	{
		public string ContactIndex { get; set; }
		public string ContactName { get; set; }
	}
}
