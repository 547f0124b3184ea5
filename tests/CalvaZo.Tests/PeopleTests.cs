/*
 * Checks profiles, follows and the participant list on a simulated phone against the shared
 * server. It reuses FeedTests' helpers through a static using: InFeed to reach the feed, and
 * Remote and Token to act on the server directly. Follow state is read with Following before each
 * change, so the expected result is the opposite of what the server had. Local state is checked in
 * the Participant table. A restart is a new phone opened on the same data directory.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using CalvaZo.Android;
using Newtonsoft.Json.Linq;
using Xunit;
using static CalvaZo.Tests.FeedTests;

namespace CalvaZo.Tests
{
	/// <summary>
	/// People (jobs J4, J15 to J17): the own profile and its editor, other people's profiles
	/// and posts, follows, and the participant list. The server is shared by all tests, so a
	/// state is read from it before it is changed.
	/// </summary>
	[Collection("App")]
	public class PeopleTests
	{
		/// <summary>
		/// Drawer row that opens the participant list.
		/// </summary>
		const int ParticipantsRow = 14;

		[Fact]
		public void TheDrawerHeaderOpensTheOwnProfileWhoseEditsShowInTheDrawerAndStayAfterARestart()
		{
			// A new address on every run, so registration succeeds on the shared server.
			var email = "dora." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@calvazo.example";
			Assert.Equal("Success", (string)Remote("POST", "mAccount/Register", null, new JObject { ["Email"] = email, ["Password"] = "dora123", ["FirstName"] = "Dora", ["LastName"] = "Quell", ["Position"] = "Guide" })["Status"]);
			var phone = InFeed(email, "dora123");
			// Made after signing in and with Utility.AuthToken, so the post belongs to the new
			// account and shows on its profile.
			Remote("POST", "mPost", Utility.AuthToken, new JObject { ["EventId"] = 102, ["Desc"] = "Dora was here" });
			var dcim = Directory.CreateDirectory(Path.Combine(Platform.DataDir, "sdcard", "DCIM")).FullName;
			// A single gallery file becomes gridGallery item 0 for the new picture.
			File.WriteAllBytes(Path.Combine(dcim, "me.jpg"), new byte[] { 0xFF, 0xD8, 1, 2, 3, 4, 5, 6, 7, 8, 0xFF, 0xD9 });

			phone.Menu("home");
			phone.Tap("txtViewUserName");
			Assert.IsType<UserProfileActivity>(phone.Current);
			var screen = phone.Screen();
			Assert.Contains("txtProfileName \"Dora Quell\"", screen);
			Assert.Contains("txtProfileDesignation \"Guide\"", screen);
			Assert.Contains("txt_Comment \"Dora was here\"", screen);

			// The action_save menu item opens the profile editor.
			phone.Menu("action_save");
			Assert.IsType<ProfileSettingActivity>(phone.Current);
			phone.Type("edtPosition", "Curator");
			phone.Tap("txtChangePhoto");
			phone.Item("gridGallery", 0);
			phone.Tap("txtDone");
			Assert.IsType<CropImageClassActivity>(phone.Current);
			// A crop that cannot be written (a file where its folder goes) keeps the screen.
			var blocker = Path.Combine(Directory.CreateDirectory(Path.Combine(Platform.DataDir, "cache")).FullName, "ImageFolder");
			File.WriteAllText(blocker, "");
			phone.Tap("txtDone");
			Assert.IsType<CropImageClassActivity>(phone.Current);
			Assert.Empty(Platform.Errors);
			// With the blocking file gone, the same crop is tried again and goes through.
			File.Delete(blocker);
			phone.Tap("txtDone");
			phone.Tap("txtViewAction");
			screen = phone.Screen();
			Assert.Contains("toast: \"Your profile has been saved.\"", screen);
			Assert.Contains("txtProfileDesignation \"Curator\"", screen);
			// The uploaded picture's URL is taken from the server and used to check the drawer.
			var picture = (string)Remote("GET", "mAccount/GetProfile", Utility.AuthToken)["Result"]["ImagePath"];
			Assert.StartsWith(AppFixture.BaseUrl + "images/uploads/profile-", picture);

			phone.Back();
			Assert.Contains("txtViewUserDesignation \"Curator\"", phone.Screen());
			Assert.Contains("imgViewUserPic <" + picture, phone.Screen());

			// A new phone on the same data directory is a restart; it must open on MainActivity
			// with the saved designation and picture.
			phone = AppFixture.Phone(dataDir: Platform.DataDir);
			Assert.IsType<MainActivity>(phone.Current);
			phone.Menu("home");
			Assert.Contains("txtViewUserDesignation \"Curator\"", phone.Screen());
			Assert.Contains("imgViewUserPic <" + picture, phone.Screen());
		}

		[Fact]
		public void TappingAPostsAuthorACommenterOrAParticipantOpensTheirProfileWithTheirPosts()
		{
			var phone = InFeed("alice@calvazo.example", "alice123");
			phone.Tap("\"Bruno Keller\"");
			Assert.IsType<UserProfileActivity>(phone.Current);
			Assert.Contains("txtProfileName \"Bruno Keller\"", phone.Screen());
			var posts = ((UserProfileActivity)phone.Current).feedList;
			Assert.NotEmpty(posts);
			// Every post on the profile is by that user, and their number equals the server's
			// count for that user in event 102.
			Assert.All(posts, p => Assert.Equal("u-bruno", p.By.UserId));
			Assert.Equal(Remote("GET", "mPost?eventId=102&userId=u-bruno&limit=1000", Utility.AuthToken)["Result"].Count(), posts.Count);
			phone.Back();

			phone.Tap("\"Looking forward to the keynote! Who else is here?\"");
			// Tapping the commenter opens the commenter's profile, not the post author's.
			phone.Tap("\"Welcome, Bruno!\"");
			Assert.IsType<UserProfileActivity>(phone.Current);
			Assert.Contains("txtProfileName \"Carla Stein\"", phone.Screen());
			Assert.Contains("txt_Comment \"A short teaser for the keynote.\"", phone.Screen());
			phone.Back();
			// Two steps back: from the profile, then from the detail screen.
			phone.Back();

			phone.Menu("home");
			phone.Item("drawerLeft", ParticipantsRow);
			phone.Tap("\"Hugo Weber\"");
			Assert.IsType<UserProfileActivity>(phone.Current);
			Assert.Contains("txt_Comment \"Coffee is on Harbor Bank at the lounge.\"", phone.Screen());
		}

		[Fact]
		public void FollowAndUnfollowFromAProfileAndTheParticipantListFollowTheServer()
		{
			var phone = InFeed("alice@calvazo.example", "alice123");
			phone.Menu("home");
			phone.Item("drawerLeft", ParticipantsRow);
			var before = Following("u-hugo");
			phone.Tap("\"Hugo Weber\"");
			phone.Tap("lytFolow");
			// The expected label after the tap is the opposite state: a follow reads Following, an
			// unfollow Follow.
			Assert.Equal(!before, Following("u-hugo"));
			Assert.Contains("txt_UserFollow \"" + (before ? "Follow" : "Following") + "\"", phone.Screen());
			phone.Back();
			// Back on the list, the stored participant reflects the new state.
			Assert.Equal(!before, Stored("u-hugo").IsFollowing);

			// The participant row's icon: the stored flag flips at once and the server agrees.
			var first = ((ParticipantListAdapter)((global::Android.Widget.ListView)phone.Find("participantListView")).Adapter)[0];
			phone.Tap("imgViewAdd");
			Assert.Equal(!first.IsFollowing, Stored(first.UserId).IsFollowing);
			Assert.Equal(!first.IsFollowing, Following(first.UserId));
		}

		[Fact]
		public void FollowingAnUnknownUserShowsTheServersRefusal()
		{
			var phone = AppFixture.Phone();
			AppFixture.SignIn(phone, "alice@calvazo.example", "alice123");
			// The profile is started with a User extra whose id the server does not know.
			phone.Start("UserProfileActivity", "User={\"UserId\":\"u-nobody\",\"FirstName\":\"Nobody\"}");
			phone.Tap("lytFolow");
			var screen = phone.Screen();
			Assert.Contains("toast: \"User not found\"", screen);
			// After the refusal the button still reads Follow.
			Assert.Contains("txt_UserFollow \"Follow\"", screen);
		}

		[Fact]
		public void AGuestIsSentToSignUpFromTheOwnProfileAParticipantAndAFollow()
		{
			var phone = InFeed();
			phone.Menu("home");
			phone.Tap("txtViewUserName");
			Assert.IsType<AutoRegisterSignUpActivity>(phone.Current);
			phone.Back();
			phone.Item("drawerLeft", ParticipantsRow);
			phone.Item("participantListView", 1);
			Assert.IsType<AutoRegisterSignUpActivity>(phone.Current);
			phone.Back();
			phone.Tap("imgViewAdd");
			Assert.IsType<AutoRegisterSignUpActivity>(phone.Current);
			phone.Back();
			phone.Start("UserProfileActivity", "User={\"UserId\":\"u-bruno\",\"FirstName\":\"Bruno\"}");
			phone.Tap("lytFolow");
			Assert.IsType<AutoRegisterSignUpActivity>(phone.Current);
			// The guest's follow never reached the server.
			Assert.False(Following("u-bruno"));
		}

		[Fact]
		public void ParticipantsComePageByPageAndAPullBringsANewcomer()
		{
			var phone = InFeed();
			phone.Menu("home");
			phone.Item("drawerLeft", ParticipantsRow);
			// Read without a token, with a limit high enough for every participant.
			var onServer = Remote("GET", "mParticipant?eventId=102&limit=1000", null)["Result"].Count();
			// More than Utility.Limit participants means the full count shows only if paging
			// reached the last page.
			Assert.True(onServer > Utility.Limit);
			Assert.Contains("participantListView: " + onServer + " rows", phone.Screen());
			// Back from a profile reloads the first page; paging goes on to the last one.
			phone.Item("participantListView", 1);
			phone.Back();
			Assert.Contains("participantListView: " + onServer + " rows", phone.Screen());
			Assert.Contains("likerName \"Alice Martin\"", phone.Screen());

			// A newcomer without a first name gets a row without a letter, bound like the rest.
			foreach (var first in new[] { "", "Nina" })
			{
				var email = "newcomer." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@calvazo.example";
				// Each registration returns a token, and activating event 102 with it puts the
				// newcomer into the participant list.
				var token = (string)Remote("POST", "mAccount/Register", null, new JObject { ["Email"] = email, ["Password"] = "newcomer1", ["FirstName"] = first, ["LastName"] = "Newcomer" })["Result"]["access_token"];
				Remote("POST", "mEvent/ActivateEvent?eventId=102", token);
			}
			phone.Refresh("participantListView");
			// The named newcomer gets the letter N; the one with an empty first name shows a
			// leading space and no letter.
			Assert.Contains("[0] txtEmptyImage \"N\" | likerName \"Nina Newcomer\"", phone.Screen());
			Assert.Contains("likerName \" Newcomer\" | imgViewAdd @plus", phone.Screen());
			Assert.Empty(Platform.Errors);
		}

		static bool Following(string userId)
		{
			// Asks the server, as the signed-in user, whether that user is followed.
			return (bool)Remote("GET", "mUser?userId=" + userId, Utility.AuthToken)["Result"]["IsFollowing"];
		}

		static Participant Stored(string userId)
		{
			// First throws when the participant is not stored locally for event 102.
			return SQLClient<Participant>.Instance.GetAll().First(p => p.UserId == userId && p.EventId == 102);
		}

	}
}
