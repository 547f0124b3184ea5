/*
 * Drives the event list, the event details and the notification screens. The list is read back
 * through the activity's eventAdapter, so names and check-in state compare as plain strings. Some
 * tests change server state, such as a check-in, a check-out or an extra row in the Events table,
 * and put it back before ending, because the App collection shares one server. Results are checked
 * on the current activity, the toasts and errors Platform records, SharedPreferences and the local
 * event table.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CalvaZo.Android;
using CalvaZo.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaZo.Tests
{
	/// <summary>
	/// Picking, searching and joining an event; its details, map, check-in and check-out; switching
	/// event from the drawer; the event's notifications.
	/// </summary>
	[Collection("App")]
	public class EventTests
	{
		static string[] Listed(Device phone)
		{
			var adapter = ((EventsActivity)phone.Current).eventAdapter;
			// Each row becomes its locale name, with " (in)" appended when the event is checked
			// in. A checked-in event named X gives "X (in)". The array keeps the adapter's order.
			return Enumerable.Range(0, adapter.Count).Select(i => adapter[i].EventItem.LocaleName + (adapter[i].EventItem.IsCheckedin ? " (in)" : "")).ToArray();
		}

		static string[] Notifications(Device phone, string list)
		{
			// The as cast gives null for another adapter type, which then throws on Count.
			var adapter = ((ListView)phone.Find(list)).Adapter as NotificationListAdapter;
			return Enumerable.Range(0, adapter.Count).Select(i => adapter[i].Title).ToArray();
		}

		[Fact]
		public void GuestSeesThePublicAndCodedEventsInTheirSectionsAndSearchesByName()
		{
			var phone = AppFixture.Phone();
			var screen = phone.Screen();
			// A guest sees these four events in this order.
			Assert.Equal(new[] { "Spring Summit", "Tech Forum", "Design Week", "Partner Preview" }, Listed(phone));
			// The header logo is the application's splash image, requested with ?w=400.
			Assert.Contains("eventLogo <" + Utility.App.SplashImageUrl + "?w=400>", screen);
			Assert.Contains("Join a private event", screen);

			phone.Menu("searchEvent");
			// The search ignores case, and while it filters, the previous-events header is hidden.
			phone.Type("search_src_text", "FORUM");
			Assert.Equal(new[] { "Tech Forum" }, Listed(phone));
			Assert.DoesNotContain("PREVIOUS EVENTS", phone.Screen());
			phone.Type("search_src_text", "zzz");
			Assert.Contains("No events available.", phone.Screen());
			Assert.DoesNotContain("Tech Forum", phone.Screen());
			phone.Type("search_src_text", "");
			Assert.Equal(4, Listed(phone).Length);
		}

		[Fact]
		public void AnEventWithoutLogoOrNameIsListedAndOpens()
		{
			var start = System.DateTime.Now.AddDays(30);
			// A server event row with only an id, an application, a visibility and dates 30 days
			// ahead, so it is upcoming and listed as the fifth row.
			var row = new JObject { ["Id"] = 199, ["ApplicationID"] = "9", ["Visibility"] = 1, ["StartDate"] = start, ["EndDate"] = start.AddDays(1) };
			lock (Store.Current)
				Store.Current.T("Events").Add(row);
			try
			{
				var phone = AppFixture.Phone();
				phone.Item("stickyEventsListView", 4);
				// The detail screen gets the event as JSON in its EventData extra, and the id 199
				// shows that the bare row opened.
				Assert.Equal(199, ((EventDetailActivity)phone.Current).Intent.GetStringExtra("EventData").Deserialize<Event>().Id);
				Assert.Empty(Platform.Errors);
			}
			finally
			{
				lock (Store.Current)
					Store.Current.T("Events").Remove(row);
			}
		}

		[Fact]
		public async Task PullToRefreshFetchesOnlyTheEventsChangedSinceTheLastSync()
		{
			var phone = AppFixture.Phone();
			// Events 101 and 103 are renamed only in the local table. The server keeps its names.
			foreach (var id in new[] { 101, 103 })
				DataBase.Instance.Conn.Execute("UPDATE Event SET Name = ? WHERE Id = ?", "Renamed here", id);
			// A check-in made elsewhere: the server changes event 103 only.
			Assert.True((await new EventService().ActivateEvent(103)).IsSuccess);

			// The refresh fetches only what changed since the last sync. Event 103 comes back
			// checked in with its server name, while 101 keeps the local rename.
			phone.Refresh("stickyEventsListView");
			var listed = Listed(phone);
			Assert.Contains("Design Week (in)", listed);
			Assert.Contains("Renamed here", listed);
			Assert.Contains("Tech Forum", listed);
		}

		[Fact]
		public void AnEventThatNeedsACodeOpensOnlyWithItsCode()
		{
			var phone = AppFixture.Phone();
			// Row 3 asks for a code, and OK with nothing typed only toasts.
			phone.Item("stickyEventsListView", 3);
			phone.Tap("\"OK\"");
			Assert.Equal("Please enter the event code.", Platform.Toasts.Last());

			phone.Item("stickyEventsListView", 3);
			// The code check is case-sensitive: the lower-case code is refused and the list stays,
			// and the upper-case code opens the details.
			phone.Type("edt_EventCode", "preview7");
			phone.Tap("\"OK\"");
			Assert.Equal("The event code is not valid.", Platform.Toasts.Last());
			Assert.IsType<EventsActivity>(phone.Current);

			phone.Item("stickyEventsListView", 3);
			phone.Type("edt_EventCode", "PREVIEW7");
			phone.Tap("\"OK\"");
			Assert.IsType<EventDetailActivity>(phone.Current);
			Assert.Equal("Partner Preview", ((EventDetailActivity)phone.Current).SupportActionBar.Title);
		}

		[Fact]
		public void JoinPrivateEventFindsOnlyAPrivateEventByItsCodeWhichIsListedOnceCheckedIn()
		{
			var phone = AppFixture.Phone();
			// Neither an unknown code nor a coded public event's code joins anything. Each attempt
			// stays on the list with a prompt, answered No.
			foreach (var code in new[] { "NOPE", "PREVIEW7" })
			{
				phone.Tap("txtJoinEvent");
				phone.Type("edtCode", code);
				phone.Tap("\"OK\"");
				Assert.IsType<EventsActivity>(phone.Current);
				phone.Tap("\"No\"");
			}

			// A private event's code shows that event, and checking in makes it the current event
			// 104.
			phone.Tap("txtJoinEvent");
			phone.Type("edtCode", "RETREAT26");
			phone.Tap("\"OK\"");
			Assert.Contains("Board Retreat", phone.Screen());
			phone.Tap("txtView_eventStatus");
			Assert.IsType<MainActivity>(phone.Current);
			Assert.Equal(104, Utility.EventId);

			phone.Menu("home");
			phone.Tap("txtViewEventIcon");
			// Back in the list, the joined event shows as checked in and the join link is gone.
			Assert.Contains("Board Retreat (in)", Listed(phone));
			Assert.Null(phone.Find("txtJoinEvent"));
		}

		[Fact]
		public void EventDetailsShowTheEventAndItsMapAndCheckingInOpensIt()
		{
			var phone = AppFixture.Phone();
			phone.Item("stickyEventsListView", 1);
			var screen = phone.Screen();
			// The logo URL is checked by its start and by its end separately.
			Assert.Contains("imgView_eventLogo <http://127.0.0.1", screen);
			Assert.Contains("102-banner.png?w=400>", screen);
			Assert.Contains("Three days of energy", screen);
			Assert.Contains("Hafenstrasse 12", screen);
			Assert.Contains("markers: Tech Forum @53.5436,9.9861", screen);
			Assert.Contains("Locate region", screen);
			phone.Back();
			Assert.IsType<EventsActivity>(phone.Current);

			phone.Item("stickyEventsListView", 1);
			phone.Tap("txtView_eventStatus");
			Assert.IsType<MainActivity>(phone.Current);
			// Checking in stores 102 as the current event in preferences and marks the local row
			// as checked in.
			Assert.Equal(102, SharedPreferences.Instance.EventId);
			Assert.True(SQLClient<Event>.Instance.GetById("102").IsCheckedin);

			phone.Menu("home");
			phone.Tap("txtViewEventName");
			screen = phone.Screen();
			Assert.Contains("Checked in", screen);
			Assert.Contains("markers: Tech Forum @53.5436,9.9861", screen);
			Assert.Empty(Platform.Errors);
		}

		[Fact]
		public void CheckingOutLeadsToTheEventListWhereTheEventIsNoLongerCheckedIn()
		{
			var phone = AppFixture.Phone();
			AppFixture.SignIn(phone, "alice@calvazo.example", "alice123");
			// The details are started as from the drawer, with the event as JSON and IsFromMenu
			// set to 1, which offers the check-out.
			var intent = new Intent();
			intent.PutExtra("EventData", JsonConvert.SerializeObject(SQLClient<Event>.Instance.GetById("102")));
			intent.PutExtra("IsFromMenu", 1);
			phone.Start(typeof(EventDetailActivity), intent);
			Assert.Contains("Change region", phone.Screen());

			// Tapping the status checks out and returns to the event list.
			phone.Tap("txtView_eventStatus");
			Assert.IsType<EventsActivity>(phone.Current);
			Assert.Contains("Tech Forum", Listed(phone));

			// Alice checks in again, as the seed has her.
			phone.Item("stickyEventsListView", 1);
			// Checking in again puts this attendee back in the seeded state for the other tests.
			phone.Tap("txtView_eventStatus");
			Assert.IsType<MainActivity>(phone.Current);
		}

		[Fact]
		public void ACheckInOrCheckOutTheServerRefusesKeepsTheDetailsWithItsMessage()
		{
			var phone = AppFixture.Phone();
			foreach (var checkedIn in new[] { false, true })
			{
				Platform.Toasts.Clear();
				var intent = new Intent();
				// Event 999 is unknown to the server, so both the check-in and the check-out are
				// refused. The details must stay open with a toast, and the toasts are cleared
				// first so each pass proves its own.
				intent.PutExtra("EventData", JsonConvert.SerializeObject(new Event { Id = 999, Name = "Gone", CanCheckin = true, IsCheckedin = checkedIn }));
				intent.PutExtra("IsFromMenu", 2);
				phone.Start(typeof(EventDetailActivity), intent);
				phone.Tap("txtView_eventStatus");
				Assert.IsType<EventDetailActivity>(phone.Current);
				Assert.NotEmpty(Platform.Toasts);
			}
		}

		[Fact]
		public void SignedInUserSwitchesEventFromTheDrawerArrowAndBackAsksBeforeExit()
		{
			var phone = AppFixture.Phone();
			AppFixture.SignIn(phone, "alice@calvazo.example", "alice123");
			// This attendee is checked in to the first two events. Row 1 therefore opens the main
			// screen directly.
			Assert.Equal(new[] { "Spring Summit (in)", "Tech Forum (in)", "Design Week", "Partner Preview" }, Listed(phone));
			phone.Item("stickyEventsListView", 1);
			Assert.IsType<MainActivity>(phone.Current);

			phone.Menu("home");
			phone.Tap("txtViewEventIcon");
			// Picking row 0 in the switcher makes 101 the current event and renames the drawer
			// header.
			phone.Item("stickyEventsListView", 0);
			Assert.Equal(101, Utility.EventId);
			phone.Menu("home");
			Assert.Equal("Spring Summit", ((TextView)phone.Find("txtViewEventName")).Text);

			// Back on the main screen asks before exiting. No stays, while Yes closes every screen
			// and leaves Current null.
			phone.Back();
			Assert.Contains("Are you sure want to exit the app?", phone.Screen());
			phone.Tap("\"No\"");
			Assert.IsType<MainActivity>(phone.Current);
			phone.Back();
			phone.Tap("\"Yes\"");
			Assert.Null(phone.Current);
		}

		[Fact]
		public void NotificationsShowNewestFirstInTheFeedAndTheDetailsAndClearingEmptiesThem()
		{
			var phone = AppFixture.Phone();
			phone.Item("stickyEventsListView", 1);
			phone.Tap("txtView_eventStatus");
			// The refresh loads the feed, newest first.
			phone.Menu("refresh");
			Assert.Equal(new[] { "Lunch", "Keynote room", "New photos" }, Notifications(phone, "listview_Notification"));

			phone.Menu("refresh");
			// From a feature with a search, the current event's details get the refresh item again.
			phone.Menu("home");
			phone.Item("drawerLeft", 3);
			phone.Menu("home");
			phone.Tap("txtViewEventName");
			phone.Menu("refresh");
			Assert.Equal(new[] { "Lunch", "Keynote room", "New photos" }, Notifications(phone, "listView_notification"));
			Assert.Empty(Platform.Errors);
			// Clearing deletes event 102's notifications from the local table and replaces the
			// list with the empty text.
			phone.Tap("imgDeleteNotification");
			Assert.Null(phone.Find("listView_notification"));
			Assert.Contains("No notifications yet.", phone.Screen());
			Assert.DoesNotContain(SQLClient<Notification>.Instance.GetAll(), n => n.EventId == 102);
		}

		[Fact]
		public void WithoutAFeedTheCheckedInEventOpensOnItsDetailsWhoseSliderFetchesItsNotifications()
		{
			var phone = AppFixture.Phone();
			phone.Start("AdminLoginActivity");
			phone.Type("edtAppId", "12");
			phone.Tap("btnLoadApp");
			phone.Type("edtFirstName", "Dora");
			// A new address on each run, so the sign-up cannot clash with an account made earlier.
			phone.Type("edtEmail", "dora." + System.Guid.NewGuid().ToString("N") + "@calvazo.example");
			phone.Type("edtPassword", "dora123");
			phone.Type("edtConfirmPassword", "dora123");
			phone.Tap("btnSubmit");
			phone.Item("stickyEventsListView", 0);
			phone.Tap("txtView_eventStatus");
			// Application 12 has no feed, so the main screen carries the event's details. Its
			// refresh fetches the one notification into the slider's list.
			Assert.Equal("Partner Days", ((MainActivity)phone.Current).SupportActionBar.Title);
			phone.Menu("refresh");
			Assert.Equal(new[] { "Badges" }, Notifications(phone, "listView_notification"));
			// Its only event leaves nothing to switch to: the drawer header has no arrow.
			phone.Menu("home");
			Assert.NotNull(phone.Find("txtViewEventName"));
			Assert.Null(phone.Find("txtViewEventIcon"));
		}
	}
}
