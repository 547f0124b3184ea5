using System.Linq;
using Newtonsoft.Json.Linq;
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
        public const string Email = "anna@example.com";
        public const string Password = "anna123";

        [Fact]
        public async void TokenFromLoginIsUsedByTheNextCall()
        {
            AppFixture.Fresh();
            var response = await new UserService().PostToken(Email, Password);
            var token = (string)JObject.FromObject(response.Result)["access_token"];
            Assert.False(string.IsNullOrEmpty(token));

            Assert.Null(await new ProfileService().GetAsync());
            Utility.AuthToken = token;
            var profile = await new ProfileService().GetAsync();
            Assert.Equal(Email, profile.Email);
        }

        [Fact]
        public async void WrongPasswordIsRefused()
        {
            AppFixture.Fresh();
            var response = await new UserService().PostToken(Email, "wrong");
            Assert.Null(response.Result);
            Assert.False(string.IsNullOrEmpty(response.ErrorMessage));
            Assert.Null(await APIClient.Instance.GetLogin(Email, "wrong"));
            Assert.Empty(SQLClient<Users>.Instance.GetAll());
        }

        [Fact]
        public async void EventsAreStoredThenFetchedSinceTheLastSync()
        {
            AppFixture.Fresh();
            SQLClient<Event>.Instance.InsertOrReplace(new Event { Id = 999, Name = "Removed" });
            var first = await new EventService().GetAsync();
            Assert.True(first.IsRefreshed);
            var events = SQLClient<Event>.Instance.GetAll();
            Assert.NotEmpty(events);
            Assert.DoesNotContain(events, e => e.Id == 999);
            Assert.Single(SQLClient<ApiModifiedDate>.Instance.GetAll(), a => a.APIName == "mEvent");

            var second = await new EventService().GetAsync();
            Assert.False(second.IsRefreshed);
            Assert.Equal(events.Count, SQLClient<Event>.Instance.GetAll().Count);
        }
    }
}
