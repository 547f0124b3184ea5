/*
 * Binds a list of About entries to list rows that each show the entry's title and an arrow glyph.
 * GetView inflates and styles a row only when the recycled view carries no holder, then keeps the
 * holder in the view's Tag so later binds only update text, visibility and the stored position.
 * Tapping a row reads that position back and opens InformationDetailActivity for the matching
 * entry. Entries with an empty title stay in the list, but their rows are hidden.
 */
using System.Collections.Generic;

using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Views;

using Square.Picasso;

using ScissorsLibrary;

using CalvaZo.Android;
using Android.Content;
using System;


namespace CalvaZo.Android 
{
    public class AboutListAdapter : BaseAdapter<About>
    {
        /// <summary>
        /// Backing list; every position the adapter receives, and every position stored in a row's
        /// Tag, indexes straight into it.
        /// </summary>
        List<About> listAboutUs;
        Activity activity;
        View view;

        public AboutListAdapter(List<About> _listAboutUs, Activity _activity)
            : base()
        {
            listAboutUs = _listAboutUs;
            activity = _activity;
        }


        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var aboutus = listAboutUs[position];
            view = convertView;
            try
            {
                AboutUsListHolder holder = null;

                // A recycled view whose Tag is not an AboutUsListHolder is treated as if there
                // were no view, and a fresh row is inflated.
                if (view != null)
                    holder = view.Tag as AboutUsListHolder;

                if (holder == null)
                {
                    holder = new AboutUsListHolder();
                    view = LayoutInflater.From(activity).Inflate(Resource.Layout.commonlistfooter, null);

                    holder.txtAboutUs = view.FindViewById<TextView>(Resource.Id.txtCommon);
                    holder.txtAboutUs.SetTypeface(FontFactory.GetGothamMedium(activity), TypefaceStyle.Normal);
                    holder.txtAboutUs.SetTextColor(Color.ParseColor(activity.Resources.GetString(Resource.Color.common_text_color)));

                    holder.txtArrow = view.FindViewById<TextView>(Resource.Id.txtArrow);
                    holder.txtArrow.SetTypeface(FontFactory.GetFontAwesome(activity), TypefaceStyle.Normal);
                    holder.txtArrow.SetTextColor(Color.ParseColor(activity.Resources.GetString(Resource.Color.common_text_color)));

                    holder.lnlAboutUs = view.FindViewById<LinearLayout>(Resource.Id.lnlCommon);
                    // The handler is attached only when the row is first built, so a recycled row
                    // is never subscribed twice; it finds its entry through the Tag set below.
                    holder.lnlAboutUs.Click += lnlAboutUs_Click;

                    view.Tag = holder;
                }

                // Set on every bind because rows are recycled across positions: a row first built
                // for position 3 and reused for position 10 must open entry 10.
                holder.lnlAboutUs.Tag = position;
                holder.txtArrow.Text = Strings.GetString("AngleRight");

                if (!string.IsNullOrEmpty(aboutus.Title))
                {
                    holder.txtAboutUs.Text = aboutus.Title;
                   
                    holder.lnlAboutUs.Visibility = ViewStates.Visible;
                }
                else {
                    // A null or empty title hides the whole row instead of leaving a blank line.
                    holder.lnlAboutUs.Visibility = ViewStates.Gone;
                }

            }
            catch (Exception ex)
            {
                // After an exception, the view as far as it was set up is still returned.
                Utility.ExceptionHandler(Class.Name, "GetView", ex);
            }

            return view;
        }

        public override int Count
        {
            get
            {
                return listAboutUs.Count;
            }
        }

        public override About this[int index]
        {
            get 
            {
                return listAboutUs != null ? listAboutUs[index] : null;
            }
        }

        private void lnlAboutUs_Click(object sender, EventArgs e)
        {
            try
            {
                LinearLayout lnlcommon = (LinearLayout)sender;
                // Unboxes the position that GetView stored; the lookup below uses the list as it
                // stands when the row is tapped.
                int position = (int)lnlcommon.Tag;
                Intent intentcommon = new Intent(activity, typeof(InformationDetailActivity));
                intentcommon.PutExtra("Title", listAboutUs[position].Title);
                if (!string.IsNullOrEmpty(listAboutUs[position].Description))
                {
                    intentcommon.PutExtra("Path", listAboutUs[position].Description);
                }
                intentcommon.PutExtra("From", "AboutUs");
                
                activity.StartActivity(intentcommon);
                Utils.EnterAnim(activity);
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "lnl_AboutClick", ex);
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so that it can be stored in a View's Tag.
        /// </summary>
        class AboutUsListHolder : Java.Lang.Object
        {
            public TextView txtAboutUs { get; set; }
            public TextView txtArrow { get; set; }
            public LinearLayout lnlAboutUs { get; set; }
        }
    }
}
