/*
 * Shows a dialogue on which the user may tick several options, then posts the ids of the chosen
 * options as the user's response. The dialogue arrives as JSON in the "Dialogue" intent extra;
 * OnCreate deserializes it and init copies its options into tableItems, which backs the list
 * adapter. Taps toggle positions in selectedRows, which the adapter reads by reference to draw the
 * ticks, and the send button maps those positions back to option ids. Click handlers are attached
 * in OnResume and removed in OnPause.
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
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
	public class DialogueMultipleChoiceActivity : BaseActivity
	{
        TextView txtDescription;
		TextView ViewResponse;
		TextView SendResponse;
		TextView txtDialogTitle;
		TextView txtDialogIcon;
		private NestedListView ListDialogItem;
        LinearLayout LytDescription;
        DialogueOptionsAdapter adapter;
		global::Android.Support.V7.Widget.Toolbar toolbar;

		String strPoll;
		Dialogue objDialogue;

		List<DialogueOption> listItems = new List<DialogueOption>();
		/// <summary>
		/// Copies of the options in display order; a list position is an index into this list,
		/// which is how selected positions are turned back into ids.
		/// </summary>
		List<DialogueOption> tableItems = new List<DialogueOption>();
		/// <summary>
		/// Tapped row positions held as strings; handed to the adapter through setSelection and
		/// also read directly by DialogueOptionsAdapter.GetView through a cast of its context.
		/// </summary>
		public List<string> selectedRows = new List<string>();

		protected override void OnCreate(Bundle savedInstanceState)
		{

			try
			{
				base.OnCreate(savedInstanceState);

				SetContentView(Resource.Layout.DialogueMultipleChoice);

				ViewResponse = FindViewById<TextView>(Resource.Id.tv_Response);
				SendResponse = FindViewById<TextView>(Resource.Id.tv_SendResponse);
				ListDialogItem = FindViewById<NestedListView>(Resource.Id.listDialogItems);
				txtDialogTitle = FindViewById<TextView>(Resource.Id.txtHead);
				txtDialogIcon = FindViewById<TextView>(Resource.Id.txtIcon);
                txtDescription = FindViewById<TextView>(Resource.Id.txtDescription);
                LytDescription = FindViewById<LinearLayout>(Resource.Id.lytDescription);
				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

				SetUpActionBar();

				// The caller must pass the dialogue as JSON; if the extra is missing,
				// deserialization throws, the handler below logs it and init never runs.
				strPoll = this.Intent.GetStringExtra("Dialogue");
				objDialogue = JsonConvert.DeserializeObject<Dialogue>(strPoll);

				init();
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "OnCreate", ex);
			}

		}

		private void init()
		{
			try
			{
				txtDialogIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
				txtDialogTitle.SetTypeface(FontFactory.GetGothamMedium(this), global::Android.Graphics.TypefaceStyle.Normal);
				txtDescription.SetTypeface(FontFactory.GetGothamLight(this), global::Android.Graphics.TypefaceStyle.Normal);
				SendResponse.SetTypeface(FontFactory.GetGothamMedium(this), global::Android.Graphics.TypefaceStyle.Normal);
				ViewResponse.SetTypeface(FontFactory.GetGothamMedium(this), global::Android.Graphics.TypefaceStyle.Normal);

				txtDialogIcon.Text = Strings.GetString("DialogueBarChart");

                if (objDialogue != null)
                {
                    txtDialogTitle.Text = objDialogue.Title;
                    txtDescription.Text = objDialogue.Description;
                }

                // The description block is hidden when the text is null or empty, so an empty
                // description takes no space.
                if (!string.IsNullOrEmpty(txtDescription.Text))
                {
                    LytDescription.Visibility = ViewStates.Visible;
                }
                else
                {
                    LytDescription.Visibility = ViewStates.Gone;
                }

				global::Android.Widget.LinearLayout.LayoutParams btnParams = new global::Android.Widget.LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
																												 LinearLayout.LayoutParams.MatchParent);
				btnParams.Weight = 1;

				listItems = objDialogue.DialogueOptions;

                if (listItems != null && listItems.Count > 0)
				{
					// Only Id and OptionText are copied, and tableItems is appended to rather than
					// cleared, so a second call would list every option twice.
					for (int i = 0; i < listItems.Count; i++)
					{
						var objTableItem = new DialogueOption();
						objTableItem.Id = listItems[i].Id;
						objTableItem.OptionText = listItems[i].OptionText;
						tableItems.Add(objTableItem);
					}

					adapter = new DialogueOptionsAdapter(this, tableItems, objDialogue);
					ListDialogItem.Adapter = adapter;
                }
                else
                {
                }

				SendResponse.LayoutParameters = btnParams;
				// The view-response control is hidden on this screen; only the send button
				// remains.
				ViewResponse.Visibility = global::Android.Views.ViewStates.Gone;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "init", ex);
			}
		}

        private void SetUpActionBar()
        {
            try
            {
                toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
                toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);

                SetSupportActionBar(toolbar);

                SupportActionBar.Title = Resources.GetString(Resource.String._surveyTitle);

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

		protected override void OnPause()
		{
            base.OnPause();

            // Removing the handlers here and adding them in OnResume keeps one subscription per
            // resume, so a tap never fires a handler twice.
            SendResponse.Click -= SendResponseClick;
            ListDialogItem.ItemClick -= ListDialogItem_ItemClick;

		}

		protected override void OnResume()
		{
            base.OnResume();
            SendResponse.Click += SendResponseClick;
            ListDialogItem.ItemClick += ListDialogItem_ItemClick;

		}

		void ListDialogItem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				DialogueOption itemRow = tableItems[e.Position];

				// Tapping a recorded position removes it and tapping any other adds it, so each
				// tap toggles one tick; taps on rows 1, 3, 1 leave only "3".
				if (selectedRows.Count == 1 && selectedRows.Exists(x => x == e.Position.ToString()))
				{
					selectedRows.Remove(e.Position.ToString());
				}
				else if (selectedRows.Exists(x => x == e.Position.ToString()))
				{
					selectedRows.Remove(e.Position.ToString());
				}
				else
				{
					selectedRows.Add(e.Position.ToString());
				}

				// Passes the list itself, so the adapter sees later toggles too; the 0 is not read
				// by the multiple-selection branch of GetView.
				adapter.setSelection(0, selectedRows);
				adapter.NotifyDataSetChanged();
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "init-->listDialogItemClick-->", ex);
			}
		}

		/// <summary>
		/// Sends the ids of the ticked options when PostType is 1, and null otherwise.
		/// </summary>
		async void SendResponseClick(object sender, EventArgs e)
		{
			try
			{
				string[] arrUserIds = { Utility.CurrentUser.Id.ToString() };
				DialogueService objDialogueService = new DialogueService();
				// Each stored position indexes tableItems; selections "0" and "2" send the ids of
				// the first and third options, and no ticks send an empty array.
				JResponse objResponse = await objDialogueService.DialogueResponse(objDialogue.Id, null, objDialogue.PostType == (int)DialogueType.MultipleSelection ? selectedRows.ConvertAll(r => tableItems[int.Parse(r)].Id).ToArray() : null);
				if (objResponse.IsSuccess)
				{
					Toast.MakeText(this, Resources.GetString(Resource.String.responseSentMessage), ToastLength.Short).Show();
					// Closing goes through OnBackPressed so the exit animation also plays.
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

		public override void OnBackPressed()
		{
            try
            {
                base.OnBackPressed();

                this.Finish();
                Utils.ExitAnim(this);
            }
            catch(Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnBackPressed", ex);
            }

		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
            try
            {
                // Every menu item, the toolbar's up arrow included, closes the screen, and
                // returning true marks the item as handled.
                OnBackPressed();
            }
            catch(Exception ex)
            {                
                Utility.ExceptionHandler(this.Class.Name, "OnOptionsItemSelected", ex);
            }

			return true;
		}
	}
}
