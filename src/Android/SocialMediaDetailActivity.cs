/*
 * Shows the feed of one social media source (a blog RSS feed, a Facebook page or a Twitter
 * account), whose SocialMedia record arrives as JSON in the "list" intent extra. OnCreate
 * deserializes that record, styles an empty state whose icon matches the source type and shows a
 * loading GIF. Then init checks for a network, LoadAPI fetches the matching feed through
 * SocialMediaService, and BindData attaches the matching adapter and hides the loader.
 * Pull-to-refresh reruns LoadAPI, guarded by refreshInProgress, and ScrollListView allows the
 * refresh gesture only when the list is at its top. Handlers are attached in OnResume and removed
 * in OnPause.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class SocialMediaDetailActivity : BaseActivity
    {
        Toolbar toolbar;
        /// <summary>
        /// Set when a pull refresh starts and cleared five seconds after its load finishes, so
        /// overlapping refresh gestures are ignored.
        /// </summary>
        bool refreshInProgress = false;
        public ListView tweetListView;
        /// <summary>
        /// Replaced in OnCreate by the record deserialized from the intent. Its Type picks the
        /// feed, adapter and empty icon, and its Value is passed to the service.
        /// </summary>
        SocialMedia objSocialMedia = new SocialMedia();
        List<FBData> FBList;
        List<Tweet> listTweet;
        List<RssModel> lstRss;
        private SwipeRefreshLayout srlSocialMediaDetail;
        private LinearLayout lyt_EmptyView, lytLoader;
        private TextView txt_EmptyView, txt_EmptyIcon;
        #region Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.SocialMediaDetail);

                //get reference
                toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                tweetListView = FindViewById<ListView>(Resource.Id.tweetListView);
                lyt_EmptyView = FindViewById<LinearLayout>(Resource.Id.lyt_EmptyView);
                txt_EmptyIcon = FindViewById<TextView>(Resource.Id.txt_EmptyIcon);
                txt_EmptyView = FindViewById<TextView>(Resource.Id.txt_EmptyView);
                lytLoader = FindViewById<LinearLayout>(Resource.Id.lytLoader);
                lytLoader.Visibility = ViewStates.Visible;
                if (FindViewById<AnimatedGifImageView>(Resource.Id.loader) != null)
                    FindViewById<AnimatedGifImageView>(Resource.Id.loader).setAnimatedGif(this, Resource.Drawable.GifActivityIndicator, AnimatedGifImageView.ScaleType.FIT_CENTER);

                // The "list" extra holds one SocialMedia serialized by
                // SocialMediaListViewAdapter's row click.
                objSocialMedia = JsonConvert.DeserializeObject<SocialMedia>(Intent.GetStringExtra("list"));

                txt_EmptyView.Text = Resources.GetString(Resource.String.empty_social_data);
                txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
                txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);
                txt_EmptyIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                txt_EmptyIcon.SetTextColor(Utils.TopNavBackgroundColor);

                // Any type other than Facebook or Twitter gets the RSS icon text, shown in the
                // FontAwesome typeface set above.
                if (objSocialMedia.Type == (int)SocialMediaType.Facebook)
                {
                    txt_EmptyIcon.Text = Strings.GetString("Facebook");
                }
                else if (objSocialMedia.Type == (int)SocialMediaType.Twitter)
                {
                    txt_EmptyIcon.Text = Strings.GetString("Twitter");
                }
                else
                {
                    txt_EmptyIcon.Text = Strings.GetString("Blog_RSS");
                }

                srlSocialMediaDetail = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
                srlSocialMediaDetail.SetColorSchemeResources(Utils.colorSchemes);

                // set up your ToolBar
                SetUpActionBar();
                // init runs only after objSocialMedia has been set, because LoadAPI and BindData
                // branch on its Type.
                init();

            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.Name, "OnCreate", e);
            }
        }

        /// <summary>
        /// Declared async void so OnCreate can start loading without waiting. Exceptions from
        /// LoadAPI are caught here instead of escaping to the caller.
        /// </summary>
        async void init()
        {
            try
            {
                // Empty lists are in place before any fetch.
                listTweet = new List<Tweet>();
                FBList = new List<FBData>();

                // Without a network, the loader is hidden, only the empty state is shown and no
                // request is made.
                if (Utils.IsNetworkAvailable)
                {
                    lyt_EmptyView.Visibility = ViewStates.Gone;
                    tweetListView.Visibility = ViewStates.Visible;
                    await LoadAPI();
                }
                else
                {
                    lytLoader.Visibility = ViewStates.Gone;
                    lyt_EmptyView.Visibility = ViewStates.Visible;
                    tweetListView.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(base.Class.Name, "init", ex);
            }
        }

        /// <summary>
        /// Picks the service call by Type. RSS fetches Constants.RssFeedUrl with Value appended,
        /// Facebook fetches the feed for Value, and any other type fetches tweets for Value.
        /// </summary>
        public async Task LoadAPI(bool isTimeBasedApi = false)
        {
            try
            {
                if (objSocialMedia.Type == (int)SocialMediaType.Blog_RSS)
                {
                    lstRss = await new SocialMediaService().GetRss(Constants.RssFeedUrl + objSocialMedia.Value);
                    BindData();
                }
                else if (objSocialMedia.Type == (int)SocialMediaType.Facebook)
                {
                    var fbResponse = await new SocialMediaService().GetFBFeed(objSocialMedia.Value);
                    if (fbResponse.data != null)
                    {
                        // Only posts with a non-null message are kept. If data is null, BindData
                        // is not reached, and the adapter and loader stay as they were.
                        FBList = fbResponse.data.FindAll(x => x.message != null);
                        BindData();
                    }
                }
                else
                {
                    // Any type that is neither RSS nor Facebook reaches this branch. BindData,
                    // however, only binds the Twitter adapter when Type equals Twitter.
                    listTweet = await new SocialMediaService().GetTweets(objSocialMedia.Value);
                    BindData();
                }
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.Name, "LoadAPI", e);
            }
        }

        /// <summary>
        /// Builds a fresh adapter from the list filled by LoadAPI, so each refresh replaces the
        /// whole list content. The loader is hidden whether binding succeeds or throws.
        /// </summary>
        public void BindData()
        {
            try
            {
                if (objSocialMedia.Type == (int)SocialMediaType.Blog_RSS)
                {
                    RssFeedListViewAdapter rssFeedListViewAdapter = new RssFeedListViewAdapter(this, lstRss, objSocialMedia);
                    tweetListView.Adapter = rssFeedListViewAdapter;
                }
                else if (objSocialMedia.Type == (int)SocialMediaType.Facebook)
                {
                    FBFeedsListViewAdapter fBFeedsListViewAdapter = new FBFeedsListViewAdapter(this, FBList, objSocialMedia);
                    tweetListView.Adapter = fBFeedsListViewAdapter;
                }
                else if (objSocialMedia.Type == (int)SocialMediaType.Twitter)
                {
                    TwitterFeedListViewAdapter twitterFeedListViewAdapter = new TwitterFeedListViewAdapter(this, listTweet, objSocialMedia);
                    tweetListView.Adapter = twitterFeedListViewAdapter;
                }
                // Also reached when Type matches none of the three branches; in that case the list
                // keeps its previous adapter.
                lytLoader.Visibility = ViewStates.Gone;
            }
            catch (Exception e)
            {
                lytLoader.Visibility = ViewStates.Gone;
                Utility.ExceptionHandler(base.Class.Name, "BindData", e);
            }
        }

        async void HandleRefresh(object sender, EventArgs e)
        {
            try
            {
                // A second pull while one is in progress returns at once.
                if (refreshInProgress)
                    return;

                refreshInProgress = true;
                srlSocialMediaDetail.Refreshing = true;
                try
                {
                    // Offline refreshes skip loading but still go through the delayed reset below.
                    if (Utils.IsNetworkAvailable)
                        await LoadAPI(false);
                }
                catch (Exception ex)
                {
                    Utility.ExceptionHandler(base.Class.Name, "Update->HandleRefresh", ex);
                }

                var handler = new Handler();
                // The flag and spinner are cleared 5000 ms after loading completes, not
                // immediately, so another refresh cannot start within that window. The spinner
                // change goes through RunOnUiThread because it touches a view.
                handler.PostDelayed(() =>
                {
                    refreshInProgress = false;
                    RunOnUiThread(() =>
                    {
                        if (srlSocialMediaDetail != null)
                            srlSocialMediaDetail.Refreshing = false;
                    });
                }, 5000);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(base.Class.Name, "HandleRefresh", ex);
            }
        }

        private void SetUpActionBar()
        {
            try
            {
                toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
                toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
                SetSupportActionBar(toolbar);
                SupportActionBar.Title = objSocialMedia.LocaleTitle;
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
        #endregion

        #region events

        protected override void OnPause()
        {
            base.OnPause();
            srlSocialMediaDetail.Refresh -= HandleRefresh;
            tweetListView.Scroll -= ScrollListView;
        }

        protected override void OnResume()
        {
            base.OnResume();
            srlSocialMediaDetail.Refresh += HandleRefresh;
            tweetListView.Scroll += ScrollListView;
        }

        /// <summary>
        /// Every menu item, including the home-as-up arrow, is treated as back navigation.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            OnBackPressed();
            return true;
        }

        void ScrollListView(object sender, AbsListView.ScrollEventArgs e)
        {
            try
            {
                // Top edge of the first visible row, or 0 when the list is null or empty. For
                // example, a first row scrolled up by 12 pixels gives -12.
                int topRowVerticalPosition = (tweetListView == null || tweetListView.ChildCount == 0) ? 0 : tweetListView.GetChildAt(0).Top;
                // Refresh is enabled only when item 0 is the first visible row and its top is not
                // above the list's top edge. The -12 case above therefore keeps refresh disabled
                // until the list is fully at its top.
                srlSocialMediaDetail.Enabled = e.FirstVisibleItem == 0 && !(topRowVerticalPosition < 0);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(base.Class.Name, "ScrollListView", ex);
            }
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Finish();
            Utils.ExitAnim(this);
        }
        #endregion
    }
}
