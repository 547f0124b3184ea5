using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using PushNotification;

namespace CalvaZo.Android
{
	/// <summary>
	/// The launcher. Opens the database, restores the saved application, event, token and user,
	/// loads the application's settings and then opens the screen the saved state leads to: the
	/// admin screens, sign-up, the event list or the current event. Every restart (admin load or
	/// change of app, push tap, reminder tap) comes back through here with the task cleared.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
	public class SplashScreenActivity : BaseActivity
	{
		ImageView imgSplash;
		TextView txtSplashMessage;
		/// <summary>
		/// "AdminLoadApp" or "AdminChangeApp" when an admin has just picked an app; empty on a
		/// normal start.
		/// </summary>
		string from;
		bool isFromNotification;

		protected async override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_splash_screen);
				imgSplash = FindViewById<ImageView> (Resource.Id.imgSplash);
				txtSplashMessage = FindViewById<TextView> (Resource.Id.txtSplashMessage);
				txtSplashMessage.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtSplashMessage.Visibility = ViewStates.Gone;

				from = Intent.GetStringExtra ("From") ?? string.Empty;
				isFromNotification = Intent.GetBooleanExtra ("IsFromNotification", false);

				#region 0. Database and saved state
				Utility.InitializeDatabase ();
				RestoreState ();
				#endregion

				#region 1. Admin studio: pick the app first
				// The studio build opens on the admin screens until an app is chosen. Stored admin
				// credentials sign in again by themselves, so they go straight to the app list.
				if (Configuration.ShowMeltalioStudioScreen && !SharedPreferences.Instance.IsAppSelected) {
					if (!string.IsNullOrEmpty (SharedPreferences.Instance.AdminEmail)) {
						StartActivity (new Intent (this, typeof(ApplicationListActivity)));
					} else {
						StartActivity (new Intent (this, typeof(AdminLoginActivity)));
					}
					Utils.EnterAnim (this);
					Finish ();
					return;
				}
				#endregion

				#region 2. Application settings
				await LoadAppSettings ();
				if (Utility.App == null) {
					// Nothing stored and nothing loaded: the app cannot be shown yet.
					ShowMessage (Resources.GetString (Resource.String.str_network_error));
					return;
				}
				if (!string.IsNullOrEmpty (Utility.App.SplashImageUrl)) {
					Utils.SetRemoteImage (imgSplash, Utility.App.SplashImageUrl, true);
				}
				#endregion

				#region 3. Token
				await CheckToken ();
				#endregion

				#region 4. Next screen
				if (Utility.App.RequireRegistration && !SharedPreferences.Instance.IsRegisteredUser) {
					StartActivity (new Intent (this, typeof(SignUpActivity)));
					Utils.EnterAnim (this);
					Finish ();
					return;
				}
				OpenEventScreen (this, isFromNotification);
				Finish ();
				#endregion
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		/// <summary>
		/// Copies the values kept in preferences (and the signed-in user kept in SQLite) back into
		/// Utility, where the services read them.
		/// </summary>
		void RestoreState ()
		{
			try {
				Utility.ApplicationId = SharedPreferences.Instance.ApplicationId;
				Utility.EventId = SharedPreferences.Instance.EventId ?? 0;
				Utility.AuthToken = SharedPreferences.Instance.AuthToken;
				// The push registration id goes with every sign-in (PostToken's DeviceId).
				Utility.DeviceToken = SharedPreferences.Instance.RegistrationId;
				if (string.IsNullOrEmpty (Utility.DeviceToken)) {
					string registrationId = PushSharp.Client.PushClient.GetRegistrationId (this);
					Utility.DeviceToken = string.IsNullOrEmpty (registrationId) ? null : registrationId;
				}
				Utility.CurrentUser = null;
				// A guest's account is kept there too, as the screens read Utility.CurrentUser.
				var users = SQLClient<Users>.Instance.GetAll ();
				var account = SharedPreferences.Instance.Account;
				if (SharedPreferences.Instance.IsRegisteredUser && account != null && !string.IsNullOrEmpty (account.Email)) {
					Utility.CurrentUser = users.FirstOrDefault (x => string.Equals (x.Email, account.Email, StringComparison.OrdinalIgnoreCase));
				}
				if (Utility.CurrentUser == null) {
					Utility.CurrentUser = users.FirstOrDefault ();
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "RestoreState", ex);
			}
		}

		/// <summary>
		/// Loads the settings of Utility.ApplicationId into Utility.App. Offline the stored row is
		/// used. After an admin load or change of app the stored row was deleted, so only the
		/// server's answer counts.
		/// </summary>
		async Task LoadAppSettings ()
		{
			try {
				Utility.App = null;
				if (Utils.IsNetworkAvailable) {
					await Utils.GetAppSettings (this, Convert.ToInt32 (Utility.ApplicationId), "SplashScreen");
				}
				if (Utility.App == null && string.IsNullOrEmpty (from)) {
					Utility.App = SQLClient<ApplicationSettings>.Instance.Get ();
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LoadAppSettings", ex);
			}
		}

		/// <summary>
		/// An expired token is dropped; a registered user then signs in again. Where the app lets
		/// visitors in without registering, a visitor without a token gets a guest account
		/// (AutoRegister), whose token serves the calls that need one. Whoever holds a token
		/// registers the phone for push messages.
		/// </summary>
		async Task CheckToken ()
		{
			try {
				if (!string.IsNullOrEmpty (Utility.AuthToken) && SharedPreferences.Instance.TokenExpiryDate < DateTime.Now) {
					SharedPreferences.Instance.AuthToken = null;
					SharedPreferences.Instance.IsRegisteredUser = false;
					SharedPreferences.Instance.IsUserLogin = false;
					Utility.AuthToken = null;
					Utility.CurrentUser = null;
				}

				if (string.IsNullOrEmpty (Utility.AuthToken) && !SharedPreferences.Instance.IsRegisteredUser && !Utility.App.RequireRegistration && Utils.IsNetworkAvailable) {
					UserService userService = new UserService ();
					JResponse response = await userService.AutoRegister ();
					if (response.Status == "Success" && response.Result != null) {
						Users guest = response.Result.ToString ().Deserialize<Users> ();
						if (guest != null && !string.IsNullOrEmpty (guest.AccessToken)) {
							SaveToken (guest);
							SQLClient<Users>.Instance.InsertOrReplace (guest);
							Utility.CurrentUser = guest;
						}
					}
				}

				if (!string.IsNullOrEmpty (Utility.AuthToken)) {
					RegisterForPush (this);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "CheckToken", ex);
			}
		}

		/// <summary>
		/// Keeps a token from the "token" or AutoRegister answer in memory and in preferences. An
		/// answer without a future expiry lives for Constants.SessionTimeOut minutes, the lifetime
		/// asked for at login.
		/// </summary>
		internal static void SaveToken (Users tokenUser)
		{
			Utility.AuthToken = tokenUser.AccessToken;
			SharedPreferences.Instance.AuthToken = tokenUser.AccessToken;
			// ".expires" is given in UTC; preferences keep local time, as CheckToken reads it.
			DateTime expires = tokenUser.ExpiresDate.ToLocalTime ();
			if (expires > DateTime.Now) {
				SharedPreferences.Instance.TokenExpiryDate = expires;
			} else {
				SharedPreferences.Instance.TokenExpiryDate = DateTime.Now.AddMinutes (Constants.SessionTimeOut);
			}
		}

		/// <summary>
		/// Asks the push service for a registration id with the sender ids PushHandlerService was
		/// built with; its OnRegistered then reports the id to the server under the current token.
		/// </summary>
		internal static void RegisterForPush (Context context)
		{
			try {
				PushSharp.Client.PushClient.Register (context, PushHandlerBroadcastReceiver.SENDER_IDS);
			} catch (Exception ex) {
				Utility.ExceptionHandler ("SplashScreenActivity", "RegisterForPush", ex);
			}
		}

		/// <summary>
		/// With an event already chosen (and still stored) the event opens in MainActivity, on the
		/// feed when the app has one, else on the event details, the same rule as the event list
		/// uses. A push tap asks MainActivity for the feed. Otherwise the event list opens.
		/// </summary>
		internal static void OpenEventScreen (Activity activity, bool isFromNotification)
		{
			Intent intent;
			if (Utility.EventId > 0 && SQLClient<Event>.Instance.GetById (Utility.EventId.ToString ()) != null) {
				intent = new Intent (activity, typeof(MainActivity));
				if (Utility.App != null && Utility.App.EnableActivityFeed) {
					intent.PutExtra ("open", 1);
				} else {
					intent.PutExtra ("open", 0);
				}
				if (isFromNotification) {
					intent.PutExtra ("Activity", true);
				}
			} else {
				intent = new Intent (activity, typeof(EventsActivity));
			}
			activity.StartActivity (intent);
			Utils.EnterAnim (activity);
		}

		void ShowMessage (string message)
		{
			txtSplashMessage.Text = message;
			txtSplashMessage.Visibility = ViewStates.Visible;
			Utils.CustomToast (this, message);
		}
	}
}
