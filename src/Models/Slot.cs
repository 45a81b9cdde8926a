/*
 * Data holder pairing a time with numeric type and status values.
 */
using System;

namespace MelbeRen.Models
{
	public class Slot
	{
		public Slot ()
		{
		}

        public DateTime time { get; set; }
        public long type { get; set; }
        public long status { get; set; }
	}
}
