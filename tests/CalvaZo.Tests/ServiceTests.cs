using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalvaZo.Server;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalvaZo.Tests
{
    /// <summary>
    /// The app's own services against the server stand-in.
    /// </summary>
    [Collection("App")]
    public class ServiceTests
    {
        public const string Email = "alice@calvazo.example";
        public const string Password = "alice123";

        [Fact]
        public async Task TokenFromLoginIsUsedByTheNextCall()
        {
            AppFixture.Phone(launch: false);
            var response = await new UserService().PostToken(Email, Password);
            var token = (string)JObject.FromObject(response.Result)["access_token"];
            Assert.False(string.IsNullOrEmpty(token));

            Assert.Null(await new ProfileService().GetAsync());
            Utility.AuthToken = token;
            var profile = await new ProfileService().GetAsync();
            Assert.Equal(Email, profile.Email);
            // The bearer rode on that request alone: the shared client, which the geocode lookup
            // uses too, holds none, and once the token is cleared none is sent.
            Assert.Null(APIClient.Instance.Client.DefaultRequestHeaders.Authorization);
            Utility.AuthToken = null;
            Assert.Null(await new ProfileService().GetAsync());
        }

        [Fact]
        public async Task ARowDeletedOnTheServerGoesEvenWhenNoRowChanged()
        {
            AppFixture.Phone(launch: false);
            Utility.EventId = 102;
            SQLClient<About>.Instance.InsertOrReplace(new About { Id = "ab-gone", EventId = 102, EventFeatureId = 1013 });
            SQLClient<ApiModifiedDate>.Instance.Insert(new ApiModifiedDate { APIName = "mAbout1013", ModifiedSince = System.DateTime.UtcNow.AddMinutes(-1).ToString("yyyy-MM-ddTHH:mm:ss") });
            lock (Store.Current)
                Store.Current.T("Deleted").Add(new JObject { ["Table"] = "Abouts", ["Id"] = "ab-gone", ["EventId"] = 102, ["EventFeatureId"] = 1013, ["Date"] = Store.Current.Stamp() });
            Assert.True((await new AboutService().GetAsync(1013)).IsRefreshed);
            Assert.Null(SQLClient<About>.Instance.GetById("ab-gone"));
        }

        [Fact]
        public async Task ARefusedDeviceRegistrationGivesNoResultInsteadOfThrowing()
        {
            AppFixture.Phone(launch: false);
            // No DeviceToken: the server refuses both calls.
            Assert.Null(await new RegisterDeviceService().RegisterDevice(new RegisterDevice()));
            Assert.Null(await new RegisterDeviceService().DeRegisterDevice(new RegisterDevice()));
        }

        [Fact]
        public void AnUpgradeCopiesEveryTableTheOldFileHoldsThoughOthersAreMissing()
        {
            var dir = Path.Combine(Path.GetTempPath(), "calvazo-test-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var oldPath = Path.Combine(dir, "CalvaZo_1.sqlite");
            using (var old = new SQLiteConnection(oldPath, false))
            {
                old.CreateTable<About>();
                old.Insert(new About { Id = "ab-kept", EventId = 102 });
                old.CreateTable<Applications>();
                old.Insert(new Applications { Id = 9, LogoUrl = "logo.png" });
                // A note whose time an older version kept in ticks can't be read into this one.
                old.CreateTable<Note>();
                old.Execute("insert into Note (EventId, SavedTime) values (?, ?)", 102, System.DateTime.Now.Ticks);
            }
            Utility.DBVersion = 2;
            try
            {
                AppFixture.Phone(launch: false, dataDir: dir);
                Assert.NotNull(SQLClient<About>.Instance.GetById("ab-kept"));
                Assert.Single(SQLClient<Applications>.Instance.GetAll(), a => a.Id == 9);
                // The old file keeps the note that failed to copy, and a later start doesn't copy
                // the rest again over newer rows.
                SQLClient<About>.Instance.InsertOrReplace(new About { Id = "ab-kept", Title = "Newer" });
                AppFixture.Phone(launch: false, dataDir: dir);
                Assert.Equal("Newer", SQLClient<About>.Instance.GetById("ab-kept").Title);
                Assert.True(File.Exists(oldPath));
                // Once nothing in it fails, it goes.
                using (var old = new SQLiteConnection(oldPath, false))
                    old.DropTable<Note>();
                AppFixture.Phone(launch: false, dataDir: dir);
                Assert.False(File.Exists(oldPath));
            }
            finally
            {
                Utility.DBVersion = 1;
            }
        }

        [Fact]
        public async Task EventsAreStoredThenFetchedSinceTheLastSync()
        {
            AppFixture.Phone(launch: false);
            // The sync stamp is kept to the second: an event an earlier test changed (a check-in)
            // in this same second would come again.
            await Task.Delay(1000 - System.DateTime.UtcNow.Millisecond);
            SQLClient<Event>.Instance.InsertOrReplace(new Event { Id = 100, Name = "Removed on the server" });
            SQLClient<ApiModifiedDate>.Instance.Insert(new ApiModifiedDate { APIName = "mEvent", ModifiedSince = "2000-01-01T00:00:00" });
            var first = await new EventService().GetAsync();
            Assert.True(first.IsRefreshed);
            var events = SQLClient<Event>.Instance.GetAll();
            Assert.NotEmpty(events);
            Assert.DoesNotContain(events, e => e.Id == 100);
            Assert.Single(SQLClient<ApiModifiedDate>.Instance.GetAll(), a => a.APIName == "mEvent");

            var second = await new EventService().GetAsync();
            Assert.False(second.IsRefreshed);
            Assert.Equal(events.Count, SQLClient<Event>.Instance.GetAll().Count);
        }
    }
}
