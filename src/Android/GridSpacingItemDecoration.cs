/*
 * RecyclerView decoration that spaces grid items by column, splitting each gap between neighboring
 * cells so that together they add up to spacing. It optionally includes outer edges and top
 * spacing between rows.
 */
using System;

using Android.Support.V7.Widget;
using Android.Graphics;
using Android.Views;

namespace CalvaZo.Android
{
	public class GridSpacingItemDecoration : RecyclerView.ItemDecoration
	{
		private int spanCount;
		private int spacing;
		private bool includeEdge;
		private bool isList;

		public GridSpacingItemDecoration (int spanCount, int spacing, bool includeEdge, bool isList)
		{
			this.spanCount = spanCount;
			this.spacing = spacing;
			this.includeEdge = includeEdge;
			this.isList = isList;
		}

		/// <summary>
		/// Defaults are spanCount 2 and spacing 5 without edges; isList stays false, so no top
		/// spacing is added.
		/// </summary>
		public GridSpacingItemDecoration ()
		{
			spanCount = 2;
			spacing = 5;
			includeEdge = false;
		}

		public override void GetItemOffsets (Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
		{
			try {
				var position = parent.GetChildAdapterPosition (view);
				// The column comes from the adapter position. A spanCount of 0 makes this throw,
				// which the catch reports.
				var column = position % spanCount;

				if (includeEdge) {
					// With edges, for spanCount 2 and spacing 5, column 0 gets left 5 and right 2,
					// and column 1 gets left 3 and right 5, after integer division.
					outRect.Left = spacing - column * spacing / spanCount;
					outRect.Right = (column + 1) * spacing / spanCount;

					if (position < spanCount) {
						outRect.Top = spacing;
					}
					outRect.Bottom = spacing;
				} else {
					// Without edges, for spanCount 2 and spacing 5, column 0 gets left 0 and right
					// 3, and column 1 gets left 2 and right 0. That gives 5 pixels between the
					// columns and none at the sides.
					outRect.Left = column * spacing / spanCount;
					outRect.Right = spacing - (column + 1) * spacing / spanCount;
					if (isList && position >= spanCount) {
						outRect.Top = spacing;
					}
				}
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.SimpleName, "GetItemOffsets", e);
			}
		}
	}
}
