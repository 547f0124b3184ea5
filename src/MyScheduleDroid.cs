/*
 * SQLite row with an auto-numbered key, so session ids may repeat.
 */
using SQLite;

namespace CalvaZo
{
	public class MyScheduleDroid
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		public string SessionId { get; set; }
	}
}
