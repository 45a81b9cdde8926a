/*
 * SQLite table row for a news update, with a display icon chosen from the read flag.
 */
using SQLite;
using Xamarin.Forms;

namespace MelbeRen.Models
{
    /// <summary>
    /// News: SQLite model class. Defines the schema of the SQLite database, News Table
    /// </summary>
    public class News
    {
        public News()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string news_update { get; set; }
        /// <summary>
        /// updated_on is unique, so SQLite rejects a second row with the same timestamp string.
        /// </summary>
        [Unique] // the json datetime field is stored as a string
        public string updated_on { get; set; }
        public int read { get; set; }
        public string ImageSource { 
            get{ 
                // Only 0 means unread; any other value shows read_icon.
                if(read == 0)
                    return "unread_icon";
                else
                    return "read_icon";
            }
        }
    }
}
