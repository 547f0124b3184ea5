/*
 * SQLite row keyed by session id, so each session is stored once.
 */
using SQLite;

namespace CalvaZo
{
	public class MySchedule
	{
		[PrimaryKey]
		public string SessionId { get; set; }
	}
}
