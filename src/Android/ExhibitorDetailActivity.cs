/*
 * Looks up one exhibitor in the local store by the id passed in the starting intent, then fills a
 * detail page from that record. OnCreate finds and styles every view, reads the record and sets
 * the toolbar title. It calls BindData only when the record exists, so an unknown id leaves the
 * page unfilled with a blank title. BindData fills the header, contact rows, HTML profile and file
 * rows. Each file row carries its index as a tag, which FileRow_Click uses to find the file in
 * lstFiles before opening it in WebViewActivity. The follow button is wired only while the
 * activity is resumed, and it redraws from a fresh read of the record after each service call.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Text.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
	/// <summary>
	/// An exhibitor's page ("PeopleId" extra, the exhibitor's Id): the stored exhibitor's logo,
	/// company and booth, a follow button, the contact lines (linked like the sponsor page), the
	/// profile and the exhibitor's files, each of which opens in WebViewActivity.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ExhibitorDetailActivity : BaseActivity
	{
		Toolbar toolbar;
		ImageView imgExhibitorLogo, imgExhibitorFollow;
		RelativeLayout lytExhibitorEmptyLogo;
		TextView txtExhibitorEmptyLogo, txtExhibitorCompany, txtExhibitorBooth, txtExhibitorProfileHeader, txtExhibitorFilesHeader;
		LinearLayout lytExhibitorContacts, lytExhibitorProfile, lytExhibitorFiles, lytExhibitorFileRows;
		WebView webExhibitorProfile;
		/// <summary>
		/// The "PeopleId" extra as received, kept so the follow handler can read the same record
		/// again after the service has changed it.
		/// </summary>
		string exhibitorId;
		/// <summary>
		/// The record shown on the page; null when nothing matches exhibitorId, in which case
		/// BindData never runs and the follow handler returns early.
		/// </summary>
		Exhibitor objExhibitor;
		/// <summary>
		/// The files in the order their rows were built. A row's tag indexes this list, so it may
		/// only be replaced together with the rows, as BindFiles does.
		/// </summary>
		List<Files> lstFiles;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// The layout is set before the try so that every FindViewById below searches this
			// layout.
			SetContentView (Resource.Layout.exhibitor_detail);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				imgExhibitorLogo = FindViewById<ImageView> (Resource.Id.imgExhibitorLogo);
				lytExhibitorEmptyLogo = FindViewById<RelativeLayout> (Resource.Id.lytExhibitorEmptyLogo);
				txtExhibitorEmptyLogo = FindViewById<TextView> (Resource.Id.txtExhibitorEmptyLogo);
				txtExhibitorEmptyLogo.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtExhibitorEmptyLogo.SetTextColor (Utils.TopNavBackgroundColor);
				txtExhibitorCompany = FindViewById<TextView> (Resource.Id.txtExhibitorCompany);
				txtExhibitorCompany.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				txtExhibitorBooth = FindViewById<TextView> (Resource.Id.txtExhibitorBooth);
				txtExhibitorBooth.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				imgExhibitorFollow = FindViewById<ImageView> (Resource.Id.imgExhibitorFollow);
				imgExhibitorFollow.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);

				lytExhibitorContacts = FindViewById<LinearLayout> (Resource.Id.lytExhibitorContacts);
				lytExhibitorProfile = FindViewById<LinearLayout> (Resource.Id.lytExhibitorProfile);
				txtExhibitorProfileHeader = FindViewById<TextView> (Resource.Id.txtExhibitorProfileHeader);
				txtExhibitorProfileHeader.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				webExhibitorProfile = FindViewById<WebView> (Resource.Id.webExhibitorProfile);
				lytExhibitorFiles = FindViewById<LinearLayout> (Resource.Id.lytExhibitorFiles);
				txtExhibitorFilesHeader = FindViewById<TextView> (Resource.Id.txtExhibitorFilesHeader);
				txtExhibitorFilesHeader.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				lytExhibitorFileRows = FindViewById<LinearLayout> (Resource.Id.lytExhibitorFileRows);

				exhibitorId = Intent.GetStringExtra ("PeopleId");
				// The page is built from the stored copy only; nothing is fetched here, so it
				// shows whatever was last saved.
				objExhibitor = SQLClient<Exhibitor>.Instance.GetById (exhibitorId);

				// Runs after the record is loaded because the title is the exhibitor's company.
				SetUpActionBar ();
				if (objExhibitor != null)
					BindData ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Attached here and detached in OnPause, so each resume adds exactly one subscription
			// and taps while paused do nothing.
			imgExhibitorFollow.Click += imgExhibitorFollow_Click;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			imgExhibitorFollow.Click -= imgExhibitorFollow_Click;
		}

		void BindData ()
		{
			try {
				txtExhibitorCompany.Text = objExhibitor.Company;
				if (!string.IsNullOrEmpty (objExhibitor.Booth)) {
					txtExhibitorBooth.Text = objExhibitor.Booth;
					txtExhibitorBooth.Visibility = ViewStates.Visible;
				} else {
					// Gone rather than Invisible, so no empty line is left under the company.
					txtExhibitorBooth.Visibility = ViewStates.Gone;
				}

				// Without a logo the company's first letter stands in, as in the list.
				if (!string.IsNullOrEmpty (objExhibitor.Logo)) {
					imgExhibitorLogo.Visibility = ViewStates.Visible;
					lytExhibitorEmptyLogo.Visibility = ViewStates.Gone;
					Utils.SetRemoteImage (imgExhibitorLogo, objExhibitor.Logo, true, false, ContextCompat.GetDrawable (this, Resource.Drawable.default_userAvatar));
				} else {
					imgExhibitorLogo.Visibility = ViewStates.Gone;
					lytExhibitorEmptyLogo.Visibility = ViewStates.Visible;
					// For example, a company "Blue Harbor" shows "B". When the company is empty
					// too, the letter view keeps whatever text the layout gave it.
					if (!string.IsNullOrEmpty (objExhibitor.Company))
						txtExhibitorEmptyLogo.Text = objExhibitor.Company.Substring (0, 1);
				}
				ShowFollowState ();

				// The contact lines, in the sponsor page's order and with its glyphs.
				lytExhibitorContacts.RemoveAllViews ();
				// AddContact skips empty values, so only filled fields get a row, always in this
				// fixed order.
				AddContact (objExhibitor.Phone, "Phone");
				AddContact (objExhibitor.Email, "MessageFilled");
				AddContact (objExhibitor.Website, "Website");
				AddContact (objExhibitor.Facebook, "Facebook");
				AddContact (objExhibitor.Twitter, "Twitter");
				AddContact (objExhibitor.GooglePlus, "GooglePlus");
				AddContact (objExhibitor.LinkedIn, "LinkedIn");

				// The profile is HTML, shown like the sponsor profile; one made only of tags is
				// left out.
				if (!Utility.IsTagsOnly (objExhibitor.Profile)) {
					lytExhibitorProfile.Visibility = ViewStates.Visible;
					txtExhibitorProfileHeader.Text = Resources.GetString (Resource.String.str_Description);
					// The profile is placed unescaped inside a justified paragraph. The relative
					// stylesheet link resolves against the asset-folder base URL passed to
					// LoadDataWithBaseURL below.
					string text = "<html>\n<head>\n<link rel=\"stylesheet\" href=\"default.css\">\n</head>\n" +
						"<body><p align=justify>" + objExhibitor.Profile + "</p></body></html>";
					webExhibitorProfile.Settings.DefaultFontSize = 16;
					webExhibitorProfile.LoadDataWithBaseURL ("file:///android_asset/", text, "text/html", "UTF-8", string.Empty);
				} else {
					lytExhibitorProfile.Visibility = ViewStates.Gone;
				}

				BindFiles ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}

		/// <summary>
		/// Inflates one exhibitor_detail_row for a non-empty value. Its icon is an icon-font glyph
		/// looked up by name through Strings.GetString. Linkify with MatchOptions.All turns phone
		/// numbers, email addresses and web addresses in the value into tappable links. The row is
		/// inflated without attaching and then added explicitly, so it joins lytExhibitorContacts
		/// exactly once.
		/// </summary>
		void AddContact (string value, string icon)
		{
			if (string.IsNullOrEmpty (value))
				return;
			View row = LayoutInflater.Inflate (Resource.Layout.exhibitor_detail_row, lytExhibitorContacts, false);
			TextView txtIcon = row.FindViewById<TextView> (Resource.Id.txtExhibitorRowIcon);
			txtIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
			txtIcon.SetTextColor (Utils.TopNavBackgroundColor);
			txtIcon.Text = Strings.GetString (icon);
			TextView txtValue = row.FindViewById<TextView> (Resource.Id.txtExhibitorRowText);
			txtValue.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
			// Links are drawn black so linked contact lines look like the plain ones.
			txtValue.SetLinkTextColor (Color.Black);
			txtValue.Text = value;
			Linkify.AddLinks (txtValue, MatchOptions.All);
			lytExhibitorContacts.AddView (row);
		}

		/// <summary>
		/// One row per file, named by its title (or name); the row's tag is its index in lstFiles.
		/// </summary>
		void BindFiles ()
		{
			// The rows and lstFiles are rebuilt together so that row tags always match list
			// positions.
			lytExhibitorFileRows.RemoveAllViews ();
			lstFiles = objExhibitor.Files;
			// A null or empty file list hides the whole files section, header included.
			if (lstFiles == null || lstFiles.Count == 0) {
				lytExhibitorFiles.Visibility = ViewStates.Gone;
				return;
			}
			lytExhibitorFiles.Visibility = ViewStates.Visible;
			txtExhibitorFilesHeader.Text = Resources.GetString (Resource.String.exhibitor_files);
			// For example, three files give rows tagged 0, 1 and 2; tapping the second row reads
			// tag 1 and opens lstFiles[1].
			for (int i = 0; i < lstFiles.Count; i++) {
				View row = LayoutInflater.Inflate (Resource.Layout.exhibitor_detail_row, lytExhibitorFileRows, false);
				TextView txtIcon = row.FindViewById<TextView> (Resource.Id.txtExhibitorRowIcon);
				txtIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtIcon.SetTextColor (Utils.TopNavBackgroundColor);
				txtIcon.Text = Strings.GetString ("AngleRight");
				TextView txtValue = row.FindViewById<TextView> (Resource.Id.txtExhibitorRowText);
				txtValue.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtValue.Text = FileTitle (lstFiles [i]);
				LinearLayout lytRow = row.FindViewById<LinearLayout> (Resource.Id.lytExhibitorRow);
				lytRow.Tag = i;
				// Each row is freshly inflated, so its handler is attached exactly once; old rows
				// are dropped by RemoveAllViews above.
				lytRow.Click += FileRow_Click;
				lytExhibitorFileRows.AddView (row);
			}
		}

		/// <summary>
		/// Returns the first non-empty value of Title, then Name, and otherwise fileName even if
		/// that is empty. For example, an empty Title with Name "Brochure" gives "Brochure".
		/// </summary>
		static string FileTitle (Files file)
		{
			if (!string.IsNullOrEmpty (file.Title))
				return file.Title;
			if (!string.IsNullOrEmpty (file.Name))
				return file.Name;
			return file.fileName;
		}

		void FileRow_Click (object sender, EventArgs e)
		{
			try {
				// The sender is the row's LinearLayout, the view the handler was attached to, and
				// its Tag holds the boxed index set in BindFiles.
				Files file = lstFiles [(int)((LinearLayout)sender).Tag];
				// A stored file name is relative to the image bucket, like the logo.
				string path = file.fileName;
				// Only a non-empty path with no "http" anywhere in it gets the prefix, so full
				// URLs pass unchanged. For example, "docs/a.pdf" becomes Utility.bucketName
				// followed by "docs/a.pdf".
				if (!string.IsNullOrEmpty (path) && !path.Contains ("http"))
					path = string.Format ("{0}{1}", Utility.bucketName, path);

				Intent intent = new Intent (this, typeof(WebViewActivity));
				intent.PutExtra ("Path", path);
				// The same title logic as the row text, so the next screen's title matches the
				// tapped row.
				intent.PutExtra ("Title", FileTitle (file));
				StartActivity (intent);
				Utils.EnterAnim (this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "FileRow_Click", ex);
			}
		}

		void ShowFollowState ()
		{
			// Both drawables go into the same ImageView, whose colour filter set in OnCreate tints
			// either one.
			if (Convert.ToBoolean (objExhibitor.IsFollowing))
				Utils.SetLocalImage (this, Resource.Drawable.checked_list, imgExhibitorFollow);
			else
				Utils.SetLocalImage (this, Resource.Drawable.unchecked_list, imgExhibitorFollow);
		}

		/// <summary>
		/// Follows or unfollows as the exhibitor list does: registered users only, online only,
		/// and only exhibitors with a user account. The service flips the stored state at once, so
		/// the button shows the stored exhibitor afterwards.
		/// </summary>
		async void imgExhibitorFollow_Click (object sender, EventArgs e)
		{
			try {
				// The checks run in this order: a guest is sent to sign-up even when offline, and
				// the network toast comes before the account check.
				if (!SharedPreferences.Instance.IsRegisteredUser) {
					Utils.NavigateToSignUp (this);
					return;
				}
				if (!Utils.IsNetworkAvailable) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.message_Network));
					return;
				}
				// An exhibitor with no user account ignores the tap without any message.
				if (objExhibitor == null || string.IsNullOrEmpty (objExhibitor.AspNetUserId))
					return;

				// The service is disposed as soon as the call completes.
				using (var exhibitorService = new ExhibitorService ()) {
					await exhibitorService.FollowUnFollow (objExhibitor.AspNetUserId);
				}
				// The record is replaced rather than edited, so the next tap uses the stored
				// AspNetUserId. Only the follow icon is redrawn; the rest of the page is not bound
				// again.
				objExhibitor = SQLClient<Exhibitor>.Instance.GetById (exhibitorId);
				ShowFollowState ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "imgExhibitorFollow_Click", ex);
			}
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				// Falls back to an empty title when no record was found.
				SupportActionBar.Title = objExhibitor != null ? objExhibitor.Company : string.Empty;
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_Arrow);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// Every menu item is treated as the up arrow and leads back.
			OnBackPressed ();
			return true;
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			// Back and the up arrow both end here, finishing the activity and then playing
			// Utils.ExitAnim.
			Finish ();
			Utils.ExitAnim (this);
		}
	}
}
