/*
 * Shows the information entries of one event section in a pull-to-refresh list, read from the
 * local SQL cache and filtered by the section Id. OnCreateView restores the section, sets up the
 * views and calls init. If cached rows exist, init binds them at once and refreshes them from the
 * service in the background; if the cache is empty, it waits for the service. LoadAPI and BindData
 * share the cached table: the service writes rows, and BindData reads them back or shows the empty
 * layout when none match. Handlers attached in OnResume are detached in OnPause, and HandleRefresh
 * reruns init behind a five-second guard.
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
    public class InformationFragment : global::Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Filter key for every cache query, taken from eventFeature.Id either in the constructor
        /// or after the arguments are deserialized.
        /// </summary>
        int eventFeatureId;
        EventFeature eventFeature;

        /// <summary>
        /// Rows last bound to the adapter; item clicks index into this list, so it must stay the
        /// same list the adapter was built from.
        /// </summary>
        List<Information> infoList;
        ListView infoListView;
        InformationListViewAdapter infoAdapter;
        SwipeRefreshLayout srlInformation;
        /// <summary>
        /// Set when a pull-to-refresh starts and cleared only by the delayed callback in
        /// HandleRefresh, so further pulls within five seconds are ignored.
        /// </summary>
        private bool refreshInProgress = false;
        private LinearLayout lyt_Empty;
        private LinearLayout lytLoader;
        private TextView txt_Empty;
        private TextView txt_EmptyIcon;

        public InformationFragment()
        {
        }

        /// <summary>
        /// The section is passed in here and kept in the arguments, so a fragment the system
        /// re-creates with the constructor above reads it back in OnCreateView.
        /// </summary>
        public InformationFragment(EventFeature _eventFeature)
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
                // Only a re-created fragment reaches this branch; one built with the section
                // already holds it, so the JSON in the arguments is read only when needed.
                if (eventFeature == null)
                {
                    eventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
                    eventFeatureId = eventFeature.Id;
                }
                View view = inflater.Inflate(Resource.Layout.fragment_infomation, container, false);
                infoListView = view.FindViewById<ListView>(Resource.Id.informationListView);
                srlInformation = view.FindViewById<global::Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.srlInformation);
                srlInformation.SetColorSchemeResources(Utils.colorSchemes);

                lyt_Empty = view.FindViewById<LinearLayout>(Resource.Id.lyt_Empty);
                txt_Empty = view.FindViewById<TextView>(Resource.Id.txt_EmptyCommon);
                txt_Empty.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);
                txt_Empty.Text = Resources.GetString(Resource.String.information_Empty);
                txt_Empty.SetTextColor(Utils.TopNavBackgroundColor);

                txt_EmptyIcon = view.FindViewById<TextView>(Resource.Id.txt_EmptyIcon);
                // The section's CSSCode is decoded and drawn in the FontAwesome font as the
                // empty-state icon.
                txt_EmptyIcon.Text = Utility.DecodeEncodedNonAsciiCharacters(eventFeature.CSSCode);
                txt_EmptyIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
                txt_EmptyIcon.SetTextColor(Utils.TopNavBackgroundColor);

                lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lyt_loader);
                // The loader stays visible until BindData, or the offline branch in init, hides
                // it.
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
                // Cache first: any stored row for this section lets the list appear without
                // waiting for the network.
                var cachedInfo = SQLClient<Information>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).ToList();
                if (cachedInfo.Count == 0)
                {
                    // With an empty cache the load is awaited, so the loader covers the wait; when
                    // offline, the empty layout is shown straight away.
                    if (Utils.IsNetworkAvailable)
                        await LoadAPI();
                    else
                    {
                        lytLoader.Visibility = ViewStates.Gone;
                        lyt_Empty.Visibility = ViewStates.Visible;
                        infoListView.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    BindData();
                    // Not awaited, because the cached rows are already on screen; when this
                    // background call finishes, BindData runs again and replaces the adapter with
                    // the updated rows.
                    LoadAPI(true);
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "init", ex);
            }
        }

        /// <summary>
        /// Fetches through the service, which stores the rows, then binds what is stored.
        /// </summary>
        public async Task LoadAPI(bool isTimeBasedApi = false)
        {
            var infoService = new InformationsService();
            await infoService.GetAsync(eventFeatureId, isTimeBasedApi);
            BindData();
        }

        public void BindData()
        {
            try
            {
                // Re-queries the table on every call, so each bind reflects whatever the service
                // has stored since; a new adapter is built rather than updating the old one.
                infoList = SQLClient<Information>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).ToList();
                if (infoList.Count > 0)
                {
                    lyt_Empty.Visibility = ViewStates.Gone;
                    infoListView.Visibility = ViewStates.Visible;
                    infoAdapter = new InformationListViewAdapter(Activity, infoList);
                    infoListView.Adapter = infoAdapter;
                }
                else
                {
                    infoListView.Visibility = ViewStates.Gone;
                    lyt_Empty.Visibility = ViewStates.Visible;
                }
                lytLoader.Visibility = ViewStates.Gone;
            }
            catch (Exception ex)
            {
                // The loader is hidden here too, so a failed bind never leaves it spinning.
                lytLoader.Visibility = ViewStates.Gone;
                Utility.ExceptionHandler(Class.Name, "BindData", ex);
            }
        }

        public void infoListViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var intent = new Intent(Activity, typeof(InformationDetailActivity));
                // e.Position indexes infoList, which is valid because BindData built the adapter
                // from this same list.
                intent.PutExtra("Path", infoList[e.Position].LocaleDescription);
                intent.PutExtra("Title", infoList[e.Position].LocaleTitle);
                intent.PutExtra("Menu", false);
                // The Images extra is added only when the entry has featured images; otherwise the
                // detail screen receives no such extra.
                if (infoList[e.Position].FeaturedImages.Count > 0)
                {
                    intent.PutExtra("Images", infoList[e.Position].strFeaturedImages);
                }
                Activity.StartActivity(intent);
                Utils.EnterAnim(Activity);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "InfoListViewItemClick", ex);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Handlers are added here and removed in OnPause in matching pairs, so a resumed
            // fragment never has them attached twice.
            infoListView.ItemClick += infoListViewItemClick;
            srlInformation.Refresh += HandleRefresh;
            infoListView.Scroll += ScrollListView;
        }

        public override void OnPause()
        {
            base.OnPause();
            infoListView.ItemClick -= infoListViewItemClick;
            srlInformation.Refresh -= HandleRefresh;
            infoListView.Scroll -= ScrollListView;
        }

        void ScrollListView(object sender, AbsListView.ScrollEventArgs e)
        {
            try
            {
                // Example: first visible item 0 with its top at -12 px means the list is partly
                // scrolled, so swipe refresh is disabled. Refresh is enabled only when the first
                // row sits fully at the top, or when the list has no children (top treated as 0).
                int topRowVerticalPosition = (infoListView == null || infoListView.ChildCount == 0) ?
                    0 : infoListView.GetChildAt(0).Top;
                srlInformation.Enabled = (e.FirstVisibleItem == 0) && (topRowVerticalPosition >= 0);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "ScrollListView", ex);
            }
        }

        void HandleRefresh(object sender, EventArgs e)
        {
            try
            {
                // The guard does not wait for init to finish; a fixed 5000 ms timer lifts it and
                // also turns the spinner off.
                if (!refreshInProgress)
                {
                    refreshInProgress = true;
                    srlInformation.Refreshing = true;
                    try
                    {
                        // When offline, nothing is reloaded, but the spinner still shows until the
                        // timer fires.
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
                        // The fragment may be detached by the time the delayed callback runs, so
                        // Activity is checked before the spinner is updated on the UI thread.
                        if (Activity != null)
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                if (srlInformation != null)
                                {
                                    srlInformation.Refreshing = false;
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
