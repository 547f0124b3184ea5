/*
 * Follows the app from its launcher to the event list and into event 102, then opens every drawer
 * item. After each item, Recreated rebuilds the shown fragment the way Android does after the
 * process dies, and checks that the screen is unchanged. A second test counts the feature requests
 * made on entering the event. It also starts MainActivity with the extras a notification tap
 * gives, which must open the activity feed.
 */
using System.Linq;
using Android.App;
using CalvaZo.Android;
using Xunit;

namespace CalvaZo.Tests
{
    /// <summary>
    /// The app from its launcher into an event, and a screen started with its callers' extras.
    /// </summary>
    [Collection("App")]
    public class StartTests
    {
        [Fact]
        public void LauncherLeadsToTheEventListThenIntoAnEventWhoseDrawerItemsAllOpen()
        {
            var phone = AppFixture.Phone();
            var screen = phone.Screen();
            Assert.IsType<EventsActivity>(phone.Current);
            Assert.Contains("PREVIOUS EVENTS", screen);
            Assert.Contains("CURRENT EVENTS", screen);
            Assert.Contains("UPCOMING EVENTS", screen);

            phone.Item("stickyEventsListView", 1);
            Assert.IsType<EventDetailActivity>(phone.Current);
            phone.Tap("txtView_eventStatus");
            Assert.IsType<MainActivity>(phone.Current);
            Assert.Equal(102, Utility.EventId);

            var features = SQLClient<EventFeature>.Instance.GetAll().Where(f => f.EventId == 102).ToList();
            // The drawer must list more items than the event has features.
            Assert.True(features.Count > 10);
            phone.Menu("home");
            int items = ((global::Android.Widget.ListView)phone.Find("drawerLeft")).Adapter.Count;
            Assert.True(items > features.Count);
            var titles = new System.Collections.Generic.HashSet<string>();
            for (int i = 0; i < items; i++)
            {
                // Picking an item closes the drawer, so it is reopened before every item after the
                // first.
                if (i > 0)
                    phone.Menu("home");
                phone.Item("drawerLeft", i);
                Assert.Empty(Platform.Errors);
                titles.Add(((MainActivity)phone.Current).SupportActionBar.Title);
                // Each fragment must survive being rebuilt from its arguments alone.
                Recreated(phone);
            }
            // Distinct titles show that every drawer item opened its own screen.
            Assert.Equal(items, titles.Count);
        }

        [Fact]
        public void EnteringAnEventLoadsItsFeaturesOnceAndTheActivityExtraOpensTheFeed()
        {
            var phone = AppFixture.Phone();
            phone.Item("stickyEventsListView", 1);
            var log = new System.IO.StringWriter();
            var stderr = System.Console.Error;
            // Standard error is captured only around the tap and restored in finally, so later
            // tests still log there even if the tap throws.
            System.Console.SetError(log);
            try { phone.Tap("txtView_eventStatus"); }
            finally { System.Console.SetError(stderr); }
            // The app logs each request's address: the drawer's load and OnResume's do not both run.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "mEventFeature\\?"));

            var intent = new global::Android.Content.Intent();
            intent.PutExtra("open", 0);
            // Activity set to true asks MainActivity for the activity feed.
            intent.PutExtra("Activity", true);
            phone.Start(typeof(MainActivity), intent);
            Assert.Equal("Activity", ((MainActivity)phone.Current).SupportActionBar.Title);
            Assert.Empty(Platform.Errors);
        }

        /// <summary>
        /// As Android does after the process died: the shown fragment anew through its empty
        /// constructor, with the arguments it was given, shows what it showed.
        /// </summary>
        static void Recreated(Device phone)
        {
            var manager = ((MainActivity)phone.Current).SupportFragmentManager;
            var shown = manager.FindFragmentById(Resource.Id.child_fragment_container);
            string screen = phone.Screen();
            // CreateInstance needs the fragment's public parameterless constructor, just as
            // Android does on restore.
            var again = (global::Android.Support.V4.App.Fragment)System.Activator.CreateInstance(shown.GetType());
            again.Arguments = shown.Arguments;
            // Replace keeps the old fragment's tag, so lookups by tag still find the rebuilt
            // fragment.
            Platform.RunOnUi(() => manager.BeginTransaction().Replace(Resource.Id.child_fragment_container, again, shown.Tag).Commit());
            phone.Idle();
            // The screen text before and after must be equal, so anything not held in the
            // arguments would show up as a difference.
            Assert.Equal(screen, phone.Screen());
        }
    }
}
