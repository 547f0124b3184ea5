/*
 * Displays an animated GIF decoded into an Android Movie, drawing the frames itself instead of
 * through the normal ImageView image. setAnimatedGif loads the GIF from a raw resource or a byte
 * array and turns GIF mode on, and any of the standard SetImage calls turns it off again.
 * OnMeasure scales the movie to the offered space according to the chosen ScaleType, and OnLayout
 * centres it. OnDraw picks the frame from elapsed uptime, tints it with the top navigation colour
 * and invalidates itself to keep animating.
 */
using System;

using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using Java.IO;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.IO;
using Java.Lang;

namespace CalvaZo.Android
{
	public class AnimatedGifImageView : ImageView
	{
		/// <summary>
		/// p is created in setAnimatedGif at the same time animatedGifImage is set, so OnDraw never
		/// reaches it while it is null.
		/// </summary>
		private Activity context; private Paint p;
		private bool animatedGifImage;
		private Stream inputStream;
		private Movie mMovie;
		/// <summary>
		/// Uptime in milliseconds at the first drawn frame, where zero means not started. It is
		/// only ever set once, so loading another GIF keeps the old start time.
		/// </summary>
		private long mMovieStart;
		private int mMeasuredMovieWidth, mMeasuredMovieHeight;
		/// <summary>
		/// The scale factors are computed in OnMeasure and reused in OnDraw. They start at 1, so a
		/// draw before any measurement is unscaled.
		/// </summary>
		private float mScaleH = 1f, mScaleW = 1f;
		private float mLeft, mTop;
		private ScaleType mType;

		/// <summary>
		/// The layout-inflation constructors leave context unset. It is assigned only by the
		/// Activity constructor or by the resource overload of setAnimatedGif.
		/// </summary>
		public AnimatedGifImageView (Context context, IAttributeSet attrs)
			: base(context, attrs)
		{

		}


		public AnimatedGifImageView (Context context, IAttributeSet attrs, int defStyle)
			: base (context, attrs, defStyle)
		{

		}

		public AnimatedGifImageView (Activity context)
			: base (context)
		{
			this.context = context;
		}

		public void setAnimatedGif (Activity activity, int rawResourceId, ScaleType streachType)
		{
			SetImageBitmap (null);
			if ((int)Build.VERSION.SdkInt >= 11) {
				SetLayerType (LayerType.Software, null);//bug in 4.4 and need to disable HW acceleration.
			}
			this.context = activity;
			mType = streachType;
			animatedGifImage = true;
			inputStream = activity.Resources.OpenRawResource (rawResourceId);
			// If decoding the stream throws, the stream is read into a byte array and decoded a
			// second time from those bytes.
			try {
				mMovie = Movie.DecodeStream (inputStream);
			} catch (System.Exception) {
				byte[] gifBytes = streamToBytes (inputStream);
				mMovie = Movie.DecodeByteArray (gifBytes, 0, gifBytes.Length);
			}
			p = new Paint ();
		}

		public void setAnimatedGif (byte[] byteArray, ScaleType streachType)
		{
			SetImageBitmap (null);
			if ((int)Build.VERSION.SdkInt >= 11) {
				SetLayerType (LayerType.Software, null);//bug in 4.4 and need to disable HW acceleration.
			}
			mType = streachType;
			animatedGifImage = true;
			// A failed decode is only written to the error console. mMovie keeps its previous
			// value, or null, and with null OnMeasure falls back to the suggested minimum size.
			try {
				mMovie = Movie.DecodeByteArray (byteArray, 0, byteArray.Length);
			} catch (System.Exception e) {
				System.Console.Error.WriteLine (e.Message);
			}
			p = new Paint ();
		}


		public override void SetImageResource (int resId)
		{
			animatedGifImage = false;
			base.SetImageResource (resId);
		}

		public override void SetImageURI (global::Android.Net.Uri uri)
		{
			animatedGifImage = false;
			base.SetImageURI (uri);
		}

		public override void SetImageDrawable (Drawable drawable)
		{
			animatedGifImage = false;
			base.SetImageDrawable (drawable);
		}

		/// <summary>
		/// Copies the stream in 1024-byte chunks until Read returns 0. An IOException ends the copy
		/// and returns whatever bytes were read so far.
		/// </summary>
		private byte[] streamToBytes (Stream inputStream)
		{
			var outputStream = new Java.IO.ByteArrayOutputStream (1024);
			byte[] buffer = new byte[1024];
			try {
				int len;
				while ((len = inputStream.Read (buffer, 0, buffer.Length)) > 0) {
					outputStream.Write (buffer, 0, len);
				}
			} catch (System.IO.IOException) {
			}
			return outputStream.ToByteArray ();
		}

		protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
			if (mMovie != null) {
				int movieWidth;
				int movieHeight;

				movieWidth = mMovie.Width ();
				movieHeight = mMovie.Height ();


				// Mode 0 is UNSPECIFIED, and in that case the scale for the axis stays at 0.5.
				// Otherwise the scale is the offered size divided by the movie size: offering 300
				// to a 200-pixel-wide movie gives 1.5, and offering 100 gives 0.5.
				int measureModeWidth = (int)MeasureSpec.GetMode (widthMeasureSpec);
				float scaleW = 0.5f;
				float scaleH = 0.5f;

				if (measureModeWidth != 0) {
					int maximumWidth = MeasureSpec.GetSize (widthMeasureSpec);
					if (movieWidth > maximumWidth) {
						scaleW = (float)maximumWidth / (float)movieWidth;
					} else {
						scaleW = (float)maximumWidth / (float)movieWidth;
					}
				}

				int measureModeHeight = (int)MeasureSpec.GetMode (heightMeasureSpec);
				if (measureModeHeight != 0) {
					int maximumHeight = MeasureSpec.GetSize (heightMeasureSpec);
					if (movieHeight > maximumHeight) {
						scaleH = (float)maximumHeight / (float)movieHeight;
					} else {
						scaleH = (float)maximumHeight / (float)movieHeight;
					}
				}


				// FIT_CENTER uses the smaller factor on both axes to keep the aspect ratio, so 1.5
				// and 0.8 give 0.8 for each. AS_IS ignores the offered size, and STRETCH_TO_FIT
				// scales each axis on its own.
				switch (mType) {
				case ScaleType.FIT_CENTER:
					mScaleH = mScaleW = System.Math.Min (scaleH, scaleW);
					break;
				case ScaleType.AS_IS:
					mScaleH = mScaleW = 1;
					break;
				case ScaleType.STRETCH_TO_FIT:
					mScaleH = scaleH;
					mScaleW = scaleW;
					break;
				}

				// The casts truncate, so a 201-pixel movie at scale 0.5 measures 100 pixels.
				mMeasuredMovieWidth = (int)(movieWidth * mScaleW);
				mMeasuredMovieHeight = (int)(movieHeight * mScaleH);

				SetMeasuredDimension (mMeasuredMovieWidth, mMeasuredMovieHeight);

			} else {
				SetMeasuredDimension (SuggestedMinimumWidth, SuggestedMinimumHeight);
			}
		}

		protected override void OnLayout (bool changed, int left, int top, int right, int bottom)
		{
			// These offsets centre the scaled movie in the view; for example, a view width of 400
			// and a measured movie width of 300 give mLeft 50.
			mLeft = (Width - mMeasuredMovieWidth) / 2f;
			mTop = (Height - mMeasuredMovieHeight) / 2f;
		}

		protected override void OnDraw (Canvas canvas)
		{
			if (animatedGifImage) {
				long now = SystemClock.UptimeMillis ();

				if (mMovieStart == 0) {
					mMovieStart = now;
				}

				if (mMovie != null) {
					p.AntiAlias = true;
					p.SetColorFilter (new PorterDuffColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop));

					int dur = mMovie.Duration ();
					if (dur == 0) {
						dur = 1000;
					}

					// The offsets are divided by the scale because the canvas is scaled before
					// drawing, and they are halved again at the draw call.
					float scaledLeft = mLeft / mScaleW;
					float scaledTop = mTop / mScaleH;

					// The frame time wraps at the duration, so 2500 ms elapsed on a 1000 ms GIF
					// shows the frame at 500 ms. A zero duration is treated as 1000 ms so the
					// modulo never divides by zero.
					int relTime = (int)((now - mMovieStart) % dur);
					mMovie.SetTime (relTime);

					canvas.Save (SaveFlags.Matrix);
					canvas.Scale (mScaleW, mScaleH);
					mMovie.Draw (canvas, scaledLeft / 2, scaledTop / 2, p);
					canvas.Restore ();
					// Invalidate asks for another draw right away, so the view redraws
					// continuously while GIF mode is on and a movie is loaded.
					Invalidate ();
				}
			}
		}

		public enum ScaleType
		{
			FIT_CENTER, STRETCH_TO_FIT, AS_IS
		}
	}
}
