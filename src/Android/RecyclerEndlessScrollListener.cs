/*
 * Watches a RecyclerView's scrolling to request further pages and to decide when pull-to-refresh
 * may start. Each scroll compares the adapter's item count with the count at the last request.
 * Loading is cleared once that count grows, and LoadMore is raised with the next page number when
 * the last items come within visibleThreshold of the screen. The refresher is enabled only when
 * the list is at the top and any AppBarLayout found is fully expanded. OnScrolled and the app bar
 * offset handler both set it from the shared verticalOffset and scrollOffset.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.OS;
using Android.App;
using Android.Support.V4.App;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Fragment = Android.Support.V4.App.Fragment;


namespace CalvaZo.Android
{
    public class RecyclerEndlessScrollListener : RecyclerView.OnScrollListener
    {
        /// <summary>
        /// Receives the page number to fetch; the first raise passes 2 because currentPage starts
        /// at 1.
        /// </summary>
        public event Action<int> LoadMore;
        private Fragment _fragment;
        private Activity _activity;
        private int verticalOffset;
        private AppBarLayout _appBar;
        private int scrollOffset;
        RecyclerView _recyclerview;
        /// <summary>
        /// Adapter item count when loading was last cleared; a larger count ends the current load.
        /// </summary>
        public int previousTotal=0;
        /// <summary>
        /// When false, no handler here ever enables the refresher.
        /// </summary>
        public Boolean allowPullToRefresh = true;
        SwipeRefreshLayout refresher;
        GridLayoutManager _gridLayoutManager;
        LinearLayoutManager _linearLayoutManager;
        /// <summary>
        /// Starts true, so no page is requested until a scroll sees a count above previousTotal.
        /// </summary>
        public Boolean loading = true;
        int firstVisibleItem, visibleItemCount, totalItemCount;
		/// <summary>
		/// How many items may remain beyond the first visible one before the next page is
		/// requested.
		/// </summary>
		int visibleThreshold = 10;
        int currentPage = 1;
        public RecyclerEndlessScrollListener()
        {
        }

        public RecyclerEndlessScrollListener(int visibleThreshold)
        {
            this.visibleThreshold = visibleThreshold;
        }
        /// <summary>
        /// If both a fragment and an activity are passed, the activity's views are looked up last
        /// and win.
        /// </summary>
        public RecyclerEndlessScrollListener(Fragment fragment, LinearLayoutManager linearLayoutManager, SwipeRefreshLayout refresher = null, Activity activity = null)
        {
            _linearLayoutManager = linearLayoutManager;
            this.refresher = refresher;
            _fragment = fragment;
            _activity = activity;
            if (_fragment != null)
            {
                _appBar = _fragment.Activity.FindViewById<AppBarLayout>(Resource.Id.appbar);
                _recyclerview = _fragment.Activity.FindViewById<RecyclerView>(Resource.Id.rec_list);
            }
            if (_activity != null)
            {
                _appBar = _activity.FindViewById<AppBarLayout>(Resource.Id.appbar);
                _recyclerview = _activity.FindViewById<RecyclerView>(Resource.Id.rec_list);
            }
            if (_appBar != null)
            {
                AppBarOffSet();
            }
        }


		/// <summary>
		/// Same as the fragment version, but views are looked up only through the activity.
		/// </summary>
		public RecyclerEndlessScrollListener(LinearLayoutManager linearLayoutManager, SwipeRefreshLayout refresher = null, Activity activity = null)
		{
            _linearLayoutManager = linearLayoutManager;
			this.refresher = refresher;
			_activity = activity;
			if (_activity != null)
			{
				_appBar = _activity.FindViewById<AppBarLayout>(Resource.Id.appbar);
				_recyclerview = _activity.FindViewById<RecyclerView>(Resource.Id.rec_list);
			}
			if (_appBar != null)
			{
				AppBarOffSet();
			}
		}


        public RecyclerEndlessScrollListener(Fragment fragment, GridLayoutManager gridLayoutManager, SwipeRefreshLayout refresher = null, Activity activity = null)
        {
            _gridLayoutManager = gridLayoutManager;
            this.refresher = refresher;
            _fragment = fragment;
            _activity = activity;
            if (_fragment != null)
            {
                _appBar = _fragment.Activity.FindViewById<AppBarLayout>(Resource.Id.appbar);
                _recyclerview = _fragment.Activity.FindViewById<RecyclerView>(Resource.Id.rec_list);
            }
            if (_activity != null)
            {
                _appBar = _activity.FindViewById<AppBarLayout>(Resource.Id.appbar);
                _recyclerview = _activity.FindViewById<RecyclerView>(Resource.Id.rec_list);
            }
            if (_appBar != null)
            {
                AppBarOffSet();
            }
        }
        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            try
            {
                base.OnScrolled(recyclerView, dx, dy);
                // Top edge of the first attached child; 0 when nothing is attached, which counts
                // as being at the top.
                var topRowVerticalPosition =
					recyclerView == null || recyclerView.ChildCount == 0 ? 0 : recyclerView.GetChildAt(0).Top;

                // Without an app bar, refresh first depends on the first child not being scrolled
                // above the list; the offset test further down then sets the final state.
                if (refresher != null && _appBar == null)
                {

                    refresher.Enabled = false;
                    if (allowPullToRefresh && topRowVerticalPosition >= 0 && verticalOffset == 0)
                    {
                        refresher.Enabled = true;
                    }
                }
                visibleItemCount = recyclerView.ChildCount;
                if (_linearLayoutManager != null)
                {
                    totalItemCount = _linearLayoutManager.ItemCount;
                    firstVisibleItem = _linearLayoutManager.FindFirstVisibleItemPosition();
                }
                else if (_gridLayoutManager != null)
                {
                    totalItemCount = _gridLayoutManager.ItemCount;
                    firstVisibleItem = _gridLayoutManager.FindFirstVisibleItemPosition();
                }

                // The adapter's count replaces the layout manager's, and it is what the threshold
                // test below uses.
                totalItemCount = recyclerView.GetAdapter().ItemCount;

				// A grown count means the requested page arrived, so another request may follow.
				if (loading && (totalItemCount) > previousTotal)
				{
					loading = false;
					previousTotal = totalItemCount;
				}



                // Example: 30 items, 8 visible, first visible 13 and threshold 10 gives 22 <= 23,
                // so the next page is requested. Loading then stays true until the count passes
                // 30.
                if (!loading
                    && (totalItemCount - visibleItemCount)
                    <= (firstVisibleItem + visibleThreshold))
                {
                    // End has been reached
                    currentPage++;
                    if (LoadMore != null)
                    {
                        LoadMore(currentPage);
                    }

                    loading = true;
                }
                // Pixels the content has scrolled; under 5 counts as being at the top.
                scrollOffset = recyclerView.ComputeVerticalScrollOffset();
                if (refresher != null)
                {
                    if (allowPullToRefresh && verticalOffset == 0 && scrollOffset < 5)
                    {
                        refresher.Enabled = true;
                    }
                    else
                    {
                        refresher.Enabled = false;
                    }

                }
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(this.Class.SimpleName, "OnScrolled", e);
            }
        }
        public void AppBarOffSet()
        {
            try
            {
                // Removing first keeps repeated calls from registering the handler twice.
                _appBar.OffsetChanged -= _appBar_OffsetChanged;
                _appBar.OffsetChanged += _appBar_OffsetChanged;

            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(this.Class.SimpleName, "AppBarOffSet", e);
            }
        }

        /// <summary>
        /// VerticalOffset is 0 only when the app bar is fully expanded. The refresher follows the
        /// same rule as the end of OnScrolled, using the last scroll offset OnScrolled stored.
        /// </summary>
        public void _appBar_OffsetChanged(object sender, AppBarLayout.OffsetChangedEventArgs e)
        {
            try
            {
                verticalOffset = e.VerticalOffset;
                if (allowPullToRefresh && verticalOffset == 0 && scrollOffset < 5)
                {
                    refresher.Enabled = true;

                }
                else
                {
                    refresher.Enabled = false;

                }
            }
            catch (Exception exception)
            {
                Utility.ExceptionHandler(this.Class.SimpleName, "_appBar_OffsetChanged", exception);
            }
        }
    }
}
