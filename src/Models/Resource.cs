/*
 * Data holder for one resource: its key and title.
 */
namespace MelbeRen.Models
{
	public class Resource
	{
		public Resource()
		{
		}

        public string resource_key { get; set; }
        public string resource_title { get; set; }
	}
}
