/*
 * Binds bookmarks to list rows that show each session's title with its start and end times, and
 * lets the user remove a bookmark by tapping its row. Each inflated row keeps a holder in its Tag,
 * so view lookups and typeface setup run only when a row is created. Each bind writes the row
 * position into the row layout's Tag, and the one click handler reads it back to find the
 * bookmark. A confirmed removal deletes the record from the database and from the shared list,
 * then calls Init on the hosting BookmarksActivity.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace CalvaZo.Android
{
    public class BookmarksListAdapter : BaseAdapter<Bookmark>
    {
        /// <summary>
        /// This is the caller's list itself, not a copy, so a deletion here also shrinks the
        /// caller's list and changes what Count returns.
        /// </summary>
        List<Bookmark> _listBookmark;
        Activity _activity;

        public BookmarksListAdapter(Activity activity, List<Bookmark> listBookmark)
        {
            _listBookmark = listBookmark;
            _activity = activity;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            try
            {
                // An out-of-range position throws here and lands in the catch, which logs it and
                // returns convertView as it was passed in, possibly null.
                Bookmark objBookmark = _listBookmark[position];

                BookmarkListHolder holder = null;

                // If a recycled view's Tag is not a BookmarkListHolder, the as-cast yields null
                // and the row is inflated fresh.
                if (view != null)
                    holder = view.Tag as BookmarkListHolder;

                if (holder == null)
                {
                    // otherwise create a new one
                    holder = new BookmarkListHolder();
                    view = LayoutInflater.From(_activity).Inflate(Resource.Layout.bookmarks_row, null);
                    holder.txtBookmarkTitle = view.FindViewById<TextView>(Resource.Id.txtBookmarkTitle);
                    holder.txtBookmarkStartTime = view.FindViewById<TextView>(Resource.Id.txtBookmarkStartTime);
                    holder.txtBookmarkEndTime = view.FindViewById<TextView>(Resource.Id.txtBookmarkEndTime);
                    holder.txtDateIcon = view.FindViewById<TextView>(Resource.Id.txtDateIcon);
                    holder.lytBookmarks = view.FindViewById<LinearLayout>(Resource.Id.lytBookmarks);
                    holder.imgStartTime = view.FindViewById<ImageView>(Resource.Id.imgStartTime);
                    // SrcAtop keeps the image's alpha shape and paints its visible pixels gray.
                    holder.imgStartTime.SetColorFilter(_activity.Resources.GetColor(Resource.Color.gray), global::Android.Graphics.PorterDuff.Mode.SrcAtop);
                    holder.txtBookmarkTitle.SetTypeface(FontFactory.GetGothamLight(_activity), TypefaceStyle.Bold);
                    holder.txtBookmarkStartTime.SetTypeface(FontFactory.GetGothamLight(_activity), TypefaceStyle.Normal);
                    holder.txtBookmarkEndTime.SetTypeface(FontFactory.GetGothamLight(_activity), TypefaceStyle.Normal);
                    holder.txtDateIcon.SetTypeface(FontFactory.GetFontAwesome(_activity), TypefaceStyle.Normal);
                    
                    // Storing the holder in the Tag lets a later call that gets this view back
                    // skip inflation, lookups and typeface setup.
                    view.Tag = holder;
                }

                holder.txtBookmarkTitle.Text = objBookmark.SessionTitle;
                // SessionDate is moved forward by StartTime's ticks and printed in 12-hour form.
                // For example, an offset of 14 h 5 min from a midnight SessionDate prints 02:05
                // PM.
                holder.txtBookmarkStartTime.Text = objBookmark.SessionDate.AddTicks(objBookmark.StartTime.Ticks).ToString("hh:mm tt");
                holder.txtBookmarkEndTime.Text = objBookmark.SessionDate.AddTicks(objBookmark.EndTime.Ticks).ToString("hh:mm tt");
                holder.txtDateIcon.Text = Strings.GetString("Clock");

                // A recycled row may now show a different bookmark, so the position is written
                // again on every bind.
                holder.lytBookmarks.Tag = position;
                // Removing the handler before adding it leaves one subscription per layout.
                // Otherwise each rebind would stack another handler, and one tap would open
                // several dialogs.
                holder.lytBookmarks.Click -= lytBookmarks_Click;
                holder.lytBookmarks.Click += lytBookmarks_Click;
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(this.Class.Name, "GetView", e);
            }
            return view;
        }

        public override int Count
        {
            get { return _listBookmark.Count; }
        }

        public override Bookmark this[int index]
        {
            get { return _listBookmark == null ? null : _listBookmark[index]; }
        }

        /// <summary>
        /// Reads the row position from the tapped layout's Tag and asks for confirmation before
        /// deleting.
        /// </summary>
        void lytBookmarks_Click(object sender, EventArgs e)
        {
            try
            {
                LinearLayout lytBookmarks = (LinearLayout)sender;
                // Get row position
                int position = (int)lytBookmarks.Tag;

                var dialogBuilder = new AlertDialog.Builder(_activity);
                dialogBuilder.SetMessage("Are you sure want to Remove Bookmark?")
                    .SetCancelable(true)
                    .SetPositiveButton("Yes", (s, ev) =>
                    {
                        // The database delete reads the list entry's Id, so it has to run before
                        // RemoveAt. In the other order it would delete the next bookmark's record,
                        // or throw at the last position.
                        SQLClient<Bookmark>.Instance.DeleteById(_listBookmark[position].Id.ToString());
                        _listBookmark.RemoveAt(position);
                        (_activity as BookmarksActivity).Init();
                    });
                dialogBuilder.SetNegativeButton("No", (s, ev) => { }
                );

                var dialog = dialogBuilder.Create();
                dialog.Show();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "LytBookmarks_Click", ex);
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag only holds Java objects.
        /// </summary>
        private class BookmarkListHolder : Java.Lang.Object
        {
            public TextView txtBookmarkTitle { get; set; }

            public TextView txtBookmarkStartTime { get; set; }

            public TextView txtBookmarkEndTime { get; set; }

            public TextView txtDateIcon { get; set; }

            public LinearLayout lytBookmarks { get; set; }

            public ImageView imgStartTime { get; set; }
        }
    }
}
