/*
 * Lets the user edit their profile. The stored profile fills the boxes at once, and a server copy
 * replaces it only if it arrives before a save starts. Save_Click writes the boxes back into the
 * same Profile object and sends it. The photo runs from the gallery to the cropper through
 * OnActivityResult and leaves the cropped file in newImagePath, which ShowProfile and Save_Click
 * both prefer over the profile's link. isApiInProgress is shared by the load and the save, and the
 * click handlers exist only between OnResume and OnPause.
 */
using System;
using System.IO;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.Content;

namespace CalvaZo.Android
{
	/// <summary>
	/// Creates or edits the user's own profile. Shows the stored profile at once, then the server's
	/// (mAccount/GetProfile). A new picture is picked in CustomGalleryActivity and cropped in
	/// CropImageClassActivity. Saving sends the profile (mAccount/SetProfile) and keeps it in
	/// preferences, where the drawer header reads it.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ProfileSettingActivity : BaseActivity
	{
		/// <summary>
		/// OnActivityResult uses these request codes to tell the gallery's answer from the
		/// cropper's answer.
		/// </summary>
		const int PickImageRequest = 1;
		const int CropImageRequest = 2;

		global::Android.Support.V7.Widget.Toolbar toolbar;
		ImageView imgProfilePic;
		TextView txtChangePhoto;
		/// <summary>
		/// There is one box per edited field; ShowProfile fills them and Save_Click reads them
		/// back.
		/// </summary>
		EditText edtFirstName, edtLastName, edtPosition, edtCompany, edtEmail, edtPhone;
		EditText edtWebsite, edtTwitter, edtLinkedIn, edtFacebook, edtInstagram, edtGooglePlus;
		/// <summary>
		/// The profile being edited; fields the screen has no box for are kept as they were.
		/// </summary>
		Profile profile;
		/// <summary>
		/// Local path of the cropped new picture, or null while the picture is unchanged.
		/// </summary>
		string newImagePath;
		/// <summary>
		/// True from the start of a save until its answer is handled. Save_Click checks it against
		/// double taps, and OnCreate checks it before applying the server copy.
		/// </summary>
		bool isApiInProgress;

		/// <summary>
		/// As an async void method it returns to Android at the first await, so the boxes are
		/// already filled and editable while GetAsync runs.
		/// </summary>
		protected override async void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_profile_setting);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				imgProfilePic = FindViewById<ImageView> (Resource.Id.imgProfilePic);
				txtChangePhoto = FindViewById<TextView> (Resource.Id.txtChangePhoto);
				edtFirstName = FindViewById<EditText> (Resource.Id.edtFirstName);
				edtLastName = FindViewById<EditText> (Resource.Id.edtLastName);
				edtPosition = FindViewById<EditText> (Resource.Id.edtPosition);
				edtCompany = FindViewById<EditText> (Resource.Id.edtCompany);
				edtEmail = FindViewById<EditText> (Resource.Id.edtEmail);
				edtPhone = FindViewById<EditText> (Resource.Id.edtPhone);
				edtWebsite = FindViewById<EditText> (Resource.Id.edtWebsite);
				edtTwitter = FindViewById<EditText> (Resource.Id.edtTwitter);
				edtLinkedIn = FindViewById<EditText> (Resource.Id.edtLinkedIn);
				edtFacebook = FindViewById<EditText> (Resource.Id.edtFacebook);
				edtInstagram = FindViewById<EditText> (Resource.Id.edtInstagram);
				edtGooglePlus = FindViewById<EditText> (Resource.Id.edtGooglePlus);

				txtChangePhoto.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtChangePhoto.Text = Strings.GetString ("Camera");
				txtChangePhoto.SetTextColor (Utils.TopNavBackgroundColor);

				SetHint (edtFirstName, Resource.String.signup_hint_first_name);
				SetHint (edtLastName, Resource.String.signup_hint_last_name);
				SetHint (edtPosition, Resource.String.profile_hint_position);
				SetHint (edtCompany, Resource.String.profile_hint_company);
				SetHint (edtEmail, Resource.String.signup_hint_email);
				SetHint (edtPhone, Resource.String.profile_hint_phone);
				SetHint (edtWebsite, Resource.String.profile_hint_website);
				SetHint (edtTwitter, Resource.String.profile_hint_twitter);
				SetHint (edtLinkedIn, Resource.String.profile_hint_linkedin);
				SetHint (edtFacebook, Resource.String.profile_hint_facebook);
				SetHint (edtInstagram, Resource.String.profile_hint_instagram);
				SetHint (edtGooglePlus, Resource.String.profile_hint_googleplus);

				SetUpActionBar ();

				// A first-time user has no stored account, so an empty Profile is used and every
				// box starts blank.
				profile = SharedPreferences.Instance.Account ?? new Profile ();
				ShowProfile ();

				if (Utils.IsNetworkAvailable) {
					Profile serverProfile;
					using (ProfileService service = new ProfileService ()) {
						serverProfile = await service.GetAsync ();
					}
					// Only before the user starts a save, so typed changes are not overwritten
					// by a late answer.
					if (serverProfile != null && !isApiInProgress) {
						profile = serverProfile;
						// The server copy is stored as well, so the drawer header and the next
						// visit see it.
						SharedPreferences.Instance.Account = serverProfile;
						ShowProfile ();
					}
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		/// <summary>
		/// Sets the hint text and the light font on one box; OnCreate calls it once for each box.
		/// </summary>
		void SetHint (EditText editText, int resourceId)
		{
			editText.Hint = Resources.GetString (resourceId);
			editText.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
		}

		void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = Resources.GetString (Resource.String.profile_setting_title);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.cancelIcon);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		/// <summary>
		/// Copies profile into the boxes; it runs once with the stored copy and again with the
		/// server copy. The picture is chosen in this order: a cropped local file, then the
		/// profile's remote link with the user drawable as placeholder, then the generic
		/// placeholder. Because the local file wins, a server copy that arrives after a crop does
		/// not hide the new picture.
		/// </summary>
		void ShowProfile ()
		{
			try {
				edtFirstName.Text = profile.FirstName;
				edtLastName.Text = profile.LastName;
				edtPosition.Text = profile.Position;
				edtCompany.Text = profile.Company;
				edtEmail.Text = profile.Email;
				edtPhone.Text = profile.Phone;
				edtWebsite.Text = profile.WebsiteUrl;
				edtTwitter.Text = profile.TwitterUsername;
				edtLinkedIn.Text = profile.LinkedUrl;
				edtFacebook.Text = profile.FacebookUrl;
				edtInstagram.Text = profile.InstagramUrl;
				edtGooglePlus.Text = profile.GooglePlus;
				if (!string.IsNullOrEmpty (newImagePath)) {
					Utils.SetLocalImage (this, 0, imgProfilePic, newImagePath);
				} else if (!string.IsNullOrEmpty (profile.ImagePath)) {
					Utils.SetRemoteImage (imgProfilePic, profile.ImagePath, true, true, ContextCompat.GetDrawable (this, Resource.Drawable.ic_user_dp), Utils.ThumbnailSize.Medium);
				} else {
					Utils.SetPlaceHolder (this, imgProfilePic);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "ShowProfile", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// The handlers are attached here and removed in OnPause, so a resume never adds them
			// twice.
			imgProfilePic.Click += ChangePhoto_Click;
			txtChangePhoto.Click += ChangePhoto_Click;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			imgProfilePic.Click -= ChangePhoto_Click;
			txtChangePhoto.Click -= ChangePhoto_Click;
		}

		/// <summary>
		/// Opens the gallery for a single photo; the answer comes to OnActivityResult.
		/// </summary>
		void ChangePhoto_Click (object sender, EventArgs e)
		{
			try {
				Intent intent = new Intent (this, typeof(CustomGalleryActivity));
				intent.SetAction (ActionGallery.ACTION_PICK);
				StartActivityForResult (intent, PickImageRequest);
				Utils.EnterAnim (this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "ChangePhoto_Click", ex);
			}
		}

		/// <summary>
		/// The picked photo ("path") goes to the cropper; the cropped file ("Path") becomes the new
		/// picture.
		/// </summary>
		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			try {
				// A cancelled pick or crop comes back without Ok or without data, and the picture
				// stays as it was.
				if (resultCode != Result.Ok || data == null) {
					return;
				}
				if (requestCode == PickImageRequest) {
					// The gallery answers with an array of paths and only the first is cropped;
					// for example, ["/a.jpg", "/b.jpg"] sends /a.jpg to the cropper.
					string[] paths = data.GetStringArrayExtra ("path");
					if (paths != null && paths.Length > 0 && !string.IsNullOrEmpty (paths [0])) {
						Intent intent = new Intent (this, typeof(CropImageClassActivity));
						intent.PutExtra ("Path", paths [0]);
						StartActivityForResult (intent, CropImageRequest);
					}
				} else if (requestCode == CropImageRequest) {
					string path = data.GetStringExtra ("Path");
					if (!string.IsNullOrEmpty (path)) {
						// The path is kept until a save, where the file is read and sent.
						// profile.ImagePath is not touched here, so leaving without saving keeps
						// the old picture.
						newImagePath = path;
						Utils.SetLocalImage (this, 0, imgProfilePic, newImagePath);
					}
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnActivityResult", ex);
			}
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			try {
				// Adds the Save text action, whose own view calls Save_Click.
				Utils.SetTextAction (this, menu, Resources.GetString (Resource.String.profile_save), Save_Click);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreateOptionsMenu", ex);
			}
			return base.OnCreateOptionsMenu (menu);
		}

		/// <summary>
		/// Sends the profile with the boxes' values. A new picture travels inline, as image data
		/// behind Utility.byteArrayPrefix. The server's copy (its Result, or a fresh GetProfile)
		/// is what gets stored, so the picture is kept as the server's link.
		/// </summary>
		async void Save_Click (object sender, EventArgs e)
		{
			// A second tap while a save is running is ignored.
			if (isApiInProgress) {
				return;
			}
			try {
				if (!Utils.IsNetworkAvailable) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.str_network_error));
					return;
				}
				// First name is the only required box. The e-mail is checked only when something
				// was typed, so an empty e-mail passes.
				if (string.IsNullOrWhiteSpace (edtFirstName.Text)) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.signup_enter_first_name));
					return;
				}
				if (!string.IsNullOrWhiteSpace (edtEmail.Text) && !Utils.ValidateEmail (edtEmail.Text.Trim ())) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.str_invalid_email));
					return;
				}

				Utils.HideKeyboard (edtFirstName);
				isApiInProgress = true;
				LoadingIndicator.Instance.Show (this, Resources.GetString (Resource.String.please_wait));

				// Every box is trimmed before it goes into profile, so a box holding only spaces
				// is sent as an empty string.
				profile.FirstName = edtFirstName.Text.Trim ();
				profile.LastName = edtLastName.Text.Trim ();
				profile.Position = edtPosition.Text.Trim ();
				profile.Company = edtCompany.Text.Trim ();
				profile.Email = edtEmail.Text.Trim ();
				profile.Phone = edtPhone.Text.Trim ();
				profile.WebsiteUrl = edtWebsite.Text.Trim ();
				profile.TwitterUsername = edtTwitter.Text.Trim ();
				profile.LinkedUrl = edtLinkedIn.Text.Trim ();
				profile.FacebookUrl = edtFacebook.Text.Trim ();
				profile.InstagramUrl = edtInstagram.Text.Trim ();
				profile.GooglePlus = edtGooglePlus.Text.Trim ();
				// If the file is missing, the old ImagePath link is sent unchanged. For a 3-byte
				// file the value is the prefix followed by 4 Base64 characters.
				if (!string.IsNullOrEmpty (newImagePath) && File.Exists (newImagePath)) {
					profile.ImagePath = Utility.byteArrayPrefix + Convert.ToBase64String (File.ReadAllBytes (newImagePath));
				}

				JResponse response;
				using (ProfileService service = new ProfileService ()) {
					response = await service.SetProfile (profile);
					// Only a Success answer stores anything. Result is JSON text turned back into
					// a Profile; when it is null or yields no profile, GetAsync is tried, and the
					// profile that was sent is the last fallback.
					if (response != null && response.Status == "Success") {
						Profile saved = null;
						if (response.Result != null) {
							saved = response.Result.ToString ().Deserialize<Profile> ();
						}
						if (saved == null) {
							saved = await service.GetAsync ();
						}
						SharedPreferences.Instance.Account = saved ?? profile;
					}
				}

				// The indicator and the flag are cleared before the outcome is shown, so a failed
				// save can be retried at once.
				LoadingIndicator.Instance.Dismiss ();
				isApiInProgress = false;

				if (response != null && response.Status == "Success") {
					Utils.CustomToast (this, Resources.GetString (Resource.String.profile_saved));
					Finish ();
					Utils.ExitAnim (this);
				} else if (response != null && !string.IsNullOrEmpty (response.ErrorMessage)) {
					Utils.CustomToast (this, response.ErrorMessage);
				} else {
					Utils.CustomToast (this, Resources.GetString (Resource.String.api_error));
				}
			} catch (Exception ex) {
				// On an exception the indicator and the flag are still reset, so the screen does
				// not stay blocked.
				LoadingIndicator.Instance.Dismiss ();
				isApiInProgress = false;
				Utility.ExceptionHandler (this.Class.Name, "Save_Click", ex);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			try {
				// The home button carries the cancel icon, so it leaves without saving.
				if (item.ItemId == global::Android.Resource.Id.Home) {
					OnBackPressed ();
					return true;
				}
				// The action's own view handles taps; a selection of the item does the same.
				if (item.ItemId == Resource.Id.action_save) {
					Save_Click (item, EventArgs.Empty);
					return true;
				}
				return base.OnOptionsItemSelected (item);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnOptionsItemSelected", ex);
				return base.OnOptionsItemSelected (item);
			}
		}

		/// <summary>
		/// Back leaves without saving, just like the home button; the stored profile changes only
		/// when a save succeeds.
		/// </summary>
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Utils.ExitAnim (this);
		}
	}
}
