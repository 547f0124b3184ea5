/*
 * Plays one video full screen from an address passed as a string extra. OnCreate shows the loader,
 * attaches the Prepared and Error handlers and starts playback. Prepared only hides the loader.
 * Both an error and a missing address go through Unavailable, which hides the loader, shows a
 * toast and closes the screen. OnPause only pauses, while OnDestroy detaches the handlers and
 * stops playback.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Plays a post's video (extra "VideoUri") full screen. A video that cannot be played shows
	/// the "video unavailable" text and closes.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class PostVideoPlayerActivity : BaseActivity
	{
		VideoView videoView;
		LinearLayout lytLoader;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_post_video_player);
				videoView = FindViewById<VideoView> (Resource.Id.videoView);
				lytLoader = FindViewById<LinearLayout> (Resource.Id.lyt_loader);
				// The loader stays up until Prepared fires or Unavailable hides it.
				lytLoader.Visibility = ViewStates.Visible;

				string videoUri = Intent.GetStringExtra ("VideoUri");
				if (string.IsNullOrEmpty (videoUri)) {
					Unavailable ();
					return;
				}

				// The handlers are attached before SetVideoURI and Start, so an early prepare or
				// error still reaches them.
				videoView.Prepared += VideoView_Prepared;
				videoView.Error += VideoView_Error;
				videoView.SetVideoURI (global::Android.Net.Uri.Parse (videoUri));
				videoView.Start ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		void VideoView_Prepared (object sender, EventArgs e)
		{
			lytLoader.Visibility = ViewStates.Gone;
		}

		void VideoView_Error (object sender, MediaPlayer.ErrorEventArgs e)
		{
			// Marking the error handled stops the view's own error handling, so the toast is the
			// only message the user sees.
			e.Handled = true;
			Unavailable ();
		}

		void Unavailable ()
		{
			lytLoader.Visibility = ViewStates.Gone;
			Utils.CustomToast (this, Resources.GetString (Resource.String.Alert_VideoUnavailable));
			Finish ();
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			if (videoView != null && videoView.IsPlaying) {
				videoView.Pause ();
			}
		}

		protected override void OnDestroy ()
		{
			if (videoView != null) {
				videoView.Prepared -= VideoView_Prepared;
				videoView.Error -= VideoView_Error;
				videoView.StopPlayback ();
			}
			base.OnDestroy ();
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Utils.ExitAnim (this);
		}
	}
}
