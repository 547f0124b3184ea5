/*
 * Checks the push path from both ends: the phone's registration token as the server's Devices
 * table holds it, the move of that row from a guest user to a signed-in one, its removal on
 * unregistering, and how alert payloads become notifications. Each test starts from a fresh phone
 * from AppFixture. Devices reads the store's rows for one token under the store's lock. Alert
 * builds the nested payload that the phone turns into a notification.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using CalvaZo.Android;
using CalvaZo.Server;
using Newtonsoft.Json.Linq;
using PushSharp.Client;
using Xunit;

namespace CalvaZo.Tests
{
    /// <summary>
    /// Push registration as the server keeps it, and push messages as the phone shows them; the
    /// push client's stand-in plays the push service.
    /// </summary>
    [Collection("App")]
    public class PushTests
    {
        [Fact]
        public void LauncherRegistersThePhoneForItsUserAndALoginMovesTheRegistration()
        {
            var phone = AppFixture.Phone();
            // The registration id is the token the server keys the device on, and Devices matches
            // it against DeviceToken, so the empty check guards every later lookup.
            var id = PushClient.GetRegistrationId(Platform.Application);
            Assert.False(string.IsNullOrEmpty(id));
            var device = Devices(id).Single();
            // Before any sign-in the launcher registers the phone under a guest user, and only the
            // prefix of that user id is fixed.
            Assert.StartsWith("guest-", (string)device["UserId"]);
            Assert.Equal(CalvaZo.App.DeviceInfoService.UniqueDeviceID, (string)device["UId"]);

            // The same token row is updated in place: the single row now carries the signed-in
            // user rather than a second row being added.
            AppFixture.SignIn(phone, "alice@calvazo.example", "alice123");
            Assert.Equal("u-alice", (string)Devices(id).Single()["UserId"]);
        }

        [Fact]
        public void UnregisteringRemovesThePhonesRegistration()
        {
            var phone = AppFixture.Phone();
            var id = PushClient.GetRegistrationId(Platform.Application);
            Assert.Single(Devices(id));
            PushClient.UnRegister(Platform.Application);
            // Idle lets the unregister call run to its end before the Devices table is read, so
            // the row is gone by then.
            phone.Idle();
            Assert.Empty(Devices(id));
            Assert.Empty(Platform.Errors);
        }

        [Fact]
        public void AlertShowsANotificationWhoseTapOpensTheLauncherFromTheNotification()
        {
            var phone = AppFixture.Phone();
            phone.Item("stickyEventsListView", 1);
            phone.Tap("txtView_eventStatus");
            phone.Menu("home");
            phone.Item("drawerLeft", 2);
            Assert.Equal("Schedule", ((MainActivity)phone.Current).SupportActionBar.Title);

            phone.Push(Alert("Keynote moved", "Now in Hall B"));
            Assert.Contains("notification 1: \"Keynote moved\" \"Now in Hall B\"", phone.Screen());
            // Tapping notification 1 goes through the launcher rather than straight to
            // MainActivity.
            phone.Notification(1);
            // The launcher, told IsFromNotification, asks MainActivity for the feed.
            var main = Assert.IsType<MainActivity>(phone.Current);
            Assert.True(main.Intent.GetBooleanExtra("Activity", false));
            Assert.Equal("Activity", main.SupportActionBar.Title);
            Assert.Empty(Platform.Notifications);
        }

        [Fact]
        public void OnlyAReadableAlertShowsAndANewAlertReplacesTheLast()
        {
            var phone = AppFixture.Phone();
            // Neither payload holds a readable alert: the first has no alert key, and the second's
            // alert is plain text rather than JSON. Neither may show anything or log an error.
            phone.Push(new JObject { ["message"] = "Keynote moved" }.ToString());
            phone.Push(new JObject { ["alert"] = "Keynote moved" }.ToString());
            Assert.Empty(Platform.Notifications);
            Assert.Empty(Platform.Errors);

            phone.Push(Alert("Keynote moved", "Now in Hall B"));
            phone.Push(Alert("Lunch", "Served in the foyer"));
            // Both readable alerts use notification id 1, so the second replaces the first instead
            // of adding a second notification.
            var shown = Assert.Single(Platform.Notifications);
            Assert.Equal(1, shown.Key);
            Assert.Equal("Lunch", shown.Value.ContentTitle);
            Assert.Equal("Served in the foyer", shown.Value.ContentText);
        }

        static string Alert(string title, string text)
        {
            // The alert is serialized to a string and stored as a string value, not as an object,
            // so the phone must parse the payload twice.
            var alert = new JObject { ["Id"] = "n-1", ["Title"] = title, ["Description"] = text, ["CreatedDate"] = "2026-06-01T09:00:00Z" };
            return new JObject { ["alert"] = alert.ToString() }.ToString();
        }

        static List<JObject> Devices(string token)
        {
            // The lock keeps this read from overlapping other code that holds Store.Current's
            // lock.
            lock (Store.Current)
                return Store.Current.T("Devices").Where(d => (string)d["DeviceToken"] == token).ToList();
        }
    }
}
