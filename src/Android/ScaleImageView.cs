using System;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Photo view that zooms: a double tap (through ScaleImageViewGestureDetector) jumps to the
	/// largest zoom at the tapped point or back to the fitted size, and a finger drags the zoomed
	/// picture. The picture is placed by the image matrix, which holds one scale and one offset.
	/// </summary>
	public class ScaleImageView : ImageView
	{
		// The largest zoom, as a multiple of the fitted size.
		const float MaxScaleFactor = 3f;

		Matrix matrix = new Matrix ();
		GestureDetector gestureDetector;

		float scale, minScale, maxScale;
		float offsetX, offsetY;
		int imageWidth, imageHeight;

		// Where the dragging finger was last.
		float lastX, lastY;

		public ScaleImageView (Context context) : base (context)
		{
			Init (context);
		}

		public ScaleImageView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Init (context);
		}

		void Init (Context context)
		{
			try {
				SetScaleType (ScaleType.Matrix);
				gestureDetector = new GestureDetector (context, new ScaleImageViewGestureDetector (this));
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "Init", ex);
			}
		}

		protected override void OnLayout (bool changed, int left, int top, int right, int bottom)
		{
			base.OnLayout (changed, left, top, right, bottom);
			// A new view size fits the picture again; an unchanged layout keeps the current zoom.
			if (changed || scale == 0)
				Fit ();
		}

		/// <summary>
		/// Fits the whole picture inside the view and centres it. False while there is no picture
		/// or no size yet, so the callers wait for both.
		/// </summary>
		bool Fit ()
		{
			if (Drawable == null || Width == 0 || Height == 0)
				return false;
			imageWidth = Drawable.IntrinsicWidth;
			imageHeight = Drawable.IntrinsicHeight;
			if (imageWidth <= 0 || imageHeight <= 0)
				return false;

			minScale = Math.Min ((float)Width / imageWidth, (float)Height / imageHeight);
			maxScale = minScale * MaxScaleFactor;
			scale = minScale;
			offsetX = (Width - imageWidth * scale) / 2;
			offsetY = (Height - imageHeight * scale) / 2;
			Apply ();
			return true;
		}

		/// <summary>
		/// A picture loaded after the first layout (the remote photo arrives later) is fitted on
		/// first use.
		/// </summary>
		bool EnsureFitted ()
		{
			if (Drawable == null)
				return false;
			if (scale == 0 || Drawable.IntrinsicWidth != imageWidth || Drawable.IntrinsicHeight != imageHeight)
				return Fit ();
			return true;
		}

		void Apply ()
		{
			matrix.Reset ();
			matrix.PostScale (scale, scale);
			matrix.PostTranslate (offsetX, offsetY);
			ImageMatrix = matrix;
		}

		/// <summary>
		/// Changes the zoom while the picture point under (x, y) stays under it.
		/// </summary>
		void ZoomAt (float target, float x, float y)
		{
			offsetX = x - (x - offsetX) * target / scale;
			offsetY = y - (y - offsetY) * target / scale;
			scale = target;
		}

		/// <summary>
		/// Double tap: from any smaller zoom to the largest one, centred on the tapped point; at the
		/// largest zoom back to the fitted size. The caller calls Cutting next to settle the edges.
		/// </summary>
		public void MaxZoomTo (int x, int y)
		{
			try {
				if (!EnsureFitted ())
					return;
				ZoomAt (scale >= maxScale ? minScale : maxScale, x, y);
				Apply ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "MaxZoomTo", ex);
			}
		}

		/// <summary>
		/// Keeps the picture on screen: a side narrower than the view is centred, a wider side may
		/// not leave a gap at either edge.
		/// </summary>
		public void Cutting ()
		{
			try {
				if (!EnsureFitted ())
					return;
				float width = imageWidth * scale;
				float height = imageHeight * scale;

				if (width <= Width)
					offsetX = (Width - width) / 2;
				else
					offsetX = Math.Min (0, Math.Max (Width - width, offsetX));

				if (height <= Height)
					offsetY = (Height - height) / 2;
				else
					offsetY = Math.Min (0, Math.Max (Height - height, offsetY));

				Apply ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "Cutting", ex);
			}
		}

		public override bool OnTouchEvent (MotionEvent e)
		{
			try {
				if (!EnsureFitted ())
					return base.OnTouchEvent (e);

				gestureDetector.OnTouchEvent (e);

				switch (e.ActionMasked) {
				case MotionEventActions.Down:
					lastX = e.GetX ();
					lastY = e.GetY ();
					break;

				case MotionEventActions.Move:
					// A drag moves the zoomed picture; Cutting keeps it from leaving the view.
					offsetX += e.GetX () - lastX;
					offsetY += e.GetY () - lastY;
					lastX = e.GetX ();
					lastY = e.GetY ();
					Cutting ();
					break;
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnTouchEvent", ex);
			}
			return true;
		}
	}
}
