/*
 * Plain data classes that group a news response: a server timestamp holding lastUpdate, an error
 * with a status and message texts, and a list of News items.
 */
using MelbeRen.Models;
using System.Collections.Generic;

namespace MelbeRen
{
    public class NewsModel
    {
        public ServerTimestamp serverTimestamp { get; set; }
        public MelbeRenError error { get; set; }
        public IList<News> result { get; set; }
    }

    public class ServerTimestamp
    {
        public string lastUpdate { get; set; }
    }

    public class MelbeRenError
    {
        public string status { get; set; }
        public string message { get; set; }
        public string error_description { get; set; }
    }
}
