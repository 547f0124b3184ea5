/*
 * Holds an API name paired with a modified-since value as text.
 */
using SQLite;

namespace CalvaZo
{
	public class ApiModifiedDate
	{

		public ApiModifiedDate ()
		{
		}

		public string APIName { get; set; }

		public string ModifiedSince { get; set; }
	}
}
