/*
 * Holds an album's id, title and an integer Photo value.
 */
namespace CalvaZo
{
	public class AlbumGallery
	{
		public AlbumGallery()
		{
		}
		public string Id
		{ get; set; }
		public string Title
		{ get; set; }
		public int Photo
		{ get; set; }
	}
}
