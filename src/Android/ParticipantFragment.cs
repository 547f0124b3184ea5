/*
 * Shows the participants of the current event in a list that pages in more rows as the user
 * scrolls and reloads on a swipe. Rows always come from the local SQL store, filtered by
 * Utility.EventId and sorted by newest update first. ParticipantService calls only fill that
 * store; BindData then rereads it and hands the list to ParticipantListAdapter. Init chooses
 * between binding cached rows, fetching a first page, or showing the empty view when offline, and
 * LoadMore and HandleRefresh both lead back to LoadAPI and BindData. PreviousCount,
 * IsAllDataLoaded and LoadComplete carry paging state between these calls and tell the adapter
 * whether to show its loading footer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;

namespace CalvaZo.Android
{

    public class ParticipantFragment : global::Android.Support.V4.App.Fragment
    {
        private int eventFeatureId;
        /// <summary>
        /// Row count seen by the previous BindData. When a later bind finds the same count, no new
        /// rows arrived, and LoadComplete is set.
        /// </summary>
        private int PreviousCount=0;
        private EventFeature eventFeature;
        /// <summary>
        /// Set once a bind finds fewer rows than Utility.Limit, and from then on LoadMore does
        /// nothing. Nothing in this class sets it back to false.
        /// </summary>
        private bool IsAllDataLoaded;
        /// <summary>
        /// Keeps a second swipe within the 5-second window from starting another Init.
        /// </summary>
        private bool refreshInProgress = false;
        /// <summary>
        /// Lets LoadMore run only one page fetch at a time, even when scroll events arrive in quick
        /// succession.
        /// </summary>
        private bool IsinApiProgress;
        bool loadComplete=false;
        /// <summary>
        /// Public because the adapter reads it in Count. True removes the loading footer row.
        /// </summary>
        public bool LoadComplete = false;
        private SwipeRefreshLayout srlParticipant;                                                                                                      
        private TextView txt_EmptyView;
        private TextView txt_EmptyViewIcon;
        private LinearLayout lyt_EmptyView;
        private ListView participantListView;
        private ParticipantListAdapter participantAdapter;
        private List<Participant> _listParticipant;
        private LinearLayout lytLoader;
        private ListEndlessScrollListener scrollListener;
        /// <summary>
        /// Used when Android recreates the fragment. The feature is then restored from Arguments in
        /// OnCreateView.
        /// </summary>
        public ParticipantFragment()
        {
        }
        /// <summary>
        /// Keeps the feature in fields and also as JSON in Arguments, because only Arguments
        /// survive recreation through the empty constructor.
        /// </summary>
        public ParticipantFragment(EventFeature _eventFeature)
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
                // Null only after the empty constructor, so the feature is rebuilt from the JSON
                // the other constructor saved.
                if (eventFeature == null)
                {
                    eventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
                    eventFeatureId = eventFeature.Id;
                }
                View rootView = inflater.Inflate(Resource.Layout.layout_participantfragment, container, false);
                this.participantListView = rootView.FindViewById<ListView>(Resource.Id.participantListView);
                this.srlParticipant = rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.srlParticipant);
                this.txt_EmptyView = rootView.FindViewById<TextView>(Resource.Id.txt_EmptyMessage);
                this.txt_EmptyViewIcon = rootView.FindViewById<TextView>(Resource.Id.txt_EmptyView);
                this.lyt_EmptyView = rootView.FindViewById<LinearLayout>(Resource.Id.lyt_EmptyView);
                srlParticipant.SetColorSchemeResources(Utils.colorSchemes);
                this.lytLoader = rootView.FindViewById<LinearLayout>(Resource.Id.lytLoader);
                // The loader stays visible until BindData runs or Init finds no data while
                // offline.
                this.lytLoader.Visibility = ViewStates.Visible;
                txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);
                txt_EmptyView.Text = Resources.GetString(Resource.String.str_emptyParticipant);
                txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);
                txt_EmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
                // The feature's CSSCode is decoded into the character that the FontAwesome
                // typeface draws as the empty-state icon.
                txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters(eventFeature.CSSCode);
                txt_EmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);
                // The listener watches the list inside the swipe layout and raises LoadMore when
                // more rows are due. The page number it passes is ignored here.
                scrollListener = new ListEndlessScrollListener(this.srlParticipant, this.participantListView);
                participantListView.SetOnScrollListener(scrollListener);
                scrollListener.LoadMore += (page) =>
                {
                    LoadMore();
                };
                // Init also runs from OnResume, which follows this method when the fragment is
                // first shown.
                Init();
                return rootView;
            }
            catch (Exception exc)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnCreateView", exc);
                // A null view leaves the fragment with nothing on screen after an error.
                return null;
            }
        }

        /// <summary>
        /// Reads cached participants first. With none cached, it awaits a first-page fetch when
        /// online, or hides the loader and shows the empty view when offline. With cached rows, it
        /// binds them at once and starts a first-page fetch without awaiting it, so the cache is
        /// visible while the fetch runs and LoadAPI rebinds when it ends.
        /// </summary>
        private async void Init()
        {
            try
            {
                _listParticipant = SQLClient<Participant>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).OrderByDescending(x => x.UpdatedDate).ToList();
                if (_listParticipant == null || _listParticipant.Count == 0)
                {
                    if (Utils.IsNetworkAvailable)
                        await LoadAPI(APIGetType.FirstTime);
                    else
                    {
                        lytLoader.Visibility = ViewStates.Gone;
                        participantListView.Visibility = ViewStates.Gone;
                        lyt_EmptyView.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    BindData();
                    LoadAPI(APIGetType.FirstTime);
                }
            }
            catch (Exception exc)
            {
                Utility.ExceptionHandler(this.Class.Name, "Init", exc);
            }
        }

        /// <summary>
        /// The response is not used here. New data reaches the screen through the local store
        /// and the BindData that follows.
        /// </summary>
        public async Task LoadAPI(APIGetType ApiGetType)
        {
            ParticipantService participantService = new ParticipantService();
            await participantService.GetAsync(ApiGetType);
            // The list now starts again from its first page, so the scroll listener counts its
            // pages afresh.
            if (ApiGetType == APIGetType.FirstTime)
                scrollListener.previousTotal = 0;
            BindData();
        }

        #region "BindData"
        /// <summary>
        /// Rereads the store instead of taking rows from its caller. This way first load, paging,
        /// refresh and the adapter's follow toggle all show the same filtered, sorted list. The
        /// first bind creates the adapter, and later binds swap its list.
        /// </summary>
        public void BindData()
        {
            try
            {
                    _listParticipant = SQLClient<Participant>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).OrderByDescending(x => x.UpdatedDate).ToList();
                    if (_listParticipant != null && _listParticipant.Count > 0)
                    {
                        lyt_EmptyView.Visibility = ViewStates.Gone;
                        participantListView.Visibility = ViewStates.Visible;
                        if (participantAdapter == null)
                        {
                            this.participantAdapter = new ParticipantListAdapter(this._listParticipant, this.Activity, this);
                            this.participantListView.Adapter = this.participantAdapter;
                        }
                        else
                        {
                            // Example: a page fetch leaves 20 rows when PreviousCount was 20, so
                            // LoadComplete becomes true and the footer is dropped. Reaching 40
                            // rows sets it false, so the footer stays.
                            if (_listParticipant != null && _listParticipant.Count == PreviousCount)
                                this.LoadComplete = true;
                            else
                                LoadComplete = false;
                            participantAdapter.UpdateListItems(_listParticipant);
                        }
                        // Fewer rows than one page is taken to mean all data is loaded, so paging
                        // stops and the footer goes. UpdateListItems runs again so the adapter
                        // recounts with LoadComplete now true; this is needed even right after the
                        // adapter was created above.
                        if (_listParticipant.Count < Utility.Limit)
                        {
                            IsAllDataLoaded = true;
                            LoadComplete = true;
                            participantAdapter.UpdateListItems(_listParticipant);
                        }
                        PreviousCount = _listParticipant.Count();                        
                    }
                    else
                    {
                        lyt_EmptyView.Visibility = ViewStates.Visible;
                        participantListView.Visibility = ViewStates.Gone;
                    }
                    // Hidden in both branches, so the first bind always replaces the loader with
                    // either the list or the empty view.
                    lytLoader.Visibility = ViewStates.Gone;
            }
            catch (Exception exc)
            {
                Utility.ExceptionHandler(this.Class.Name, "BindData", exc);
            }
        }
        #endregion

        #region Refresh
        /// <summary>
        /// Runs Init only when online; offline, the spinner still shows for the same time. The
        /// guard and spinner are cleared by a 5000 ms timer rather than when loading ends, because
        /// Init is async void and cannot be awaited.
        /// </summary>
        private void HandleRefresh(object sender, EventArgs e)
        {
            try
            {
                if (!refreshInProgress)
                {
                    refreshInProgress = true;
                    srlParticipant.Refreshing = true;

                    try
                    {
                        if (Utils.IsNetworkAvailable)
                        {
                            Init();
                        }
                    }
                    catch (Exception exc)
                    {
                        Utility.ExceptionHandler(this.Class.Name, "Update->HandleRefresh", exc);
                    }
                    // After 5 seconds the guard is lifted, and the spinner is stopped on the UI
                    // thread only if the fragment still has an activity.
                    new Handler().PostDelayed(() =>
                    {
                        refreshInProgress = false;
                        if (Activity != null)
                        {
                            this.Activity.RunOnUiThread(() =>
                            {
                                if (srlParticipant != null)
                                {
                                    srlParticipant.Refreshing = false;
                                }
                            });
                        }
                    }, 5000);
                }
            }
            catch (Exception exc)
            {
                Utility.ExceptionHandler(this.Class.Name, "HandleRefresh", exc);
            }
        }
        #endregion

        #region "LoadMore"
        /// <summary>
        /// Called by the scroll listener near the end of the list. It skips the call once all data
        /// is loaded or while a fetch is in flight.
        /// </summary>
        public async void LoadMore()
        {
            try
            {
                if (!IsAllDataLoaded && !IsinApiProgress)
                {
                    IsinApiProgress = true;
                    await LoadAPI(APIGetType.LoadMore);
                    IsinApiProgress = false;
                }
            }
            catch (Exception exc)
            {
                Utility.ExceptionHandler(this.Class.Name, "LoadMore->", exc);
            }
        }
        #endregion
        /// <summary>
        /// Removes the handlers OnResume adds, so each resume leaves exactly one subscription of
        /// each.
        /// </summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();
                srlParticipant.Refresh -= HandleRefresh;
                scrollListener.OnEndlessScroll -= scrollListView;
            }
            catch (Exception exc)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnPause", exc);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                srlParticipant.Refresh += HandleRefresh;
                // The list has one scroll listener, the endless one, so its scroll event is taken
                // from it; a Scroll handler on the list would replace it and stop paging.
                scrollListener.OnEndlessScroll += scrollListView;
                Init();
            }
            catch (Exception exc)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnResume", exc);
            }
        }
        /// <summary>
        /// Allows a swipe refresh only when the list is at its very top: the first item is visible
        /// and its top edge is not above the list. Example: first item visible but scrolled 30 px
        /// up gives Top -30, so refresh stays disabled and the drag scrolls the list instead.
        /// </summary>
        private void scrollListView(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            try
            {
                int topRowVerticalPosition = (participantListView == null || participantListView.ChildCount == 0) ? 0 : participantListView.GetChildAt(0).Top;
                srlParticipant.Enabled = (firstVisibleItem == 0) && (topRowVerticalPosition >= 0);
            }
            catch (Exception exc)
            {
                Utility.ExceptionHandler(this.Class.Name, "scrollListView", exc);
            }
        }
    }
}
