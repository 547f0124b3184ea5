/*
 * Shows a dialogue on which the user picks one option and posts that option's id, and also holds
 * DialogueOptionsAdapter, the list adapter both choice screens use. OnCreate reads the dialogue
 * JSON from the "Dialogue" intent extra, fills the header and calls init, which copies the options
 * into tableItems for the adapter. A tap replaces selectedRows with the tapped position and tells
 * the adapter which row to check; the send button turns that position into an option id. The
 * adapter picks a check layout or a plus layout from the dialogue's PostType and reads the owning
 * activity's selectedRows through its context.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Graphics;
using System.Dynamic;
using Newtonsoft.Json;
using System.Collections.Generic;
using Android.Content.Res;
using com.refractored.components.stickylistheaders;


namespace CalvaZo.Android
{
    [Activity(Theme="@style/AppTheme",ScreenOrientation=global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class DialogueSingleChoiceActivity :BaseActivity
    {
        TextView ViewResponse;
        TextView SendResponse;
        TextView txtDialogTitle;
        TextView txtDialogIcon;
        TextView txtDescription;
        NestedListView ListDialogItem;
        DialogueOptionsAdapter adapter;
        Dialogue objDialogue;
        string strPoll;
        global::Android.Support.V7.Widget.Toolbar toolbar;

        List<DialogueOption> listItems = new List<DialogueOption>();
        List<DialogueOption> tableItems = new List<DialogueOption>();
        /// <summary>
        /// Holds at most one position as a string after any tap, since each tap clears it first;
        /// the adapter reads its count to know whether anything is chosen.
        /// </summary>
        public List<string> selectedRows = new List<string>();


        protected override void OnCreate(Bundle savedInstanceState)
        {

			try
			{
				base.OnCreate(savedInstanceState);

				SetContentView(Resource.Layout.DialogueSingleChoice);

				ViewResponse = FindViewById<TextView>(Resource.Id.tv_Response);
				SendResponse = FindViewById<TextView>(Resource.Id.tv_SendResponse);
				txtDialogTitle = FindViewById<TextView>(Resource.Id.txtHead);
				txtDialogIcon = FindViewById<TextView>(Resource.Id.txtIcon);
				txtDescription = FindViewById<TextView>(Resource.Id.txtDescription);
				ListDialogItem = FindViewById<NestedListView>(Resource.Id.listDialogItems);

				txtDialogIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

				txtDialogTitle.SetTypeface(FontFactory.GetGothamMedium(this), global::Android.Graphics.TypefaceStyle.Normal);
				txtDescription.SetTypeface(FontFactory.GetGothamLight(this), global::Android.Graphics.TypefaceStyle.Normal);
				SendResponse.SetTypeface(FontFactory.GetGothamMedium(this), global::Android.Graphics.TypefaceStyle.Normal);
				ViewResponse.SetTypeface(FontFactory.GetGothamMedium(this), global::Android.Graphics.TypefaceStyle.Normal);

				// The header is filled straight from the deserialized dialogue, so a missing or
				// malformed extra throws before the action bar and list are set up.
				strPoll = Intent.GetStringExtra("Dialogue");
				objDialogue = JsonConvert.DeserializeObject<Dialogue>(strPoll);

				txtDialogTitle.Text = objDialogue.Title;
				txtDescription.Text = objDialogue.Description;
				txtDialogIcon.Text = Strings.GetString("DialogueBarChart");

				SetUpActionBar();

				init();

			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "OnCreate", ex);
			}
        }


        /// <summary>
        /// Same toolbar setup as the multiple-choice screen but with the _Dialog title string.
        /// </summary>
        private void SetUpActionBar()
        {
			try
			{
                toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
                toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
                
                SetSupportActionBar(toolbar);

				SupportActionBar.Title = Resources.GetString(Resource.String._Dialog);

				SupportActionBar.SetHomeButtonEnabled(true);
				SupportActionBar.SetDisplayHomeAsUpEnabled(true);
				SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.backArrow);
                Utils.EditToolbar(toolbar, this);
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "SetUpActionBar", ex);
			}
        }

        private void init()
        {
            try
            {
                global::Android.Widget.LinearLayout.LayoutParams btnParams = new global::Android.Widget.LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                                                                                                                 LinearLayout.LayoutParams.MatchParent);
                btnParams.Weight = 1;

                listItems = objDialogue.DialogueOptions;

                // With no options the list gets no adapter and a toast reports it; the send button
                // is made visible only in the branch that has options.
                if(listItems.Count>0)
                {
                    for (int i = 0; i < listItems.Count; i++)
                    {
                        var objTableItem = new DialogueOption();
                        objTableItem.Id = listItems[i].Id;
                        objTableItem.OptionText = listItems[i].OptionText;
                        tableItems.Add(objTableItem);
                    }

                    // The adapter receives the dialogue so it can choose the single- or
                    // multiple-selection row layout from PostType.
                    adapter = new DialogueOptionsAdapter(this, tableItems, objDialogue);
                    ListDialogItem.Adapter = adapter;

                    SendResponse.LayoutParameters = btnParams;
                    ViewResponse.Visibility = global::Android.Views.ViewStates.Gone;
                    SendResponse.Visibility = global::Android.Views.ViewStates.Visible;
                }
                else
                {
                    Utils.CustomToast(this, Resources.GetString(Resource.String._dialogNull));
                }
               
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "Init", ex);
            }
        }

        /// <summary>
        /// Submits the current user's answer: the id of the option at the chosen position. A taken
        /// answer closes the screen; a refused one shows the server's message.
        /// </summary>
        async void SendResponseClick(object sender, EventArgs args)
        {
            try
            {
                string[] arrUserIds = { Utility.CurrentUser.Id.ToString() };
                DialogueService objDialogueService = new DialogueService();
                // The chosen position indexes tableItems; tapping the third row stores "2" and
                // sends tableItems[2].Id. With nothing tapped an empty array goes, and a PostType
                // other than single selection sends null.
                JResponse objResponse = await objDialogueService.DialogueResponse(objDialogue.Id, null, objDialogue.PostType == (int)DialogueType.SingleSelection ? selectedRows.ConvertAll(r => tableItems[int.Parse(r)].Id).ToArray() : null);
                if (objResponse.IsSuccess)
                {
                    Toast.MakeText(this, Resources.GetString(Resource.String.responseSentMessage), ToastLength.Short).Show();
                    OnBackPressed();
                }
                else
                    Utils.CustomToast(this, objResponse.ErrorMessage);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "SendResponseClick", ex);
            }
        }

        /// <summary>
        /// Base back handling runs first, then Finish and the exit animation, so every way out of
        /// this screen passes through here.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                base.OnBackPressed();
                Finish();
                Utils.ExitAnim(this);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnBackPressed", ex);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // Any menu item, the up arrow included, leaves the screen; returning true marks it
                // handled.
                OnBackPressed();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnOptionsItemSelected", ex);
            }
            return true;
        }

        protected override void OnPause()
        {
            try
            {
                base.OnPause();
                // Handlers are removed here and re-added in OnResume, so each resume leaves one
                // subscription per event.
                SendResponse.Click -= SendResponseClick;
                ListDialogItem.ItemClick -= ListDialogItem_ItemClick;
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnPause", ex);
            }           
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                ListDialogItem.ItemClick += ListDialogItem_ItemClick;
                SendResponse.Click += SendResponseClick;
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnResume", ex);
            }
        }

        void ListDialogItem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                DialogueOption itemRow = tableItems[e.Position];

                // Single choice uses only the index; listSelected defaults to null and the
                // adapter's single-selection branch does not read it.
                adapter.setSelection(e.Position);
                adapter.NotifyDataSetChanged();

                // Clearing first keeps at most one entry, so tapping row 1 then row 4 leaves only
                // "4".
                selectedRows.Clear();
                selectedRows.Add(e.Position.ToString());
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "ListDialogItemClick", ex);
            }
        }


	}


    //adapter for dialog item list
	public class DialogueOptionsAdapter : BaseAdapter<DialogueOption>
    {
        /// <summary>
        /// The same list the activity filled, held by reference; Count, the indexer and GetView all
        /// read it by position.
        /// </summary>
        readonly List<DialogueOption> items;
        readonly Activity context;
        Dialogue objDialogue;
        /// <summary>
        /// Row that gets the single-choice check; it starts at 0, which is why GetView also
        /// requires a non-empty selectedRows before drawing the check.
        /// </summary>
        int selection;
        /// <summary>
        /// Positions of ticked rows as strings, set by setSelection; for multiple choice it is the
        /// activity's own selectedRows list.
        /// </summary>
        public List<string> listSelected = new List<string>();

        public DialogueOptionsAdapter(Activity context, List<DialogueOption> items,Dialogue dialogue)
        {
            this.context = context;
            this.items = items;
            objDialogue = dialogue;
        }

        public override long GetItemId(int position)
        {

            // Ids are the row positions, not option ids.
            return position;
        }


        public int getSelection()
        {
            return selection;
        }
        /// <summary>
        /// Stores the index and the list and asks the list to redraw; calling it without a list
        /// sets listSelected to null, which only the multiple-choice branch checks.
        /// </summary>
        public void setSelection(int Selection, List<string> listSelected = null)
        {
            selection = Selection;
            this.listSelected = listSelected;
            NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
			try
			{
				var view = convertView;
				DialogueOption item = items[position];

                // A recycled row view is reused when the list offers one; each PostType branch
                // below rewrites its icon text, so a reused row does not keep an old check.
                view = view ?? context.LayoutInflater.Inflate(
						Resource.Layout.DialogItem, null);

				RelativeLayout lytCheck,lytPlus;
				TextView txtoption, txticon, txtSelectionIcon;

				lytCheck = view.FindViewById<RelativeLayout>(Resource.Id.lytCheck);
				lytPlus = view.FindViewById<RelativeLayout>(Resource.Id.lytPlus);

				txtoption = view.FindViewById<TextView>(Resource.Id.txt_Option);
				txtoption.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal); 
				txtoption.Text = item.OptionText;
				txticon = view.FindViewById<TextView>(Resource.Id.txticon);
				txtSelectionIcon = view.FindViewById<TextView>(Resource.Id.txtSelectionIcon);
                txticon.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);
				txtSelectionIcon.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);

				txtoption.SetTextColor(global::Android.Graphics.Color.Black);
				txticon.SetTextColor(Utils.TopNavBackgroundColor);
                txtSelectionIcon.SetTextColor(Utils.TopNavBackgroundColor);

                // Single selection shows the check column and hides the plus column, multiple
                // selection the reverse. The cast requires the context to be the activity that
                // matches the dialogue type.
                if (objDialogue.PostType == (int)DialogueType.SingleSelection)
                {
                    lytCheck.Visibility = ViewStates.Visible;
                    lytPlus.Visibility = ViewStates.Gone;
                    // Without the count test row 0 would show checked before any tap, because
                    // selection starts at 0.
                    if (((DialogueSingleChoiceActivity)context).selectedRows.Count != 0 && position == selection)
                    {
                        txtSelectionIcon.Text = Strings.GetString("Check");
                    }
                    else
                    {
                        txtSelectionIcon.Text = string.Empty;
                    }
                }
                else if (objDialogue.PostType == (int)DialogueType.MultipleSelection)
                {
                    lytCheck.Visibility = ViewStates.Gone;
                    lytPlus.Visibility = ViewStates.Visible;
                    if (listSelected != null && ((DialogueMultipleChoiceActivity)context).selectedRows.Count != 0)
                    {
                        // Stops at the first match; with listSelected ["2","0"], row 0 is blanked
                        // at i = 0 and checked at i = 1, while row 1 stays blank.
                        for (int i = 0; i < listSelected.Count; i++)
                        {
                            if (position == int.Parse(listSelected[i]))
                            {
                                txticon.Text = Strings.GetString("Check");
                                break;
                            }
                            else
                            {
                                txticon.Text = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        txticon.Text = string.Empty;
                    }
                }

				return view;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "GetView", ex);
				return null;
			}
        }
        public override int Count
        {
            get { return items.Count; }
        }

        public override DialogueOption this[int index]
        {
            get { return items[index]; }
        }
    }
}
