/*
 * SQLite row for a session saved against an event: the session's title and date, with start and
 * end times of day held as TimeSpan.
 */
using System;
using SQLite;

namespace CalvaZo
{
    public class Bookmark
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int EventId { get; set; }
        public string SessionId { get; set; }
        public string SessionTitle { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public DateTime SessionDate { get; set; }
    }
}
