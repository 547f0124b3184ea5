/*
 * Lists social media sources, with each row showing an icon text for its type and its localized
 * title, and opens SocialMediaDetailActivity for a tapped row. GetView reuses recycled rows
 * through a holder kept in the view's Tag, and stores the row's position on the row layout.
 * SocialMediaRowClick reads that position back to pick the record, which it serializes to JSON
 * under the "list" extra.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public class SocialMediaListViewAdapter : BaseAdapter<SocialMedia>
    {
        Activity context;
        /// <summary>
        /// Shared across GetView calls; each call overwrites it with the row being built.
        /// </summary>
        View view;
        SocialMedia item;
        List<SocialMedia> listSocialMedia = new List<SocialMedia>();

        public SocialMediaListViewAdapter(Activity context, List<SocialMedia> listSocialMedia)
        {
            this.context = context;
            this.listSocialMedia = listSocialMedia;
        }

        public override long GetItemId(int position)
        {
            // The row position doubles as its id.
            return position;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position boxed as a Java object rather than the SocialMedia record; the
            // typed indexer below returns the record.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            item = listSocialMedia[position];
            view = convertView;
            try
            {
                SocialMediaHolder holder = null;
                // A recycled view carries its holder in Tag. When it has none, a new row is
                // inflated, and its views are looked up once and cached in the holder.
                if (view != null)
                {
                    holder = view.Tag as SocialMediaHolder;
                }

                if (holder == null)
                {
                    holder = new SocialMediaHolder();
                    view = LayoutInflater.From(context).Inflate(Resource.Layout.RowSocialMedia, null);
                    holder.txtSocialMediaType = view.FindViewById<TextView>(Resource.Id.txtSocialMediaType);
                    holder.txtSocialMediaType.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);

                    holder.txtSocialMediaTitle = view.FindViewById<TextView>(Resource.Id.txtSocialMediaTitle);
                    holder.txtSocialMediaTitle.SetTypeface(FontFactory.GetGothamMedium(context), TypefaceStyle.Normal);
                    holder.lyt_SocialMedia = view.FindViewById<LinearLayout>(Resource.Id.lytSocialMedia);
                    view.Tag = holder;
                }

                holder.txtSocialMediaTitle.Text = item.LocaleTitle;
                switch (item.Type)
                {
                    case (int)SocialMediaType.Blog_RSS:
                        holder.txtSocialMediaType.Text = Strings.GetString("Blog_RSS");
                        break;
                    case (int)SocialMediaType.Facebook:
                        holder.txtSocialMediaType.Text = Strings.GetString("Facebook");
                        break;
                    case (int)SocialMediaType.Twitter:
                        holder.txtSocialMediaType.Text = Strings.GetString("Twitter");
                        break;
                    // An unknown type leaves whatever icon text the recycled row last had.
                    default:
                        break;
                }
                // The position is written on every call because a recycled row may now stand for a
                // different item.
                holder.lyt_SocialMedia.Tag = position;
                // Removing the handler before adding it keeps a recycled row at one click handler,
                // instead of adding one more on each rebind.
                holder.lyt_SocialMedia.Click -= SocialMediaRowClick;
                holder.lyt_SocialMedia.Click += SocialMediaRowClick;
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.Name, "GetView", e);
            }
            return view;
        }

        void SocialMediaRowClick(object sender, EventArgs e)
        {
            try
            {
                // Reads back the position stored in GetView. For example, tapping the third row
                // gives 2 and sends listSocialMedia[2].
                var position = (int)((LinearLayout)sender).Tag;
                var intent = new Intent(context, typeof(SocialMediaDetailActivity));
                intent.PutExtra("list", JsonConvert.SerializeObject(listSocialMedia[position]));
                context.StartActivity(intent);
                Utils.EnterAnim(context);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(base.Class.Name, "SocialMediaRowClick", ex);
            }
        }

        /// <summary>
        /// Caches a row's views, and derives from Java.Lang.Object so it can be stored in an
        /// Android view's Tag.
        /// </summary>
        private class SocialMediaHolder : Java.Lang.Object
        {
            public TextView txtSocialMediaType { get; set; }
            public TextView txtSocialMediaTitle { get; set; }
            public LinearLayout lyt_SocialMedia { get; set; }
        }

        public override int Count
        {
            get
            {
                return listSocialMedia.Count;
            }
        }

        public override SocialMedia this[int index]
        {
            get
            {
                return listSocialMedia == null ? null : listSocialMedia[index];
            }
        }
    }
}
