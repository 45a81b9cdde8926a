/*
 * Response wrapper pairing a list of Resource items with an error object.
 */
using System.Collections.Generic;

namespace MelbeRen.Models
{
	public class ResourceList
	{
		public ResourceList()
		{
		}

        public IList<Resource> result { get; set; }
        public MelbeRenError error { get; set; }
	}
}
