using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalvaZo
{
	/// <summary>
	/// The activity feed of the current event: posts with their files, likes and comments, and
	/// the actions on a post. Screens showing posts hear of changes through OnPostChange and
	/// OnPostDeleted.
	/// </summary>
	public class PostService : BaseService<Post>
	{
		static PostService _instance;

		/// <summary>
		/// Static, so a change made through any instance reaches every screen.
		/// </summary>
		public static event Action<Post> OnPostChange;
		public static event Action<string> OnPostDeleted;

		public PostService() : base()
		{
		}

		public static PostService Instance
		{
			get {
				if (_instance == null)
					_instance = new PostService();
				return _instance;
			}
		}

		public override string ServiceName
		{
			get {
				return "mPost";
			}
		}

		/// <summary>
		/// One page of the event's feed: FirstTime the newest page, LoadMore the page before the
		/// oldest stored post, PullToRefresh what changed since the newest stored post. Storing the
		/// posts is left to the caller; posts the server reports deleted are removed here. Never
		/// returns null.
		/// </summary>
		public async Task<PostsResult> GetPostByEventId(APIGetType getType)
		{
			PostsResult result = null;
			try {
				string url = string.Format("{0}?eventId={1}", ServiceName, Utility.EventId);
				var storedPosts = SQLClient<Post>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).ToList();
				if (getType == APIGetType.LoadMore && storedPosts.Count > 0)
					url = string.Format("{0}&earlierThan={1}", url, storedPosts.Min(x => x.UpdatedDate).ToString("yyyy-MM-ddTHH:mm:ssZ"));
				else if (getType == APIGetType.PullToRefresh && storedPosts.Count > 0)
					url = string.Format("{0}&since={1}", url, storedPosts.Max(x => x.UpdatedDate).ToString("yyyy-MM-ddTHH:mm:ssZ"));

				result = await APIClient.Instance.ProcessGetRequestAsync<PostsResult>(url, "application/json");
				if (result != null && result.IsSuccess && result.DeletedIds != null) {
					foreach (var id in result.DeletedIds)
						RemovePost(id);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler("PostService", "GetPostByEventId", ex);
			}
			if (result == null) {
				result = new PostsResult();
				result.Status = "Failed";
				result.ErrorMessage = "Server Failed";
			}
			return result;
		}

		/// <summary>
		/// The posts of one user in the current event, newest first: LoadMore those older than
		/// ticks. Not stored; null on failure.
		/// </summary>
		public async Task<List<Post>> GetUserPosts(string userId, APIGetType getType, long ticks)
		{
			List<Post> list = null;
			try {
				string url = string.Format("{0}?eventId={1}&userId={2}", ServiceName, Utility.EventId, userId);
				if (getType == APIGetType.LoadMore && ticks > 0)
					url = string.Format("{0}&earlierThan={1}", url, new DateTime(ticks).ToString("yyyy-MM-ddTHH:mm:ss.fff"));
				var response = await APIClient.Instance.ProcessGetRequestAsync<PostsResult>(url, "application/json");
				if (response != null && response.IsSuccess)
					list = response.Posts;
			} catch (Exception ex) {
				Utility.ExceptionHandler("PostService", "GetUserPosts", ex);
			}
			return list;
		}

		/// <summary>
		/// The comments of a post in the given order: FirstTime all of them, LoadMore those older
		/// than ticks, PullToRefresh those newer than ticks. An empty list on failure.
		/// </summary>
		public async Task<List<CommentModel>> GetComments(APIGetType getType, OrderType orderType, long ticks, string postId)
		{
			var list = new List<CommentModel>();
			try {
				string url = string.Format("{0}/Comments?postId={1}&order={2}", ServiceName, postId, orderType.ToString().ToLower());
				if (getType == APIGetType.LoadMore && ticks > 0)
					url = string.Format("{0}&earlierThan={1}", url, new DateTime(ticks).ToString("yyyy-MM-ddTHH:mm:ss.fff"));
				else if (getType == APIGetType.PullToRefresh && ticks > 0)
					url = string.Format("{0}&since={1}", url, new DateTime(ticks).ToString("yyyy-MM-ddTHH:mm:ss.fff"));

				var response = await APIClient.Instance.ProcessGetRequestAsync<JResponse>(url, "application/json");
				if (response != null && response.Result != null)
					list = response.Result.ToString().Deserialize<List<CommentModel>>();
			} catch (Exception ex) {
				Utility.ExceptionHandler("PostService", "GetComments", ex);
			}
			return list;
		}

		/// <summary>
		/// Adds a comment to the post; the screen reloads the comments to show it.
		/// </summary>
		public async Task<JResponse> PostComment(string postId, string text)
		{
			JResponse response = null;
			try {
				var payload = new JObject();
				payload.Add("PostId", postId);
				payload.Add("Comment", text);
				response = await SaveAsync(payload, "/Comment", false);
			} catch (Exception ex) {
				Utility.ExceptionHandler("PostService", "PostComment", ex);
			}
			return response;
		}

		/// <summary>
		/// Likes or unlikes a post; the post comes back with its new state and is stored, and
		/// announced through OnPostChange when notify is set.
		/// </summary>
		public async Task<JResponse<Post>> LikePost(string postId, bool like, bool notify)
		{
			var response = await SaveAsyncDeserialized(null, string.Format("/Like?postId={0}&like={1}", postId, like));
			try {
				if (response != null && response.Result != null)
					StorePost(response.Result, notify);
			} catch (Exception ex) {
				Utility.ExceptionHandler("PostService", "LikePost", ex);
			}
			return response;
		}

		/// <summary>
		/// Hides the post from this user's feed.
		/// </summary>
		public async Task<JResponse> HidePost(string postId)
		{
			var response = await SaveAsync(string.Format("/Hide?postId={0}", postId));
			if (response != null && response.IsSuccess)
				RemovePost(postId);
			return response ?? Failed();
		}

		/// <summary>
		/// Deletes the user's own post.
		/// </summary>
		public async Task<JResponse> DeletePost(string postId)
		{
			var response = await DeleteAsync(string.Format("/Delete?postId={0}", postId));
			if (response != null && response.IsSuccess)
				RemovePost(postId);
			return response;
		}

		/// <summary>
		/// Reports the post to the event's moderators; the post stays in the feed.
		/// </summary>
		public async Task<JResponse> ReportPost(string postId)
		{
			var response = await SaveAsync(string.Format("/Report?postId={0}", postId));
			return response ?? Failed();
		}

		/// <summary>
		/// Posts a text with images and videos (paths of files on the phone), each sent inline as
		/// a data url. The new post is stored and announced.
		/// </summary>
		public async Task<JResponse<Post>> SavePost(string text, List<string> imagePaths, List<string> videoPaths)
		{
			JResponse<Post> response = null;
			try {
				var payload = new JObject();
				payload.Add("EventId", Utility.EventId);
				payload.Add("Desc", text);
				payload.Add("Images", new JArray((imagePaths ?? new List<string>()).Select(x => ToDataUrl(x, Utility.byteArrayPrefix)).ToArray()));
				payload.Add("VideoList", new JArray((videoPaths ?? new List<string>()).Select(x => new JObject { { "VideoUrl", ToDataUrl(x, "data:video/mp4;base64,") } }).ToArray()));
				response = await SaveAsyncDeserialized(payload);
				if (response != null && response.Result != null)
					StorePost(response.Result, true);
			} catch (Exception ex) {
				Utility.ExceptionHandler("PostService", "SavePost", ex);
			}
			return response;
		}

		/// <summary>
		/// The users who liked the post; an empty list on failure.
		/// </summary>
		public async Task<List<By>> GetLikers(string postId)
		{
			var list = new List<By>();
			try {
				var response = await APIClient.Instance.ProcessGetRequestAsync<JResponse>(string.Format("{0}/Likers?postId={1}", ServiceName, postId), "application/json");
				if (response != null && response.Result != null)
					list = response.Result.ToString().Deserialize<List<By>>();
			} catch (Exception ex) {
				Utility.ExceptionHandler("PostService", "GetLikers", ex);
			}
			return list;
		}

		static string ToDataUrl(string path, string prefix)
		{
			return prefix + Convert.ToBase64String(File.ReadAllBytes(path));
		}

		static void StorePost(Post post, bool notify)
		{
			if (post == null)
				return;
			SQLClient<Post>.Instance.InsertOrReplace(post);
			if (notify && OnPostChange != null)
				OnPostChange(post);
		}

		static void RemovePost(string postId)
		{
			SQLClient<Post>.Instance.DeleteById(postId);
			if (OnPostDeleted != null)
				OnPostDeleted(postId);
		}

		static JResponse Failed()
		{
			var response = new JResponse();
			response.Status = "Failed";
			response.ErrorMessage = "Server Failed";
			return response;
		}
	}

	/// <summary>
	/// A page of the feed as the server answers it: the envelope of a JResponse whose Result is
	/// the posts, with the files, likes and comments that go with them beside it.
	/// </summary>
	public class PostsResult
	{
		public string Status { get; set; }
		public string ErrorMessage { get; set; }
		public List<string> DeletedIds { get; set; }

		[JsonProperty("Result")]
		public List<Post> Posts { get; set; } = new List<Post>();
		public List<PostFile> Files { get; set; } = new List<PostFile>();
		public List<PostLike> Likes { get; set; } = new List<PostLike>();
		public List<PostComment> Comments { get; set; } = new List<PostComment>();

		[JsonIgnore]
		public bool IsSuccess {
			get { return Status == Constants.SUCCESS_CODE; }
		}

		/// <summary>
		/// The server's reason when the page could not be had.
		/// </summary>
		[JsonIgnore]
		public string Message {
			get { return ErrorMessage; }
		}
	}
}
