/*
 * SQLite row keyed by Id that stores a URL and title for an event feature.
 */
using SQLite;
namespace CalvaZo
{
	public class WebViewModel
	{
		public WebViewModel()
		{ }
		[PrimaryKey]
		public string Id
		{ get; set; }
		public string URL
		{ get; set; }
		public string Title
		{ get; set; }
		public int EventId { get; set; }
		public int EventFeatureId { get; set; }
	}
}
