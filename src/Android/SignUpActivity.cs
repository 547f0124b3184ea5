using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Newtonsoft.Json.Linq;

namespace CalvaZo.Android
{
	/// <summary>
	/// Creates an account, or signs in to an existing one, for the current application, and resets
	/// a forgotten password. A successful sign-in keeps the token, the user and the profile, then
	/// goes on to the current event or the event list. Opened by the launcher when the app requires
	/// registration, and by the "create your account" prompt (extra AutoRegister) for guests.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SignUpActivity : BaseActivity
	{
		global::Android.Support.V7.Widget.Toolbar toolbar;
		LinearLayout lytName, lytConfirmPassword;
		EditText edtFirstName, edtLastName, edtEmail, edtPassword, edtConfirmPassword;
		TextView txtSignUpHeader, txtSwitchMode, txtForgotPassword;
		Button btnSubmit;
		/// <summary>
		/// True while the screen signs in to an existing account, false while it creates one.
		/// </summary>
		bool isLoginMode;
		bool isApiInProgress;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_sign_up);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				lytName = FindViewById<LinearLayout> (Resource.Id.lytName);
				lytConfirmPassword = FindViewById<LinearLayout> (Resource.Id.lytConfirmPassword);
				edtFirstName = FindViewById<EditText> (Resource.Id.edtFirstName);
				edtLastName = FindViewById<EditText> (Resource.Id.edtLastName);
				edtEmail = FindViewById<EditText> (Resource.Id.edtEmail);
				edtPassword = FindViewById<EditText> (Resource.Id.edtPassword);
				edtConfirmPassword = FindViewById<EditText> (Resource.Id.edtConfirmPassword);
				txtSignUpHeader = FindViewById<TextView> (Resource.Id.txtSignUpHeader);
				txtSwitchMode = FindViewById<TextView> (Resource.Id.txtSwitchMode);
				txtForgotPassword = FindViewById<TextView> (Resource.Id.txtForgotPassword);
				btnSubmit = FindViewById<Button> (Resource.Id.btnSubmit);

				edtFirstName.Hint = Resources.GetString (Resource.String.signup_hint_first_name);
				edtLastName.Hint = Resources.GetString (Resource.String.signup_hint_last_name);
				edtEmail.Hint = Resources.GetString (Resource.String.signup_hint_email);
				edtPassword.Hint = Resources.GetString (Resource.String.signup_hint_password);
				edtConfirmPassword.Hint = Resources.GetString (Resource.String.signup_hint_confirm_password);

				edtFirstName.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				edtLastName.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				edtEmail.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				edtPassword.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				edtConfirmPassword.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtSignUpHeader.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				txtSignUpHeader.SetTextColor (Utils.TopNavBackgroundColor);
				txtSwitchMode.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtSwitchMode.SetTextColor (Utils.TopNavBackgroundColor);
				txtForgotPassword.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtForgotPassword.SetTextColor (Utils.TopNavBackgroundColor);
				btnSubmit.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				btnSubmit.SetTextColor (Utils.TopNavBarForegroundColor);
				btnSubmit.SetBackgroundColor (Utils.TopNavBackgroundColor);

				SetUpActionBar ();

				// The guest prompt asks for a new account. Otherwise a profile kept from an earlier
				// sign-in (its token has run out) means the user has an account and signs in again.
				var account = SharedPreferences.Instance.Account;
				if (!Intent.HasExtra ("AutoRegister") && account != null && !string.IsNullOrEmpty (account.Email)) {
					edtEmail.Text = account.Email;
					SetMode (true);
				} else {
					SetMode (false);
				}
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
				if (Utility.App != null && !string.IsNullOrEmpty (Utility.App.ApplicationName)) {
					SupportActionBar.Title = Utility.App.ApplicationName;
				} else {
					SupportActionBar.Title = Resources.GetString (Resource.String.app_name);
				}
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		/// <summary>
		/// Login mode hides the name and confirm fields and shows the forgotten-password link.
		/// </summary>
		void SetMode (bool login)
		{
			isLoginMode = login;
			if (login) {
				lytName.Visibility = ViewStates.Gone;
				lytConfirmPassword.Visibility = ViewStates.Gone;
				txtForgotPassword.Visibility = ViewStates.Visible;
				txtSignUpHeader.Text = Resources.GetString (Resource.String.signup_header_login);
				btnSubmit.Text = Resources.GetString (Resource.String.str_login);
				txtSwitchMode.Text = Resources.GetString (Resource.String.signup_switch_to_create);
			} else {
				lytName.Visibility = ViewStates.Visible;
				lytConfirmPassword.Visibility = ViewStates.Visible;
				txtForgotPassword.Visibility = ViewStates.Gone;
				txtSignUpHeader.Text = Resources.GetString (Resource.String.signup_header_create);
				btnSubmit.Text = Resources.GetString (Resource.String.signup_button_create);
				txtSwitchMode.Text = Resources.GetString (Resource.String.signup_switch_to_login);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			btnSubmit.Click += BtnSubmit_Click;
			txtSwitchMode.Click += TxtSwitchMode_Click;
			txtForgotPassword.Click += TxtForgotPassword_Click;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			btnSubmit.Click -= BtnSubmit_Click;
			txtSwitchMode.Click -= TxtSwitchMode_Click;
			txtForgotPassword.Click -= TxtForgotPassword_Click;
		}

		void TxtSwitchMode_Click (object sender, EventArgs e)
		{
			SetMode (!isLoginMode);
		}

		async void BtnSubmit_Click (object sender, EventArgs e)
		{
			if (isApiInProgress) {
				return;
			}
			try {
				if (!Utils.IsNetworkAvailable) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.str_network_error));
					return;
				}
				string email = edtEmail.Text.Trim ();
				string password = edtPassword.Text;
				if (string.IsNullOrEmpty (email) || string.IsNullOrEmpty (password)) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.str_enter_username_password));
					return;
				}
				if (!Utils.ValidateEmail (email)) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.str_invalid_email));
					return;
				}
				if (!isLoginMode) {
					if (string.IsNullOrWhiteSpace (edtFirstName.Text)) {
						Utils.CustomToast (this, Resources.GetString (Resource.String.signup_enter_first_name));
						return;
					}
					if (password != edtConfirmPassword.Text) {
						Utils.CustomToast (this, Resources.GetString (Resource.String.signup_password_mismatch));
						return;
					}
				}

				Utils.HideKeyboard (edtPassword);
				isApiInProgress = true;
				LoadingIndicator.Instance.Show (this, Resources.GetString (Resource.String.please_wait));

				bool isDone;
				if (isLoginMode) {
					isDone = await Login (email, password);
				} else {
					isDone = await CreateAccount (email, password);
				}

				LoadingIndicator.Instance.Dismiss ();
				isApiInProgress = false;

				if (isDone) {
					SplashScreenActivity.RegisterForPush (this);
					SplashScreenActivity.OpenEventScreen (this, false);
					Finish ();
				}
			} catch (Exception ex) {
				LoadingIndicator.Instance.Dismiss ();
				isApiInProgress = false;
				Utility.ExceptionHandler (this.Class.Name, "BtnSubmit_Click", ex);
			}
		}

		/// <summary>
		/// Registers the account (mAccount/Register) and signs in with the same email and password.
		/// A refusal shows the server's message.
		/// </summary>
		async Task<bool> CreateAccount (string email, string password)
		{
			UserService userService = new UserService ();
			JObject payload = new JObject ();
			payload.Add ("FirstName", edtFirstName.Text.Trim ());
			payload.Add ("LastName", edtLastName.Text.Trim ());
			payload.Add ("Email", email);
			payload.Add ("Password", password);
			payload.Add ("ConfirmPassword", edtConfirmPassword.Text);
			payload.Add ("AppId", Utility.ApplicationId);

			JResponse response = await userService.Register (payload);
			if (response.Status != "Success") {
				ShowError (response.ErrorMessage);
				return false;
			}
			return await Login (email, password);
		}

		/// <summary>
		/// Gets a token ("token"), clears the data cached for the guest, then gets the user
		/// (Account/Login, which keeps it in SQLite) and the profile (mAccount/GetProfile), and
		/// marks the user as registered and signed in.
		/// </summary>
		async Task<bool> Login (string email, string password)
		{
			UserService userService = new UserService ();
			JResponse tokenResponse = await userService.PostToken (email, password);
			if (tokenResponse.Status != "Success" || tokenResponse.Result == null) {
				ShowError (tokenResponse.ErrorMessage);
				return false;
			}
			Users tokenUser = tokenResponse.Result.ToString ().Deserialize<Users> ();
			if (tokenUser == null || string.IsNullOrEmpty (tokenUser.AccessToken)) {
				ShowError (tokenResponse.ErrorMessage);
				return false;
			}
			SplashScreenActivity.SaveToken (tokenUser);
			// What is cached was loaded for the guest before: the user's own flags (check-ins,
			// likes, follows) are loaded again, as after a change of app.
			DataBase.Instance.DeleteDBData ();
			SharedPreferences.Instance.IsSetLocalNotification = false;
			SharedPreferences.Instance.EventId = null;
			Utility.EventId = 0;

			// Account/Login stores the user row; the token answer stands in when it gives none.
			Users user = tokenUser;
			JResponse loginResponse = await APIClient.Instance.GetLogin (email, password);
			if (loginResponse != null && loginResponse.Result != null) {
				user = loginResponse.Result.ToString ().Deserialize<Users> ();
			} else {
				SQLClient<Users>.Instance.InsertOrReplace (tokenUser);
			}
			Utility.CurrentUser = user;

			Profile profile = null;
			using (ProfileService profileService = new ProfileService ()) {
				profile = await profileService.GetAsync ();
			}
			if (profile == null) {
				profile = Newtonsoft.Json.JsonConvert.SerializeObject (user).Deserialize<Profile> ();
			}
			SharedPreferences.Instance.Account = profile;
			SharedPreferences.Instance.IsRegisteredUser = true;
			SharedPreferences.Instance.IsUserLogin = true;
			return true;
		}

		/// <summary>
		/// Sends a reset for the email in the box (Account/ForgotPassword) and shows the outcome.
		/// </summary>
		async void TxtForgotPassword_Click (object sender, EventArgs e)
		{
			if (isApiInProgress) {
				return;
			}
			try {
				if (!Utils.IsNetworkAvailable) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.str_network_error));
					return;
				}
				string email = edtEmail.Text.Trim ();
				if (string.IsNullOrEmpty (email) || !Utils.ValidateEmail (email)) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.str_invalid_email));
					return;
				}
				isApiInProgress = true;
				LoadingIndicator.Instance.Show (this, Resources.GetString (Resource.String.please_wait));
				UserService userService = new UserService ();
				JObject payload = new JObject ();
				payload.Add ("Email", email);
				JResponse response = await userService.ForgotPassword (payload);
				LoadingIndicator.Instance.Dismiss ();
				isApiInProgress = false;
				if (response.Status == "Success") {
					Utils.CustomToast (this, Resources.GetString (Resource.String.signup_reset_sent));
				} else {
					ShowError (response.ErrorMessage);
				}
			} catch (Exception ex) {
				LoadingIndicator.Instance.Dismiss ();
				isApiInProgress = false;
				Utility.ExceptionHandler (this.Class.Name, "TxtForgotPassword_Click", ex);
			}
		}

		void ShowError (string message)
		{
			if (string.IsNullOrEmpty (message)) {
				message = Resources.GetString (Resource.String.api_error);
			}
			Utils.CustomToast (this, message);
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Utils.ExitAnim (this);
		}
	}
}
