/*
 * Shows the speakers of one event feature in a pull-to-refresh list, switching between a loader,
 * the list and an empty view. OnCreateView takes the feature from the constructor or from the
 * argument bundle, sets up the views and starts init. init reads the local SQL store for this
 * feature and the current event. When the store is empty it calls the service, and when it has
 * rows it binds them first and then asks the service for time-based updates. BindData decides
 * which of the list, the empty view and the loader is visible, for the store results, search
 * results and pull-to-refresh alike. OnResume attaches the refresh and scroll handlers and OnPause
 * detaches them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public class SpeakersFragment : global::Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Copied from the feature and used as the filter in every store query below.
        /// </summary>
        private int eventFeatureId;

        /// <summary>
        /// The list that BindData shows; init, LoadAPI, ReloadData and TextQueryChange each replace
        /// it.
        /// </summary>
        public List<Speaker> speakersList;
        private EventFeature eventFeature;
        /// <summary>
        /// Set while a pull-to-refresh is running and cleared by the delayed callback in
        /// HandleRefresh.
        /// </summary>
        private bool refreshInProgress;

        private SwipeRefreshLayout srlSpeakers;
        private SpeakersListViewAdapter speakerAdapter;
        private ListView speakersListview;
        private LinearLayout lyt_EmptyView, lytLoader;
        private TextView txt_EmptyView, txt_EmptyViewIcon;

        /// <summary>
        /// Android recreates fragments through this constructor, so the feature then has to come
        /// from Arguments in OnCreateView.
        /// </summary>
        public SpeakersFragment() {
        }

        public SpeakersFragment(EventFeature _eventFeature) {
            eventFeature = _eventFeature;
            eventFeatureId = _eventFeature.Id;
            // The feature is stored as JSON in Arguments so that an instance built by the
            // parameterless constructor can restore it.
            Arguments = new Bundle();
            Arguments.PutString("EventFeature", JsonConvert.SerializeObject(_eventFeature));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try {
                // A null feature means this instance came from the parameterless constructor, so
                // the feature is read back from the bundle.
                if (eventFeature == null) {
                    eventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
                    eventFeatureId = eventFeature.Id;
                }
                View view = inflater.Inflate(Resource.Layout.SpeakersListLayout, container, false);

                speakersListview = view.FindViewById<ListView> (Resource.Id.speakers_list_view);
                srlSpeakers = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlSpeakers);
                lyt_EmptyView = view.FindViewById<LinearLayout>(Resource.Id.lyt_EmptyView);
                txt_EmptyView = view.FindViewById<TextView>(Resource.Id.txt_EmptyView);
                txt_EmptyView.SetTypeface (FontFactory.GetGothamLight (Activity), TypefaceStyle.Normal);
                txt_EmptyView.Text = Activity.Resources.GetString (Resource.String.no_speakers_available);
                txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);

                txt_EmptyViewIcon = view.FindViewById<TextView>(Resource.Id.txt_EmptyViewIcon);
                // The feature's CSSCode is decoded and drawn in the FontAwesome typeface as the
                // empty-view icon.
                txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters(eventFeature.CSSCode);
                txt_EmptyViewIcon.SetTypeface (FontFactory.GetFontAwesome (Activity), TypefaceStyle.Normal);
                txt_EmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);

                srlSpeakers.SetColorSchemeResources(Utils.colorSchemes);
                lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lytLoader);
                // The loader stays visible until BindData hides it.
                lytLoader.Visibility = ViewStates.Visible;

                // init is async void, so the view is returned before any data is loaded.
                init();

                return view;
            } catch(Exception ex) {
                Utility.ExceptionHandler(Class.Name, "OnCreateView", ex);
                // On any failure the fragment returns no view.
                return null;
            }
        }

        public async void init() {
            try {
                // With zero stored speakers for this feature and event, the network path runs;
                // otherwise cached rows are shown first.
                if (SQLClient<Speaker>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId && x.EventId == Utility.EventId).OrderBy(x => x.LocaleFirstName).ToList().Count <= 0) {
                    if(Utils.IsNetworkAvailable) {
                        await LoadAPI(false);
                    } else {
                        // Offline with nothing cached, the empty view is shown directly because
                        // nothing will call BindData.
                        lytLoader.Visibility = ViewStates.Gone;
                        lyt_EmptyView.Visibility = ViewStates.Visible;
                        speakersListview.Visibility = ViewStates.Gone;
                    }
                } else {
                    speakersList = SQLClient<Speaker>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId && x.EventId == Utility.EventId).OrderBy(x => x.LocaleFirstName).ToList();

                    BindData();

                    // The time-based call runs after the cached list is bound; its BindData then
                    // reaches the existing adapter through UpdateItem.
                    LoadAPI(true);
                }
            } catch(Exception ex) {
                Utility.ExceptionHandler(Class.Name, "init", ex);
            }
        }

        /// <summary>
        /// The last-updated time for the Speakers task goes to the service with isTimeBasedApi. On
        /// an unsuccessful response the list already shown is bound again, which hides the loader
        /// and, on a first load, shows the empty view.
        /// </summary>
        public async Task LoadAPI(bool isTimeBasedApi = false) {
            JResponse response = null;
            using(SpeakerService client = new SpeakerService()) {
                response = await client.GetSpeakers (eventFeature.EventId, Utility.GetLastUpdatedDateTime(Utils.CurrenTaskType.Speakers), isTimeBasedApi);
            }
            // On success the list is read again from the local store, not from the response body.
            if (response.IsSuccess) {
                speakersList = SQLClient<Speaker>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).OrderBy(x => x.LocaleFirstName).ToList();
            }
            // Runs whatever the outcome, so the loader is always hidden once the call returns.
            BindData ();
        }

        public void BindData() {
            try {
                if (speakersList != null && speakersList.Count > 0) {

                    lyt_EmptyView.Visibility = ViewStates.Gone;
                    speakersListview.Visibility = ViewStates.Visible;

                    // The adapter is created only on the first bind with rows; later binds pass
                    // the new list to the same adapter.
                    if (speakerAdapter == null) {
                        speakerAdapter = new SpeakersListViewAdapter (Activity, this, speakersList);
                        speakersListview.Adapter = speakerAdapter;
                    } else {
                        speakerAdapter.UpdateItem (speakersList);
                    }
                } else {
                    lyt_EmptyView.Visibility = ViewStates.Visible;
                    speakersListview.Visibility = ViewStates.Gone;
                }

                // Hidden in every outcome; the catch block hides it too.
                lytLoader.Visibility = ViewStates.Gone;
            } catch (Exception ex) {
                lytLoader.Visibility = ViewStates.Gone;
                Utility.ExceptionHandler (Class.Name, "BindData", ex);
            }
        }

        /// <summary>
        /// Runs when the search text is cleared. It reads the speakers of this feature and event,
        /// ordered as init orders them. It binds only a non-empty result, so an empty store leaves
        /// the list that is already shown.
        /// </summary>
        public void ReloadData() {
            try {
                speakersList = SQLClient<Speaker>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId && x.EventId == Utility.EventId).OrderBy(x => x.LocaleFirstName).ToList();
                if (speakersList.Count > 0 && speakersList != null) {
                    BindData();
                }
            } catch(Exception ex) {
                Utility.ExceptionHandler(Class.Name, "ReloadData", ex);
            }
        }

        private async void HandleRefresh(object sender, EventArgs e)
        {
            try {
                // A second pull while the flag is set does nothing. The flag is cleared 5000 ms
                // after the load finishes, so a load that takes 2 s blocks new pulls for about 7
                // s.
                if(!refreshInProgress) {
                    refreshInProgress = true;
                    srlSpeakers.Refreshing = true;

                    try {
                        // Offline, no load is made, but the spinner is still stopped by the
                        // delayed callback.
                        if(Utils.IsNetworkAvailable)
                            await LoadAPI();
                    } catch (Exception ex) {
                        Console.Error.WriteLine ("Update->HandleRefresh-->{0}", ex);	
                    }

                    var handler = new Handler ();
                    handler.PostDelayed (() => {
                        refreshInProgress = false;

                        // Activity is null once the fragment is detached, and in that case the
                        // spinner is left alone.
                        if (Activity != null) {
                            Activity.RunOnUiThread (() => {
                                if (srlSpeakers != null) {
                                    srlSpeakers.Refreshing = false;
                                }
                            });
                        }
                    }, 5000);
                }
            } catch(Exception ex) {
                Utility.ExceptionHandler(Class.Name, "HandleRefresh", ex);
            }
        }

        /// <summary>
        /// Each keystroke filters the stored speakers of this feature and event, matching first or
        /// last name case-insensitively; clearing the text to empty reloads from the store.
        /// </summary>
        public void TextQueryChange(object sender, global::Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e) {
            try {
                Console.Error.WriteLine ("speakers search text-->{0}", e.NewText);
                if(!string.IsNullOrEmpty(e.NewText) && e.NewText != string.Empty) { 
                    // Matches stored speakers, not the list on screen. Text "an" keeps both "Anna"
                    // and "Morgan" because both names are lower-cased before the Contains check.
                    speakersList = SQLClient<Speaker>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId && x.EventId == Utility.EventId).OrderBy(x => x.LocaleFirstName).Where(x => x.LocaleFirstName.ToLower().Contains(e.NewText.ToString().ToLower()) || x.LocaleLastName.ToLower().Contains(e.NewText.ToString().ToLower())).ToList();
                    if(speakersList.Count > 0) {
                        speakersListview.Visibility = ViewStates.Visible;
                    } else {
                        // An empty result leaves an empty list, so BindData shows the empty view.
                        speakersList.Clear();
                    }
                    BindData();
                } else {
                    ReloadData();
                }
            } catch(Exception ex) {
                Utility.ExceptionHandler(Class.Name, "TextQueryChange", ex);
            }
        }

        public override void OnResume()
        {
            base.OnResume ();

            // Handlers are attached here and removed in OnPause, so each resume adds exactly one
            // subscription.
            srlSpeakers.Refresh += HandleRefresh;
            speakersListview.Scroll += ScrollListView;
        }

        public override void OnPause()
        {
            base.OnPause ();

            srlSpeakers.Refresh -= HandleRefresh;
            speakersListview.Scroll -= ScrollListView;
        }

        private void ScrollListView(object sender, AbsListView.ScrollEventArgs e)
        {
            // The top of the first visible row, or 0 when the list has no children.
            int topRowVerticalPosition = speakersListview == null || speakersListview.ChildCount == 0 ? 0 : speakersListview.GetChildAt(0).Top;
            // Refresh is enabled only when the list is scrolled fully to the top. For example,
            // first visible item 0 with its top at -12 disables it, so the gesture scrolls the
            // list instead of refreshing.
            srlSpeakers.Enabled = (e.FirstVisibleItem == 0 && topRowVerticalPosition >= 0);
        }
    }
}
