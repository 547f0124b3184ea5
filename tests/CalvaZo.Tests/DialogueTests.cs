/*
 * Answers the event's polls as a signed-in attendee and checks each answer against the server's
 * own tally, fetched through a separate HttpClient with the app's current token. Tests read a
 * tally before and after a send and compare the counts per option, so they hold whatever answers
 * earlier tests left. Two tests start the poll screens directly, with an empty poll or none, to
 * check that they list nothing and raise no error.
 */
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Widget;
using CalvaZo.Android;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaZo.Tests
{
    /// <summary>
    /// The event's polls from the drawer: free text, one choice or several, answered as a
    /// signed-in attendee and tallied by the server.
    /// </summary>
    [Collection("App")]
    public class DialogueTests
    {
        static Device Polls()
        {
            // Signs in first, as answers need an account. The home menu then opens the drawer,
            // where the quoted text picks the polls row.
            var phone = AppFixture.Phone();
            AppFixture.SignIn(phone, ServiceTests.Email, ServiceTests.Password);
            // Alice is checked in to the current event: its row opens the event itself.
            phone.Item("stickyEventsListView", 1);
            phone.Menu("home");
            phone.Tap("\"Polls\"");
            return phone;
        }

        /// <summary>The server's tally of a dialogue: answers per option id, and the texts.</summary>
        static JObject Tally(string dialogueId)
        {
            using (var client = new HttpClient())
            {
                // Utility.AuthToken is read at call time, so a tally is only fetched after
                // sign-in, with the same token the app uses.
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + Utility.AuthToken);
                // Blocking on Result throws if the request fails, which fails the test instead of
                // returning an empty tally.
                var json = client.GetStringAsync(AppFixture.BaseUrl + "v1/mDialogue/Response?dialogueId=" + dialogueId).Result;
                // The tally sits under Result in the response JSON.
                return (JObject)JObject.Parse(json)["Result"];
            }
        }

        static int Count(JObject tally, string optionId)
        {
            // First throws when the tally has no option with that id, so a wrong id fails the test
            // rather than counting as zero.
            return (int)tally["Options"].First(o => (string)o["Id"] == optionId)["Count"];
        }

        [Fact]
        public void DrawerListsThePollsAndEachOpensTheScreenOfItsType()
        {
            var phone = Polls();
            Assert.Equal(3, ((ListView)phone.Find("dialogListView")).Adapter.Count);
            // Opened again before the next sync is due, it keeps its rows without the empty view.
            phone.Menu("home");
            phone.Item("drawerLeft", 1);
            phone.Menu("home");
            phone.Tap("\"Polls\"");
            Assert.Contains("dialogListView: 3 rows", phone.Screen());
            Assert.DoesNotContain("txt_EmptyView", phone.Screen());
            phone.Item("dialogListView", 0);
            Assert.IsType<DialogueMultipleChoiceActivity>(phone.Current);
            Assert.Contains("Robotics", phone.Screen());
            phone.Back();
            phone.Item("dialogListView", 1);
            Assert.IsType<DialogueSingleChoiceActivity>(phone.Current);
            Assert.Contains("Our newsletter", phone.Screen());
            phone.Back();
            phone.Item("dialogListView", 2);
            Assert.IsType<DialogueTextActionActivity>(phone.Current);
            Assert.Empty(Platform.Errors);
        }

        [Fact]
        public void ChoiceScreensSendTheChosenOptionIdsAndShowTheOutcome()
        {
            var phone = Polls();
            // Row 1 is the single-choice poll d-2.
            phone.Item("dialogListView", 1);
            var single = Tally("d-2");
            // A send with nothing chosen only toasts and keeps the screen.
            phone.Tap("tv_SendResponse");
            Assert.Equal("Please choose an option", Platform.Toasts.Last());
            // Picking row 0 and then row 2 leaves only the last pick: o-2c gains one answer and
            // o-2a stays the same.
            phone.Item("listDialogItems", 0);
            phone.Item("listDialogItems", 2);
            phone.Tap("tv_SendResponse");
            var after = Tally("d-2");
            Assert.Equal(Count(single, "o-2c") + 1, Count(after, "o-2c"));
            Assert.Equal(Count(single, "o-2a"), Count(after, "o-2a"));
            Assert.IsType<MainActivity>(phone.Current);
            Assert.Equal("Your response has been sent.", Platform.Toasts.Last());

            phone.Item("dialogListView", 0);
            var multiple = Tally("d-1");
            phone.Tap("tv_SendResponse");
            Assert.Equal("Please choose an option", Platform.Toasts.Last());
            // On the multiple-choice poll, a second tap on row 1 unselects it, so rows 0 and 2 are
            // sent. o-1a and o-1c each gain one answer and o-1b none.
            phone.Item("listDialogItems", 0);
            phone.Item("listDialogItems", 1);
            phone.Item("listDialogItems", 2);
            phone.Item("listDialogItems", 1);
            phone.Tap("tv_SendResponse");
            after = Tally("d-1");
            Assert.Equal(Count(multiple, "o-1a") + 1, Count(after, "o-1a"));
            Assert.Equal(Count(multiple, "o-1b"), Count(after, "o-1b"));
            Assert.Equal(Count(multiple, "o-1c") + 1, Count(after, "o-1c"));
            Assert.IsType<MainActivity>(phone.Current);
            Assert.Equal("Your response has been sent.", Platform.Toasts.Last());
            Assert.Empty(Platform.Errors);
        }

        [Fact]
        public void ADialogueWithoutOptionsShowsTheMessageInsteadOfAList()
        {
            var phone = AppFixture.Phone(launch: false);
            // A poll built here with an empty options list and passed as the screen's Dialogue
            // extra in JSON.
            var dialogue = new Dialogue { Id = "d-x", Title = "Empty poll", PostType = 2, DialogueOptions = new System.Collections.Generic.List<DialogueOption>() };
            phone.Start("DialogueSingleChoiceActivity", "Dialogue=" + JsonConvert.SerializeObject(dialogue));
            // The expected message is read from the app's string resources, so the check follows
            // any change to that text.
            Assert.Contains(phone.Current.Resources.GetString(Resource.String._dialogNull), Platform.Toasts);
            // With no options, no adapter is set on the list at all.
            Assert.Null(((ListView)phone.Find("listDialogItems")).Adapter);
        }

        [Fact]
        public void PollScreensStartedWithoutTheirPollSurviveASend()
        {
            var phone = AppFixture.Phone(launch: false);
            // No extras are given, so each screen starts without a poll, and its send must raise
            // no error.
            phone.Start("DialogueTextActionActivity");
            phone.Type("txtDialogResponse", "Hello");
            phone.Tap("txtSendResponse");
            phone.Start("DialogueMultipleChoiceActivity");
            phone.Tap("tv_SendResponse");
            phone.Start("DialogueSingleChoiceActivity");
            phone.Tap("tv_SendResponse");
            Assert.Empty(Platform.Errors);
        }

        [Fact]
        public void TextAnswerIsSentAndAnEmptyAnswerIsStopped()
        {
            var phone = Polls();
            phone.Item("dialogListView", 2);
            var before = Tally("d-3");
            int toasts = Platform.Toasts.Count;
            // Blank spaces count as an empty answer: no toast, no change of screen, and the
            // server's Total stays the same.
            phone.Type("txtDialogResponse", "   ");
            phone.Tap("txtSendResponse");
            Assert.IsType<DialogueTextActionActivity>(phone.Current);
            Assert.Equal(toasts, Platform.Toasts.Count);
            Assert.Equal((int)before["Total"], (int)Tally("d-3")["Total"]);

            phone.Type("txtDialogResponse", "More coffee please");
            phone.Tap("txtSendResponse");
            Assert.IsType<MainActivity>(phone.Current);
            Assert.Contains("Your response has been sent.", Platform.Toasts);
            Assert.Contains("More coffee please", Tally("d-3")["Texts"].Select(t => (string)t));
            // After a sent text answer, the last external intent carries the dialogs link.
            Assert.Contains("insights://solution/dialogs", Platform.ExternalIntents.Last().Data.ToString());
        }
    }
}
