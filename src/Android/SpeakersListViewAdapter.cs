/*
 * Renders speakers as list rows, reusing rows through a view holder, and handles the follow toggle
 * and taps that open the detail screen. The adapter keeps speakerList, the rows currently shown,
 * and fullSpeakerList, the snapshot the filter matches against. GetView stores each row's position
 * in the Tag of its clickable views, so the click handlers can find their speaker in speakerList.
 * SpeakerFilter builds its matches in its own resultList during PerformFiltering, and
 * PublishResults gives that list to the adapter and redraws it.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Fragment = Android.Support.V4.App.Fragment;
using Android.Support.V4.Content;
using Android.Graphics.Drawables;
using Android.Graphics;

using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public class SpeakersListViewAdapter : BaseAdapter<Speaker>, IFilterable
    {
        /// <summary>
        /// Holds the row being built in GetView, which is the value that call returns.
        /// </summary>
        private View view = null;
        private Activity activity;
        /// <summary>
        /// The speaker most recently found by a click handler.
        /// </summary>
        private Speaker _speaker;

        /// <summary>
        /// Replaced by UpdateItem and by SpeakerFilter.PublishResults; Count and GetView read it.
        /// </summary>
        public List<Speaker> speakerList;
        /// <summary>
        /// Null until the filter first runs, which fills it from speakerList.
        /// </summary>
        public List<Speaker> fullSpeakerList;

        public Fragment speakerFragment;

        public SpeakersListViewAdapter (Activity _activity, Fragment _fragment, List<Speaker> items) {
            activity = _activity;
            speakerList = items;
            speakerFragment = _fragment;
            // Each adapter gets its own filter, which keeps a reference back to this adapter.
            Filter = new SpeakerFilter(this);
        }

        public override Speaker this [int index] {
            get {
                // Returns null only when the list is null; an index out of range still throws.
                return speakerList == null ? null : speakerList [index];
            }
        }

        public override Java.Lang.Object GetItem (int position)
        {
            // Returns the position converted to a Java object, not a Speaker; code that needs the
            // speaker uses the indexer.
            return position;
        }

        public override long GetItemId (int position)
        {
            return position;
        }

        public override int Count {
            get { return speakerList.Count; }
        }

        public override View GetView (int position, View convertView, ViewGroup parent)
        {
            Speaker speaker = speakerList [position];
            view = convertView;
            SpeakersListHolder holder = null;

            try {
                // A recycled row is reused only if its Tag holds a holder; otherwise a new row is
                // inflated.
                if (view != null)
                {
                    holder = view.Tag as SpeakersListHolder;
                }

                if (holder == null)
                {
                    holder = new SpeakersListHolder();
                    view = LayoutInflater.From(activity).Inflate(Resource.Layout.speakers_item, null);

                    holder.speakerDp = view.FindViewById<ImageView>(Resource.Id.speakerDp);
                    holder.speakerName = view.FindViewById<TextView>(Resource.Id.speakerName);
                    holder.speakerName.SetTypeface(FontFactory.GetGothamMedium(activity), TypefaceStyle.Normal);
                    holder.speakerName.SetTextColor(activity.Resources.GetColor(Resource.Color.light_font_color));

                    holder.speakerPosition = view.FindViewById<TextView>(Resource.Id.speakerPosition);
                    holder.speakerPosition.SetTypeface(FontFactory.GetGothamLight(activity), TypefaceStyle.Normal);
                    holder.speakerPosition.SetTextColor(activity.Resources.GetColor(Resource.Color.medium_font_color));

                    holder.speakerLocation = view.FindViewById<TextView>(Resource.Id.speakerLocation);
                    holder.speakerLocation.SetTypeface(FontFactory.GetGothamBook(activity), TypefaceStyle.Normal);
                    holder.speakerLocation.SetTextColor(activity.Resources.GetColor(Resource.Color.medium_font_color));
                    holder.addSpeakerImgView = view.FindViewById<ImageView>(Resource.Id.addSpeaker);

                    holder.lyt_EmptyImage = view.FindViewById<RelativeLayout>(Resource.Id.lyt_EmptyImage);
                    holder.txt_EmptyImage = view.FindViewById<TextView>(Resource.Id.txt_EmptyImage);
                    holder.txt_EmptyImage.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
                    holder.txt_EmptyImage.SetTextColor (Utils.TopNavBackgroundColor);

                    holder.lyt_Speakers = view.FindViewById<LinearLayout>(Resource.Id.lyt_Speakers);
                    // Click handlers are attached only when a row is first created, so a recycled
                    // row never gets them twice; they read the position from the Tag instead.
                    holder.lyt_Speakers.Click += SpeakerItemClick;
                    holder.addSpeakerImgView.Click += SpeakerFollowClick;

                    view.Tag = holder;
                }

                // Every field is set on each call because a recycled row still shows the previous
                // speaker's text.
                holder.speakerName.Text = string.Format ("{0} {1}", speaker.LocaleFirstName, speaker.LocaleLastName);
                holder.speakerPosition.Text = speaker.LocalePosition;
                holder.speakerLocation.Text = speaker.LocaleCompany;

                // With a photo URL, the remote small thumbnail is loaded with user_icon_circle as
                // the placeholder. Without one, a tinted circle shows the first letter, so "Maria"
                // gives "M". An empty first name makes Substring throw, which the catch logs.
                if(!String.IsNullOrEmpty(speaker.Photo))
                {
                    holder.speakerDp.Visibility = ViewStates.Visible;
                    holder.lyt_EmptyImage.Visibility = ViewStates.Gone;
                    Utils.SetRemoteImage(holder.speakerDp, speaker.Photo, true, true, ContextCompat.GetDrawable(activity, Resource.Drawable.user_icon_circle), Utils.ThumbnailSize.Small);
                }
                else
                {
                    holder.speakerDp.Visibility = ViewStates.Gone;
                    holder.lyt_EmptyImage.Visibility = ViewStates.Visible;
                    var background = holder.lyt_EmptyImage.Background;
                    background.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcIn);
                    holder.txt_EmptyImage.Text = speaker.LocaleFirstName.Substring (0, 1);
                }

                // The signed-in user's own row has no follow icon.
                if(speaker.Id == Utility.CurrentUser.Id) {
                    holder.addSpeakerImgView.Visibility = ViewStates.Gone;
                } else {
                    holder.addSpeakerImgView.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcIn);
                    holder.addSpeakerImgView.Visibility = ViewStates.Visible;
                    if(Convert.ToBoolean (speaker.IsFollowing)) {
                        Utils.SetLocalImage (activity, Resource.Drawable.following, holder.addSpeakerImgView);
                    } else {
                        Utils.SetLocalImage (activity, Resource.Drawable.follow, holder.addSpeakerImgView);
                    }
                }

                // Positions are written on every bind because a recycled row can now stand for a
                // different index.
                holder.addSpeakerImgView.Tag = position;
                holder.lyt_Speakers.Tag = position;
            } catch(Exception ex) {
                Utility.ExceptionHandler (Class.Name, "GetView", ex);
            }
            return view;
        }
        
        public void SpeakerFollowClick (object sender, EventArgs e)
        {
            // Unregistered users are sent to sign-up instead of following.
            if (SharedPreferences.Instance.IsRegisteredUser) {
                try {
                    if(!Utils.IsNetworkAvailable) {
                        Utils.CustomToast(activity, activity.Resources.GetString(Resource.String.no_internet));
                        return;
                    }

                    int position = (int)(sender as ImageView).Tag;
                    _speaker = speakerList [position];
                    
                    // A speaker without an AspNetUserId cannot be followed, so the click is
                    // ignored.
                    if (string.IsNullOrEmpty(_speaker.AspNetUserId)) {
                        return;
                    }

                    using (SpeakerService client = new SpeakerService ()) {
                        // The local flag is flipped right after this call, and
                        // NotifyDataSetChanged redraws the row with the follow or following icon.
                        client.FollowUnFollow (_speaker.AspNetUserId);

                        _speaker.IsFollowing = !_speaker.IsFollowing;
                        speakerList [position] = _speaker;
                        NotifyDataSetChanged ();
                    }
                } catch (Exception ex) {
                    Console.Error.WriteLine ("Exception in Add speaker click-->{0}", ex);
                }
            } else {
                Utils.NavigateToSignUp (activity);
            }
        }

        public void SpeakerItemClick (object sender, EventArgs e)
        {
            try {
                int position = (int)(sender as LinearLayout).Tag;
                _speaker = speakerList [position];

                Intent intent = new Intent (activity, typeof(SpeakerDetailActivity));
                // The whole speaker goes to SpeakerDetailActivity as JSON under "speaker_item".
                intent.PutExtra ("speaker_item", JsonConvert.SerializeObject (_speaker));
                activity.StartActivity (intent);
                Utils.EnterAnim (activity);
            } catch(Exception ex) {
                Utility.ExceptionHandler (Class.Name, "SpeakerItemClick", ex);
            }
        }

        /// <summary>
        /// fullSpeakerList is not changed here, so an existing filter snapshot keeps its old
        /// contents.
        /// </summary>
        public void UpdateItem(List<Speaker> _items)
        {
            this.speakerList = _items;
            NotifyDataSetChanged ();
        }

        #region IFilterable implementation
        /// <summary>
        /// Assigned in the constructor and returned to Android through IFilterable.
        /// </summary>
        public Filter Filter {
            set;
            get;
        }
        #endregion

        #region MyViewHolder
        /// <summary>
        /// Extends Java.Lang.Object so that it can be stored in View.Tag.
        /// </summary>
        private class SpeakersListHolder : Java.Lang.Object
        {
            public ImageView speakerDp { get; set; }
            public TextView speakerName { get; set; }
            public TextView speakerPosition { get; set; }
            public TextView speakerLocation { get; set; }

            public ImageView addSpeakerImgView { get; set; }

            public LinearLayout lyt_Speakers { get; set; }

            public RelativeLayout lyt_EmptyImage { get; set; }
            public TextView txt_EmptyImage { get; set; }
        }
        #endregion
    }

    /// <summary>
    /// Name filter for the adapter. The full list is kept in adapter.fullSpeakerList the first time
    /// filtering runs, and every later search matches against that snapshot, not the
    /// already-narrowed list.
    /// </summary>
    public class SpeakerFilter: Filter 
    {
        SpeakersListViewAdapter adapter;
        /// <summary>
        /// Shared between the two overrides: PublishResults reads this field, not the FilterResults
        /// it is passed.
        /// </summary>
        public List<Speaker> resultList;

        public SpeakerFilter(SpeakersListViewAdapter adapter)
        {
            this.adapter = adapter;
        }

        protected override Filter.FilterResults PerformFiltering (Java.Lang.ICharSequence constraint)
        {
            Filter.FilterResults results = new Filter.FilterResults ();
            try {
                // Each run starts from an empty list, so the results never carry matches from an
                // earlier query.
                resultList = new List<Speaker>();

                if (adapter.fullSpeakerList == null)
                {
                    adapter.fullSpeakerList = adapter.speakerList;
                }

                // A null constraint returns before matching, so PublishResults gives the adapter
                // an empty list.
                if (constraint == null)
                {
                    return results;
                }

                if (adapter.fullSpeakerList != null && adapter.fullSpeakerList.Any())
                {
                    // Case-insensitive on first or last name, so "LEE" keeps both "Lee" and
                    // "Ashlee".
                    resultList.AddRange(adapter.fullSpeakerList.Where(x => x.LocaleFirstName.ToLower().Contains(constraint.ToString().ToLower()) || x.LocaleLastName.ToLower().Contains(constraint.ToString().ToLower())).ToList());
                }

                // Only Count is set on the results; the matches themselves travel through
                // resultList.
                results.Count = resultList.Count;

                constraint.Dispose();
            } catch(Exception ex) {
                Utility.ExceptionHandler(Class.Name, "PerformFiltering", ex);
            }
            return results;
        }

        protected override void PublishResults (Java.Lang.ICharSequence constraint, Filter.FilterResults results)
        {
            try {
                // The adapter now shows the latest matches until UpdateItem or the next filter run
                // replaces them.
                adapter.speakerList = resultList;
                adapter.NotifyDataSetChanged ();
            } catch (Exception ex) {
                Utility.ExceptionHandler (Class.Name, "PublishResults", ex);
            }
        }
    }
}
