/*
 * Shows the About entries of one event feature as a list, filled from the local SQLite cache and a
 * remote service. OnCreateView restores the feature, finds and styles the views, shows the loader
 * and starts Init without awaiting it. Init either shows the cached rows and refreshes them in the
 * background, or waits for LoadAPI when nothing is cached. Paths that finish without an exception
 * end in BindData or the empty state, and both hide the loader. A swipe reruns Init, and the
 * scroll handler allows the swipe only while the list is at its top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Content;
using Android.Graphics;
using Square.Picasso;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Support.V4.Widget;
using Android.Views.Animations;
using Android.Support.V4.App;
using Android.Webkit;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public class AboutFragment : global::Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Copy of eventFeature.Id, used to filter cached rows in Init and BindData; LoadAPI reads
        /// eventFeature.Id directly.
        /// </summary>
        int eventFeatureId;
        EventFeature eventFeature;
        /// <summary>
        /// Set when a swipe refresh starts and cleared only by the delayed callback in
        /// HandleRefresh, so further swipes during those 5 seconds are ignored.
        /// </summary>
        bool refreshInProgress;

        SwipeRefreshLayout srlAboutUS;
        TextView txt_EmptyView, txt_EmptyViewIcon;
        LinearLayout lyt_EmptyView, lytLoader;

        ListView aboutUsListView;
        AboutListAdapter aboutUsAdapter;

        /// <summary>
        /// Rows last read by BindData; each bind replaces the whole list.
        /// </summary>
        List<About> _listAboutUs;

        /// <summary>
        /// Used when Android recreates the fragment; eventFeature stays null here until
        /// OnCreateView reads it back from Arguments.
        /// </summary>
        public AboutFragment()
        {
        }

        /// <summary>
        /// The feature is also stored as JSON in Arguments because Android keeps the arguments
        /// bundle when it recreates a fragment, while these fields are lost.
        /// </summary>
        public AboutFragment(EventFeature _eventFeature)
        {
            this.eventFeature = _eventFeature;
            this.eventFeatureId = _eventFeature.Id;
            Arguments = new Bundle();
            Arguments.PutString("EventFeature", JsonConvert.SerializeObject(_eventFeature));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // eventFeature is null only after recreation; the JSON saved by the other
                // constructor is read back and the id copied again. Any exception in this method,
                // including missing arguments, is logged and a null view is returned.
                if (eventFeature == null)
                {
                    eventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
                    eventFeatureId = eventFeature.Id;
                }
                View view = inflater.Inflate(Resource.Layout.list_layout, container, false);

                this.aboutUsListView = view.FindViewById<ListView>(Resource.Id.noticationList);
                this.srlAboutUS = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresh);
                this.txt_EmptyView = view.FindViewById<TextView>(Resource.Id.empty_tv_message);
                this.txt_EmptyViewIcon = view.FindViewById<TextView>(Resource.Id.empty_tv_message_icon);
                this.lyt_EmptyView = view.FindViewById<LinearLayout>(Resource.Id.lyt_empty);

                this.srlAboutUS.SetColorSchemeResources(Utils.colorSchemes);

                this.txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(this.Activity), TypefaceStyle.Normal);
                this.txt_EmptyView.Text = this.Resources.GetString(Resource.String.no_aboutus);
                this.txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);

                this.txt_EmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(this.Activity), TypefaceStyle.Normal);
                // CSSCode is turned into the icon glyph, drawn with the FontAwesome typeface above
                // the empty message.
                this.txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters(eventFeature.CSSCode);
                this.txt_EmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);

                this.lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lyt_loader);
                // The loader stays visible until BindData or an empty-state branch hides it. Init
                // is not awaited, so the view is returned while loading goes on.
                this.lytLoader.Visibility = ViewStates.Visible;
                this.Init();

                return view;

            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnCreateView", ex);
                return null;
            }
        }

        /// <summary>
        /// An empty cache waits for the server; otherwise the cache is shown and bound again once
        /// the background fetch ends.
        /// </summary>
        async void Init()
        {
            try
            {
                // Counts only rows for this feature. Zero means the screen waits for the server;
                // otherwise the cache is shown first.
                if (SQLClient<About>.Instance.GetAll()
                                              .Where(x => x.EventFeatureId == this.eventFeatureId).ToList().Count == 0)
                {
                    if (Utils.IsNetworkAvailable)
                    {
                        await LoadAPI();
                    }
                    else
                    {
                        // Offline with nothing cached: no request is made and the empty state
                        // replaces the loader.
                        this.lytLoader.Visibility = ViewStates.Gone;
                        this.lyt_EmptyView.Visibility = ViewStates.Visible;
                        this.aboutUsListView.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    this.BindData();
                    // Started without awaiting; LoadAPI binds its result when it ends.
                    this.LoadAPI(true);
                }
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "Init", ex);
            }
        }

        public async Task LoadAPI(bool isTimeBasedApi = false)
        {
            AboutService objService = new AboutService();
            // The flag goes to the service as well as choosing the branch below.
            JResponse response = await objService.GetAsync(this.eventFeature.Id, isTimeBasedApi);

            if (!isTimeBasedApi)
            {
                // A null response binds the cache as it is, which hides the loader.
                if (response != null)
                {
                    if (response.IsSuccess)
                    {
                        this.BindData();
                    }
                    else
                    {
                        // An explicit failure on a first load hides the list and shows the empty
                        // message without reading the cache.
                        this.lytLoader.Visibility = ViewStates.Gone;
                        this.lyt_EmptyView.Visibility = ViewStates.Visible;
                        this.aboutUsListView.Visibility = ViewStates.Gone;
                    }
                }
                else
                    this.BindData();
            }
            else
                this.BindData();
        }

        void BindData()
        {
            try
            {
                // The list comes from the cache, not from the response, and a new adapter is built
                // on each call.
                this._listAboutUs = (SQLClient<About>.Instance.GetAll()
                                                                .Where(x => x.EventFeatureId == this.eventFeatureId)).ToList();

                // An empty result shows the empty state. The loader is hidden in both cases and
                // also when reading fails.
                if (this._listAboutUs != null && this._listAboutUs.Count > 0)
                {
                    this.aboutUsListView.Visibility = ViewStates.Visible;
                    this.lyt_EmptyView.Visibility = ViewStates.Gone;
                    this.aboutUsAdapter = new AboutListAdapter(this._listAboutUs, this.Activity);
                    this.aboutUsListView.Adapter = this.aboutUsAdapter;
                }
                else
                {
                    this.aboutUsListView.Visibility = ViewStates.Gone;
                    this.lyt_EmptyView.Visibility = ViewStates.Visible;
                }

                this.lytLoader.Visibility = ViewStates.Gone;

            }
            catch (System.Exception ex)
            {
                this.lytLoader.Visibility = ViewStates.Gone;
                Utility.ExceptionHandler(this.Class.Name, "BindData", ex);
            }
        }

        void HandleRefresh(object sender, EventArgs e)
        {
            try
            {
                if (!refreshInProgress)
                {
                    refreshInProgress = true;
                    srlAboutUS.Refreshing = true;

                    try
                    {
                        // Without a network nothing is requested, but the spinner still runs for
                        // the full delay.
                        if (Utils.IsNetworkAvailable)
                        {
                            this.Init();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utility.ExceptionHandler(this.Class.Name, "Update->HandleRefresh", ex);
                    }

                    // new Handler() uses the looper of the current thread, the UI thread that
                    // delivers the refresh event. After 5000 ms the guard is cleared and the
                    // spinner stopped, whether or not the load has finished.
                    var handler = new Handler();
                    handler.PostDelayed(() =>
                    {
                        refreshInProgress = false;

                        // Activity is null once the fragment is detached; the spinner is then left
                        // alone.
                        if (this.Activity != null)
                        {
                            this.Activity.RunOnUiThread(() =>
                            {
                                if (srlAboutUS != null)
                                {
                                    srlAboutUS.Refreshing = false;
                                }
                            });
                        }
                    }, 5000);
                }
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "HandleRefresh", ex);
            }

        }

        public override void OnPause()
        {
            base.OnPause();
            // Paired with OnResume, so each resumed period has one subscription and a paused
            // fragment ignores swipes and scrolls.
            srlAboutUS.Refresh -= HandleRefresh;
            this.aboutUsListView.Scroll -= this.scrollListView;
        }

        public override void OnResume()
        {
            base.OnResume();

            srlAboutUS.Refresh += HandleRefresh;
            this.aboutUsListView.Scroll += this.scrollListView;
        }

        private void scrollListView(object sender, AbsListView.ScrollEventArgs e)
        {
            // The first child's Top is negative when that row is partly scrolled off. Example:
            // FirstVisibleItem 0 with Top -12 disables the swipe, and Top 0 enables it. With no
            // children the top counts as 0, so an empty list still allows refresh.
            int iTopPosition = (this.aboutUsListView == null || this.aboutUsListView.ChildCount == 0) ? 0 : this.aboutUsListView.GetChildAt(0).Top;
            this.srlAboutUS.Enabled = (e.FirstVisibleItem == 0) && !(iTopPosition < 0);
        }
    }

}
