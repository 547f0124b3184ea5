/*
 * Drives the administrator's screens through the test Device and checks each outcome in three
 * places: the toasts Platform records, the SharedPreferences singleton and the current activity.
 * Each test gets a fresh phone from AppFixture.Phone. The shared "App" collection makes xUnit run
 * these tests one after another against the same server Store. A test that adds a row to
 * Store.Current takes its lock and removes the row in finally, so later tests see the seed again.
 */
using System.Linq;
using Android.App;
using Android.Widget;
using CalvaZo.Android;
using CalvaZo.Server;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaZo.Tests
{
    /// <summary>
    /// The administrator's screens, started as `am start` does (the launcher leads there only in
    /// the studio build): log in, load an application by id, pick one from the list.
    /// </summary>
    [Collection("App")]
    public class AdminTests
    {
        /// <summary>
        /// An expression-bodied property, so Instance is read again on every access and each assert
        /// sees what the app last wrote.
        /// </summary>
        static SharedPreferences Prefs => SharedPreferences.Instance;

        /// <summary>
        /// Fills all three fields before tapping login, since the tap is what submits them. The
        /// caller then checks the outcome, a toast or the activity that follows.
        /// </summary>
        static void AdminLogin(Device phone, string email, string password, string appId)
        {
            phone.Start("AdminLoginActivity");
            phone.Type("edtEmail", email);
            phone.Type("edtPassword", password);
            phone.Type("edtAppId", appId);
            phone.Tap("btnLogin");
        }

        /// <summary>
        /// The cast of a null Find result stays null, so a missing view or a list without an
        /// adapter yet counts as 0. A view that is not a ListView makes the cast throw.
        /// </summary>
        static int Rows(Device phone, string list) => ((ListView)phone.Find(list))?.Adapter?.Count ?? 0;

        [Fact]
        public void AdministratorLogsInWithAnApplicationIdAndIsRemembered()
        {
            var phone = AppFixture.Phone();
            // A successful login lands on the application list, which holds two rows for this
            // administrator, and stores the credentials and the registered flag.
            AdminLogin(phone, "admin@calvazo.example", "admin123", "12");
            Assert.Contains("Logged in.", Platform.Toasts);
            Assert.IsType<ApplicationListActivity>(phone.Current);
            Assert.Equal(2, Rows(phone, "lstApp"));
            Assert.Equal("admin@calvazo.example", Prefs.AdminEmail);
            Assert.Equal("admin123", Prefs.AdminPassword);
            Assert.True(Prefs.IsRegisteredUser);
            Assert.Empty(Platform.Errors);
        }

        [Fact]
        public void AdminLoginRefusesWrongCredentialsAnAttendeeAndAnUnknownApplication()
        {
            var phone = AppFixture.Phone();
            AdminLogin(phone, "admin@calvazo.example", "admin999", "9");
            Assert.Contains("The user name or password is incorrect.", Platform.Toasts);
            // Cleared so the second refusal has to produce its own toast rather than pass on the
            // one left by the first attempt.
            Platform.Toasts.Clear();
            AdminLogin(phone, "alice@calvazo.example", "alice123", "9");
            Assert.Contains("The user name or password is incorrect.", Platform.Toasts);
            AdminLogin(phone, "admin@calvazo.example", "admin123", "77");
            Assert.Contains("Application not found", Platform.Toasts);
            // None of the three attempts may log in or leave an administrator saved.
            Assert.DoesNotContain("Logged in.", Platform.Toasts);
            Assert.True(string.IsNullOrEmpty(Prefs.AdminEmail));
            Assert.False(Prefs.IsRegisteredUser);
        }

        [Fact]
        public void LoadAppClearsTheDataAndRestartsOnThatApplication()
        {
            var phone = AppFixture.Phone();
            // Event 102 is stored before the load, so the empty table afterwards shows the load
            // wiped the cached events.
            Assert.Contains(SQLClient<Event>.Instance.GetAll(), e => e.Id == 102);
            phone.Start("AdminLoginActivity");
            phone.Type("edtAppId", "12");
            phone.Tap("btnLoadApp");
            // Application 12 asks for an account before its events.
            Assert.IsType<SignUpActivity>(phone.Current);
            Assert.Equal("CalvaZo Partner Days", ((SignUpActivity)phone.Current).SupportActionBar.Title);
            Assert.Equal("12", Prefs.ApplicationId);
            Assert.True(Prefs.IsAppSelected);
            // The sign-in token is dropped along with the cached data.
            Assert.Null(Prefs.AuthToken);
            Assert.Empty(SQLClient<Event>.Instance.GetAll());

            // After signing in on application 12, only its events are listed, and the first
            // application's event no longer appears.
            AppFixture.SignIn(phone, "alice@calvazo.example", "alice123");
            var screen = phone.Screen();
            Assert.IsType<EventsActivity>(phone.Current);
            Assert.Contains("Partner Days", screen);
            Assert.DoesNotContain("Tech Forum", screen);
        }

        [Fact]
        public void AppListShowsTheAdministratorsAppsRefreshesAndSwitches()
        {
            var phone = AppFixture.Phone();
            AdminLogin(phone, "admin@calvazo.example", "admin123", "9");
            // The login used id 9, yet the list still shows the same two applications. It follows
            // the administrator, not the id typed.
            phone.Start("ApplicationListActivity");
            var screen = phone.Screen();
            Assert.Equal(2, Rows(phone, "lstApp"));
            Assert.Contains("CalvaZo Partner Days", screen);
            Assert.DoesNotContain("Another Customer", screen);
            // A pull-to-refresh keeps the row count unchanged.
            phone.Refresh("lstApp");
            Assert.Equal(2, Rows(phone, "lstApp"));

            // Row 1 is application 12. Choosing it restarts on its sign-up screen and sets both
            // the stored id and Utility.App.
            phone.Item("lstApp", 1);
            Assert.IsType<SignUpActivity>(phone.Current);
            Assert.Equal("CalvaZo Partner Days", ((SignUpActivity)phone.Current).SupportActionBar.Title);
            Assert.Equal("12", Prefs.ApplicationId);
            Assert.Equal("12", Utility.App.Id);
            Assert.Empty(Platform.Errors);
        }

        [Fact]
        public void AnAppWithoutLogoOrNameIsListedAndOpens()
        {
            // A bare application with only an id and AdminIds holding a-1, with no logo or name.
            // It becomes the third row of this administrator's list.
            var app = new JObject { ["Id"] = 31, ["AdminIds"] = new JArray("a-1") };
            // The same lock guards the shared Store when the row is added and again when it is
            // removed.
            lock (Store.Current)
                Store.Current.T("Applications").Add(app);
            try
            {
                var phone = AppFixture.Phone();
                AdminLogin(phone, "admin@calvazo.example", "admin123", "9");
                Assert.Equal(3, Rows(phone, "lstApp"));
                // Row 2 is the bare application, and opening it must raise no error despite the
                // missing fields.
                phone.Item("lstApp", 2);
                Assert.Equal("31", Prefs.ApplicationId);
                Assert.Empty(Platform.Errors);
            }
            finally
            {
                // Removed in finally so a failing assert cannot leave the extra row behind for the
                // rest of the collection.
                lock (Store.Current)
                    Store.Current.T("Applications").Remove(app);
            }
        }

        [Fact]
        public void AppListLogoutForgetsTheAdministratorWhoseListIsThenEmpty()
        {
            var phone = AppFixture.Phone();
            AdminLogin(phone, "admin@calvazo.example", "admin123", "9");
            phone.Start("ApplicationListActivity");
            // Logout returns to the login screen and clears the saved email and password to empty
            // strings, not null.
            phone.Menu("action_logout");
            Assert.IsType<AdminLoginActivity>(phone.Current);
            Assert.Equal("", Prefs.AdminEmail);
            Assert.Equal("", Prefs.AdminPassword);

            // Started again with no administrator saved, the list loads nothing and shows its
            // empty text, found by that text in quotes.
            phone.Start("ApplicationListActivity");
            Assert.Equal(0, Rows(phone, "lstApp"));
            Assert.NotNull(phone.Find("\"No applications found.\""));
        }
    }
}
