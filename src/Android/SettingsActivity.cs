/*
 * Lets the user set the push and sound switches, change the password and sign out. The two
 * switches mirror the stored account's push and sound flags and send each change to the server.
 * Every flip goes through CanChange and then a service call. On success the flag is copied into
 * the stored account; on failure the message is shown and ShowSavedState puts both switches back.
 * The sign-out row asks for confirmation, and then Logout deregisters the device, clears local
 * data and restarts from the splash screen.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace CalvaZo.Android
{
	/// <summary>
	/// The user's settings: push and sound notifications (kept on the server and in the stored
	/// profile), change of password and sign-out. Opened from the drawer header.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SettingsActivity : BaseActivity
	{
		global::Android.Support.V7.Widget.Toolbar toolbar;
		CheckBox switchPush, switchSound;
		TextView txtPushIcon, txtSoundIcon, txtChangePasswordIcon, txtLogoutIcon;
		TextView txtPushLabel, txtSoundLabel, txtChangePassword, txtLogout;
		LinearLayout lytChangePassword, lytLogout;
		/// <summary>
		/// True while a switch change is being sent; another flip in that time is refused and
		/// reverted.
		/// </summary>
		bool isApiInProgress;
		/// <summary>
		/// Set while the switches are put back to the saved state, so that is not taken for a
		/// change by the user.
		/// </summary>
		bool isReverting;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_settings);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				switchPush = FindViewById<CheckBox> (Resource.Id.switchPush);
				switchSound = FindViewById<CheckBox> (Resource.Id.switchSound);
				txtPushIcon = FindViewById<TextView> (Resource.Id.txtPushIcon);
				txtSoundIcon = FindViewById<TextView> (Resource.Id.txtSoundIcon);
				txtChangePasswordIcon = FindViewById<TextView> (Resource.Id.txtChangePasswordIcon);
				txtLogoutIcon = FindViewById<TextView> (Resource.Id.txtLogoutIcon);
				txtPushLabel = FindViewById<TextView> (Resource.Id.txtPushLabel);
				txtSoundLabel = FindViewById<TextView> (Resource.Id.txtSoundLabel);
				txtChangePassword = FindViewById<TextView> (Resource.Id.txtChangePassword);
				txtLogout = FindViewById<TextView> (Resource.Id.txtLogout);
				lytChangePassword = FindViewById<LinearLayout> (Resource.Id.lytChangePassword);
				lytLogout = FindViewById<LinearLayout> (Resource.Id.lytLogout);

				txtPushIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtSoundIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtChangePasswordIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtLogoutIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtPushIcon.Text = Strings.GetString ("Notification");
				txtSoundIcon.Text = Strings.GetString ("Sound");
				txtChangePasswordIcon.Text = Strings.GetString ("Key");
				txtLogoutIcon.Text = Strings.GetString ("Logout");
				txtPushIcon.SetTextColor (Utils.TopNavBackgroundColor);
				txtSoundIcon.SetTextColor (Utils.TopNavBackgroundColor);
				txtChangePasswordIcon.SetTextColor (Utils.TopNavBackgroundColor);
				txtLogoutIcon.SetTextColor (Utils.TopNavBackgroundColor);

				txtPushLabel.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtSoundLabel.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtChangePassword.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtLogout.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);

				SetUpActionBar ();

				// Password and sign-out belong to an account, so a guest does not see them.
				if (!SharedPreferences.Instance.IsRegisteredUser) {
					lytChangePassword.Visibility = ViewStates.Gone;
					lytLogout.Visibility = ViewStates.Gone;
				}
				// This runs after the guest check and before any switch handler is attached, so
				// the initial state is never sent to the server.
				ShowSavedState ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = Resources.GetString (Resource.String.settings_title);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_arrow);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		/// <summary>
		/// The switches show what the stored profile says; a guest has no profile and sees both
		/// off.
		/// </summary>
		void ShowSavedState ()
		{
			var account = SharedPreferences.Instance.Account;
			// The flag wraps both assignments because each one raises CheckedChange once the
			// handlers are on, and CanChange then returns false at once. For example, if the user
			// turns push on while the stored flag is false and the server fails, push is set back
			// to false and that event is ignored.
			isReverting = true;
			switchPush.Checked = account != null && account.ReceivePush;
			switchSound.Checked = account != null && account.SoundNotification;
			isReverting = false;
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// The handlers exist only while the screen is in front.
			switchPush.CheckedChange += SwitchPush_CheckedChange;
			switchSound.CheckedChange += SwitchSound_CheckedChange;
			lytChangePassword.Click += LytChangePassword_Click;
			lytLogout.Click += LytLogout_Click;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			switchPush.CheckedChange -= SwitchPush_CheckedChange;
			switchSound.CheckedChange -= SwitchSound_CheckedChange;
			lytChangePassword.Click -= LytChangePassword_Click;
			lytLogout.Click -= LytLogout_Click;
		}

		async void SwitchPush_CheckedChange (object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			try {
				// e.IsChecked is the new position. When the change is refused, CanChange has
				// already put the switch back.
				if (!CanChange ()) {
					return;
				}
				isApiInProgress = true;
				JResponse response;
				using (SettingsPreferenceService service = new SettingsPreferenceService ()) {
					response = await service.SetPushNotification (e.IsChecked);
				}
				// The flag is cleared right after the call, before the answer is read, so the next
				// flip can go out.
				isApiInProgress = false;
				// Only a Success answer changes the stored account. The copy is read, its flag set
				// and written back, so later reads of the account see the new value.
				if (response.Status == "Success") {
					var account = SharedPreferences.Instance.Account;
					account.ReceivePush = e.IsChecked;
					SharedPreferences.Instance.Account = account;
				} else {
					// The server's message is shown, and both switches return to the stored
					// values, which still hold the old flag.
					Utils.CustomToast (this, response.ErrorMessage);
					ShowSavedState ();
				}
			} catch (Exception ex) {
				isApiInProgress = false;
				Utility.ExceptionHandler (this.Class.Name, "SwitchPush_CheckedChange", ex);
			}
		}

		/// <summary>
		/// Follows the same flow as SwitchPush_CheckedChange, for the sound flag and
		/// SetSoundNotification.
		/// </summary>
		async void SwitchSound_CheckedChange (object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			try {
				if (!CanChange ()) {
					return;
				}
				isApiInProgress = true;
				JResponse response;
				using (SettingsPreferenceService service = new SettingsPreferenceService ()) {
					response = await service.SetSoundNotification (e.IsChecked);
				}
				isApiInProgress = false;
				if (response.Status == "Success") {
					var account = SharedPreferences.Instance.Account;
					account.SoundNotification = e.IsChecked;
					SharedPreferences.Instance.Account = account;
				} else {
					Utils.CustomToast (this, response.ErrorMessage);
					ShowSavedState ();
				}
			} catch (Exception ex) {
				isApiInProgress = false;
				Utility.ExceptionHandler (this.Class.Name, "SwitchSound_CheckedChange", ex);
			}
		}

		/// <summary>
		/// A switch may only change for a registered user, online, with no change in flight. When
		/// it may not, the switches go back to the saved state and a guest is sent to sign-up.
		/// </summary>
		bool CanChange ()
		{
			// Changes made by ShowSavedState stop here without reverting again, which would
			// otherwise start a loop of reverts.
			if (isReverting) {
				return false;
			}
			bool canChange = true;
			if (!SharedPreferences.Instance.IsRegisteredUser) {
				canChange = false;
				// A guest is sent to sign-up and the switch goes back to off, because
				// ShowSavedState shows both switches off for a guest.
				Utils.NavigateToSignUp (this);
			} else if (!Utils.IsNetworkAvailable) {
				canChange = false;
				Utils.CustomToast (this, Resources.GetString (Resource.String.str_network_error));
			} else if (isApiInProgress) {
				canChange = false;
			}
			if (!canChange) {
				ShowSavedState ();
			}
			return canChange;
		}

		void LytChangePassword_Click (object sender, EventArgs e)
		{
			try {
				StartActivity (new Intent (this, typeof(ChangePasswordActivity)));
				Utils.EnterAnim (this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LytChangePassword_Click", ex);
			}
		}

		void LytLogout_Click (object sender, EventArgs e)
		{
			try {
				// Yes runs Logout; No only closes the dialog.
				AlertDialog.Builder builder = new AlertDialog.Builder (this);
				builder.SetTitle (Resources.GetString (Resource.String.settings_logout_confirm));
				builder.SetPositiveButton (Resources.GetString (Resource.String.yes), (senderAlert, args) => {
					Logout ();
				});
				builder.SetNegativeButton (Resources.GetString (Resource.String.no), (senderAlert, args) => {
				});
				builder.Show ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LytLogout_Click", ex);
			}
		}

		/// <summary>
		/// Takes this phone off the user's push list while the token still works, then forgets the
		/// user: token, profile, flags, chosen event and the user's cached data (the app settings
		/// stay). The launcher then starts over with the task cleared.
		/// </summary>
		async void Logout ()
		{
			try {
				LoadingIndicator.Instance.Show (this, Resources.GetString (Resource.String.please_wait));
				string deviceToken = Utility.DeviceToken;
				// When the cached token is empty, the push client is asked for its registration
				// id.
				if (string.IsNullOrEmpty (deviceToken)) {
					deviceToken = PushSharp.Client.PushClient.GetRegistrationId (this);
				}
				// Deregistration needs both the network and a token; without either it is skipped
				// and sign-out goes on. Its own try block keeps a failed call from stopping the
				// local clean-up.
				if (Utils.IsNetworkAvailable && !string.IsNullOrEmpty (deviceToken)) {
					try {
						RegisterDevice device = new RegisterDevice ();
						// With no current user, the id is sent as null.
						device.UserId = Utility.CurrentUser != null ? Utility.CurrentUser.Id : null;
						device.DeviceToken = deviceToken;
						device.UId = CalvaZo.App.DeviceInfoService.UniqueDeviceID;
						device.DeviceType = DeviceType.Android;
						using (RegisterDeviceService service = new RegisterDeviceService ()) {
							await service.DeRegisterDevice (device);
						}
					} catch (Exception ex) {
						Utility.ExceptionHandler (this.Class.Name, "Logout->DeRegisterDevice", ex);
					}
				}

				// Clears the cached database data first, then the account values in preferences,
				// then the in-memory copies in Utility. The token expiry is set to
				// DateTime.MaxValue rather than cleared.
				DataBase.Instance.DeleteDBData ();
				SharedPreferences.Instance.IsSetLocalNotification = false;
				SharedPreferences.Instance.AuthToken = null;
				SharedPreferences.Instance.TokenExpiryDate = DateTime.MaxValue;
				SharedPreferences.Instance.Account = null;
				SharedPreferences.Instance.IsRegisteredUser = false;
				SharedPreferences.Instance.IsUserLogin = false;
				SharedPreferences.Instance.EventId = null;
				Utility.AuthToken = null;
				Utility.CurrentUser = null;
				// The in-memory event id is reset to 0, alongside the null stored in preferences.
				Utility.EventId = 0;
				LoadingIndicator.Instance.Dismiss ();

				Intent intent = new Intent (this, typeof(SplashScreenActivity));
				// ClearTask together with NewTask empties the back stack, so Back from the splash
				// screen cannot return to the signed-out user's screens.
				intent.AddFlags (ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.NewTask);
				StartActivity (intent);
				Finish ();
			} catch (Exception ex) {
				// On an exception the indicator is dismissed and the screen stays open.
				LoadingIndicator.Instance.Dismiss ();
				Utility.ExceptionHandler (this.Class.Name, "Logout", ex);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			try {
				if (item.ItemId == global::Android.Resource.Id.Home) {
					OnBackPressed ();
					return true;
				}
				return base.OnOptionsItemSelected (item);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnOptionsItemSelected", ex);
				return base.OnOptionsItemSelected (item);
			}
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Utils.ExitAnim (this);
		}
	}
}
