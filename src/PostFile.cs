using SQLite;

namespace CalvaZo
{
	/// <summary>
	/// A file (image, audio or video) of a post, as the posts feed lists it.
	/// </summary>
	public class PostFile
	{
		[PrimaryKey]
		public int Id { get; set; }
		public string PostId { get; set; }
	}

	/// <summary>
	/// A like given to a post.
	/// </summary>
	public class PostLike
	{
		[PrimaryKey]
		public string Id { get; set; }
		public string PostsId { get; set; }
	}

	/// <summary>
	/// A comment made on a post.
	/// </summary>
	public class PostComment
	{
		[PrimaryKey]
		public string Id { get; set; }
		public string PostsId { get; set; }
	}
}
