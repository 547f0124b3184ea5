/*
 * Shows one event's activity feed, a list of posts in a RecyclerView, next to a slide-in list of
 * notifications. Both lists are filtered by Utility.EventId, drawn first from the local SQL store
 * and then refreshed from the server. OnCreateView finds and styles the views, then starts
 * RetriveData and SetNotification. LoadAPI merges a server page of posts, files, likes and
 * comments into the store, and BindData then rebuilds the feed from the store. OnResume attaches
 * the UI handlers and starts a refresh, OnPause detaches them, and OnDestroyView drops the static
 * PostService subscriptions. The flags IsAllDataLoaded, refreshInProgress and loadComplete, plus
 * PreviousCount, are shared between the load paths and the scroll listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using CalvaZo.Android.Apapter;
using SupportV7 = Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using System.Threading;
using Android.Graphics;
using Android.Views.Animations;
using Android.Content;
using Java.Lang;
using Android.Media;
using Fragment = Android.Support.V4.App.Fragment;

namespace CalvaZo.Android
{
    /// <summary>
    /// Support-library fragment whose view is built once in OnCreateView. Its handlers are attached
    /// in OnResume and detached in OnPause, so the feed only reacts to input while the fragment is
    /// in the foreground.
    /// </summary>
    public class ActivityFragment : Fragment
    {
        /// <summary>
        /// Post count seen by the previous BindData call, which compares it with the new count to
        /// set loadComplete. LoadAPI resets it to 0 on a pull-to-refresh so that the next count
        /// always differs from it.
        /// </summary>
        private int PreviousCount;
        /// <summary>
        /// The stored Event whose Id equals Utility.EventId, or null when no such row exists. It is
        /// passed unchanged to the feed adapter.
        /// </summary>
        private Event _currentEvent;
        /// <summary>
        /// The feed list; its layout manager and adapter are set in OnCreateView and BindData.
        /// </summary>
        private SupportV7.RecyclerView recyclerView;
        /// <summary>
        /// srlActivity refreshes the feed and srlNotification refreshes the notification list; both
        /// handlers share refreshInProgress.
        /// </summary>
        private SwipeRefreshLayout srlActivity, srlNotification;
        /// <summary>
        /// Created in OnCreateView with the argument true, and replaced by one created with false
        /// when BindData finds no posts.
        /// </summary>
        private CustomLinearLayoutManager layoutManager;
        private ActivityRecyclerViewAdapter adapter;
        private ImageView imgMessage, imgNotes, imgBookmarks;
        /// <summary>
        /// Public so the scroll listener, which is given this fragment, can read them. LoadMore
        /// does nothing unless both IsAllDataLoaded and IsinApiProgress are false. loadComplete is
        /// recomputed on every BindData call after the adapter exists.
        /// </summary>
        public bool IsAllDataLoaded, refreshInProgress, IsinApiProgress, loadComplete;
        /// <summary>
        /// Raises LoadMore as the feed is scrolled; OnCreateView routes that event to LoadMore.
        /// </summary>
        private RecyclerEndlessScrollListener recyclerscrollListener;

        public RelativeLayout lytCreateProfile, lytWritePost, lyt_Fragment, lyt_NotificationSlider;
        private LinearLayout lyt_NotificationEmptyView, lyt_NotificationHeader;
        private LinearLayout lytEmptyView, lytLoader, lytNotificationLoader;
        private TextView txt_NotificationEmptyView, txtNotificationEmptyViewIcon;
        private TextView txtView_NotificationTitle;
        private TextView txtView_EmptyView, txtView_EMptyViewIcon;
        private Button btnWritePost;
        private ListView listView_notification;
        /// <summary>
        /// Starts empty; BindNotification replaces it with the stored rows for the event, newest
        /// first.
        /// </summary>
        private List<Notification> _lstNotification = new List<Notification>();
        private NotificationListAdapter notificationAdapter;
        /// <summary>
        /// lstPost is the list the adapter shows; BindData rebuilds it from the store and the
        /// PostService handlers edit it in place. _lstPost holds the server page while LoadAPI
        /// attaches files, likes and comments to it.
        /// </summary>
        private List<Post> lstPost, _lstPost;
        private ImageView imgWritePost, imgDeleteNotification, imgEmptyNotification;
        private View viewBG;


        public ActivityFragment()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // No parent is passed, so the view is not attached here; the returned view becomes
                // the fragment's view.
                View view = inflater.Inflate(Resource.Layout.LytEventFeed, null);
                recyclerView = view.FindViewById<SupportV7.RecyclerView>(Resource.Id.recyclerView);
                lyt_Fragment = view.FindViewById<RelativeLayout>(Resource.Id.lyt_Fragment);
                lyt_NotificationSlider = view.FindViewById<RelativeLayout>(Resource.Id.lyt_NotificationSlider);
                srlActivity = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresh);
                srlNotification = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefreshNotification);
                lytWritePost = view.FindViewById<RelativeLayout>(Resource.Id.LytWritePost);
                btnWritePost = view.FindViewById<Button>(Resource.Id.btnWritePost);
                lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lytLoader);
                // Stays visible until RetriveData, BindData or a failed BindData hides it.
                lytLoader.Visibility = ViewStates.Visible;
                viewBG = view.FindViewById<View>(Resource.Id.view_bg);

                //HeaderButtons
                imgNotes = view.FindViewById<ImageView>(Resource.Id.imgNotes);
                imgBookmarks = view.FindViewById<ImageView>(Resource.Id.imgBookmarks);
                imgMessage = view.FindViewById<ImageView>(Resource.Id.imgMessage);
                imgDeleteNotification = view.FindViewById<ImageView>(Resource.Id.imgDelete);

                //RecyclerView
                layoutManager = new CustomLinearLayoutManager(Activity, true);

                //HeaderButtons
                listView_notification = view.FindViewById<ListView>(Resource.Id.listview_Notification);
                lyt_NotificationEmptyView = view.FindViewById<LinearLayout>(Resource.Id.lyt_NotificationEmptyView);
                lyt_NotificationHeader = view.FindViewById<LinearLayout>(Resource.Id.lyt_NotificationHeader);
                // A clickable view consumes the touches it gets, so taps on the header do not
                // reach the views behind it.
                lyt_NotificationHeader.Clickable = true;
                imgWritePost = view.FindViewById<ImageView>(Resource.Id.img_popUp);
                imgEmptyNotification = view.FindViewById<ImageView>(Resource.Id.imgEmptyNotification);
                // The empty-notification image, its text and its icon all take the same top-bar
                // background colour from Utils.
                imgEmptyNotification.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                txt_NotificationEmptyView = view.FindViewById<TextView>(Resource.Id.txtNotificationEmptyView);
                txt_NotificationEmptyView.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);
                txt_NotificationEmptyView.Text = Activity.Resources.GetString(Resource.String.EmptyNotification);
                txt_NotificationEmptyView.SetTextColor(Utils.TopNavBackgroundColor);
                txtNotificationEmptyViewIcon = view.FindViewById<TextView>(Resource.Id.txtNotificationEmptyViewIcon);
                txtNotificationEmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
                txtNotificationEmptyViewIcon.Text = Strings.GetString("Notification");
                txtNotificationEmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);
                lytNotificationLoader = view.FindViewById<LinearLayout>(Resource.Id.lytNotificationLoader);
                lytNotificationLoader.Visibility = ViewStates.Visible;
                // Half the width reported by Utils.getSystemWidth; for example, 1080 gives a
                // minimum of 540.
                lyt_NotificationSlider.SetMinimumWidth(Utils.getSystemWidth(Activity) / 2);
                txtView_NotificationTitle = view.FindViewById<TextView>(Resource.Id.txtNotificationLbl_Title);
                txtView_NotificationTitle.SetTypeface(FontFactory.GetGothamMedium(Activity), TypefaceStyle.Normal);

                //EmptyView
                lytEmptyView = view.FindViewById<LinearLayout>(Resource.Id.lytEmptyView);
                txtView_EmptyView = view.FindViewById<TextView>(Resource.Id.txtEmptyView);
                txtView_EmptyView.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);
                txtView_EmptyView.Text = Activity.Resources.GetString(Resource.String.EmptyTimeLine);
                txtView_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);
                txtView_EMptyViewIcon = view.FindViewById<TextView>(Resource.Id.txtEMptyViewIcon);
                txtView_EMptyViewIcon.Text = Strings.GetString("Comments");
                txtView_EMptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
                txtView_EMptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);

                btnWritePost.SetTextColor(Utils.TopNavBarForegroundColor);
                btnWritePost.SetTypeface(FontFactory.GetGothamMedium(Activity), TypefaceStyle.Normal);
                imgWritePost.SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);

                recyclerView.SetLayoutManager(layoutManager);
                // FirstOrDefault yields null when the store has no event with this Id, and that
                // null reaches the adapter.
                _currentEvent = SQLClient<Event>.Instance.GetAll().Where(x => x.Id == Utility.EventId).FirstOrDefault();
                // The listener is given this fragment, the layout manager and the feed's refresh
                // layout, so it can read the public flags above.
                recyclerscrollListener = new RecyclerEndlessScrollListener(this, layoutManager, srlActivity, Activity);
                recyclerView.AddOnScrollListener(recyclerscrollListener);
                lytWritePost.SetBackgroundColor(Utils.TopNavBackgroundColor);
                // Both calls are async void and not awaited. Each runs synchronously up to its
                // first await, so with cached posts the feed is already bound before the view is
                // returned.
                RetriveData();
                SetNotification();

                // Every LoadMore the listener raises goes to LoadMore, which drops it once all
                // data is loaded.
                recyclerscrollListener.LoadMore += (obj) => { LoadMore(); };
                #region Service related Events

                // These static service events update the visible list when a post is edited or
                // deleted elsewhere; OnDestroyView unsubscribes them.
                PostService.OnPostChange += Post_Service_PostChange;
                PostService.OnPostDeleted += Post_Service_PostDelete;

                #endregion

                return view;

            }
            catch (System.Exception e)
            {
                // On failure the error is logged and a null view is returned, so the fragment
                // shows no content.
                Utility.ExceptionHandler(Class.Name, "OnCreateView", e);
                return null;
            }
        }

        /// <summary>
        /// Shows cached notifications at once, then refreshes them from the server. With no cache
        /// and no network it only hides the loader. With no cache and a network, only a successful
        /// response reaches BindNotification, which is where the loader is hidden on that path.
        /// </summary>
        private async void SetNotification()
        {
            //get from database
            try
            {
                // The whole table is read and then filtered in memory by EventId.
                if (SQLClient<Notification>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).ToList().Count != 0)
                {
                    BindNotification();
                    await LoadNotification();
                }
                else
                {
                    if (!Utils.IsNetworkAvailable)
                    {
                        lytNotificationLoader.Visibility = ViewStates.Gone;
                        return;
                    }

                    await LoadNotification();
                }
            }
            catch (System.Exception e)
            {
                lytNotificationLoader.Visibility = ViewStates.Gone;
                Utility.ExceptionHandler(Class.Name, "SetNotification", e);
            }
        }

        /// <summary>
        /// Rebuilds the notification list from the store, newest CreatedDate first, with a new
        /// adapter on each call. An empty result shows the empty view instead. The loader is hidden
        /// on either path.
        /// </summary>
        private void BindNotification()
        {
            try
            {
                _lstNotification = SQLClient<Notification>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).OrderByDescending(x => x.CreatedDate).ToList();
                if (_lstNotification != null && _lstNotification.Count > 0)
                {
                    listView_notification.Visibility = ViewStates.Visible;
                    lyt_NotificationEmptyView.Visibility = ViewStates.Gone;
                    notificationAdapter = new NotificationListAdapter(_lstNotification, Activity);
                    listView_notification.Adapter = notificationAdapter;
                }
                else
                {
                    listView_notification.Visibility = ViewStates.Gone;
                    lyt_NotificationEmptyView.Visibility = ViewStates.Visible;
                }
                lytNotificationLoader.Visibility = ViewStates.Gone;
            }
            catch (System.Exception e)
            {
                Utility.ExceptionHandler(Class.Name, "BindNotification", e);
            }
        }

        /// <summary>
        /// Fetches the event's notifications. On a successful response it replaces the stored rows
        /// and rebinds the list. A null or failed response leaves both the store and the list
        /// untouched.
        /// </summary>
        private async Task LoadNotification()
        {
            try
            {
                var response = await new NotificationService().GetNotificationByEventId(Utility.EventId);
                if (response != null && response.IsSuccess)
                {
                    // Deleting the event's rows before inserting makes the store match the server
                    // list, so a notification the server no longer returns is dropped rather than
                    // kept.
                    SQLClient<Notification>.Instance.DeleteWhere(string.Format("EventId = {0}", Utility.EventId));
                    SQLClient<Notification>.Instance.Insert(Utility.Deserialise<Notification>(response.Result.ToString()));
                    BindNotification();
                }
            }
            catch (System.Exception e)
            {
                Utility.ExceptionHandler(Class.Name, "LoadNotification", e);
            }
        }

        /// <summary>
        /// Cached-first load of the feed. When stored posts exist it only binds them and makes no
        /// network call here. The server refresh for that case comes from the LoadAPI call in
        /// OnResume, which runs after OnCreateView.
        /// </summary>
        public async void RetriveData()
        {
            try
            {
                srlActivity.SetColorSchemeResources(Utils.colorSchemes);
                srlNotification.SetColorSchemeResources(Utils.colorSchemes);
                //get from database
                if (SQLClient<Post>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).ToList().Count != 0)
                {
                    BindData();
                }
                else
                {
                    if (Utils.IsNetworkAvailable)
                    {
                        await LoadAPI(APIGetType.FirstTime);
                    }
                    else
                    {
                        // With no cache and no network there is nothing to show, so the empty view
                        // replaces the list.
                        lytEmptyView.Visibility = ViewStates.Visible;
                        recyclerView.Visibility = ViewStates.Gone;
                    }
                }
                // Runs after either branch; on the network branch that is only after LoadAPI
                // completes.
                lytLoader.Visibility = ViewStates.Gone;

            }
            catch (System.Exception e)
            {
                Utility.ExceptionHandler(Class.Name, "RetriveData", e);
            }
        }

        /// <summary>
        /// Fetches one page of posts; type tells PostService whether this is the first load, a
        /// pull-to-refresh or a further page. Each file, like and comment is upserted into the
        /// store by Id and attached to its post in the page. The posts are then written, and on any
        /// successful response BindData redraws the feed from the store. An unsuccessful response
        /// is handled by message: an empty message marks the feed as finished and empty, otherwise
        /// the message is shown.
        /// </summary>
        private async Task LoadAPI(APIGetType type)
        {
            try
            {
                var response = await PostService.Instance.GetPostByEventId(type);
                if (response != null && response.IsSuccess)
                {
                    if (response.Posts != null && response.Posts.Count > 0)
                    {
                        _lstPost = new List<Post>();
                        _lstPost = response.Posts;
                        // These Ids are in the same order as _lstPost, so IndexOf gives the post's
                        // position; for Ids [a, b, c], a file with PostId b goes to index 1.
                        var lstPostId = _lstPost.Select(x => x.Id).ToList();

                        // Ids are read once before the loop and the loop does not add to this
                        // list. The insert-or-update choice for each file therefore depends on
                        // what was stored before this response.
                        List<PostFile> _lstPostFile = SQLClient<PostFile>.Instance.GetAll();
                        List<int> lstPostFileIds = _lstPostFile.Select(x => x.Id).ToList();

                        foreach (var file in response.Files)
                        {
                            if (!lstPostFileIds.Contains(file.Id))
                            {
                                SQLClient<PostFile>.Instance.Insert(file);
                            }
                            else
                            {
                                SQLClient<PostFile>.Instance.Update(file);
                            }

                            if (lstPostId.Contains(file.PostId))
                            {
                                int index = lstPostId.IndexOf(file.PostId);
                                // Each post's Files list must be non-null here. When a file with
                                // the same Id is already attached, it is removed and the server
                                // copy appended, so the Id appears once and the new copy ends up
                                // last.
                                if (!_lstPost[index].Files.Select(x => x.Id).ToList().Contains(file.Id))
                                {
                                    _lstPost[index].Files.Add(file);
                                }
                                else
                                {
                                    _lstPost[index].Files.RemoveAll(x => x.Id == file.Id);
                                    _lstPost[index].Files.Add(file);
                                }
                            }
                        }

                        // Likes follow the same upsert-and-attach pattern as files, with string
                        // Ids and the post link in PostsId.
                        List<PostLike> _lstPostLike = SQLClient<PostLike>.Instance.GetAll();
                        List<string> _lstPostLikeIds = _lstPostLike.Select(x => x.Id).ToList();

                        foreach (var like in response.Likes)
                        {
                            if (!_lstPostLikeIds.Contains(like.Id))
                            {
                                SQLClient<PostLike>.Instance.Insert(like);
                            }
                            else
                            {
                                SQLClient<PostLike>.Instance.Update(like);
                            }

                            if (lstPostId.Contains(like.PostsId))
                            {
                                int index = lstPostId.IndexOf(like.PostsId);
                                if (!_lstPost[index].PostLikes.Select(x => x.Id).ToList().Contains(like.Id))
                                {
                                    _lstPost[index].PostLikes.Add(like);
                                }
                                else
                                {
                                    _lstPost[index].PostLikes.RemoveAll(x => x.Id == like.Id);
                                    _lstPost[index].PostLikes.Add(like);
                                }
                            }
                        }

                        // Comments follow the same pattern too, also keyed by string Id and linked
                        // through PostsId.
                        List<PostComment> _lstPostComment = SQLClient<PostComment>.Instance.GetAll();
                        List<string> _lstPostCommentIds = _lstPostComment.Select(x => x.Id).ToList();

                        foreach (var comment in response.Comments)
                        {
                            if (!_lstPostCommentIds.Contains(comment.Id))
                            {
                                SQLClient<PostComment>.Instance.Insert(comment);
                            }
                            else
                            {
                                SQLClient<PostComment>.Instance.Update(comment);
                            }

                            if (lstPostId.Contains(comment.PostsId))
                            {
                                int index = lstPostId.IndexOf(comment.PostsId);
                                if (!_lstPost[index].PostComments.Select(x => x.Id).ToList().Contains(comment.Id))
                                {
                                    _lstPost[index].PostComments.Add(comment);
                                }
                                else
                                {
                                    _lstPost[index].PostComments.RemoveAll(x => x.Id == comment.Id);
                                    _lstPost[index].PostComments.Add(comment);
                                }
                            }
                        }                    

                        // After a pull-to-refresh PreviousCount is 0. For example, with 25 stored
                        // posts the next BindData sees 25 ≠ 0 and sets loadComplete to false,
                        // unless the count is below Utility.Limit.
                        if (type == APIGetType.PullToRefresh)
                        {
                            PreviousCount = 0;
                            // These Ids cover every stored post, not only this event's, so a post
                            // stored under any event is updated rather than inserted.
                            var lstPostIds = SQLClient<Post>.Instance.GetAll().Select(x => x.Id).ToList();
                            foreach (var post in _lstPost)
                            {
                                if (lstPostIds.Contains(post.Id))
                                {
                                    SQLClient<Post>.Instance.Update(post);
                                }
                                else
                                {
                                    SQLClient<Post>.Instance.Insert(post);
                                }
                            }
                        }
                        else
                        {
                            // The first load and later pages insert the whole page in one call,
                            // without the per-post update check.
                            SQLClient<Post>.Instance.Insert(_lstPost);
                        }                    
                    }

                    // Reached on every successful response, even one with no posts, so the feed is
                    // always redrawn from the store.
                    BindData();
                }
                else if (response != null)
                {
                    // A failure without a message is taken as "nothing to show". The list is
                    // hidden even if earlier posts are stored, and IsAllDataLoaded blocks further
                    // LoadMore calls.
                    if (string.IsNullOrEmpty(response.Message))
                    {
                        lytEmptyView.Visibility = ViewStates.Visible;
                        recyclerView.Visibility = ViewStates.Gone;
                        IsAllDataLoaded = true;
                    }
                    else
                    {
                        // The server message replaces the empty-view text and is also shown as a
                        // toast; the list's visibility is left as it was.
                        txtView_EmptyView.Text = response.Message;
                        Utils.ShowToast(Activity, response.Message);
                    }
                }
            }
            catch (System.Exception e)
            {
                // The resume refresh is not awaited, so its failures are logged here.
                Utility.ExceptionHandler(Class.Name, "LoadAPI", e);
            }
        }

        /// <summary>
        /// Reloads every stored post for the event, newest UpdatedDate first, so pages fetched by
        /// LoadMore add up in the store and the adapter always gets the full list. The first call
        /// creates the adapter and later calls hand it the new list. It also records the count for
        /// the next comparison and marks the data as fully loaded when a short result arrives.
        /// </summary>
        public void BindData()
        {
            try
            {
                if (lstPost == null)
                    lstPost = new List<Post>();

                lstPost = SQLClient<Post>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).OrderByDescending(x => x.UpdatedDate).ToList();

                lytEmptyView.Visibility = ViewStates.Gone;
                recyclerView.Visibility = ViewStates.Visible;
                //bind data
                if (adapter == null)
                {
                    adapter = new ActivityRecyclerViewAdapter(Activity, lstPost, _currentEvent, this);
                    recyclerView.SetAdapter(adapter);
                }
                else
                {
                    // For example, if PreviousCount was 20 and a LoadMore page stored nothing new,
                    // the count is still 20 and loadComplete becomes true.
                    if (lstPost != null && lstPost.Count == PreviousCount)
                    {
                        loadComplete = true;
                    }
                    else
                    {
                        loadComplete = false;
                    }
                    adapter.updateItems(lstPost);
                }

                // Fewer posts than one page means no more remain. For example, if Utility.Limit
                // were 10, seven stored posts set both flags. IsAllDataLoaded is only ever set to
                // true in this class.
                if (lstPost.Count < Utility.Limit)
                {
                    IsAllDataLoaded = true;
                    loadComplete = true;
                    // The adapter is non-null here, since it either existed already or was created
                    // above.
                    adapter.updateItems(lstPost);
                }

                // The count is taken after the flags are set, so the next call compares against
                // this load.
                PreviousCount = lstPost.Count();

                lytEmptyView.Visibility = ViewStates.Gone;
                lytLoader.Visibility = ViewStates.Gone;

                // With no posts the layout manager is rebuilt with the argument false and set on
                // the list.
                if (lstPost.Count == 0)
                {
                    layoutManager = new CustomLinearLayoutManager(Activity, false);
                    recyclerView.SetLayoutManager(layoutManager);
                }
            }
            catch (System.Exception e)
            {
                // Hides the loader on failure too, so it does not stay on screen after an error.
                lytLoader.Visibility = ViewStates.Gone;
                Utility.ExceptionHandler(Class.Name, "BindData", e);
            }
        }

        #region Button Handling
        /// <summary>
        /// Registered users open the post editor with the shared enter animation; everyone else is
        /// sent to sign-up.
        /// </summary>
        void LytWritePost_Click(object sender, EventArgs e)
        {
            try
            {
                if (SharedPreferences.Instance.IsRegisteredUser)
                {
                    var _writepostIntent = new Intent(Activity, typeof(WritePostActivity));
                    Activity.StartActivity(_writepostIntent);
                    Utils.EnterAnim(Activity);
                }
                else
                {
                    Utils.NavigateToSignUp(Activity);
                }
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "LytWritePost_Click", ex);
            }
        }

        /// <summary>
        /// Toggles the notification slider using the static Utils.SliderOpened. Opening makes the
        /// slider visible and slides it from 100 px right of its place to its place over 5 ms.
        /// Closing simply hides it. The flag is flipped after either branch.
        /// </summary>
        private void img_bg_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Utils.SliderOpened)
                {
                    TranslateAnimation anim = new TranslateAnimation(100, 0, 0, 0);
                    anim.Duration = 5;
                    //start animation
                    lyt_NotificationSlider.Visibility = ViewStates.Visible;
                    lyt_NotificationSlider.StartAnimation(anim);
                }
                else
                {
                    lyt_NotificationSlider.Visibility = ViewStates.Gone;
                }
                Utils.SliderOpened = !Utils.SliderOpened;
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "img_bg_Click", ex);
            }
        }
        #endregion
        //**********************

        #region Override 
        public override void OnResume()
        {
            base.OnResume();
            // Handlers are attached here and detached in OnPause, so each resume adds exactly one
            // subscription per event and they do not stack.
            lytWritePost.Click += LytWritePost_Click;
            viewBG.Click += img_bg_Click;
            srlActivity.Refresh += HandleRefresh;
            imgNotes.Click += imgNotes_Click;
            imgBookmarks.Click += imgBookmarks_Click;
            imgMessage.Click += imgMessage_Click;
            srlNotification.Refresh += HandleNotificationRefresh;
            imgDeleteNotification.Click += imgDeleteNotification_Click;
            listView_notification.Scroll += ListView_notification_Scroll;
            // Starts a pull-to-refresh load on every resume without awaiting it. Unlike
            // HandleRefresh, it skips both the refreshInProgress gate and the IsNetworkAvailable
            // check, so it can overlap a manual refresh.
            LoadAPI(APIGetType.PullToRefresh);

            // Stops the adapter's media player on both resume and pause, so playback started from
            // a feed item ends when the screen returns or leaves.
            if (adapter != null && adapter.mediaPlayer != null)
            {
                adapter.mediaPlayer.Stop();
            }
        }

        /// <summary>
        /// Enables the notification pull-to-refresh only at the very top of the list. For example,
        /// when the first row is scrolled up by 30 px its Top is -30 and refresh is disabled. An
        /// empty list counts as top 0.
        /// </summary>
        private void ListView_notification_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            var topRowVerticalPosition =
                                    (listView_notification == null || listView_notification.ChildCount == 0) ?
                                    0 : listView_notification.GetChildAt(0).Top;
            srlNotification.Enabled = (e.FirstVisibleItem == 0) && (topRowVerticalPosition >= 0);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            PostService.OnPostChange -= Post_Service_PostChange;
            PostService.OnPostDeleted -= Post_Service_PostDelete;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Detaches exactly the handlers OnResume attached, so nothing fires while the fragment
            // is paused.
            lytWritePost.Click -= LytWritePost_Click;
            viewBG.Click -= img_bg_Click;
            srlActivity.Refresh -= HandleRefresh;
            imgNotes.Click -= imgNotes_Click;
            imgBookmarks.Click -= imgBookmarks_Click;
            imgMessage.Click -= imgMessage_Click;
            srlNotification.Refresh -= HandleNotificationRefresh;
            imgDeleteNotification.Click -= imgDeleteNotification_Click;
            listView_notification.Scroll -= ListView_notification_Scroll;

            if (adapter != null && adapter.mediaPlayer != null)
            {
                adapter.mediaPlayer.Stop();
            }
        }
        #endregion

        #region Button Clicks
        /// <summary>
        /// Like the other header buttons, this requires a registered user, otherwise it goes to
        /// sign-up. It starts the activity through the fragment rather than through Activity.
        /// </summary>
        public void imgNotes_Click(object sender, EventArgs e)
        {
            try
            {
                if (SharedPreferences.Instance.IsRegisteredUser)
                {
                    var _notesIntent = new Intent(Activity, typeof(NotesActivity));
                    StartActivity(_notesIntent);
                    Utils.EnterAnim(Activity);
                }
                else
                {
                    Utils.NavigateToSignUp(Activity);
                }
            }
            catch (System.Exception es)
            {
                Utility.ExceptionHandler(Class.Name, "imgNotes_Click", es);
            }
        }

        /// <summary>
        /// Same registered-user gate as the notes button, opening the bookmarks screen.
        /// </summary>
        public void imgBookmarks_Click(object sender, EventArgs e)
        {
            try
            {
                if (SharedPreferences.Instance.IsRegisteredUser)
                {
                    var _bookmarksIntent = new Intent(Activity, typeof(BookmarksActivity));
                    StartActivity(_bookmarksIntent);
                    Utils.EnterAnim(Activity);
                }
                else
                {
                    Utils.NavigateToSignUp(Activity);
                }
            }
            catch (System.Exception es)
            {
                Utility.ExceptionHandler(Class.Name, "imgBookmarks_Click", es);
            }
        }

        /// <summary>
        /// Same registered-user gate, opening the message threads screen.
        /// </summary>
        public void imgMessage_Click(object sender, EventArgs e)
        {
            try
            {
                if (SharedPreferences.Instance.IsRegisteredUser)
                {
                    var messageIntent = new Intent(Activity, typeof(MessageThreadActivity));
                    StartActivity(messageIntent);
                    Utils.EnterAnim(Activity);
                }
                else
                {
                    Utils.NavigateToSignUp(Activity);
                }
            }
            catch (System.Exception es)
            {
                Utility.ExceptionHandler(Class.Name, "imgMessage_Click", es);
            }
        }
        #endregion
        //**********************

        #region Loading Data

        // Pull to Refresh Event Feed
        private async void HandleRefresh(object sender, EventArgs e)
        {
            try
            {
                // refreshInProgress is shared by the feed and notification refreshes, so only one
                // of them runs at a time. It is cleared only by StopFeedRefreshing or
                // StopNotificationRefreshing, five seconds after the load finishes.
                if (!refreshInProgress)
                {

                    // The flag is set before the await, so a second pull during the load returns
                    // without doing anything.
                    refreshInProgress = true;
                    srlActivity.Refreshing = true;

                    try
                    {
                        if (Utils.IsNetworkAvailable)
                        {
                            // Offline, no load is made, but the spinner still runs until the
                            // delayed stop below.
                            await LoadAPI(APIGetType.PullToRefresh);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Console.Error.WriteLine("Exception in HandleRefresh==>{0}", ex);
                    }

                    // The Handler is created on the UI thread, so the stop callback runs there
                    // five seconds after the load ends. The spinner shows for at least that long,
                    // even offline.
                    Handler h = new Handler();
                    h.PostDelayed(StopFeedRefreshing, 5000);
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Error.WriteLine("Exception in HandleRefresh==>{0}", ex);
            }
        }

        // Pull to Refresh Activity Notification        
        private async void HandleNotificationRefresh(object sender, EventArgs e)
        {
            try
            {
                if (!refreshInProgress)
                {

                    // Mirrors HandleRefresh, but drives the notification spinner and reloads
                    // notifications.
                    refreshInProgress = true;
                    srlNotification.Refreshing = true;

                    try
                    {
                        if (Utils.IsNetworkAvailable)
                        {
                            await LoadNotification();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Console.Error.WriteLine("Exception in HandleRefresh==>{0}", ex);
                    }

                    Handler h = new Handler();
                    // StopNotificationRefreshing clears the same shared flag, which also unblocks
                    // a pending feed refresh.
                    h.PostDelayed(StopNotificationRefreshing, 5000);
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Error.WriteLine("Handle Notification Refresh -->{0}", ex);
            }
        }


        /// <summary>
        /// Public async void handler for the scroll listener's LoadMore event; any failure is only
        /// logged.
        /// </summary>
        public async void LoadMore()
        {
            try
            {
                // anything to load more, and not in the middle of loading more
                if (!IsAllDataLoaded && !IsinApiProgress)
                {
                    // The new page is inserted into the store, and BindData then reloads the whole
                    // event list, so the adapter receives old and new posts together.
                    await LoadAPI(APIGetType.LoadMore);
                }
            }
            catch (System.Exception e)
            {
                Utility.ExceptionHandler(Class.Name, "LoadMore->", e);
            }
        }
        #endregion
        //**********************

        #region PostService

        public void Post_Service_PostChange(Post post)
        {
            try
            {
                // Acts only when the changed post is on screen. It swaps the in-memory copy and
                // leaves the store alone, so the next BindData shows whatever the store holds.
                if (lstPost != null && lstPost.Any(x => x.Id == post.Id))
                {
                    int index = lstPost.FindIndex(x => x.Id == post.Id);
                    lstPost[index] = post;
                    adapter.updateItems(lstPost);
                }
            }
            catch (System.Exception e)
            {
                Utility.ExceptionHandler(Class.Name, "PostService_OnPostChange", e);
            }
        }

        /// <summary>
        /// Removes the post from the shown list only; the store is not changed here.
        /// </summary>
        public void Post_Service_PostDelete(string postId)
        {
            try
            {
                if (lstPost != null && lstPost.Any(x => x.Id == postId))
                {
                    int index = lstPost.FindIndex(x => x.Id == postId);
                    lstPost.RemoveAt(index);
                    adapter.updateItems(lstPost);
                }
            }
            catch (System.Exception e)
            {
                Utility.ExceptionHandler(Class.Name, "PostService_OnPostDeleted", e);
            }
        }
        #endregion
        //**********************

        #region Slider
        private void imgDeleteNotification_Click(object sender, EventArgs e)
        {
            try
            {
                // Deletes the event's notifications locally with a bound parameter; the rows Query
                // returns are not used. A later LoadNotification inserts whatever the server
                // returns again.
                DataBase.Instance.Conn.Query<Notification>("DELETE FROM Notification WHERE EventId = ?", Utility.EventId);
                // Rebinding after the delete finds no rows, so the empty view is shown.
                BindNotification();
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "imgDeleteNotification_Click", ex);
            }
        }
        #endregion
        //**********************

        #region Thread functions
        void StopFeedRefreshing()
        {
            // The flag is cleared before the null check, so refreshes are unblocked even if the
            // fragment has been detached in the meantime.
            refreshInProgress = false;
            // The fragment may be detached during the five-second wait, leaving Activity null, in
            // which case the spinner is not touched.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => { if (srlActivity != null) { srlActivity.Refreshing = false; } });
            }
        }

        void StopNotificationRefreshing()
        {
            // Same as StopFeedRefreshing, but for the notification spinner; both clear the one
            // shared flag.
            refreshInProgress = false;
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => { if (srlNotification != null) { srlNotification.Refreshing = false; } });
            }
        }
        #endregion
        //**********************
    }
}
