/*
 * Opens the event's social channels from the drawer and checks what each kind of feed shows:
 * Twitter timelines and hashtag searches, Facebook posts, and RSS items, with the screens they
 * lead to. Channels brings a fresh guest phone into the event and onto the social list. Rows
 * counts a list's adapter rows. Channel starts the detail screen on a built channel without the
 * launcher, so feed contents and edge cases can be checked one channel at a time. One test serves
 * a feed from a local HTTP listener and calls SocialMediaService.GetRss directly.
 */
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using CalvaZo.Android;
using Newtonsoft.Json;
using Xunit;

namespace CalvaZo.Tests
{
    /// <summary>
    /// The event's social channels from the drawer: Twitter, Facebook and RSS feeds read from the
    /// outside services' stand-ins.
    /// </summary>
    [Collection("App")]
    public class SocialTests
    {
        static Device Channels()
        {
            var phone = AppFixture.Phone();
            phone.Item("stickyEventsListView", 1);
            phone.Tap("txtView_eventStatus");
            phone.Menu("home");
            // The drawer item is found by its shown text, quoted, rather than by a view id.
            phone.Tap("\"Social media\"");
            return phone;
        }

        static int Rows(Device phone, string list)
        {
            return ((ListView)phone.Find(list)).Adapter.Count;
        }

        [Fact]
        public void DrawerListsTheEventsChannelsAndAChannelOpensItsFeed()
        {
            var phone = Channels();
            var screen = phone.Screen();
            // The event has four channels, and the screen text confirms two of their titles.
            Assert.Equal(4, Rows(phone, "infoSocialMediaList"));
            Assert.Contains("Forum news", screen);
            Assert.Contains("Tech Forum on Facebook", screen);

            phone.Item("infoSocialMediaList", 1);
            Assert.IsType<SocialMediaDetailActivity>(phone.Current);
            Assert.Equal("@techforum", ((SocialMediaDetailActivity)phone.Current).SupportActionBar.Title);
            Assert.Empty(Platform.Errors);
        }

        [Fact]
        public void TwitterShowsTheTimelineOrTheSearchForAHashtagAndAPlaceOpensTheMap()
        {
            var phone = Channels();
            phone.Item("infoSocialMediaList", 1);
            var screen = phone.Screen();
            Assert.Equal(3, Rows(phone, "tweetListView"));
            Assert.Contains("txtTweetUserName \"Tech Forum\"", screen);
            Assert.Contains("The exhibition floor is ready. #TechForum", screen);
            Assert.Contains("txtTweetDate \"", screen);
            Assert.Contains("Slides for my keynote are up.", screen);

            phone.Tap("txtLocation");
            Assert.IsType<SessionLocationActivity>(phone.Current);
            Assert.Contains("Hamburg, Germany", phone.Screen());

            phone.Back();
            phone.Back();
            // Channel 2 is read through a search rather than a timeline and gives four rows, one
            // of them another user's tweet.
            phone.Item("infoSocialMediaList", 2);
            Assert.Equal(4, Rows(phone, "tweetListView"));
            Assert.Contains("txtTweetUserName \"Carla Stein\" | txtTweetUserId \"@carla_speaks\"", phone.Screen());
        }

        [Fact]
        public void FacebookShowsThePostsWithAMessageAndReadMoreOpensTheLink()
        {
            var phone = Channels();
            phone.Item("infoSocialMediaList", 3);
            var screen = phone.Screen();
            Assert.Equal(2, Rows(phone, "tweetListView"));
            // Posts without a message are left out, so the list holds two rows and no cover-photo
            // entry.
            Assert.DoesNotContain("cover photo", screen);

            phone.Item("tweetListView", 1);
            Assert.IsType<FacebookRssDetailActivity>(phone.Current);
            Assert.Contains("txt_FBPostMessage \"Registration is open. See you in Hamburg!\"", phone.Screen());
            phone.Tap("btn_ReadMore");
            Assert.IsType<WebViewActivity>(phone.Current);
            Assert.Contains(AppFixture.BaseUrl + "web/register.html", phone.Screen());
        }

        [Fact]
        public void RssShowsEveryItemNewestFirstAndAnItemOpensItsDetail()
        {
            var phone = Channels();
            phone.Item("infoSocialMediaList", 0);
            var screen = phone.Screen();
            Assert.Equal(3, Rows(phone, "tweetListView"));
            // A lower index in the screen text means higher in the list, so the newer item comes
            // first.
            Assert.True(screen.IndexOf("Exhibition floor sold out") < screen.IndexOf("Programme published"));

            phone.Item("tweetListView", 2);
            Assert.IsType<FacebookRssDetailActivity>(phone.Current);
            screen = phone.Screen();
            Assert.Contains("txt_FBPostTitle \"Programme published\"", screen);
            Assert.Contains("The full programme is online.", screen);
            Assert.NotNull(phone.Find("btn_ReadMore"));
        }

        [Fact]
        public async System.Threading.Tasks.Task AFeedThatDeclaresADoctypeGivesEveryItem()
        {
            var feed = System.Text.Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?>\n<!DOCTYPE rss PUBLIC \"-//Netscape Communications//DTD RSS 0.91//EN\" \"http://my.netscape.com/publish/formats/rss-0.91.dtd\">\n"
                + "<rss version=\"0.91\"><channel><title>News</title><item><title>One</title></item><item><title>Two</title></item></channel></rss>");
            // Binding to port 0 lets the system pick a free port. It is read and released at once
            // so the HttpListener can take it.
            var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            port.Start();
            var url = string.Format("http://127.0.0.1:{0}/", ((System.Net.IPEndPoint)port.LocalEndpoint).Port);
            port.Stop();
            using (var host = new System.Net.HttpListener { Prefixes = { url } })
            {
                host.Start();
                // The loop answers every request with the same feed until the listener stops,
                // whatever path is asked for.
                _ = System.Threading.Tasks.Task.Run(async () =>
                {
                    while (host.IsListening)
                    {
                        var c = await host.GetContextAsync();
                        await c.Response.OutputStream.WriteAsync(feed, 0, feed.Length);
                        c.Response.Close();
                    }
                });
                AppFixture.Phone(launch: false);
                var items = await new SocialMediaService().GetRss(url + "feed");
                // The declared DOCTYPE must not stop parsing: both items come back, in feed order.
                Assert.Equal(new[] { "One", "Two" }, items.Select(i => i.title));
            }
        }

        static Device Channel(int type, string value)
        {
            var phone = AppFixture.Phone(launch: false);
            // Type chooses which kind of feed is read for Value, and EventFeatureId ties the
            // channel to the event's social feature.
            var channel = new SocialMedia { Id = "sm-x", Title = "Channel", Type = type, Value = value, EventFeatureId = 1008 };
            // The channel travels as JSON in the list extra, as the social list would pass it.
            phone.Start("SocialMediaDetailActivity", "list=" + JsonConvert.SerializeObject(channel));
            return phone;
        }

        [Fact]
        public void AFreshTokenIsAskedOnceNoneIsHeld()
        {
            // Clearing the held token forces the service to ask for a new one before the first
            // read.
            SocialMediaService.TwitAuthenticateResponse = null;
            Assert.Equal(3, Rows(Channel(2, "techforum"), "tweetListView"));
            Assert.Equal("bearer", SocialMediaService.TwitAuthenticateResponse.token_type);
        }

        [Fact]
        public void AChannelWhoseNameHasNoFeedShowsAnEmptyList()
        {
            // Each kind of channel is given a name with no feed behind it.
            foreach (var channel in new[] { (1, "no-such-feed"), (2, "nobody_here"), (2, "#NothingSaidHere"), (3, "nosuchpage") })
            {
                var phone = Channel(channel.Item1, channel.Item2);
                Assert.Equal(0, Rows(phone, "tweetListView"));
                Assert.NotNull(((ListView)phone.Find("tweetListView")).Adapter);
                // An empty result still gets an adapter, and the loader is hidden instead of
                // spinning.
                Assert.Equal(ViewStates.Gone, phone.Current.FindViewById(Resource.Id.lytLoader).Visibility);
            }
        }
    }
}
