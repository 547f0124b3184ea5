/*
 * Binds a list of RSS items to list-view rows and opens a detail screen when a row is tapped.
 * GetView reuses the RssHolder cached in a recycled row's Tag, or else inflates the row layout,
 * looks up its views once and wires the click handler. Every bind writes the row's position into
 * the clickable layout's Tag. SocialMediaDetailRowClick reads that Tag back to find the item, so
 * the two must stay in step.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;

using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public class RssFeedListViewAdapter : BaseAdapter<RssModel>
    {
        /// <summary>
        /// Scratch slot for the row being built; GetView overwrites it on every call and returns
        /// it.
        /// </summary>
        View view;
        Activity activity;
        List<RssModel> rssList;
        /// <summary>
        /// Not used for display; it is serialized and passed to the detail screen on every row tap.
        /// </summary>
        SocialMedia objSocialMedia;
        public RssFeedListViewAdapter(Activity _activity, List<RssModel> _rssLst, SocialMedia _objSocailMedia)
        {
            activity = _activity;
            rssList = _rssLst;
            objSocialMedia = _objSocailMedia;
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int Count
        {
            get { return rssList.Count; }
        }
        public override RssModel this[int index]
        {
            get { return rssList == null ? null : rssList[index]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = rssList[position];
            view = convertView;
            RssHolder holder = null;
            try
            {
                // A recycled row carries its holder in Tag; if it does not, the as-cast yields
                // null and a fresh row is inflated below.
                if (view != null)
                    holder = view.Tag as RssHolder;

                if (holder == null)
                {
                    holder = new RssHolder();
                    view = LayoutInflater.From(activity).Inflate(Resource.Layout.auto_generated_rssfeed_row, null);
                    holder.txtRssPostDate = view.FindViewById<TextView>(Resource.Id.txtRssPostDate);
                    holder.txtRssPostDate.SetTypeface(FontFactory.GetGothamMedium(activity), TypefaceStyle.Normal);
                    holder.txtRssPostTitle = view.FindViewById<TextView>(Resource.Id.txtRssPostTitle);
                    holder.txtRssPostTitle.SetTypeface(FontFactory.GetGothamMedium(activity), TypefaceStyle.Normal);
                    holder.lyt_RssPost = view.FindViewById<LinearLayout>(Resource.Id.lyt_RssPost);
                    // The handler is attached only when the row is created, so recycling the row
                    // never stacks extra handlers on the same layout.
                    holder.lyt_RssPost.Click += SocialMediaDetailRowClick;
                    view.Tag = holder;
                }
                try
                {
                    // The date has its own try so that a bad pubDate still lets the title and
                    // position be set; on failure, or when pubDate is empty, a recycled row keeps
                    // its previous date text.
                    if (!string.IsNullOrEmpty(item.pubDate))
                    {
                        DateTime utcDate = Utils.ZoneTimeToDateTime(item.pubDate);
                        // The format writes the two-digit day, a line break, then the abbreviated
                        // month name, so the date shows on two lines.
                        holder.txtRssPostDate.Text = String.Format("{0:dd\nMMM}", utcDate);
                    }
                }
                catch (Exception e)
                {
                    Utility.ExceptionHandler(this.Class.Name, "Rss Feed Date Conversion Error-->", e);
                }

                if (string.IsNullOrEmpty(item.title))
                    holder.txtRssPostTitle.Text = activity.Resources.GetString(Resource.String.txt_post_has_no_description);
                else
                    holder.txtRssPostTitle.Text = item.title;

                // This must be set on every bind, not only at creation, or a recycled row would
                // report the position it was first built for.
                holder.lyt_RssPost.Tag = position; //row position

            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(this.Class.Name, "GetView", e);
            }

            return view;
        }

        private void SocialMediaDetailRowClick(object sender, EventArgs e)
        {
            try
            {
                // The Tag holds the position boxed by GetView and is used as an index into
                // rssList, so the list must not change between binding and the tap.
                int position = (int)(sender as LinearLayout).Tag;
                var objIntent = new Intent(activity, typeof(FacebookRssDetailActivity));
                // The item and the social media object both go to the detail screen as JSON
                // strings, under the keys list and objSocial.
                objIntent.PutExtra("list", JsonConvert.SerializeObject(rssList[position]));
                objIntent.PutExtra("objSocial", JsonConvert.SerializeObject(objSocialMedia));
                activity.StartActivity(objIntent);
                Utils.EnterAnim(activity);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "SocialMediaDetailRowClick", ex);
            }

        }

        /// <summary>
        /// Stored in each row's Tag so that the row's views are looked up only once; it derives
        /// from Java.Lang.Object so that Tag can hold it.
        /// </summary>
        class RssHolder : Java.Lang.Object
        {
            public TextView txtRssPostDate { get; set; }
            public TextView txtRssPostTitle { get; set; }
            public TextView txtRssPostMonth { get; set; }
            public LinearLayout lyt_RssPost { get; set; }
        }
    }
}
