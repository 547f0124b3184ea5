/*
 * Screen for answering a text-type dialogue. OnCreate binds views, fonts and the toolbar, then
 * Init fills the title and description from the Dialogue JSON in the intent's "Dialogue" extra.
 * Typing updates a remaining-characters counter. Sending starts a DialogueService response without
 * awaiting it, fires a view intent carrying a serialized DialogueAction, shows a toast, hides the
 * keyboard and closes the screen. The click and text handlers are attached in OnResume and removed
 * in OnPause.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
namespace CalvaZo.Android
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class DialogueTextActionActivity : BaseActivity
    {
        private global::Android.Support.V7.Widget.Toolbar toolbar;
        private TextView txtDialogTitle, txtDialogIcon, txtDescription, ViewResponse;
        private TextView SendResponse;
        private TextView txtCharacterCount;
        private EditText edtAnswer;
        private LinearLayout LytDescription;
        /// <summary>
        /// Copied from the dialogue's ShowAnsInPhone flag in Init.
        /// </summary>
        private bool canViewResponse;
        /// <summary>
        /// Deserialized from the intent in Init; stays null when the extra is missing or empty.
        /// </summary>
        private Dialogue objDialogue;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // The layout must be set before any FindViewById below can find its views.
                SetContentView(Resource.Layout.DialogueTextActionActivity);
                toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                // toolbar must be assigned before this call, which uses it.
                SetUpActionBar();
                txtDialogTitle = FindViewById<TextView>(Resource.Id.txtDialogTitle);
                edtAnswer = FindViewById<EditText>(Resource.Id.txtDialogResponse);
                txtDialogIcon = FindViewById<TextView>(Resource.Id.txtDialogIcon);
                ViewResponse = FindViewById<TextView>(Resource.Id.txtShowResponses);
                SendResponse = FindViewById<TextView>(Resource.Id.txtSendResponse);
                
                txtDescription = FindViewById<TextView>(Resource.Id.txtDialogDescription);
                LytDescription = FindViewById<LinearLayout>(Resource.Id.lytDesc);
                txtCharacterCount = FindViewById<TextView>(Resource.Id.txtCharacterCount);

                edtAnswer.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
                txtDialogIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                txtDialogTitle.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                txtDescription.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
                SendResponse.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                ViewResponse.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                txtCharacterCount.SetTypeface(FontFactory.GetGothamBook(this), TypefaceStyle.Normal);

                edtAnswer.SetTextColor(Color.ParseColor(Resources.GetString(Resource.Color.blackColor)));
                edtAnswer.SetHintTextColor(Color.ParseColor(Resources.GetString(Resource.Color.solidgrayColor)));
                // Runs after all views are found, since it writes into them.
                Init();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "OnCreate", ex);
            }
        }
        void SetUpActionBar()
        {
            try
            {
                toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
                toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
                // SetSupportActionBar must come before SupportActionBar is used on the following
                // lines.
                SetSupportActionBar(toolbar);
                SupportActionBar.Title = Resources.GetString(Resource.String.DialogueText);
                SupportActionBar.SetHomeButtonEnabled(true);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                // The up arrow is handled in OnOptionsItemSelected, which goes back.
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_return);
                Utils.EditToolbar(toolbar, this);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "SetUpActionBar", ex);
            }
        }
        /// <summary>
        /// A missing or empty extra leaves objDialogue null, and SendResponse_Click then throws on
        /// it, which its catch logs.
        /// </summary>
        void Init()
        {
            try
            {
                var dialogueJson = Intent.GetStringExtra("Dialogue");
                if (!string.IsNullOrEmpty(dialogueJson))
                {
                    objDialogue = Newtonsoft.Json.JsonConvert.DeserializeObject<Dialogue>(dialogueJson);
                    if (objDialogue != null)
                    {
                        txtDialogTitle.Text = objDialogue.Title;
                        txtDescription.Text = objDialogue.Description;
                        // An empty description collapses its whole layout.
                        LytDescription.Visibility = string.IsNullOrEmpty(objDialogue.Description) ? ViewStates.Gone : ViewStates.Visible;
                        canViewResponse = objDialogue.ShowAnsInPhone;
                    }
                    txtDialogIcon.Text = Strings.GetString("DialogueBarChart");
                }
				var param = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
				param.Weight = 1;
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "Init", ex);
            }
        }
        protected override void OnPause()
        {
            base.OnPause();
            SendResponse.Click -= SendResponse_Click;
            edtAnswer.TextChanged -= edtAnswer_TextChanged;
        }

        protected override void OnResume()
        {
            base.OnResume();
            SendResponse.Click += SendResponse_Click;
            edtAnswer.TextChanged += edtAnswer_TextChanged;
        }
        /// <summary>
        /// Shows RatingMaxLength minus the current length: with a limit of 200 and 40 characters
        /// typed it shows 160. Nothing here clamps the value, so longer text shows a negative
        /// count.
        /// </summary>
        void edtAnswer_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            try
            {
                txtCharacterCount.Text = (Utility.RatingMaxLength - edtAnswer.Text.Length).ToString();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "edtAnswer_TextChanged", ex);
            }
        }
        private async void SendResponse_Click(object sender, EventArgs e)
        {
            try
            {
                // Whitespace-only answers are ignored without feedback.
                if (!string.IsNullOrEmpty(edtAnswer.Text.Trim()))
                {
                    #region  Send in App Response code
                    const string dialogActionHandlerUrl = "insights://solution/dialogs?dialog-action-handler=true";
                    var dlgAct = new DialogueAction(objDialogue);
                    // Answer and title are joined by a newline: "Yes" for title "Q1" gives
                    // "Yes\nQ1".
                    dlgAct.Text = $"{edtAnswer.Text.Trim()}\n{objDialogue.Title}";
                    Console.Error.WriteLine("Ist------------>" + dlgAct.Text);
                    var dialogActionUri = global::Android.Net.Uri.Parse(dialogActionHandlerUrl);
                    var dialogActionIntent = new Intent(Intent.ActionView, dialogActionUri);
                    dialogActionIntent.PutExtra("action", Newtonsoft.Json.JsonConvert.SerializeObject(dlgAct));
                    // The call is not awaited, so the screen goes on to close without waiting for
                    // the result.
                    new DialogueService().DialogueResponse(objDialogue.Id, edtAnswer.Text.Trim(), null);
                    // Android resolves the view intent by its URI; if no activity handles it,
                    // StartActivity throws, the catch logs it, and the toast and close are
                    // skipped.
                    StartActivity(dialogActionIntent);
                    Toast.MakeText(this, Resources.GetString(Resource.String.responseSentMessage), ToastLength.Short).Show();
                    Utils.HideKeyboard(edtAnswer);
                    OnBackPressed();
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "SendResponse_Click", ex);
            }
        }
        public override void OnBackPressed()
        {

            try
            {
                // Finish and the exit animation follow the base back handling.
                base.OnBackPressed();
                Finish();
                Utils.ExitAnim(this);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "OnBackPressed", ex);
            }
        }
        /// <summary>
        /// Every menu item, not only home, goes back, and true marks the item as handled.
        /// </summary>
        public override bool OnOptionsItemSelected(global::Android.Views.IMenuItem item)
        {

            try
            {
                OnBackPressed();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "OnOptionsItemSelected", ex);
            }
            return true;
        }
    }
}
