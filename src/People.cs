/*
 * Plain entry for a person: id, user name, position, location and picture.
 */
namespace CalvaZo
{
	public class People
	{
		public People ()
		{
		}

		public string Id { get; set; }

		public string UserName { get; set; }

		public string Position { get; set; }

		public string Location { get; set; }

		public string DpPic { get; set; }
	}
}
