/*
 * Image view that draws a rectangular stroke border over its image. When selected, the border is
 * 10 pixels wide in the top navigation color and inset by 5 pixels; otherwise it is white. The
 * flag is set through IsSelected and read on every Draw, which builds a fresh Paint each time, so
 * the border follows the flag at the next redraw.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Android.OS;
using Android.Provider;

namespace CalvaZo.Android
{
	public class BorderedImageView : ImageView
	{
		public Paint mBorderPaint;
		public bool isSelected;

		/// <summary>
		/// Inset of the selected border, and the padding applied by the attribute constructor.
		/// </summary>
		public readonly int PADDING = 5;
		public readonly float STROKE_WIDTH = 10.0f;

		public BorderedImageView (Context context) : base (context)
		{
		}

		public BorderedImageView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			initBorderPaint ();
			// Only this constructor pads the image by PADDING on every side.
			this.SetPadding (PADDING, PADDING, PADDING, PADDING);
		}

		public BorderedImageView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			initBorderPaint ();
		}

		/// <summary>
		/// Only stores the flag; the border changes when the view is next drawn.
		/// </summary>
		public void IsSelected(bool _isSelected)
		{
			isSelected = _isSelected;
		}

		/// <summary>
		/// Called from constructors, where isSelected is still false, so it sets up the white
		/// paint.
		/// </summary>
		private void initBorderPaint ()
		{
			try {
				if (isSelected) {
					mBorderPaint = new Paint ();
					mBorderPaint.AntiAlias = true;
					mBorderPaint.SetStyle (global::Android.Graphics.Paint.Style.Stroke);
					mBorderPaint.Color = Utils.TopNavBackgroundColor;
					mBorderPaint.StrokeWidth = STROKE_WIDTH;
				} else {
					mBorderPaint = new Paint ();
					mBorderPaint.AntiAlias = true;
					mBorderPaint.SetStyle (global::Android.Graphics.Paint.Style.Stroke);
					mBorderPaint.Color = Color.Argb (255, 255, 255, 255);
					mBorderPaint.StrokeWidth = STROKE_WIDTH;
				}
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "initBorderPaint", e);
			}
		}

		public override void Draw (Canvas canvas)
		{
			// The image is drawn first so the border lies on top of it.
			base.Draw (canvas);
			try {
				// A stroke is centered on its path, so a 10-pixel line around a rectangle inset by
				// 5 reaches the view edge. For a 100x80 view the rect is (5,5,95,75) and the left
				// stroke covers 0 to 10.
				if (isSelected) {
					mBorderPaint = new Paint ();
					mBorderPaint.AntiAlias = true;
					mBorderPaint.SetStyle (global::Android.Graphics.Paint.Style.Stroke);
					mBorderPaint.Color = Utils.TopNavBackgroundColor;
					mBorderPaint.StrokeWidth = STROKE_WIDTH;
					canvas.DrawRect (PADDING, PADDING, Width - PADDING, Height - PADDING, mBorderPaint);
				} else {
					mBorderPaint = new Paint ();
					mBorderPaint.AntiAlias = true;
					mBorderPaint.SetStyle (global::Android.Graphics.Paint.Style.Stroke);
					mBorderPaint.Color = Color.Argb (255, 255, 255, 255);
					mBorderPaint.StrokeWidth = STROKE_WIDTH;
					canvas.DrawRect (1,1, Width+1, Height+1, mBorderPaint);
				}
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "Draw", e);
			}
		}
	}
}
