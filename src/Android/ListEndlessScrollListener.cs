/*
 * Scroll listener for a ListView that triggers paging and toggles pull-to-refresh. On each scroll
 * it forwards the raw values through OnEndlessScroll. It raises LoadMore with the next page number
 * when the user nears the end and no load is pending. It enables the SwipeRefreshLayout only while
 * the first visible row sits at the top. Non-idle scroll states are reported as Scrolling and idle
 * as ScrollingStopped. The owner shares loading and previousTotal with the listener and can reset
 * them when reloading.
 */
using System;
using Android.Widget;
using Android.Support.V4.Widget;
using com.refractored.components.stickylistheaders;

namespace CalvaZo.Android
{
	public class ListEndlessScrollListener : Java.Lang.Object, AbsListView.IOnScrollListener
	{
		private int currentPage;
		public int previousTotal;

		/// <summary>
		/// Number of rows from the end at which LoadMore fires.
		/// </summary>
		private int visibleThreshold = 5;
		public bool loading = true;
		public bool allowPullToRefresh;
		public SwipeRefreshLayout swipeLayout;
		private ListView listview;
		private StickyListHeadersListView stickyListView;

		public ListEndlessScrollListener ()
		{
		}

		public ListEndlessScrollListener (int visibleThreshold)
		{
			this.visibleThreshold = visibleThreshold;
		}

		public ListEndlessScrollListener (SwipeRefreshLayout swipeLayout, ListView listview = null, StickyListHeadersListView stickyListView = null)
		{
			this.listview = listview;
			this.stickyListView = stickyListView;
			this.swipeLayout = swipeLayout;
		}

		public event Action<int> LoadMore;
		public event Action<object, ScrollState> Scrolling;
		public event Action<object, ScrollState> ScrollingStopped;
		public event Action<AbsListView,int,int,int> OnEndlessScroll;

		public void OnScroll (AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
		{
			try {
				if (OnEndlessScroll != null)
					OnEndlessScroll (view, firstVisibleItem, visibleItemCount, totalItemCount);
				
				
				// A larger total means the last page arrived: clear the loading flag and move to
				// the next page number. If the total never grows, loading stays true and LoadMore
				// fires again only once the owner sets previousTotal back to 0 for a list reloaded
				// from its first page.
				if (loading && totalItemCount > previousTotal)
				{
					loading = false;
					previousTotal = totalItemCount;
					currentPage++;
				}
				// With 20 items, 8 visible and a threshold of 5, this fires once firstVisibleItem
				// reaches 7, since 20 - 8 = 12 <= 7 + 5. The first scroll reporting 20 items
				// already moved currentPage from 0 to 1, so LoadMore receives 1.
				if (!loading && (totalItemCount - visibleItemCount) <= (firstVisibleItem + visibleThreshold))
				{
					loading = true;
					if (LoadMore != null) {
						try{
							// A throwing handler is only logged to the console. loading stays
							// true, so no further LoadMore fires until the total grows.
							LoadMore(currentPage);
						}catch(System.Exception e){
							System.Console.WriteLine ("Load More Calling------------------"+e.Message);
						}
					}
				}


				{
					// Refresh is allowed only when the first child's top is at or below the list's
					// top, which means the list is scrolled fully up. swipeLayout must be set
					// whenever a list is passed. When both lists are given, the ListView's result
					// wins because it is applied last.
					if (stickyListView != null){
						var topRowVerticalPosition =
							(stickyListView == null || stickyListView.ChildCount == 0) ? 0 : stickyListView.GetChildAt(0).Top;
						swipeLayout.Enabled = topRowVerticalPosition >= 0;
					}
					if (listview != null){
						var topRowVerticalPosition =
							(listview == null || listview.ChildCount == 0) ? 0 : listview.GetChildAt(0).Top;
						swipeLayout.Enabled = topRowVerticalPosition >= 0;
					}
				}
			} catch (System.Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "Get View-> View_Post", e);
			}
		}

		public void OnScrollStateChanged (AbsListView view, ScrollState scrollState)
		{
			try {
				// Any state other than Idle counts as scrolling.
				if (scrollState != ScrollState.Idle)
				{
					if (Scrolling != null)
						Scrolling(view, scrollState);
				}
				else
				{
					if (ScrollingStopped != null)
						ScrollingStopped(view, scrollState);
				}
			} catch (System.Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "Get View-> View_Post", e);
			}

		}
	}
}
