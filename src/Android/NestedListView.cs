/*
 * A ListView that, when not given an exact height, sizes itself to the summed height of its items
 * so it can sit inside another scrolling view. OnMeasure measures at most 99 items, adds divider
 * space and clamps to the available height under an AtMost spec. The view registers itself as its
 * own scroll and touch listener. OnScroll and OnTouch scroll by one pixel only for adapters with
 * more than 99 items and when listViewTouchAction equals the Move action.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
namespace CalvaZo.Android
{
    public sealed class NestedListView : ListView, View.IOnTouchListener, AbsListView.IOnScrollListener
    {
        private readonly int listViewTouchAction;
        /// <summary>
        /// Upper bound on items measured in OnMeasure and the item count above which the scroll and
        /// touch nudges apply.
        /// </summary>
        private const int MAXIMUM_LIST_ITEMS_VIEWABLE = 99;

        public NestedListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            listViewTouchAction = -1;
            SetOnScrollListener(this);
            SetOnTouchListener(this);
        }

        public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            if (Adapter != null &&
                Adapter.Count > MAXIMUM_LIST_ITEMS_VIEWABLE &&
                listViewTouchAction == (int)MotionEventActions.Move)
            {
                // Scrolls one pixel up, the opposite direction to OnTouch.
                ScrollBy(0, -1);
            }
        }

        public void OnScrollStateChanged(AbsListView view, ScrollState scrollState) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The base call sets MeasuredWidth and MeasuredHeight, which are reused below.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            try
            {
                var totalHeight = 0;
                var heightMode = MeasureSpec.GetMode(heightMeasureSpec);
                var heightSize = MeasureSpec.GetSize(heightMeasureSpec);

                if (heightMode != MeasureSpecMode.Exactly)
                {
                    var adapter = Adapter;
                    if (adapter != null && !adapter.IsEmpty)
                    {
                        var totalItems = 0;

                        for (totalItems = 0; totalItems < adapter.Count && totalItems < MAXIMUM_LIST_ITEMS_VIEWABLE; totalItems++)
                        {
                            // A new view is built per item without recycling, so measuring costs
                            // grow with the item count up to 99.
                            var listItem = adapter.GetView(totalItems, null, this);

                            if (listItem is ViewGroup)
                            {
                                listItem.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                                    ViewGroup.LayoutParams.WrapContent);
                            }

                            listItem.Measure(widthMeasureSpec, heightMeasureSpec);
                            totalHeight += listItem.MeasuredHeight;
                        }

                        // One divider per measured item: items of 40, 50 and 60 with DividerHeight
                        // 2 give 150 + 6 = 156.
                        totalHeight += DividerHeight * totalItems;
                    }

                    // Under AtMost the total is capped: 156 with 120 available becomes 120;
                    // Unspecified keeps 156.
                    if (heightMode == MeasureSpecMode.AtMost && totalHeight > heightSize && totalHeight > heightSize)
                    {
                        totalHeight = heightSize;
                    }
                }
                else
                {
                    // With an exact height, the size the base measured is kept.
                    totalHeight = MeasuredHeight;
                }

                SetMeasuredDimension(MeasuredWidth, totalHeight);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "OnMeasure", ex);
            }
        }
        public bool OnTouch(View v, MotionEvent e)
        {
            if (Adapter != null &&
                Adapter.Count > MAXIMUM_LIST_ITEMS_VIEWABLE &&
                listViewTouchAction == (int)MotionEventActions.Move)
            {
                ScrollBy(0, 1);
            }

            // Returning false lets the ListView still handle the touch itself.
            return false;
        }
    }
}
