/*
 * Turns a list of Dialogue items into list rows and routes taps on a row to a screen chosen by the
 * item's PostType. Each inflated row gets a DialogueListHolder in its Tag, so recycled views skip
 * lookups and font setup. The row's lnlDialogue Tag is rewritten with the current position on
 * every bind, and the click handler reads it back to find the item. The chosen activity receives
 * the whole Dialogue serialized as JSON in the "Dialogue" extra.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using CalvaZo.Droid.Core.DataObjects;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
namespace CalvaZo.Android
{
    public class DialogueListAdapter : BaseAdapter<Dialogue>
    {
        /// <summary>
        /// The list is held as passed in; DialogueFragment builds a new one and a new adapter on
        /// each bind.
        /// </summary>
        private List<Dialogue> listDialogue;
        private Activity activity;
        /// <summary>
        /// Holds the view last built or reused by GetView and is overwritten on every call.
        /// </summary>
        private View view;
        public DialogueListAdapter(List<Dialogue> _listDialogue, Activity _activity)
        {
            listDialogue = _listDialogue;
            activity = _activity;
        }
        public override long GetItemId(int position)
        {
            // The item id is simply its position.
            return (position);
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // position must be below Count; this lookup sits outside the try, so its exception is
            // not logged here.
            var item = listDialogue[position];
            view = convertView;

            try
            {
                DialogueListHolder holder = null;

                // A convertView without a DialogueListHolder tag is treated like no view at all
                // and a fresh row is inflated.
                if (view != null)
                    holder = view.Tag as DialogueListHolder;

                if (holder == null)
                {
                    holder = new DialogueListHolder();
                    view = LayoutInflater.From(activity).Inflate(Resource.Layout.DialogueListItem, null);
                    holder.txtDialogueIcon = view.FindViewById<TextView>(Resource.Id.txtDialogueIcon);
                    holder.txtDialogueIcon.SetTypeface(FontFactory.GetFontAwesome(activity), global::Android.Graphics.TypefaceStyle.Normal);
                    holder.txtDialogueIcon.SetTextColor(Color.ParseColor(activity.Resources.GetString(Resource.Color.blackColor)));
                    holder.txtDialogueTitle = view.FindViewById<TextView>(Resource.Id.txtDialogueTitle);
                    holder.txtDialogueTitle.SetTypeface(FontFactory.GetGothamMedium(activity), global::Android.Graphics.TypefaceStyle.Normal);
                    holder.txtDialogueTitle.SetTextColor(Color.ParseColor(activity.Resources.GetString(Resource.Color.blackColor)));
                    holder.txtDialogueDescription = view.FindViewById<TextView>(Resource.Id.txtDialogueDescription);
                    holder.txtDialogueDescription.SetTypeface(FontFactory.GetGothamLight(activity), global::Android.Graphics.TypefaceStyle.Normal);
                    holder.txtDialogueDescription.SetTextColor(Color.ParseColor(activity.Resources.GetString(Resource.Color.solidgrayColor)));
                    holder.txtArrow = view.FindViewById<TextView>(Resource.Id.txtArrow);
                    holder.txtArrow.SetTypeface(FontFactory.GetFontAwesome(activity), TypefaceStyle.Normal);
                    holder.txtArrow.SetTextColor(Color.ParseColor(activity.Resources.GetString(Resource.Color.blackColor)));
                    holder.lnlDialogue = view.FindViewById<LinearLayout>(Resource.Id.lnlDialogue);
                    holder.rltDialogueIcon = view.FindViewById<RelativeLayout>(Resource.Id.rltDialogueIcon);
                    // The handler is attached once per inflated row, not per bind, so recycling
                    // never stacks handlers; the target item comes from the Tag set below.
                    holder.lnlDialogue.Click += lnlDialogue_Click;
                    view.Tag = holder;
                }

				// Rewritten on every bind: a row inflated for position 0 and reused for position 7
				// gets Tag 7, so a tap opens item 7.
				holder.lnlDialogue.Tag = position;
				holder.txtArrow.Text = Strings.GetString("AngleRight");

				// An empty or null title collapses the title view, so no blank line is left.
				if (!string.IsNullOrEmpty(item.Title))
				{
					holder.txtDialogueTitle.Text = item.Title;
					holder.txtDialogueTitle.Visibility = ViewStates.Visible;
				}
				else
				{
					holder.txtDialogueTitle.Visibility = ViewStates.Gone;
				}
				if (!string.IsNullOrEmpty(item.Description))
				{
					holder.txtDialogueDescription.Visibility = ViewStates.Visible;
					holder.txtDialogueDescription.Text = item.Description;
				}
				else
				{
					holder.txtDialogueDescription.Visibility = ViewStates.Gone;
				}
				holder.txtDialogueIcon.Text = Strings.GetString("DialogueBarChart");
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "GetView", ex);
            }
            // If binding throws, the view is still returned as far as it was set up.
            return view;

        }
        public override int Count
        {
            get { return listDialogue.Count; }
        }
        public override Dialogue this[int index]
        {
            // Returns null for a null list instead of throwing.
            get { return listDialogue == null ? null : listDialogue[index]; }
        }
        /// <summary>
        /// Reads the tapped row's position from the Tag set in GetView. PostType Text,
        /// SingleSelection and MultipleSelection each open their own activity; any other value does
        /// nothing.
        /// </summary>
        private void lnlDialogue_Click(object sender, EventArgs e)
        {
            try
            {
				var linearLayout = (LinearLayout)sender;
				var position = (int)linearLayout.Tag;
				System.Console.Error.WriteLine("Dialogue position"+position);
				if (listDialogue != null)
                {
                    if (listDialogue[position].PostType == (int)DialogueType.Text)
                    {
                        var intent = new Intent(activity, typeof(DialogueTextActionActivity));
                        // DialogueTextActionActivity.Init reads this extra back under the same
                        // "Dialogue" key.
                        intent.PutExtra("Dialogue", JsonConvert.SerializeObject(this.listDialogue[position]));
                        activity.StartActivity(intent);
                        // The enter animation is applied after the new activity starts.
                        Utils.EnterAnim(activity);
                    }
                    else if (listDialogue[position].PostType == (int)DialogueType.SingleSelection)
                    {
                        var intent = new Intent(activity, typeof(DialogueSingleChoiceActivity));
                        intent.PutExtra("Dialogue", JsonConvert.SerializeObject(this.listDialogue[position]));
                        activity.StartActivity(intent);
                        Utils.EnterAnim(activity);
                    }
                    else if (listDialogue[position].PostType == (int)DialogueType.MultipleSelection)
                    {
                        var intent = new Intent(activity, typeof(DialogueMultipleChoiceActivity));
                        intent.PutExtra("Dialogue", JsonConvert.SerializeObject(this.listDialogue[position]));
                        activity.StartActivity(intent);
                        Utils.EnterAnim(activity);
                    }
                    return;
                }

            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "lnLDialogue_Click", ex);
            }

        }
        /// <summary>
        /// Derives from Java.Lang.Object so an instance can be stored in View.Tag.
        /// </summary>
        private class DialogueListHolder : Java.Lang.Object
        {
            public TextView txtDialogueTitle { get; set; }
            public TextView txtDialogueDescription { get; set; }
            public ImageView imgDialogue { get; set; }
            public TextView txtDialogueIcon { get; set; }
            public TextView txtArrow { get; set; }
            public LinearLayout lnlDialogue { get; set; }
            public RelativeLayout rltDialogueIcon { get; set; }
        }
    }
}
