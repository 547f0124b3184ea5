/*
 * Lists the testimonials of one event feature, filled from the local SQLite cache and a remote
 * service. OnCreateView restores the feature, wires and styles the views, shows the loader and
 * starts Init without awaiting it. Init shows cached rows at once and refreshes them in the
 * background; with an empty cache it awaits LoadAPI, or shows the empty state when offline. Paths
 * that finish without an exception hide the loader through BindData or the empty state. Tapping a
 * row is handled by TestimonialListAdapter, which opens TestimonialDetailActivity.
 * Swipe-to-refresh reruns Init, and the scroll handler allows the swipe only at the top of the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Android.Support.V4.App;
using Java.Lang;
using Android.Webkit;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public class TestimonialFragment : global::Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Copy of eventFeature.Id used to filter cached rows; LoadAPI passes eventFeature.Id
        /// itself.
        /// </summary>
        int eventFeatureId;
        EventFeature eventFeature;
        /// <summary>
        /// Guards HandleRefresh. It is set when a swipe starts and cleared by the delayed callback
        /// 5 seconds later, not when loading ends.
        /// </summary>
        bool refreshInProgress;

        SwipeRefreshLayout srlTestimonial;
        TextView txt_EmptyView, txt_EmptyViewIcon;
        LinearLayout lyt_EmptyView, lytLoader;

        ListView testimonialListView;
        TestimonialListAdapter testimonialAdapter;

        /// <summary>
        /// Replaced as a whole on each BindData call.
        /// </summary>
        List<Testimonial> _listTestimonial;

        /// <summary>
        /// Android calls this when it recreates the fragment; the feature is then recovered from
        /// Arguments in OnCreateView.
        /// </summary>
        public TestimonialFragment()
        {
        }

        /// <summary>
        /// The feature is kept both in fields and as JSON in Arguments, because only the arguments
        /// bundle survives fragment recreation.
        /// </summary>
        public TestimonialFragment(EventFeature _eventFeature)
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
                // Null only when the fragment was recreated. Missing arguments make this throw,
                // and the catch below logs it and returns a null view.
                if (eventFeature == null)
                {
                    eventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
                    eventFeatureId = eventFeature.Id;
                }
                View view = inflater.Inflate(Resource.Layout.list_layout, container, false);

                this.testimonialListView = view.FindViewById<ListView>(Resource.Id.noticationList);
                this.srlTestimonial = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresh);
                this.txt_EmptyView = view.FindViewById<TextView>(Resource.Id.empty_tv_message);
                this.txt_EmptyViewIcon = view.FindViewById<TextView>(Resource.Id.empty_tv_message_icon);
                this.lyt_EmptyView = view.FindViewById<LinearLayout>(Resource.Id.lyt_empty);

                this.srlTestimonial.SetColorSchemeResources(Utils.colorSchemes);

                this.txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(this.Activity), TypefaceStyle.Normal);
                this.txt_EmptyView.Text = this.Resources.GetString(Resource.String.no_testimonial);
                this.txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);

                this.txt_EmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(this.Activity), TypefaceStyle.Normal);
                // The feature's CSSCode is decoded into the glyph shown with the FontAwesome
                // typeface beside the empty message.
                this.txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters(eventFeature.CSSCode);
                this.txt_EmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);


                this.lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lyt_loader);
                // Shown before Init starts. Because Init is not awaited, the view is returned
                // while the cache is read and the request runs.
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

        async void Init()
        {
            try
            {
                // Only rows of this feature count. Zero rows lead to the server wait or the empty
                // state; any rows are bound immediately.
                if (SQLClient<Testimonial>.Instance.GetAll()
                                              .Where(x => x.EventFeatureId == this.eventFeatureId).ToList().Count == 0)
                {
                    if (Utils.IsNetworkAvailable)
                    {
                        await LoadAPI();
                    }
                    else
                    {
                        // No cache and no network: nothing is requested and the empty state
                        // replaces the loader.
                        this.lytLoader.Visibility = ViewStates.Gone;
                        this.lyt_EmptyView.Visibility = ViewStates.Visible;
                        this.testimonialListView.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    this.BindData();
                    // Not awaited; LoadAPI binds the cache again when the fetch ends.
                    this.LoadAPI(true);
                }
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "Init", ex);
            }
        }

        /// <summary>
        /// isTimeBasedApi marks a background refresh, after which the cache is bound again. On
        /// success the service is expected to have written to the cache, since BindData reads only
        /// SQLite.
        /// </summary>
        public async Task LoadAPI(bool isTimeBasedApi = false)
        {


            TestimonialService objService = new TestimonialService();
            // isTimeBasedApi is also passed to the service, not only used for the branch below.
            JResponse response = await objService.GetAsync(this.eventFeature.Id, isTimeBasedApi);

            if (!isTimeBasedApi)
            {
                // A null response binds the cache as it is, which hides the loader; an explicit
                // failure switches to the empty state.
                if (response != null)
                {
                    if (response.IsSuccess)
                    {
                        this.BindData();
                    }
                    else
                    {
                        // The list is hidden and the empty message shown without reading the cache
                        // again.
                        this.lytLoader.Visibility = ViewStates.Gone;
                        this.lyt_EmptyView.Visibility = ViewStates.Visible;
                        this.testimonialListView.Visibility = ViewStates.Gone;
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
                // The list is built from the cache, not from the response, and each call creates a
                // new adapter.
                this._listTestimonial = (SQLClient<Testimonial>.Instance.GetAll()
                                                                .Where(x => x.EventFeatureId == this.eventFeatureId)).ToList();

                // An empty result shows the empty message. The loader is hidden either way, and in
                // the catch when reading fails.
                if (this._listTestimonial != null && this._listTestimonial.Count > 0)
                {
                    this.testimonialListView.Visibility = ViewStates.Visible;
                    this.lyt_EmptyView.Visibility = ViewStates.Gone;
                    this.testimonialAdapter = new TestimonialListAdapter(this._listTestimonial, this.Activity);
                    this.testimonialListView.Adapter = this.testimonialAdapter;
                }
                else
                {
                    this.testimonialListView.Visibility = ViewStates.Gone;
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
                // A second swipe while the guard is set does nothing, so overlapping refreshes are
                // not started from here.
                if (!refreshInProgress)
                {
                    refreshInProgress = true;
                    srlTestimonial.Refreshing = true;

                    try
                    {
                        // Offline, nothing is reloaded, yet the spinner still shows until the
                        // delayed callback stops it.
                        if (Utils.IsNetworkAvailable)
                        {
                            this.Init();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utility.ExceptionHandler(this.Class.Name, "Update->HandleRefresh", ex);
                    }

                    // The handler is created on the UI thread that delivers the swipe event, so
                    // the delayed callback runs there too. After 5000 ms the spinner stops whether
                    // or not loading has finished.
                    var handler = new Handler();
                    handler.PostDelayed(() =>
                    {
                        refreshInProgress = false;

                        // Once the fragment is detached Activity is null, and the spinner is not
                        // touched.
                        if (this.Activity != null)
                        {
                            this.Activity.RunOnUiThread(() =>
                            {
                                if (srlTestimonial != null)
                                {
                                    srlTestimonial.Refreshing = false;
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
            // Paired with OnResume: subscribing on resume and removing on pause keeps exactly one
            // subscription while the fragment is visible.
            srlTestimonial.Refresh -= HandleRefresh;
            this.testimonialListView.Scroll -= this.scrollListView;
        }

        public override void OnResume()
        {
            base.OnResume();

            srlTestimonial.Refresh += HandleRefresh;
            this.testimonialListView.Scroll += this.scrollListView;
        }

        private void scrollListView(object sender, AbsListView.ScrollEventArgs e)
        {
            // Top goes negative when the first row is partly scrolled off. Example:
            // FirstVisibleItem 0 with Top -8 disables the swipe; Top 0 enables it. An empty list
            // has no children, counts as top 0 and can be refreshed.
            int iTopPosition = (this.testimonialListView == null || this.testimonialListView.ChildCount == 0) ? 0 : this.testimonialListView.GetChildAt(0).Top;
            this.srlTestimonial.Enabled = (e.FirstVisibleItem == 0) && !(iTopPosition < 0);
        }
    }
}
