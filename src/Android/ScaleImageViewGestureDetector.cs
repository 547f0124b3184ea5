/*
 * Handles gestures for a ScaleImageView: a double tap zooms the image to its maximum scale around
 * the tapped point and then calls its Cutting step.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;


namespace CalvaZo.Android
{

	public class ScaleImageViewGestureDetector : GestureDetector.SimpleOnGestureListener {

		private readonly ScaleImageView m_ScaleImageView;

		public ScaleImageViewGestureDetector(ScaleImageView imageView)
            : base()
        {
			m_ScaleImageView = imageView;
		}
        /// <summary>
        /// Reports every down event as handled.
        /// </summary>
        public override bool OnDown(MotionEvent e)
        {
            return true;
        }
        public override bool OnDoubleTap(MotionEvent e)
        {
            try
            {

                // Tap coordinates are truncated to whole pixels; any exception is logged, and the
                // tap still counts as handled.
                m_ScaleImageView.MaxZoomTo((int)e.GetX(), (int)e.GetY());
                m_ScaleImageView.Cutting();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.SimpleName, "OnDoubleTap", ex);
            }

            return true;
        }
		
	}

}
