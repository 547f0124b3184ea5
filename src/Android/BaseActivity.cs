/*
 * Base for the app's activities that colors the status bar on creation and keeps an offline banner
 * in sync with network state. While an activity is resumed, it listens to
 * AppStart.NetworkChangesReceiver and shows lytNetworkStatus when disconnected and hides it when
 * connected. Layouts without that view are left alone. Subclasses that override OnResume and
 * OnPause must call the base versions for the subscription to be added and removed.
 */
using System;

using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Insights = Xamarin.Insights;
using Android.Views;

namespace CalvaZo.Android
{
	[Activity(ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
	public class BaseActivity : AppCompatActivity
	{
		public BaseActivity ()
		{
		}

		protected override void OnCreate (Bundle bundle)
		{
			try {
				base.OnCreate (bundle);
				StatusbarColor ();

				// The loader GIF is set only when the current content has a lytRefresh view.
				if (FindViewById<AnimatedGifImageView> (Resource.Id.lytRefresh) != null) {
					FindViewById<AnimatedGifImageView> (Resource.Id.lytRefresh).setAnimatedGif (this, Resource.Raw.loader, AnimatedGifImageView.ScaleType.FIT_CENTER);
				}
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", e);
			}
		}

		private void StatusbarColor ()
		{
			try {
				// Window.SetStatusBarColor exists only from API 21, so older devices keep the
				// theme's bar. The translucent flag is cleared and DrawsSystemBarBackgrounds is
				// added because the window does not paint the color otherwise.
				if ((int)Build.VERSION.SdkInt >= 21) {

					Window.ClearFlags (WindowManagerFlags.TranslucentStatus);
					Window.AddFlags (WindowManagerFlags.DrawsSystemBarBackgrounds);
					// Black counts as unset here and falls back to the top navigation color.
					if (Utils.StatusBarBackgroundColor == Color.Black) {
						Window.SetStatusBarColor (Utils.TopNavBackgroundColor);
					} else {
						Window.SetStatusBarColor (Utils.StatusBarBackgroundColor);
					}
				}
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "StatusbarColor", e);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Subscribe, then apply the cached connection state at once, so the banner is correct
			// on resume even if no change event arrives.
			AppStart.NetworkChangesReceiver.NetworkChanged += NetworkChangesReceiver_NetworkChanged;
			NetworkChangesReceiver_NetworkChanged (SharedPreferences.Instance.IsConnected);
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			// Unsubscribing keeps a paused activity from being updated and stops handlers piling
			// up across resume cycles.
			AppStart.NetworkChangesReceiver.NetworkChanged -= NetworkChangesReceiver_NetworkChanged;
		}

		void NetworkChangesReceiver_NetworkChanged (bool IsConnected)
		{
			try {
				// Only layouts containing lytNetworkStatus are updated. They must also contain
				// txt_NetworkStatus and txt_NetworkIcon.
				if (FindViewById<LinearLayout> (Resource.Id.lytNetworkStatus) != null) {
					FindViewById<TextView> (Resource.Id.txt_NetworkStatus).SetTypeface (FontFactory.GetGothamMedium(this),TypefaceStyle.Normal);
					FindViewById<TextView> (Resource.Id.txt_NetworkIcon).SetTypeface (FontFactory.GetFontAwesome (this),TypefaceStyle.Normal);
					FindViewById<TextView> (Resource.Id.txt_NetworkIcon).Text = Strings.GetString ("wifi");
					if (IsConnected) {
						FindViewById<LinearLayout> (Resource.Id.lytNetworkStatus).Visibility = ViewStates.Gone;
					} else {
						FindViewById<LinearLayout> (Resource.Id.lytNetworkStatus).Visibility = ViewStates.Visible;
					}
				}
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "NetworkChangesReceiver_NetworkChanged", e);
			}
		}
	}
}
