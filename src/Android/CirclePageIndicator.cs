using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace CalvaZo.Android
{
	/// <summary>
	/// A row of dots under a ViewPager, one per page, the current page's dot filled. It follows
	/// the pager it is given in SetViewPager.
	/// </summary>
	public class CirclePageIndicator : View
	{
		ViewPager viewPager;
		/// <summary>
		/// The page the pager shows, as last reported by it.
		/// </summary>
		int currentPage;
		Paint paintFill;
		Paint paintStroke;
		float radius;

		public CirclePageIndicator (Context context) : base (context)
		{
			Init ();
		}

		public CirclePageIndicator (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Init ();
		}

		public CirclePageIndicator (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Init ();
		}

		void Init ()
		{
			radius = 3 * Context.Resources.DisplayMetrics.Density;
			paintFill = new Paint (PaintFlags.AntiAlias);
			paintFill.SetStyle (Paint.Style.Fill);
			paintFill.Color = Utils.TopNavBackgroundColor;
			paintStroke = new Paint (PaintFlags.AntiAlias);
			paintStroke.SetStyle (Paint.Style.Stroke);
			paintStroke.Color = Utils.TopNavBackgroundColor;
		}

		public void SetViewPager (ViewPager pager)
		{
			if (viewPager == pager) {
				return;
			}
			if (viewPager != null) {
				viewPager.PageSelected -= ViewPager_PageSelected;
			}
			viewPager = pager;
			currentPage = viewPager.CurrentItem;
			viewPager.PageSelected += ViewPager_PageSelected;
			Invalidate ();
		}

		void ViewPager_PageSelected (object sender, ViewPager.PageSelectedEventArgs e)
		{
			currentPage = e.Position;
			Invalidate ();
		}

		/// <summary>
		/// Draws the dots centred across the width, three radii apart.
		/// </summary>
		protected override void OnDraw (Canvas canvas)
		{
			base.OnDraw (canvas);
			if (viewPager == null || viewPager.Adapter == null) {
				return;
			}
			int count = viewPager.Adapter.Count;
			if (count == 0) {
				return;
			}
			float spacing = radius * 3;
			float startX = (Width - (count - 1) * spacing) / 2f;
			float y = Height / 2f;
			for (int i = 0; i < count; i++) {
				canvas.DrawCircle (startX + i * spacing, y, radius, i == currentPage ? paintFill : paintStroke);
			}
		}
	}
}
