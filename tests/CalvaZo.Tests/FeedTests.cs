/*
 * Drives the activity feed on a simulated phone and checks each screen against the shared server.
 * Each test gets a phone inside the event through InFeed, then acts through taps, typing and
 * refreshes on Device. It reads the result from the feed adapter, from the local SQLClient tables,
 * or from the server through Remote. Remote and Token call the server's v1 API over HttpClient
 * with a bearer token, as a second phone would. Posts made that way reach the app only through its
 * own refresh or poll. The feed's rows are one more than postList, so row numbers passed to Tap
 * are a postList index plus one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using Android.App;
using CalvaZo.Android;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaZo.Tests
{
	/// <summary>
	/// The activity feed (jobs J8 to J13): reading, writing, comments, likes, the "more" menu and
	/// media. The server is shared by all tests, so counts are read from it rather than assumed.
	/// </summary>
	[Collection("App")]
	public class FeedTests
	{
		[Fact]
		public void FeedShowsThePostsNewestFirstPageByPageAndAPullBringsANewerOne()
		{
			var phone = InFeed();
			var posts = Adapter(phone).postList;
			// The server's count, with a limit high enough for every post, is the reference,
			// because other tests add posts to the same event.
			var onServer = Remote("GET", "mPost?eventId=102&limit=1000", Utility.AuthToken)["Result"].Count();
			// Having more than Utility.Limit posts means the equality on the next line holds only
			// if the feed loaded past its first page.
			Assert.True(onServer > Utility.Limit);
			Assert.Equal(onServer, posts.Count);
			// The ids as listed must equal the ids sorted by UpdatedDate descending, so any
			// out-of-order pair fails.
			Assert.Equal(posts.OrderByDescending(p => p.UpdatedDate).Select(p => p.Id), posts.Select(p => p.Id));
			// The adapter has one row more than postList; Tap and the row numbers below rely on
			// this offset.
			Assert.Equal(posts.Count + 1, Adapter(phone).ItemCount);
			Assert.Equal(2, SQLClient<PostFile>.Instance.GetAll().Count(f => f.PostId == "p-2"));
			Assert.Contains(SQLClient<PostComment>.Instance.GetAll(), c => c.PostsId == "p-1");

			// The Guid suffix keeps the text unique on the shared server, so no earlier post can
			// match it.
			var text = "Fresh from Bruno " + Guid.NewGuid().ToString("N");
			// Posted as another member straight to the server, so only the refresh on the next
			// line can bring it in.
			Remote("POST", "mPost", Token("bruno@calvazo.example", "bruno123"), new JObject { ["EventId"] = 102, ["Desc"] = text });
			phone.Refresh("recyclerView");
			Assert.Equal(text, Adapter(phone).postList[0].Desc);
			Assert.Contains("CommentTxt \"" + text + "\"", phone.Screen());
		}

		[Fact]
		public void AMemberWritesAPostWithPhotosThatTopsTheFeedAndAGuestIsSentToSignUp()
		{
			var guest = InFeed();
			// Without credentials the phone is a guest, so writing a post leads to sign-up instead
			// of the editor.
			guest.Tap("btnWritePost");
			Assert.IsType<AutoRegisterSignUpActivity>(guest.Current);

			var phone = InFeed("alice@calvazo.example", "alice123");
			// The gallery lists the files in DCIM under Platform.DataDir; the two files written
			// here become gridGallery items 0 and 1.
			var dcim = Directory.CreateDirectory(Path.Combine(Platform.DataDir, "sdcard", "DCIM")).FullName;
			File.WriteAllBytes(Path.Combine(dcim, "a.jpg"), new byte[] { 0xFF, 0xD8, 1, 2, 3, 4, 5, 6, 7, 8, 0xFF, 0xD9 });
			File.WriteAllBytes(Path.Combine(dcim, "b.jpg"), new byte[] { 0xFF, 0xD8, 8, 7, 6, 5, 4, 3, 2, 1, 0xFF, 0xD9 });
			phone.Tap("btnWritePost");
			var text = "Booth photos " + Guid.NewGuid().ToString("N");
			phone.Type("edtPost", text);
			phone.Tap("lytAddMedia");
			phone.Item("gridGallery", 0);
			phone.Item("gridGallery", 1);
			phone.Tap("txtDone");
			Assert.Contains("lstMedia: 2 rows", phone.Screen());
			// txtViewAction sends the post, after which the app is back on MainActivity with the
			// new post at index 0.
			phone.Tap("txtViewAction");

			Assert.IsType<MainActivity>(phone.Current);
			var top = Adapter(phone).postList[0];
			Assert.Equal(text, top.Desc);
			Assert.Equal(2, top.Images.Count);
			// The images were uploaded, so the post holds server URLs under images/uploads rather
			// than local paths.
			Assert.StartsWith(AppFixture.BaseUrl + "images/uploads/", top.Images[0]);
			// The server's copy is found by its unique text among the author's posts and must also
			// carry both images.
			Assert.Equal(2, Remote("GET", "mPost?eventId=102&userId=u-alice", Utility.AuthToken)["Result"].First(p => (string)p["Desc"] == text)["Images"].Count());

			// A post without comments opens with its body.
			phone.Tap("\"" + text + "\"");
			Assert.IsType<ActivityPostDetailActivity>(phone.Current);
			Assert.Contains("commentTxt \"" + text + "\"", phone.Screen());
			phone.Back();
		}

		[Fact]
		public void APostShowsItsCommentsASentOneAtOnceAndAnotherUsersByPolling()
		{
			var phone = InFeed("alice@calvazo.example", "alice123");
			phone.Tap("\"Looking forward to the keynote! Who else is here?\"");
			Assert.IsType<ActivityPostDetailActivity>(phone.Current);
			// An existing comment on this post shows that the detail screen loaded its comments.
			Assert.Contains("commentTxt \"Welcome, Bruno!\"", phone.Screen());

			// Shown by the refresh after sending, not by the poll 10 s later.
			var text = "See you at the keynote " + Guid.NewGuid().ToString("N").Substring(0, 6);
			phone.Type("edtComment", text);
			phone.Tap("txtIconSend");
			// Checked right after sending, well inside the ten-second poll, so only the refresh
			// after sending can have shown it.
			Assert.Contains("commentTxt \"" + text + "\"", phone.Screen());
			phone.Back();

			// Another user's comment arrives by the next poll.
			Utility.CommentTimerInterval = 1;
			try {
				phone.Tap("\"Looking forward to the keynote! Who else is here?\"");
				var other = "Bruno here " + Guid.NewGuid().ToString("N").Substring(0, 6);
				// Sent by another member straight to the server, so only the detail screen's poll
				// can bring it in.
				Remote("POST", "mPost/Comment", Token("bruno@calvazo.example", "bruno123"), new JObject { ["PostId"] = "p-1", ["Comment"] = other });
				// 2500 ms covers at least two polls at the shortened interval.
				phone.Wait(2500);
				Assert.Contains("commentTxt \"" + other + "\"", phone.Screen());
				phone.Back();
			} finally {
				Utility.CommentTimerInterval = 10;
			}
		}

		[Fact]
		public void APostScreenKeepsItsPostWhenAnotherIsLikedAndClosedScreensStopListening()
		{
			var phone = InFeed("alice@calvazo.example", "alice123");
			// Reads the private static OnPostChange delegate of PostService by reflection and
			// returns its subscribers, so the test can count who still listens.
			Func<Delegate[]> listeners = () => ((Delegate)typeof(PostService).GetField("OnPostChange", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).GetInvocationList();
			// Feed fragments subscribed before any post is opened; the last assertion expects the
			// same number.
			var feeds = listeners().Count(d => d.Target is ActivityFragment);
			phone.Tap("\"Looking forward to the keynote! Who else is here?\"");
			phone.Tap("\"Welcome, Bruno!\"");
			// Liking a post on the commenter's profile raises a post change while the detail
			// screen sits below; back on it, the original post must remain.
			phone.Tap("imgViewLikeImg");
			phone.Back();
			Assert.Contains("commentTxt \"Looking forward to the keynote! Who else is here?\"", phone.Screen());
			phone.Back();
			// Detail screens that were destroyed must have left the invocation list.
			Assert.DoesNotContain(listeners(), d => d.Target is ActivityPostDetailActivity a && a.IsDestroyed);
			// Another drawer entry and back to the feed: the old feed stops listening.
			phone.Menu("home");
			phone.Item("drawerLeft", 2);
			phone.Menu("home");
			phone.Item("drawerLeft", 0);
			Assert.Equal(feeds, listeners().Count(d => d.Target is ActivityFragment));
		}

		[Fact]
		public void ACommentOverTwoHundredCharactersIsStoppedOnBothCommentScreens()
		{
			var phone = InFeed("alice@calvazo.example", "alice123");
			// Counted on the server first, since other tests may already have commented on p-1.
			var before = CommentCount("p-1");
			// 201 characters is one over the limit; the 200-character comment below is the
			// accepted boundary.
			var tooLong = new string('x', 201);
			phone.Tap("\"Looking forward to the keynote! Who else is here?\"");
			phone.Type("edtComment", tooLong);
			phone.Tap("txtIconSend");
			Assert.Contains("A comment can have at most 200 characters.", phone.Screen());
			phone.Tap("\"OK\"");
			// After the dialog the rejected text stays in the box.
			Assert.Equal(tooLong, ((global::Android.Widget.EditText)phone.Find("edtComment")).Text);
			phone.Back();

			// FindIndex gives -1 when p-1 is not loaded, which makes row 0, and the next assertion
			// stops the test before it taps that extra row.
			var row = Adapter(phone).postList.FindIndex(p => p.Id == "p-1") + 1;
			Assert.True(row > 0);
			Tap(phone, row, "txtViewCommentCount");
			Assert.IsType<CommentActivity>(phone.Current);
			phone.Type("edtComment", tooLong);
			phone.Tap("txtIconSend");
			Assert.Contains("A comment can have at most 200 characters.", phone.Screen());
			phone.Tap("\"OK\"");
			// The rejected comment never reached the server.
			Assert.Equal(before, CommentCount("p-1"));

			var text = new string('y', 200);
			phone.Type("edtComment", text);
			phone.Tap("txtIconSend");
			Assert.Contains("userComment \"" + text + "\"", phone.Screen());
			Assert.Equal(before + 1, CommentCount("p-1"));
		}

		[Fact]
		public void LikeAndUnlikeShowTheServersCountWhichOpensTheLikers()
		{
			var phone = InFeed("alice@calvazo.example", "alice123");
			// The first post's state before the tap is the baseline for the server's answer.
			var post = Adapter(phone).postList[0];
			phone.Tap("imgViewLikeImg");
			var liked = ServerPost(post.Id);
			Assert.Equal(!post.IsLike, (bool)liked["IsLike"]);
			// The count moves opposite to the old flag: a liked post with 3 likes drops to 2, an
			// unliked one rises to 4.
			Assert.Equal(post.LikeCount + (post.IsLike ? -1 : 1), (int)liked["LikeCount"]);
			// The adapter must show the server's count, not one worked out locally.
			Assert.Equal((int)liked["LikeCount"], Adapter(phone).postList.Single(p => p.Id == post.Id).LikeCount);
			Assert.Contains("txtViewLikeCount \"" + liked["LikeCount"] + "\"", phone.Screen());

			Tap(phone, Adapter(phone).postList.FindIndex(p => p.Id == post.Id) + 1, "txtViewLikeCount");
			Assert.IsType<LikersActivity>(phone.Current);
			Assert.Contains("lstLikers: " + liked["LikeCount"] + " rows", phone.Screen());
			// The own name appears among the likers only while the post is liked.
			Assert.Equal((bool)liked["IsLike"], phone.Screen().Contains("Alice Martin"));
			phone.Back();

			// A second tap undoes the first, so both server and adapter must be back at the
			// baseline count.
			Tap(phone, Adapter(phone).postList.FindIndex(p => p.Id == post.Id) + 1, "imgViewLikeImg");
			Assert.Equal(post.LikeCount, (int)ServerPost(post.Id)["LikeCount"]);
			Assert.Equal(post.LikeCount, Adapter(phone).postList.Single(p => p.Id == post.Id).LikeCount);
		}

		[Fact]
		public void TheMoreMenuOffersWhatCommandsAllowAndHiddenOrDeletedPostsLeaveTheFeed()
		{
			var phone = InFeed("alice@calvazo.example", "alice123");
			var bruno = "Bruno's booth " + Guid.NewGuid().ToString("N");
			var mine = "Alice's booth " + Guid.NewGuid().ToString("N");
			var brunoId = (string)Remote("POST", "mPost", Token("bruno@calvazo.example", "bruno123"), new JObject { ["EventId"] = 102, ["Desc"] = bruno })["Result"]["Id"];
			// Created last and with the signed-in user's token, so after the refresh the own post
			// is newest and heads the feed.
			var mineId = (string)Remote("POST", "mPost", Utility.AuthToken, new JObject { ["EventId"] = 102, ["Desc"] = mine })["Result"]["Id"];
			phone.Refresh("swiperefresh");
			Assert.Equal(new[] { mineId, brunoId }, Adapter(phone).postList.Take(2).Select(p => p.Id));

			// The first imgMoreImage on screen belongs to the own post at the top.
			phone.Tap("imgMoreImage");
			var menu = phone.Screen();
			// The author is offered only delete; hide and report appear on other members' posts.
			Assert.Contains("txtDelete \"Delete post\"", menu);
			Assert.DoesNotContain("Hide post", menu);
			Assert.DoesNotContain("Report post", menu);
			phone.Tap("txtDelete");
			Assert.DoesNotContain(Adapter(phone).postList, p => p.Id == mineId);
			// Deletion removes the post from the local Post table and from the server, where
			// liking it now answers Failed.
			Assert.Null(SQLClient<Post>.Instance.GetById(mineId));
			Assert.Equal("Failed", (string)Remote("POST", "mPost/Like?postId=" + mineId, Utility.AuthToken)["Status"]);

			phone.Tap("imgMoreImage");
			menu = phone.Screen();
			// On another member's post, txtReply carries the hide label and txtReport the report
			// label; the test goes by the labels.
			Assert.Contains("txtReply \"Hide post\"", menu);
			Assert.Contains("txtReport \"Report post\"", menu);
			Assert.DoesNotContain("Delete post", menu);
			phone.Tap("txtReport");
			// Reporting shows a toast that the post is hidden, yet the post stays at the top of
			// the feed.
			Assert.Contains("toast: \"The post is hidden.\"", phone.Screen());
			Assert.Equal(brunoId, Adapter(phone).postList[0].Id);
			phone.Tap("imgMoreImage");
			phone.Tap("txtReply");
			// Hiding removes the post from the adapter and from the server's list for this user.
			Assert.DoesNotContain(Adapter(phone).postList, p => p.Id == brunoId);
			Assert.DoesNotContain(Remote("GET", "mPost?eventId=102&limit=1000", Utility.AuthToken)["Result"], p => (string)p["Id"] == brunoId);
		}

		[Fact]
		public void AudioPlaysInTheSharedPlayerAVideoOpensItsPlayerAndImagesPage()
		{
			var phone = InFeed();
			var screen = phone.Screen();
			// The app puts its media host before a video's thumbnail and an audio path.
			Assert.Contains("videoThumbnail <http://api.postmedia.example/images/posts/robot-demo.jpg?w=320>", screen);
			// Back from the likers of a post with audio, no audio plays untapped.
			Tap(phone, Adapter(phone).postList.FindIndex(p => p.Audios != null && p.Audios.Count > 0) + 1, "txtViewLikeCount");
			phone.Back();
			// mediaPlayer stays null until a play icon is tapped.
			Assert.Null(Adapter(phone).mediaPlayer);
			phone.Tap("txtPlayIcon");
			var player = Adapter(phone).mediaPlayer;
			// The post's audio path is prefixed with the media host, like the video thumbnail
			// above.
			Assert.Equal("http://api.postmedia.example/images/media/keynote-teaser.mp3", player.DataSource);
			Assert.True(player.IsPlaying);
			// A clip played to its end lets its player go and plays again on the next tap; a tap
			// that stops it lets that player go too.
			Platform.RunOnUi(player.PlayToEnd);
			Assert.Equal(global::Android.Media.MediaPlayerState.End, player.State);
			phone.Tap("txtPlayIcon");
			// The next tap makes a new player, so the reference is read again from the adapter.
			player = Adapter(phone).mediaPlayer;
			Assert.True(player.IsPlaying);
			phone.Tap("txtPlayIcon");
			// Tapping a playing clip stops it and ends that same player.
			Assert.Equal(global::Android.Media.MediaPlayerState.End, player.State);

			phone.Tap("lytPlayVideo");
			Assert.IsType<PostVideoPlayerActivity>(phone.Current);
			var video = (global::Android.Widget.VideoView)phone.Find("videoView");
			// Unlike the thumbnail, the video itself comes from the app's server base URL.
			Assert.Equal(AppFixture.BaseUrl + "media/robot-demo.mp4", video.VideoUri.ToString());
			Assert.True(video.IsPlaying);
			phone.Back();

			// A clip playing on a post's screen lets its player go when it ends and when the screen
			// is left.
			phone.Tap("\"A short teaser for the keynote.\"");
			phone.Tap("txtPlayIcon");
			// The detail screen has its own adapter and player, separate from the feed's.
			player = ((ActivityPostDetailActivity)phone.Current).activityPostDetailAdapter.mediaPlayer;
			Platform.RunOnUi(player.PlayToEnd);
			Assert.Equal(global::Android.Media.MediaPlayerState.End, player.State);
			phone.Tap("txtPlayIcon");
			player = ((ActivityPostDetailActivity)phone.Current).activityPostDetailAdapter.mediaPlayer;
			Assert.True(player.IsPlaying);
			phone.Back();
			// Leaving the screen ends the player that was still playing.
			Assert.Equal(global::Android.Media.MediaPlayerState.End, player.State);

			phone.Tap("\"Our first impressions from the exhibition floor.\"");
			Assert.IsType<ActivityPostDetailActivity>(phone.Current);
			var pager = (global::Android.Support.V4.View.ViewPager)phone.Find("pager_introduction");
			Assert.IsType<PostDetailImagePaginationAdapter>(pager.Adapter);
			// One page per image of the post; a left swipe shows the second.
			Assert.Equal(2, pager.Adapter.Count);
			Assert.Contains("imgPostPage <" + AppFixture.BaseUrl + "images/posts/floor-1.jpg>", phone.Screen());
			phone.Swipe("pager_introduction", "left");
			Assert.Contains("imgPostPage <" + AppFixture.BaseUrl + "images/posts/floor-2.jpg>", phone.Screen());
			phone.Back();
			// No error may have been recorded at any point in the test.
			Assert.Empty(Platform.Errors);
		}

		/// <summary>A guest, or a member once logged in, inside event 102 on its feed.</summary>
		internal static Device InFeed(string email = null, string password = null)
		{
			// A null email leaves the phone as a guest.
			var phone = AppFixture.Phone();
			if (email != null)
				AppFixture.SignIn(phone, email, password);
			phone.Item("stickyEventsListView", 1);
			// If the event still needs joining, its detail screen opens first and
			// txtView_eventStatus passes it; either way the phone must end on MainActivity.
			if (phone.Current is EventDetailActivity)
				phone.Tap("txtView_eventStatus");
			Assert.IsType<MainActivity>(phone.Current);
			return phone;
		}

		static ActivityRecyclerViewAdapter Adapter(Device phone)
		{
			// Taken off the RecyclerView, so tests can read postList and mediaPlayer directly.
			return (ActivityRecyclerViewAdapter)((global::Android.Support.V7.Widget.RecyclerView)phone.Find("recyclerView")).GetAdapter();
		}

		/// <summary>A finger on a view of one row of the feed.</summary>
		static void Tap(Device phone, int row, string id)
		{
			var holder = ((global::Android.Support.V7.Widget.RecyclerView)phone.Find("recyclerView")).HolderAt(row);
			// The view id is looked up by name in Resource.Id through reflection.
			var view = holder.ItemView.FindViewById<global::Android.Views.View>((int)typeof(Resource.Id).GetField(id).GetValue(null));
			Platform.RunOnUi(() => {
				// Climbs from the view to the nearest ancestor with a click handler, since the
				// handler may sit on a parent layout, clicks it and stops.
				for (var v = view; v != null; v = v.Parent as global::Android.Views.View)
					if (v.HasClickHandler) { v.PerformClick(); return; }
			});
			// Lets the app settle before the test reads the screen.
			phone.Idle();
		}

		static JToken ServerPost(string id)
		{
			// Single throws if the post is missing or listed twice, failing the test.
			return Remote("GET", "mPost?eventId=102&limit=1000", Utility.AuthToken)["Result"].Single(p => (string)p["Id"] == id);
		}

		static int CommentCount(string postId)
		{
			// Sent without a token; comments are read as a guest.
			return Remote("GET", "mPost/Comments?postId=" + postId, null)["Result"].Count();
		}

		internal static string Token(string email, string password)
		{
			using (var client = new HttpClient()) {
				var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "password" }, { "username", email }, { "password", password } });
				// Uses the password grant on v1/token and returns only access_token; blocking on
				// Result makes each call finish before the test goes on.
				return (string)JObject.Parse(client.PostAsync(AppFixture.BaseUrl + "v1/token", form).Result.Content.ReadAsStringAsync().Result)["access_token"];
			}
		}

		/// <summary>A call to the server as another phone of the given bearer would make it.</summary>
		internal static JObject Remote(string method, string path, string token, JObject body = null)
		{
			using (var client = new HttpClient()) {
				// A null token sends no Authorization header, as a guest would.
				if (token != null)
					client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
				var request = new HttpRequestMessage(new HttpMethod(method), AppFixture.BaseUrl + "v1/" + path);
				if (body != null)
					request.Content = new StringContent(body.ToString(), System.Text.Encoding.UTF8, "application/json");
				// The reply is parsed whatever the status code, so callers check Status or Result
				// themselves.
				return JObject.Parse(client.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
			}
		}
	}
}
