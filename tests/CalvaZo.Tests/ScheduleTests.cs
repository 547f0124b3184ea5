/*
 * Drives event 102's schedule on the phone and checks each action in up to three places: the
 * screen text, the local database through SQLClient, and the server's own copy of a session, read
 * back over HTTP by ServerSession. Schedule brings a fresh phone to the schedule screen. TapInRow
 * reaches views inside list rows that Device.Tap cannot pick out. Alarms filters the platform's
 * alarm list by session, so reminder tests can see that an alarm was set, kept or cancelled. Steps
 * within a test must stay in order, since each tap acts on the screen the earlier ones left.
 */
using System;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Graphics.Drawables;
using Android.Widget;
using CalvaZo.Android;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaZo.Tests
{
    /// <summary>
    /// The schedule of event 102 (feature 1002): days, sessions and their details, the place on the
    /// map, RSVP, rating, reminders with their alarms, My Schedule, notes and bookmarks.
    /// Seeded: today s-1 09:00 (alice: reminder 10, going), s-2 10:30 (bruno going), s-3 12:30;
    /// tomorrow s-4 09:30, s-5 15:00.
    /// </summary>
    [Collection("App")]
    public class ScheduleTests
    {
        /// <summary>A fresh phone in event 102's schedule, as a guest or signed in.</summary>
        static Device Schedule(string email = null, string password = null)
        {
            var phone = AppFixture.Phone();
            // Signing in comes before the event is picked. Only a guest then taps the event status
            // after choosing event row 1; a signed-in phone skips that tap.
            if (email != null)
                AppFixture.SignIn(phone, email, password);
            phone.Item("stickyEventsListView", 1);
            if (email == null)
                phone.Tap("txtView_eventStatus");
            phone.Menu("home");
            // Drawer item 2 is the schedule, and the title check confirms it before any test
            // relies on it.
            phone.Item("drawerLeft", 2);
            Assert.Equal("Schedule", ((MainActivity)phone.Current).SupportActionBar.Title);
            return phone;
        }

        /// <summary>A finger on a view of row n of a list (Device.Tap takes the first one shown).</summary>
        static void TapInRow(Device phone, string list, int n, int id)
        {
            var rows = phone.Find(list);
            // A list is either an AdapterView, whose row comes from RowAt, or a RecyclerView,
            // whose row is the item view of the holder at n. Any other view type fails the cast.
            var view = (rows is AdapterView a ? a.RowAt(n) : ((global::Android.Support.V7.Widget.RecyclerView)rows).HolderAt(n).ItemView).FindViewById(id);
            // The click runs on the UI thread, and Idle then waits for what it started, so callers
            // can read the screen straight afterwards.
            Platform.RunOnUi(() => view.PerformClick());
            phone.Idle();
        }

        static JObject ServerSession(string id)
        {
            using (var client = new HttpClient())
            {
                // The request carries the app's current token, so the session returned includes
                // that user's UserSession with its answer and reminder.
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + Utility.AuthToken);
                var json = client.GetStringAsync(AppFixture.BaseUrl + "v1/mSession?eventId=102&eventFeatureId=1002").Result;
                // First throws if the id is missing from the server's list, which fails the test
                // instead of returning null.
                return JObject.Parse(json)["Result"].OfType<JObject>().First(s => (string)s["Id"] == id);
            }
        }

        static string Text(int id) { return Platform.Current.Resources.GetString(id); }

        /// <summary>The alarms set for a session.</summary>
        static Platform.Alarm[] Alarms(string sessionId)
        {
            // The space after the id keeps a search for s-1 from also matching an alarm for s-10.
            // The lock guards the shared alarm list while it is copied.
            lock (Platform.Alarms) return Platform.Alarms.Where(a => a.ToString().Contains("sessionId=" + sessionId + " ")).ToArray();
        }

        [Fact]
        public void ScheduleShowsItsDaysAndSessionsAndASessionOpensWithTimePlaceDescriptionAndSpeakers()
        {
            var phone = Schedule();
            var screen = phone.Screen();
            // The seed gives two days and three sessions today, so these counts follow directly
            // from it.
            Assert.Contains("horizontalListView: 2 rows", screen);
            Assert.Contains("schedule_list: 3 rows", screen);
            Assert.Contains("Opening Keynote: Energy for Cities", screen);

            // Row 1 of the day strip is tomorrow, whose first session is the 09:30 workshop.
            phone.Item("horizontalListView", 1);
            Assert.Contains("Workshop: Printing Circuits", phone.Screen());
            phone.Item("schedule_list", 0);
            Assert.IsType<ScheduleDetailsActivity>(phone.Current);
            screen = phone.Screen();
            Assert.Contains("summitName \"Workshop: Printing Circuits\"", screen);
            Assert.Contains("startTime \"09:30 AM\"", screen);
            Assert.Contains("endTime \"11:00 AM\"", screen);
            Assert.Contains("Lumen Congress Center, Room B", screen);
            Assert.Contains("schedule_header_text \"Description\"", screen);
            Assert.Contains("txt_speakers_name \"Elena Rossi\"", screen);
            Assert.Empty(Platform.Errors);
        }

        [Fact]
        public void ScheduleFirstLoadedWithoutTheNetworkShowsTheEmptyView()
        {
            var phone = AppFixture.Phone();
            phone.Item("stickyEventsListView", 1);
            phone.Tap("txtView_eventStatus");
            // No session stored yet, and the network down.
            DataBase.Instance.Conn.DeleteAll<Session>();
            APIClient.Instance.Client.Dispose();
            phone.Menu("home");
            phone.Item("drawerLeft", 2);
            Assert.Contains(Text(Resource.String.emptyText), phone.Screen());
            Assert.Null(phone.Find("lytLoader"));
        }

        [Fact]
        public void SessionPlaceIsGeocodedByTheServerAndMarkedOnTheMap()
        {
            var phone = Schedule();
            phone.Item("schedule_list", 0);
            phone.Tap("venuLoc");
            Assert.IsType<SessionLocationActivity>(phone.Current);
            var screen = phone.Screen();
            Assert.Contains("Lumen Congress Center, Hafenstrasse 12, 20457 Hamburg, Germany", screen);
            Assert.Contains("markers: Lumen Congress Center, Hall A @53.5436,9.9861", screen);
            // An "&" in the place is part of the address asked for, not the start of another field.
            phone.Start("SessionLocationActivity", "location=Hall B & C, Kesselhaus Loft, Berlin");
            Assert.Contains("txtSessionLocation \"Kesselhaus Loft,", phone.Screen());
        }

        [Fact]
        public void UnknownPlaceShowsLocationNotAvailableAndNoMarker()
        {
            // With launch false no launcher runs, so only the location screen started below is on
            // the phone.
            var phone = AppFixture.Phone(launch: false);
            phone.Start("SessionLocationActivity", "location=Atlantis Plaza");
            Assert.Contains(Text(Resource.String.loc_not_available), Platform.Toasts);
            Assert.DoesNotContain("markers", phone.Screen());
            Assert.Empty(Platform.Errors);
        }

        [Fact]
        public void RsvpIsSentAndThePeopleGoingComeFromTheServer()
        {
            var phone = Schedule("bruno@calvazo.example", "bruno123");
            phone.Item("schedule_list", 2);
            Assert.DoesNotContain("Bruno Keller", phone.Screen());
            // Yes on s-3 is sent at once. Going back and reopening the session shows the attendee
            // list as the server now returns it.
            phone.Tap("yesTxt");
            phone.Back();
            phone.Item("schedule_list", 2);
            var screen = phone.Screen();
            Assert.Contains("1 person is going", screen);
            Assert.Contains("txt_people_name \"Bruno Keller\"", screen);

            // No removes the user from the attendee list after the same back-and-reopen.
            phone.Tap("noTxt");
            phone.Back();
            phone.Item("schedule_list", 2);
            Assert.DoesNotContain("Bruno Keller", phone.Screen());
        }

        [Fact]
        public void SavedAnswerIsHighlightedFromTheServersSessionAndGuestsAreSentToSignUp()
        {
            var phone = Schedule("alice@calvazo.example", "alice123");
            phone.Item("schedule_list", 0);
            var yes = (TextView)phone.Find("yesTxt");
            var no = (TextView)phone.Find("noTxt");
            // filter reads the color filter of one layer of an answer's layered background. A
            // chosen answer is tinted with the top-nav color, and an unchosen one has no filter.
            Func<TextView, int, global::Android.Graphics.Color?> filter = (v, layer) => ((GradientDrawable)((LayerDrawable)v.Background).FindDrawableByLayerId(layer)).ColorFilter;
            Assert.Equal(Utils.TopNavBackgroundColor, filter(yes, Resource.Id.shape_id));
            Assert.Null(filter(no, Resource.Id.shape_id2));

            // Answered No on another device; the rating screen stores the server's session, and
            // back here only No stays chosen, so a tap on Yes is sent.
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + Utility.AuthToken);
                // Option 2 is set on the server directly, so the session the phone stored still
                // says Yes until something reloads it.
                client.PostAsync(AppFixture.BaseUrl + "v1/mSession/SessionAttendees?sessionId=s-1&option=2", new StringContent("{}")).Result.EnsureSuccessStatusCode();
            }
            // Submitting a rating stores the session the server returns, which is how the changed
            // answer reaches this screen.
            phone.Tap("lytRating");
            phone.Tap("txtRatingStar4");
            phone.Tap("btnSubmitRating");
            Assert.Equal(Utils.TopNavBackgroundColor, filter(no, Resource.Id.shape_id2));
            phone.Tap("yesTxt");
            // Option 1 on the server shows that the tap was sent, even though the screen showed No
            // just before it.
            Assert.Equal(1, (int)ServerSession("s-1")["Option"]);
            // The answer sent is the one shown after the map and back.
            phone.Tap("venuLoc");
            phone.Back();
            Assert.Equal(Utils.TopNavBackgroundColor, filter(yes, Resource.Id.shape_id));

            // On a fresh guest phone, answering leads to sign-up instead of sending anything.
            phone = Schedule();
            phone.Item("schedule_list", 0);
            phone.Tap("yesTxt");
            Assert.IsType<AutoRegisterSignUpActivity>(phone.Current);
        }

        [Fact]
        public void RatingSendsStarsAndMessageAndStoresTheSessionTheServerReturns()
        {
            var phone = Schedule("alice@calvazo.example", "alice123");
            phone.Item("schedule_list", 2);
            phone.Tap("lytRating");
            Assert.IsType<SessionRatingActivity>(phone.Current);
            phone.Tap("txtRatingStar4");
            phone.Type("edtRatingMessage", "Good food");
            phone.Tap("btnSubmitRating");
            Assert.IsType<ScheduleDetailsActivity>(phone.Current);
            Assert.Contains(Text(Resource.String.rating_sent), Platform.Toasts);
            // The stars and message are read from the locally stored session, which holds what the
            // server returned.
            var mine = SQLClient<Session>.Instance.GetById("s-3").UserSession;
            Assert.Equal(4, mine.Rating);
            Assert.Equal("Good food", mine.Message);
        }

        [Fact]
        public void ReminderSetsAnAlarmThatNotifiesAndMyScheduleListsItByDayUntilRemoved()
        {
            var phone = Schedule("alice@calvazo.example", "alice123");
            phone.Item("horizontalListView", 1);
            phone.Tap("txt_addIcon");
            // Choosing no reminder must leave s-4 without one. The ?. covers a session that has no
            // UserSession yet.
            phone.Tap("txtNoReminder");
            Assert.Null(SQLClient<Session>.Instance.GetById("s-4").UserSession?.Reminder);
            phone.Tap("txt_addIcon");
            phone.Tap("txt30min");
            // No dialog may stay open after 30 min is chosen.
            Assert.Empty(Platform.Dialogs);
            Assert.Contains("txtEventNotification \"30 min\"", phone.Screen());
            Assert.Equal(30, (int)ServerSession("s-4")["UserSession"]["Reminder"]);
            var s4 = SQLClient<Session>.Instance.GetById("s-4");
            var alarm = Assert.Single(Alarms("s-4"));
            // The alarm time is the session date plus its start time minus the reminder: 09:30
            // minus 30 minutes gives 09:00 local time. TriggerAtMillis is in epoch milliseconds,
            // so it is divided by 1000, dropping fractions of a second.
            Assert.Equal(s4.SessionDate.Add(s4.StartTime).AddMinutes(-30), DateTimeOffset.FromUnixTimeSeconds(alarm.TriggerAtMillis / 1000).LocalDateTime);
            // Fire delivers the alarm by its index in the platform list. The notification it
            // raises carries the session's title and place.
            phone.Fire(Platform.Alarms.IndexOf(alarm));
            var note = Assert.Single(Platform.Notifications.Values);
            Assert.Equal("Workshop: Printing Circuits", note.ContentTitle);
            Assert.Equal("Lumen Congress Center, Room B", note.ContentText);

            // Row 1 of tomorrow's list is s-5. Setting 60 minutes there puts two sessions on one
            // day in My Schedule, beside today's keynote.
            TapInRow(phone, "schedule_list", 1, Resource.Id.lytNotification);
            phone.Tap("txt60min");
            phone.Tap("myFab");
            Assert.IsType<MyScheduleActivity>(phone.Current);
            var screen = phone.Screen();
            Assert.Contains("sessionTitle \"Workshop: Printing Circuits\"", screen);
            Assert.Contains("sessionTitle \"Closing Talk: What Comes Next\"", screen);
            Assert.Contains("sessionTitle \"Opening Keynote: Energy for Cities\"", screen);
            // The day header is built with the same dddd, dd MMMM pattern from s-4's date, so it
            // matches whatever the current culture prints.
            var header = string.Format("{0:dddd, dd MMMM}", s4.SessionDate);
            Assert.Contains("txtViewScheduleHeader \"" + header + "\"", screen);

            TapInRow(phone, "myScheduleListView", 1, Resource.Id.lytSetSchedule);
            // Cancel on the row's dialog must leave s-5's alarm and its server reminder untouched.
            phone.Tap("\"" + Text(Resource.String.cancel) + "\"");
            Assert.Single(Alarms("s-5"));
            Assert.Equal(60, (int)ServerSession("s-5")["UserSession"]["Reminder"]);
            TapInRow(phone, "myScheduleListView", 1, Resource.Id.lytSetSchedule);
            // Unadd removes both the alarm and the reminder the server holds.
            phone.Tap("\"" + Text(Resource.String.Unadd) + "\"");
            Assert.Empty(Alarms("s-5"));
            Assert.Null(ServerSession("s-5")["UserSession"]["Reminder"].Value<int?>());
            var rows = (MyScheduleListViewAdapter)((ListView)phone.Find("myScheduleListView")).Adapter;
            // After s-5's row is gone, the adapter must give row 1 the same header id as row 0's
            // key, so the day grouping still holds.
            Assert.Equal(rows[0].Headerkey, rows.GetHeaderId(1));

            // Logged out and in again, the s-4 reminder the server holds gets its alarm once the
            // schedule is bound.
            phone.Back();
            // Logging out and in again clears the app's state. Opening the schedule must then
            // rebuild s-4's alarm from the reminder the server kept.
            phone.Menu("home");
            phone.Tap("txtViewSettings");
            phone.Tap("lytLogout");
            phone.Tap("\"Yes\"");
            AppFixture.SignIn(phone, "alice@calvazo.example", "alice123");
            phone.Item("stickyEventsListView", 1);
            phone.Menu("home");
            phone.Item("drawerLeft", 2);
            // The times are compared to the second, since the alarm is rebuilt rather than reused.
            Assert.Equal(alarm.TriggerAtMillis / 1000, Assert.Single(Alarms("s-4")).TriggerAtMillis / 1000);
        }

        [Fact]
        public void RemovingAReminderOnTheScheduleAsksFirstAndCancelsItsAlarm()
        {
            var phone = Schedule("alice@calvazo.example", "alice123");
            phone.Item("horizontalListView", 1);
            // Row 1 of tomorrow's list is s-5. The first tap sets 60 minutes; each later tap on
            // the same row asks before removing.
            TapInRow(phone, "schedule_list", 1, Resource.Id.lytNotification);
            phone.Tap("txt60min");
            Assert.Single(Alarms("s-5"));

            TapInRow(phone, "schedule_list", 1, Resource.Id.lytNotification);
            // No keeps the alarm. Yes then cancels it and clears the reminder both locally and on
            // the server.
            phone.Tap("\"" + Text(Resource.String.no) + "\"");
            Assert.Single(Alarms("s-5"));
            TapInRow(phone, "schedule_list", 1, Resource.Id.lytNotification);
            phone.Tap("\"" + Text(Resource.String.yes) + "\"");
            Assert.Empty(Alarms("s-5"));
            Assert.Null(SQLClient<Session>.Instance.GetById("s-5").UserSession.Reminder);
            Assert.Null(ServerSession("s-5")["UserSession"]["Reminder"].Value<int?>());
        }

        [Fact]
        public void ReminderRemovedOnTheSpeakerPageCancelsItsAlarm()
        {
            var phone = Schedule("alice@calvazo.example", "alice123");
            phone.Item("horizontalListView", 1);
            phone.Item("schedule_list", 0);
            phone.Tap("txt_speakers_name");
            Assert.IsType<SpeakerDetailActivity>(phone.Current);
            Assert.Contains("Panel: Robots at Work", phone.Screen());
            phone.Tap("imgAdded");
            phone.Tap("txt_30min");
            Assert.Single(Alarms("s-2"));
            var rows = (global::Android.Support.V7.Widget.RecyclerView)phone.Find("speakerDetailRecyclerView");
            // The speaker page lists the speaker's sessions in a RecyclerView. The row showing
            // s-2's title is found by its text, and the ?. skips holders that are not bound.
            int s2 = Enumerable.Range(0, rows.GetAdapter().ItemCount).First(i => rows.HolderAt(i)?.ItemView.FindViewById<TextView>(Resource.Id.txt_Session_Title)?.Text == "Panel: Robots at Work");
            TapInRow(phone, "speakerDetailRecyclerView", s2, Resource.Id.lyt_Session_Reminder);
            phone.Tap("\"" + Text(Resource.String.yes_text) + "\"");
            Assert.Empty(Alarms("s-2"));
            Assert.Null(ServerSession("s-2")["UserSession"]["Reminder"].Value<int?>());
        }

        [Fact]
        public void ReminderIsRefusedLessThanTenMinutesBeforeAndForGuests()
        {
            var phone = Schedule("alice@calvazo.example", "alice123");
            var soon = DateTime.Now.AddMinutes(5);
            var s5 = SQLClient<Session>.Instance.GetById("s-5");
            // s-5 is moved to five minutes from now in the local database, inside the ten-minute
            // limit, and the drawer reopens the schedule to read it.
            s5.SessionDate = soon.Date;
            s5.StartTime = soon.TimeOfDay;
            SQLClient<Session>.Instance.InsertOrReplace(s5);
            phone.Menu("home");
            phone.Item("drawerLeft", 2);
            // If five minutes from now is past midnight, the session falls on tomorrow, row 1 of
            // the day strip; otherwise it is today, row 0.
            phone.Item("horizontalListView", soon.Date > DateTime.Today ? 1 : 0);
            var rows = (SessionListViewAdapter)((ListView)phone.Find("schedule_list")).Adapter;
            // The row is found by session id because its position among the day's sessions depends
            // on when the test runs.
            TapInRow(phone, "schedule_list", Enumerable.Range(0, rows.Count).First(i => rows[i].SessionItem.Id == "s-5"), Resource.Id.lytNotification);
            Assert.Contains(Text(Resource.String.MessageForLessSessionTime), Platform.Toasts);
            Assert.Empty(Alarms("s-5"));

            phone = Schedule();
            phone.Item("horizontalListView", 1);
            phone.Tap("txt_addIcon");
            Assert.IsType<AutoRegisterSignUpActivity>(phone.Current);
            // A guest's tap leads to sign-up and sets no alarm for any session.
            Assert.Empty(Platform.Alarms);
        }

        [Fact]
        public void NotesAreWrittenOnASessionListedEditedAndDeletedOnLongPress()
        {
            var phone = Schedule("alice@calvazo.example", "alice123");
            phone.Item("schedule_list", 1);
            phone.Menu("action_edit");
            Assert.IsType<SessionDetailsActivity>(phone.Current);
            phone.Type("edtSessionNote", "Ask about safety");
            phone.Tap("btnSaveSessionNote");
            phone.Back();
            phone.Menu("home");
            phone.Item("drawerLeft", 0);
            // Notes and bookmarks are opened from the screen behind drawer item 0, after a
            // refresh.
            phone.Menu("refresh");
            phone.Tap("imgNotes");
            Assert.IsType<NotesActivity>(phone.Current);
            Assert.Contains("txtNoteTitle \"Panel: Robots at Work\" | txtNoteDescription \"Ask about safety\"", phone.Screen());

            phone.Item("notesListView", 0);
            Assert.IsType<AddNotesActivity>(phone.Current);
            phone.Type("edtNote", "Ask about safety and cost");
            phone.Tap("btnSaveNote");
            Assert.Contains("txtNoteDescription \"Ask about safety and cost\"", phone.Screen());
            // Editing replaces the note's text; it does not add a second note.
            Assert.Single(SQLClient<Note>.Instance.GetAll());

            // A long press on the note asks first. Yes deletes the only note, and the empty view
            // shows.
            phone.LongTap("txtNoteTitle");
            phone.Tap("\"Yes\"");
            Assert.Empty(SQLClient<Note>.Instance.GetAll());
            Assert.Contains("txtNotesEmpty", phone.Screen());
        }

        [Fact]
        public void BookmarkedSessionIsListedAndDeletingItAsksFirst()
        {
            var phone = Schedule("alice@calvazo.example", "alice123");
            phone.Item("schedule_list", 1);
            phone.Menu("action_edit");
            phone.Tap("chkSessionBookmark");
            // Two backs leave the note screen and then the details screen before the drawer is
            // opened.
            phone.Back();
            phone.Back();
            phone.Menu("home");
            phone.Item("drawerLeft", 0);
            phone.Menu("refresh");
            phone.Tap("imgBookmarks");
            Assert.IsType<BookmarksActivity>(phone.Current);
            Assert.Contains("txtBookmarkTitle \"Panel: Robots at Work\"", phone.Screen());

            phone.Item("bookmarksListView", 0);
            // No keeps the bookmark. Tapping the same row again and answering Yes deletes it.
            phone.Tap("\"No\"");
            Assert.Single(SQLClient<Bookmark>.Instance.GetAll());
            phone.Item("bookmarksListView", 0);
            phone.Tap("\"Yes\"");
            Assert.Empty(SQLClient<Bookmark>.Instance.GetAll());
            Assert.Contains(Text(Resource.String.empty_bookmark_list_data), phone.Screen());
        }
    }
}
