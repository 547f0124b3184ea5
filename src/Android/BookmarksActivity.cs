/*
 * Shows the bookmarks stored locally for the current event in a list, or an empty-state icon and
 * message when there are none. OnCreate binds the views, styles the empty state, disables
 * pull-to-refresh and sets up the toolbar before calling Init. Init reads every stored bookmark,
 * keeps those whose EventId equals Utility.EventId and chooses whether the list or the empty view
 * is visible. Leaving through the toolbar's home button or the back key goes through
 * OnBackPressed, which finishes the activity and plays the exit animation.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Views;
using System.Reactive.Linq;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
    [Activity(Theme = "@style/AppTheme", Label = "", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class BookmarksActivity : BaseActivity
    {
        Toolbar toolbar;
        ListView bookmarksListView;
        /// <summary>
        /// Bookmarks for the current event, filled by Init and handed to the adapter.
        /// </summary>
        List<Bookmark> _lstBookmark;
        SwipeRefreshLayout srlBookmarks;
        LinearLayout lyt_EmptyView;
        TextView txt_EmptyView;
        ImageView imgEmptyView;
        BookmarksListAdapter bookmarksAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Bookmarks);

            try
            {
                //get references
                toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                bookmarksListView = FindViewById<ListView>(Resource.Id.bookmarksListView);
                lyt_EmptyView = FindViewById<LinearLayout>(Resource.Id.lyt_EmptyView);
                imgEmptyView = FindViewById<ImageView>(Resource.Id.imgEmptyView);
                txt_EmptyView = FindViewById<TextView>(Resource.Id.txt_EmptyView);

                // The empty-state text and icon are both tinted with the top navigation colour, so
                // they match the toolbar set up below.
                txt_EmptyView.Text = Resources.GetString(Resource.String.empty_bookmark_list_data);
                txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
                txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);
                Utils.SetLocalImage(this, Resource.Drawable.icon_empty_note, imgEmptyView, null, 0, 0);
                imgEmptyView.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);

                srlBookmarks = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
                srlBookmarks.SetColorSchemeResources(Utils.colorSchemes);
                // The refresh layout is given colours but kept disabled, so no pull gesture
                // triggers a reload on this screen.
                srlBookmarks.Enabled = false;

                //Set up your ToolBar
                SetUpActionBar();

                // Init uses bookmarksListView and lyt_EmptyView found above, so it must run after
                // those lookups.
                Init();

            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.Name, "OnCreate", e);
            }
        }


        public void Init()
        {
            try
            {
                // Loads all bookmarks and then filters them in memory by event. For example, with
                // three stored bookmarks of which one has EventId equal to Utility.EventId, the
                // list holds one item.
                _lstBookmark = SQLClient<Bookmark>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).ToList();
                // Afterwards exactly one of the list and the empty layout is visible. A new
                // adapter is built on each call, so calling Init again rebinds the list from
                // storage.
                if (_lstBookmark != null && _lstBookmark.Count > 0)
                {
                    bookmarksListView.Visibility = ViewStates.Visible;
                    lyt_EmptyView.Visibility = ViewStates.Gone;
                    bookmarksAdapter = new BookmarksListAdapter(this, _lstBookmark);
                    bookmarksListView.Adapter = bookmarksAdapter;
                }
                else
                {
                    bookmarksListView.Visibility = ViewStates.Gone;
                    lyt_EmptyView.Visibility = ViewStates.Visible;
                }

            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.Name, "Init", e);
            }
        }

        private void SetUpActionBar()
        {
            try
            {
                toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
                toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
                SetSupportActionBar(toolbar);
                SupportActionBar.Title = Resources.GetString(Resource.String.bookmark_title);
                SupportActionBar.SetHomeButtonEnabled(true);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.icon_back);
                Utils.EditToolbar(toolbar, this);
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.Name, "SetUpActionBar", e);
            }
        }

        /// <summary>
        /// Every menu item, including the home-as-up arrow, is treated as back navigation.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            OnBackPressed();
            return true;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Finish();
            Utils.ExitAnim(this);
        }
    }
}
