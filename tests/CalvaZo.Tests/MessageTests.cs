using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Android.App;
using CalvaZo.Android;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaZo.Tests
{
    /// <summary>
    /// Messages between two users: one uses the app on the device, the other writes through the
    /// server, and the device's polling brings the message in.
    /// </summary>
    [Collection("App")]
    public class MessageTests
    {
        // The thread list polls every 3 s; a conversation every Utility.CommentTimerInterval s.
        const int ThreadPoll = 3500;
        static int MessagePoll => Utility.CommentTimerInterval * 1000 + 1500;

        [Fact]
        public void ThreadListShowsTheLastMessagesAndItsPollingBringsANewOne()
        {
            var phone = Threads("alice@calvazo.example", "alice123");
            var screen = phone.Screen();
            Assert.Contains("txtUserTo \"Bruno Keller\" | txtlastChatDetail \"Great, let's grab a coffee after.\"", screen);
            Assert.Contains("txtUserTo \"Carla Stein\" | txtlastChatDetail \"Thanks for following, Alice!\"", screen);
            var adapter = ((global::Android.Widget.ListView)phone.Find("messageThreadListView")).Adapter;

            Write("bruno@calvazo.example", "bruno123", "u-alice", "Coffee at three?");
            phone.Wait(ThreadPoll);
            Assert.Contains("[0] imgUserTo <" + AppFixture.BaseUrl + "images/users/bruno.png> | txtUserTo \"Bruno Keller\" | txtlastChatDetail \"Coffee at three?\"", phone.Screen());
            // The polls refresh the rows of the same adapter, so the list keeps its place.
            Assert.Same(adapter, ((global::Android.Widget.ListView)phone.Find("messageThreadListView")).Adapter);
            Leave(phone);

            // A user without threads gets the empty view once the first poll is answered.
            var email = "quiet." + System.Guid.NewGuid().ToString("N").Substring(0, 8) + "@calvazo.example";
            FeedTests.Remote("POST", "mAccount/Register", null, new JObject { ["Email"] = email, ["Password"] = "quiet123", ["FirstName"] = "Quinn" });
            phone = FeedTests.InFeed(email, "quiet123");
            phone.Menu("refresh");
            phone.Tap("imgMessage");
            phone.Wait(ThreadPoll);
            Assert.Contains("txt_EmptyView \"No messages yet.\"", phone.Screen());
            Assert.Null(phone.Find("lytLoader"));
            Leave(phone);
        }

        [Fact]
        public void ConversationShowsItsWholeHistoryThenWhatIsSentAndWhatArrives()
        {
            var phone = Threads("alice@calvazo.example", "alice123");
            phone.Item("messageThreadListView", 0);
            Assert.IsType<MessageDetailActivity>(phone.Current);
            // The thread list's sync must not hide the conversation's older messages.
            phone.Wait(MessagePoll);
            var screen = phone.Screen();
            Assert.Contains("TxtMessageSend \"Hi Bruno, are you at the keynote?\"", screen);
            Assert.Contains("TxtMessageReceive \"Yes, second row!\"", screen);
            Assert.Contains("TxtMessageSend \"Great, let's grab a coffee after.\"", screen);

            phone.Type("edtMsg", "See you at the stand");
            phone.Tap("txtSend");
            Write("bruno@calvazo.example", "bruno123", "u-alice", "On my way");
            phone.Wait(MessagePoll);
            screen = phone.Screen();
            Assert.Contains("TxtMessageSend \"See you at the stand\"", screen);
            Assert.Contains("TxtMessageReceive \"On my way\"", screen);
            Assert.True(screen.IndexOf("See you at the stand") < screen.IndexOf("On my way"));

            // The conversation's rows are messages, not threads: the list keeps its two threads.
            phone.Back();
            phone.Wait(ThreadPoll);
            Assert.Equal(2, SQLClient<ChatThread>.Instance.GetAll().Count);
            Assert.Contains("messageThreadListView: 2 rows", phone.Screen());
            Assert.Empty(Platform.Errors);
            Leave(phone);
        }

        [Fact]
        public void MessageOnAProfileOpensTheConversationAndTheFirstMessageStartsIt()
        {
            var phone = InEvent("bruno@calvazo.example", "bruno123");
            phone.Tap("\"David Osei\"");
            Assert.IsType<UserProfileActivity>(phone.Current);
            phone.Tap("txt_Message");
            Assert.IsType<MessageDetailActivity>(phone.Current);
            Assert.Contains("listView: 0 rows", phone.Screen());
            // Nothing typed, Send stays disabled and the tap does nothing.
            phone.Tap("txtSend");
            Assert.Empty(Platform.Errors);

            phone.Type("edtMsg", "Can I see the robot later?");
            phone.Tap("txtSend");
            Assert.Contains("TxtMessageSend \"Can I see the robot later?\"", phone.Screen());
            var thread = SQLClient<ChatThread>.Instance.GetAll().Single(t => t.UserId == "u-david");
            Assert.Single(SQLClient<ChatMessage>.Instance.GetAll(), m => m.MessageThreadId == thread.Id);

            // A first message the server refuses leaves the screen as it was.
            phone.Start("MessageDetailActivity", "User={\"UserId\":\"u-nobody\",\"FirstName\":\"Nobody\"}");
            phone.Type("edtMsg", "Anyone there?");
            phone.Tap("txtSend");
            Assert.Empty(Platform.Errors);
            Leave(phone);
        }

        static Device InEvent(string email, string password)
        {
            var phone = AppFixture.Phone();
            AppFixture.SignIn(phone, email, password);
            phone.Item("stickyEventsListView", 1);
            Assert.IsType<MainActivity>(phone.Current);
            return phone;
        }

        /// <summary>The thread list from the header's message icon, after its first poll.</summary>
        static Device Threads(string email, string password)
        {
            var phone = InEvent(email, password);
            phone.Menu("refresh");
            phone.Tap("imgMessage");
            Assert.IsType<MessageThreadActivity>(phone.Current);
            phone.Wait(ThreadPoll);
            return phone;
        }

        /// <summary>Backs out of the message screens, whose OnPause stops their timers.</summary>
        static void Leave(Device phone)
        {
            while (phone.Current is MessageDetailActivity || phone.Current is MessageThreadActivity)
                phone.Back();
        }

        /// <summary>The other user writes: a token, then POST mMessage, as that user's app would.</summary>
        static void Write(string email, string password, string toUserId, string text)
        {
            using (var client = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "password" }, { "username", email }, { "password", password } });
                var token = (string)JObject.Parse(client.PostAsync(AppFixture.BaseUrl + "v1/token", form).Result.Content.ReadAsStringAsync().Result)["access_token"];
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                var body = new StringContent(new JObject { ["Message"] = text, ["ToUserId"] = toUserId }.ToString(), System.Text.Encoding.UTF8, "application/json");
                var answer = JObject.Parse(client.PostAsync(AppFixture.BaseUrl + "v1/mMessage", body).Result.Content.ReadAsStringAsync().Result);
                Assert.Equal("Success", (string)answer["Status"]);
            }
        }
    }
}
