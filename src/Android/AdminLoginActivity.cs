/*
 * Provides the portrait admin sign-in screen. OnCreate binds and styles the views. OnResume and
 * OnPause attach and detach the two button handlers, which then act on the typed email, password
 * and application id. Login checks the fields, fetches the application settings for the id and
 * asks for an admin token. On success it stores the credentials and opens the application list,
 * but only the first time a user is registered. Load App instead wipes the local database and the
 * cached session values, records the new application id, deletes the cached feature image, sets up
 * the tables again and restarts from the splash screen with a cleared task stack.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using System.Linq;

namespace CalvaZo.Android
{
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class AdminLoginActivity : BaseActivity
	{
		private LinearLayout lytParent;
		/// <summary>
		/// The icon labels show glyph text from Strings in the icon typeface, while the two header
		/// labels use the light text typeface.
		/// </summary>
		private TextView txtEmailIcon, txtPassWordIcon, txtAppIdIcon, txtHelpIcon, txtHeader, txtAppHeader;
		private EditText edtEmail, edtPassword, edtAppId;
		private Button btnLogin, btnLoadApp;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.AdminLogin);

			// All binding and styling sits in one try block, so an exception here skips the rest
			// of the setup and goes to Utility.ExceptionHandler instead of ending the activity.
			try {
				#region 0. Assign id
				lytParent = FindViewById<LinearLayout> (Resource.Id.root_View);

				txtEmailIcon = FindViewById<TextView> (Resource.Id.txtEmailIcon);
				txtPassWordIcon = FindViewById<TextView> (Resource.Id.txtPassWordIcon);
				txtAppIdIcon = FindViewById<TextView> (Resource.Id.txtAppIdIcon);
				txtHelpIcon = FindViewById<TextView> (Resource.Id.txtHelpIcon);
				txtHeader = FindViewById<TextView> (Resource.Id.txtHeader);
				txtAppHeader = FindViewById<TextView> (Resource.Id.txtAppHeader);

				// The icon typeface is what makes the Strings values assigned further down, such
				// as User and Lock, draw as icons rather than as plain characters.
				txtEmailIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtPassWordIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtAppIdIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtHelpIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtHeader.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtAppHeader.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);

				edtEmail = FindViewById<EditText> (Resource.Id.edtEmail);
				edtPassword = FindViewById<EditText> (Resource.Id.edtPassword);
				edtAppId = FindViewById<EditText> (Resource.Id.edtAppId);
				btnLogin = FindViewById<Button> (Resource.Id.btnLogin);
				btnLoadApp = FindViewById<Button> (Resource.Id.btnLoadApp);
				edtEmail.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				edtPassword.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				edtAppId.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);

				// Colours are kept as string resources and read with Color.ParseColor, so each of
				// these resources must hold text that ParseColor accepts, such as a #RRGGBB value.
				edtEmail.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_SideNavy_HolderTextView)));
				edtPassword.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_SideNavy_HolderTextView)));
				edtAppId.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_SideNavy_HolderTextView)));
				edtAppId.SetHintTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_SideNavy_HolderTextHint)));
				edtPassword.SetHintTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_SideNavy_HolderTextHint)));
				edtEmail.SetHintTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_SideNavy_HolderTextHint)));

				txtEmailIcon.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_SideNavy_HolderTextHint)));
				txtPassWordIcon.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_SideNavy_HolderTextHint)));
				txtAppIdIcon.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_SideNavy_HolderTextHint)));
				txtHelpIcon.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_SideNavy_HolderTextHint)));

				txtHeader.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_Captions)));
				txtAppHeader.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_Captions)));
				btnLogin.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_AlertBoxButtonText)));
				btnLoadApp.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_AlertBoxButtonText)));

				// Mutate gives this button its own drawable state, so tinting the shape_bg layer
				// does not recolour other views that share the same background resource. The
				// current state drawable must be a LayerDrawable that holds a GradientDrawable
				// with id shape_bg, or the casts throw.
				var loginBackground = btnLogin.Background.Mutate ();
				var loginLayers = (LayerDrawable)loginBackground.Current.Mutate ();
				var loginShape = (GradientDrawable)loginLayers.FindDrawableByLayerId (Resource.Id.shape_bg);
				// SrcAtop paints the caption colour only where the shape already has pixels, so
				// the shape's outline and transparent areas are kept.
				loginShape.SetColorFilter (Color.ParseColor (Resources.GetString (Resource.Color.Color_Captions)), PorterDuff.Mode.SrcAtop);
				loginBackground.SetBounds (1, 1, 1, 1);

				var loadappBackground = btnLoadApp.Background.Mutate ();
				var loadappLayers = (LayerDrawable)loadappBackground.Current.Mutate ();
				var loadappShape = (GradientDrawable)loadappLayers.FindDrawableByLayerId (Resource.Id.shape_bg);
				loadappShape.SetColorFilter (Color.ParseColor (Resources.GetString (Resource.Color.Color_Captions)), PorterDuff.Mode.SrcAtop);
				loginBackground.Bounds = new Rect (1, 1, 1, 1);

				//Assign font icons
				txtEmailIcon.Text = Strings.GetString ("User");
				txtPassWordIcon.Text = Strings.GetString ("Lock");
				txtAppIdIcon.Text = Strings.GetString ("PhoneNew");
				txtHelpIcon.Text = Strings.GetString ("Question");

				//Assign btn name
				btnLogin.Text = Resources.GetString (Resource.String.str_login);

				//Change status bar bgcolor
				if ((int)Build.VERSION.SdkInt > 21) {
					// The check is strictly greater than 21, so on API level 21 itself the status
					// bar keeps the theme's colour.
					Window.SetStatusBarColor (Color.ParseColor (Resources.GetString (Resource.Color.Color_Captions)));
				}
				#endregion
			} catch (Exception ex) {
				Utility.ExceptionHandler (Class.Name, "OnCreate", ex);
			}
		}

		/// <summary>
		/// Handlers are removed on pause and added on resume, so while the screen is visible each
		/// button has exactly one subscription and a tap fires its handler once.
		/// </summary>
		protected override void OnPause ()
		{
			base.OnPause ();
			btnLoadApp.Click -= BtnLoadApp_Click;
			btnLogin.Click -= BtnLogin_Click;
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			btnLoadApp.Click += BtnLoadApp_Click;
			btnLogin.Click += BtnLogin_Click;
		}

		/// <summary>
		/// The handler is async void so a click can await the network calls. Every exception is
		/// caught inside, because no caller can observe errors from an async void method.
		/// </summary>
		async void BtnLogin_Click (object sender, EventArgs e)
		{
			try {
				// The checks run in a fixed order and stop at the first failure with one toast:
				// network, then email and password both present, then application id, then email
				// format. For example, an empty email together with an empty app id shows only the
				// username/password message.
				if (!Utils.IsNetworkAvailable) {
					Utils.CustomToast (this, this.Resources.GetString (Resource.String.str_network_error));
					return;
				}
				if (string.IsNullOrEmpty (edtEmail.Text) || string.IsNullOrEmpty (edtPassword.Text)) {
					Utils.CustomToast (this, this.Resources.GetString (Resource.String.str_enter_username_password));
					return;
				}
				else if (string.IsNullOrEmpty (edtAppId.Text)) {
					Utils.CustomToast (this, this.Resources.GetString (Resource.String.str_enter_appId));
					return;
				} else if (!Utils.ValidateEmail (edtEmail.Text)) {
					Utils.CustomToast (this, this.Resources.GetString (Resource.String.str_invalid_email));
					return;
				} else if (string.IsNullOrEmpty (edtPassword.Text)) {
					Utils.CustomToast(this, this.Resources.GetString (Resource.String.str_enter_password));
					return;
				}

				UserService userService = new UserService ();
				// Convert.ToInt32 throws on a non-numeric or overflowing id such as 12a. That
				// exception goes to the catch below and Utility.ExceptionHandler, not to a
				// validation toast.
				JResponse jsonResponse = await Utils.GetAppSettings (this, Convert.ToInt32 (edtAppId.Text), "AdminLogin");

				// If the settings request does not succeed, the method ends here without showing
				// any message.
				if (jsonResponse.IsSuccess) { // For new Json Types
					ApplicationSettings appSettings = Newtonsoft.Json.JsonConvert.DeserializeObject<ApplicationSettings> (jsonResponse.Result.ToString ());
					// The token request runs only when Utility.App.Id converts to a value above
					// zero.
					if (Convert.ToInt32 (Utility.App.Id) > 0) {
						JResponse resultMsg = await userService.PostToken (edtEmail.Text, edtPassword.Text,
							IsAdmin: true);
						if (resultMsg.IsSuccess) {
							// The credentials are written to shared preferences before any
							// navigation happens.
							SaveEmail (true);
							// Navigation happens only on the first successful admin login. If
							// IsRegisteredUser is already true, the screen stays open and only the
							// transition animation runs.
							if (!SharedPreferences.Instance.IsRegisteredUser) {
								SharedPreferences.Instance.IsRegisteredUser = true;
								Utils.CustomToast (this, this.Resources.GetString (Resource.String.str_admin_login_success));
								var intent = new Intent (this, typeof (ApplicationListActivity));
								// ClearTop, ClearTask and NewTask together start the list in a
								// fresh task, so pressing back does not return to this login
								// screen.
								intent.AddFlags (ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.NewTask);
								this.StartActivity (intent);
							}
							Utils.EnterAnim (this);
						} else {
							this.RunOnUiThread (() => {
								// The text shown is whatever ErrorMessage the token call returned,
								// not a string resource.
								Utils.CustomToast (this, resultMsg.ErrorMessage);
							});
						}
					}
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name, "BtnLogin_Click", ex);
			}
		}

		/// <summary>
		/// Writes the typed admin email and password to shared preferences. Given false it does
		/// nothing, and the only caller in this class passes true after a successful token request.
		/// </summary>
		private void SaveEmail (bool isClicked)
		{
			if (isClicked) {
				SharedPreferences.Instance.AdminEmail = edtEmail.Text;
				SharedPreferences.Instance.AdminPassword = edtPassword.Text;
			}
		}

		/// <summary>
		/// Switching apps needs only a non-empty application id. An empty id returns silently with
		/// no toast, unlike the login path.
		/// </summary>
		void BtnLoadApp_Click (object sender, EventArgs e)
		{
			if (!Utils.IsNetworkAvailable) {
				Utils.CustomToast (this, this.Resources.GetString (Resource.String.str_network_error));
				return;
			}
			if (string.IsNullOrEmpty (edtAppId.Text)) {
				return;
			}

			// The local data and the session values below are reset before the new id is saved, so
			// the previous application's user, token, event and account are gone when the splash
			// screen starts.
			DataBase.Instance.DeleteDBData ();

			SharedPreferences.Instance.IsRegisteredUser = false;
			SharedPreferences.Instance.IsUserLogin = false;
			SharedPreferences.Instance.AuthToken = null;
			SharedPreferences.Instance.TokenExpiryDate = DateTime.MaxValue;
			SharedPreferences.Instance.EventId = null;
			SharedPreferences.Instance.Account = null;
			SharedPreferences.Instance.IsAppSelected = true;

			#region 0.0 save Application ID in Utility and SharedPreferences
			Utility.ApplicationId = edtAppId.Text;
			SharedPreferences.Instance.ApplicationId = edtAppId.Text;
			#endregion
			#region 0.1 Delete FeatureImage
			// DeleteFile is given only the file name, so it resolves that name against this
			// activity's private files directory.
			var folderPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal);
			string[] filePath = { folderPath, "FeatureImage.png" };
			var imagePath = System.IO.Path.Combine (folderPath, "FeatureImage.png");
			string path = String.Join ("/", filePath);
			if (System.IO.File.Exists (path))
				DeleteFile ("FeatureImage.png");
			#endregion
			#region 0.2 Delete App settings table in local database
			// The application settings rows are cleared explicitly before
			// Utility.InitializeDatabase sets up the tables again.
			SQLClient<ApplicationSettings>.Instance.DeleteAll ();
			#endregion
			#region 0.3 Clear local db and Initialize db tables
			Utility.InitializeDatabase ();
			#endregion
			#region 0.4 Clear stack and Start SplashScreen
			var intent = new Intent (this, typeof (SplashScreenActivity));
			intent.AddFlags (ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.NewTask);
			// The From extra with the value AdminLoadApp lets the splash screen tell this launch
			// apart from its other starts.
			intent.PutExtra ("From", "AdminLoadApp");
			this.StartActivity (intent);
			Utils.EnterAnim (this);
			// Finish ends this activity right after the splash screen and its enter animation have
			// been started.
			this.Finish ();
			#endregion
		}

	}
}
