/*
 * SQLite row for a user's note on an event session. SQLite assigns the Id on insert, and the saved
 * and last-edited times are kept separately.
 */
using System;
using SQLite;

namespace CalvaZo
{
    public class Note
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int EventId { get; set; }
        public string SessionId { get; set; }
        public string SessionTitle { get; set; }
        public string Description { get; set; }
        public DateTime SavedTime { get; set; }
        public DateTime LastEditedTime { get; set; }
    }
}
