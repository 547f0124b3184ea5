/*
 * Exercises the speaker, sponsor and exhibitor screens of event 102, as a guest or as a signed-in
 * attendee, through the drawer rows listed below. Rows counts what the adapter view currently
 * holds, and ServerRows reads the same lists straight from the server with the app's token. A
 * follow or a reminder is therefore checked both in the local SQLClient tables and on the server.
 * Tests that need extra data insert into a local table, or add a row to the server Store under its
 * lock and remove it in finally.
 */
using System.Linq;
using System.Net.Http;
using Android.App;
using CalvaZo.Android;
using CalvaZo.Server;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaZo.Tests
{
	/// <summary>
	/// Speakers, sponsors and exhibitors (jobs J25 to J28): lists, search, details and follows.
	/// </summary>
	[Collection("App")]
	public class DirectoryTests
	{
		// Drawer rows of event 102: 2 Schedule, 3 Speakers, 4 Exhibitors, 5 Sponsors.
		static Device InEvent(string email = null, string password = null)
		{
			// A guest's row 1 opens the event's details, which need the check-in tap. A signed-in
			// attendee who is already checked in lands on the main screen directly, so the tap is
			// skipped. Either way the helper must end on MainActivity.
			var phone = AppFixture.Phone();
			if (email != null)
				AppFixture.SignIn(phone, email, password);
			phone.Item("stickyEventsListView", 1);
			if (phone.Current is EventDetailActivity)
				phone.Tap("txtView_eventStatus");
			Assert.IsType<MainActivity>(phone.Current);
			return phone;
		}

		static void Open(Device phone, int drawerRow)
		{
			phone.Menu("home");
			phone.Item("drawerLeft", drawerRow);
		}

		static int Rows(Device phone, string list)
		{
			// Count is the adapter view's current count, so a filtered list gives the filtered
			// number. A missing view throws on the null cast result.
			return ((global::Android.Widget.AdapterView)phone.Find(list)).Count;
		}

		/// <summary>The rows the server holds for the signed-in user, as its list call answers.</summary>
		static JArray ServerRows(string path)
		{
			using (var client = new HttpClient())
			{
				client.DefaultRequestHeaders.Add("Authorization", "Bearer " + Utility.AuthToken);
				// The Result of the response must be an array, or the cast throws.
				return (JArray)JObject.Parse(client.GetStringAsync(AppFixture.BaseUrl + "v1/" + path).Result)["Result"];
			}
		}

		[Fact]
		public void SpeakersAreSearchedByNameAndASpeakerShowsContactsBiographyAndSessions()
		{
			var phone = InEvent();
			// The schedule is opened first so its sessions bring their speakers into the store
			// before the speaker list loads.
			Open(phone, 2);
			Open(phone, 3);
			Assert.Equal(3, Rows(phone, "speakers_list_view"));
			// The search ignores case. An upper-case part of a last name finds one speaker, and a
			// lower-case first name finds another.
			phone.Type("search_src_text", "OSE");
			Assert.Equal(1, Rows(phone, "speakers_list_view"));
			Assert.Contains("David Osei", phone.Screen());
			phone.Type("search_src_text", "elena");
			Assert.Contains("Elena Rossi", phone.Screen());
			phone.Type("search_src_text", "");
			Assert.Equal(3, Rows(phone, "speakers_list_view"));
			// Cleared again, the list holds this feature's speakers only, sorted by first name.
			SQLClient<Speaker>.Instance.Insert(new Speaker { Id = "sp-8", FirstName = "Otto", LastName = "Other", EventId = 102, EventFeatureId = 1099 });
			SQLClient<Speaker>.Instance.Insert(new Speaker { Id = "sp-9", FirstName = "Anna", LastName = "Berg", EventId = 102, EventFeatureId = 1003 });
			// Typing and clearing again rebuilds the list from the stored rows, picking up the two
			// inserts.
			phone.Type("search_src_text", "a");
			phone.Type("search_src_text", "");
			Assert.Equal(4, Rows(phone, "speakers_list_view"));
			// The pattern checks the order by first name. (.|\n)* spans lines, which a plain dot
			// would not.
			Assert.Matches("Anna Berg(.|\\n)*Carla Stein", phone.Screen());

			phone.Tap("\"Carla Stein\"");
			Assert.IsType<SpeakerDetailActivity>(phone.Current);
			var screen = phone.Screen();
			Assert.Contains("carla@calvazo.example", screen);
			Assert.Contains("a city of two million", screen);
			Assert.Contains("Opening Keynote: Energy for Cities", screen);
			phone.Tap("\"Opening Keynote: Energy for Cities\"");
			Assert.IsType<ScheduleDetailsActivity>(phone.Current);
			Assert.Empty(Platform.Errors);
		}

		[Fact]
		public void SpeakersFirstLoadedWithoutTheNetworkShowTheEmptyView()
		{
			var phone = InEvent();
			// No speaker stored yet (the schedule's sessions bring theirs), and the network down.
			DataBase.Instance.Conn.DeleteAll<Speaker>();
			// Disposing the shared client makes every later fetch fail.
			APIClient.Instance.Client.Dispose();
			Open(phone, 3);
			Assert.Contains("No speakers available.", phone.Screen());
			Assert.Null(phone.Find("lytLoader"));
		}

		[Fact]
		public void ASpeakersSessionTakesAReminderAsInTheSchedule()
		{
			var phone = InEvent("bruno@calvazo.example", "bruno123");
			Open(phone, 2);
			Open(phone, 3);
			phone.Tap("\"Carla Stein\"");
			// The reminder icon opens a picker. Choosing 30 minutes sets the session's reminder,
			// closes the dialog and keeps the speaker's details on screen.
			phone.Tap("txt_Session_ReminderIcon");
			phone.Tap("txt_30min");
			var screen = phone.Screen();
			Assert.Contains("Session_Reminder \"30\"", screen);
			Assert.DoesNotContain("-- dialog", screen);
			Assert.Contains("carla@calvazo.example", screen);
			Assert.Contains("a city of two million", screen);
			Assert.Matches("txtDateHeader.*\\n.*Opening Keynote.*\\n.*txtDateHeader.*\\n.*Closing Talk", screen);
			// The reminder must also exist as an alarm for s-1, and as a Reminder of 30 in the
			// server's UserSession for that session.
			Assert.Contains(Platform.Alarms, a => a.ToString().Contains("sessionId=s-1"));
			Assert.Equal(30, (int)ServerRows("mSession?eventId=102").First(s => (string)s["Id"] == "s-1")["UserSession"]["Reminder"]);
		}

		[Fact]
		public void SponsorsComeByLevelAndASponsorShowsContactsWebsiteAndProfile()
		{
			var phone = InEvent();
			Open(phone, 5);
			var screen = phone.Screen();
			Assert.Equal(3, Rows(phone, "Sponsor_StickyListView"));
			// Positions in the screen text check the order: the gold header, then its sponsor,
			// then the silver header.
			Assert.True(screen.IndexOf("GOLD") < screen.IndexOf("Harbor Bank") && screen.IndexOf("Harbor Bank") < screen.IndexOf("SILVER"));
			// The sponsor search ignores case, and clearing it restores the full list before the
			// detail is opened.
			phone.Type("search_src_text", "kite");
			Assert.Equal(1, Rows(phone, "Sponsor_StickyListView"));
			phone.Type("search_src_text", "");

			phone.Tap("\"Harbor Bank\"");
			Assert.IsType<SponsorsDetailActivity>(phone.Current);
			screen = phone.Screen();
			Assert.Contains("+49 40 555 0401", screen);
			Assert.Contains("https://harborbank.example", screen);
			Assert.Contains("Banking for the harbour city", screen);
		}

		[Fact]
		public void ASponsorWithoutALevelIsListedUnderNoHeader()
		{
			// A server sponsor row with no level field and rank 4. It becomes the fourth row,
			// shown at index 3 under no header, with its company's first letter where a logo would
			// be.
			var row = new JObject { ["Id"] = "sn-9", ["AspNetUserId"] = "u-nolevel", ["Company"] = "Quay Tools", ["Rank"] = 4, ["EventId"] = 102, ["EventFeatureId"] = 1005 };
			lock (Store.Current) Store.Current.T("Sponsors").Add(row);
			try
			{
				var phone = InEvent();
				Open(phone, 5);
				Assert.Equal(4, Rows(phone, "Sponsor_StickyListView"));
				Assert.Contains("[3] sponsortxt_EmptyText \"Q\" | sponsorsTxtViewCompanyName \"Quay Tools\"", phone.Screen());
				Assert.Empty(Platform.Errors);
			}
			finally
			{
				lock (Store.Current) Store.Current.T("Sponsors").Remove(row);
			}
		}

		[Fact]
		public void ExhibitorsAreSearchedByCompanyAndAnExhibitorShowsBoothCompanyAndContacts()
		{
			var phone = InEvent();
			Open(phone, 4);
			Assert.Equal(2, Rows(phone, "peopleList"));
			phone.Type("search_src_text", "nord");
			Assert.Equal(1, Rows(phone, "peopleList"));

			phone.Item("peopleList", 0);
			Assert.IsType<ExhibitorDetailActivity>(phone.Current);
			var screen = phone.Screen();
			Assert.Contains("txtExhibitorCompany \"Nordlicht Solar\"", screen);
			Assert.Contains("txtExhibitorBooth \"A12\"", screen);
			Assert.Contains("felix@calvazo.example", screen);
		}

		[Fact]
		public void FollowingSpeakersSponsorsAndExhibitorsStoresWhatTheServerAnswers()
		{
			// Opening speakers right away, without the schedule first, relies on sp-1 already
			// being stored.
			var phone = InEvent("alice@calvazo.example", "alice123");
			Open(phone, 3);
			// This attendee already follows sp-1, so the first tap unfollows and the second
			// follows again. Each state is checked on the local row and on the server.
			Assert.Contains("addSpeaker @following", phone.Screen());
			phone.Tap("addSpeaker");
			Assert.False(SQLClient<Speaker>.Instance.GetById("sp-1").IsFollowing.Value);
			Assert.False((bool)ServerRows("mSpeaker?eventId=102").First(s => (string)s["Id"] == "sp-1")["IsFollowing"]);
			phone.Tap("addSpeaker");
			Assert.True(SQLClient<Speaker>.Instance.GetById("sp-1").IsFollowing.Value);
			Assert.True((bool)ServerRows("mSpeaker?eventId=102").First(s => (string)s["Id"] == "sp-1")["IsFollowing"]);

			Open(phone, 5);
			phone.Tap("sponsorImgAddUser");
			Assert.True(SQLClient<Sponsor>.Instance.GetById("sn-1").IsFollowing);
			Assert.True((bool)ServerRows("mSponsor?eventId=102").First(s => (string)s["Id"] == "sn-1")["IsFollowing"]);
			// Once the sponsor is followed, its button shows icon_refreshAdd.
			Assert.Equal(Resource.Drawable.icon_refreshAdd, ((global::Android.Widget.ImageView)phone.Find("sponsorImgAddUser")).ImageResource);

			// The exhibitor's row is replaced by the server's copy, whose follower count only the
			// server knows.
			Open(phone, 4);
			phone.Tap("ImgViewAddExhibitor");
			var brightpath = SQLClient<Exhibitor>.Instance.GetById("ex-2");
			Assert.True(brightpath.IsFollowing.Value);
			// The FollowCount of 1 can only come from the server's copy of the row.
			Assert.Equal(1, brightpath.FollowCount);
		}

		[Fact]
		public void AGuestIsSentToSignUpByEveryFollowAndByASessionReminder()
		{
			var phone = InEvent();
			Open(phone, 2);
			// Each follow button tapped by a guest opens AutoRegisterSignUpActivity. Back returns
			// to the list before the next row and button pair.
			foreach (var (row, button) in new[] { (3, "addSpeaker"), (5, "sponsorImgAddUser"), (4, "ImgViewAddExhibitor") })
			{
				Open(phone, row);
				phone.Tap(button);
				Assert.IsType<AutoRegisterSignUpActivity>(phone.Current);
				phone.Back();
			}
			// The guest's taps stored no follow.
			Assert.False(SQLClient<Speaker>.Instance.GetById("sp-1").IsFollowing.Value);
			Assert.False(SQLClient<Sponsor>.Instance.GetById("sn-1").IsFollowing);

			Open(phone, 3);
			phone.Tap("\"Carla Stein\"");
			phone.Tap("txt_Session_ReminderIcon");
			Assert.IsType<AutoRegisterSignUpActivity>(phone.Current);
		}

		[Fact]
		public void ExhibitorAndSponsorSearchesFilterEveryStoredRow()
		{
			var phone = InEvent();
			// Exhibitors are matched against every stored exhibitor on each change.
			Open(phone, 4);
			// Typing nord and then bright still finds the second company, so each change filters
			// every stored exhibitor, not the previous result.
			phone.Type("search_src_text", "nord");
			phone.Type("search_src_text", "bright");
			Assert.Equal(1, Rows(phone, "peopleList"));
			Assert.Contains("Brightpath Robotics", phone.Screen());

			// Sponsors too, so a shorter text widens the list again.
			Open(phone, 5);
			// kitx finds nothing, yet kit then finds one again, which filtering the previous,
			// empty result could not do.
			phone.Type("search_src_text", "kitx");
			Assert.Contains("No sponsors available.", phone.Screen());
			phone.Type("search_src_text", "kit");
			Assert.Equal(1, Rows(phone, "Sponsor_StickyListView"));
			Assert.Contains("Kite Labs", phone.Screen());
			phone.Type("search_src_text", "");
			Assert.Equal(3, Rows(phone, "Sponsor_StickyListView"));
		}

		[Fact]
		public void SponsorsOfAnEventWithoutAnyShowTheEmptyState()
		{
			var phone = AppFixture.Phone();
			// Row 2 is an event without sponsors.
			phone.Item("stickyEventsListView", 2);
			phone.Tap("txtView_eventStatus");
			phone.Menu("home");
			phone.Tap("\"Sponsors\"");
			Assert.Contains("No sponsors available.", phone.Screen());
			Assert.Empty(Platform.Errors);
		}
	}
}
