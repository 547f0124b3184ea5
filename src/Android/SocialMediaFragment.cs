/*
 * Lists the social media links of one event section with pull-to-refresh, read from the local SQL
 * cache and filtered by the section Id. OnCreateView restores the section from the arguments when
 * needed, sets up the empty-state text and icon, and calls init. If links are cached, init binds
 * them at once and refreshes them in the background; if nothing is cached, it awaits the service.
 * BindData re-reads the cache after each load and switches between the list and the empty layout.
 * Refresh and scroll handlers are attached in OnResume and detached in OnPause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Refractored.Controls;
using Android.OS;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Android.Widget;
using Android.Text;
using Android.Content;
using Android.Util;
using Android.Graphics;
using Android.Views;
using Android.Support.V4.App;
using Android.Support.V4.Widget;

namespace CalvaZo.Android
{
    public class SocialMediaFragment : global::Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Key for every cache query, taken from the section's Id in the constructor or after the
        /// arguments are deserialized.
        /// </summary>
        int eventFeatureId;
        EventFeature eventFeature;
        List<SocialMedia> listSocialMedia;
        ListView listViewSocialMedia;
        SwipeRefreshLayout srlSocialMedia;
        SocialMediaListViewAdapter socialMediaAdapter;

        /// <summary>
        /// Blocks new pulls until the delayed callback in HandleRefresh clears it, five seconds
        /// after the pull.
        /// </summary>
        private bool refreshInProgress = false;
        private LinearLayout lyt_EmptyView;
        private TextView txt_EmptyView;
        private TextView txt_EmptyViewIcon;
        private LinearLayout lytLoader;

        public SocialMediaFragment()
        {
        }
        /// <summary>
        /// The section comes through this constructor, and back from the arguments when the
        /// fragment is re-created; its Id filters which cached links are shown.
        /// </summary>
        public SocialMediaFragment(EventFeature _eventFeature)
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
                // A fragment built with the section skips this; a re-created one rebuilds the
                // section from the JSON stored in the arguments.
                if (eventFeature == null)
                {
                    eventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
                    eventFeatureId = eventFeature.Id;
                }
                View view = inflater.Inflate(Resource.Layout.fragment_social_media, container, false);
                listViewSocialMedia = view.FindViewById<ListView>(Resource.Id.infoSocialMediaList);
                srlSocialMedia = view.FindViewById<global::Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.srlSocialMedia);
                lyt_EmptyView = view.FindViewById<LinearLayout>(Resource.Id.lyt_Empty);
                txt_EmptyView = view.FindViewById<TextView>(Resource.Id.txt_EmptyCommon);

                srlSocialMedia.SetColorSchemeResources(Utils.colorSchemes);

                txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);
                txt_EmptyView.Text = Activity.Resources.GetString(Resource.String.social_media_Empty);
                txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);

                txt_EmptyViewIcon = view.FindViewById<TextView>(Resource.Id.txt_EmptyIcon);
                // The section's CSSCode is decoded and shown in the FontAwesome font as the
                // empty-state icon.
                txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters(eventFeature.CSSCode);
                txt_EmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
                txt_EmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);


                lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lyt_loader);
                // Shown until BindData, or the offline branch of init, hides it.
                lytLoader.Visibility = ViewStates.Visible;
                init();
                return view;
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "OnCreateView", ex);
                return null;
            }
        }

        public async void init()
        {
            try
            {
                // Any cached link for this section means the list can be shown before the network
                // answers.
                var cachedLinks = SQLClient<SocialMedia>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).ToList();
                if (cachedLinks.Count == 0)
                {
                    if (Utils.IsNetworkAvailable)
                        await LoadAPI();
                    else
                    {
                        lytLoader.Visibility = ViewStates.Gone;
                        lyt_EmptyView.Visibility = ViewStates.Visible;
                        listViewSocialMedia.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    BindData();
                    // Runs in the background without being awaited; when it completes, BindData
                    // rebuilds the list from the updated cache.
                    LoadAPI(true);
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "init", ex);
            }
        }

        public async Task LoadAPI(bool isTimeBasedApi = false)
        {
            var socialService = new SocialMediaService();
            await socialService.GetAsync(eventFeatureId, isTimeBasedApi);
            BindData();
        }

        public void BindData()
        {
            try
            {
                // Each call re-reads the table and builds a new adapter, so the list reflects
                // whatever the service stored last.
                listSocialMedia = SQLClient<SocialMedia>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).ToList();

                if (listSocialMedia != null && listSocialMedia.Count > 0)
                {
                    lyt_EmptyView.Visibility = ViewStates.Gone;
                    listViewSocialMedia.Visibility = ViewStates.Visible;
                    socialMediaAdapter = new SocialMediaListViewAdapter(Activity, listSocialMedia);
                    listViewSocialMedia.Adapter = socialMediaAdapter;
                }
                else
                {
                    lyt_EmptyView.Visibility = ViewStates.Visible;
                    listViewSocialMedia.Visibility = ViewStates.Gone;
                }

                lytLoader.Visibility = ViewStates.Gone;
            }
            catch (Exception ex)
            {
                // Hidden on failure as well, so the loader cannot stay on screen.
                lytLoader.Visibility = ViewStates.Gone;
                Utility.ExceptionHandler(Class.Name, "BindData", ex);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Added here and removed in OnPause in pairs, so pausing and resuming never leaves a
            // handler attached twice.
            srlSocialMedia.Refresh += HandleRefresh;
            listViewSocialMedia.Scroll += ListScrollView;
        }

        public override void OnPause()
        {
            base.OnPause();
            srlSocialMedia.Refresh -= HandleRefresh;
            listViewSocialMedia.Scroll -= ListScrollView;
        }

        void ListScrollView(object sender, AbsListView.ScrollEventArgs e)
        {
            // Swipe refresh is enabled only when the first row is visible and its top is at or
            // below the list's top edge. For example, FirstVisibleItem 0 with top -8 px disables
            // it. A list with no children counts as top 0, so refresh stays enabled.
            int topRowVerticalPosition = (listViewSocialMedia == null || listViewSocialMedia.ChildCount == 0) ?
                0 : listViewSocialMedia.GetChildAt(0).Top;
            srlSocialMedia.Enabled = (e.FirstVisibleItem == 0) && (topRowVerticalPosition >= 0);
        }

        void HandleRefresh(object sender, EventArgs e)
        {
            try
            {
                // The flag is cleared by a fixed 5000 ms timer, not by init completing, so any
                // pull during that window is ignored.
                if (!refreshInProgress)
                {
                    refreshInProgress = true;
                    srlSocialMedia.Refreshing = true;
                    try
                    {
                        // When offline, no reload starts, but the spinner still runs until the
                        // timer turns it off.
                        if (Utils.IsNetworkAvailable)
                            init();
                    }
                    catch (Exception ex)
                    {
                        Utility.ExceptionHandler(Class.Name, "Update->HandleRefresh", ex);
                    }

                    var handler = new Handler();
                    handler.PostDelayed(() =>
                    {
                        refreshInProgress = false;
                        // The fragment may be detached by the time the callback runs, so Activity
                        // is checked before the spinner is updated on the UI thread.
                        if (Activity != null)
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                if (srlSocialMedia != null)
                                {
                                    srlSocialMedia.Refreshing = false;
                                }
                            });
                        };
                    }, 5000);
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "HandleRefresh", ex);
            }
        }
    }
}
