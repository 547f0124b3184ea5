using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
	/// <summary>
	/// Writes a post for the current event: a text and any photos or a video picked in
	/// CustomGalleryActivity, listed below the text with a remove button each. Posting sends it
	/// through PostService, which stores it and tells the open feeds (OnPostChange), and closes.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class WritePostActivity : BaseActivity
	{
		const int PickMediaRequest = 1;

		global::Android.Support.V7.Widget.Toolbar toolbar;
		EditText edtPost;
		ListView lstMedia;
		LinearLayout lytAddMedia;
		TextView txtAddMediaIcon, txtAddMedia;
		WritePostGalleryAdapter adapter;
		bool isApiInProgress;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_write_post);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				edtPost = FindViewById<EditText> (Resource.Id.edtPost);
				lstMedia = FindViewById<ListView> (Resource.Id.lstMedia);
				lytAddMedia = FindViewById<LinearLayout> (Resource.Id.lytAddMedia);
				txtAddMediaIcon = FindViewById<TextView> (Resource.Id.txtAddMediaIcon);
				txtAddMedia = FindViewById<TextView> (Resource.Id.txtAddMedia);

				edtPost.Hint = Resources.GetString (Resource.String.writepost_hint);
				edtPost.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtAddMediaIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtAddMediaIcon.Text = Strings.GetString ("Camera");
				txtAddMediaIcon.SetTextColor (Utils.TopNavBackgroundColor);
				txtAddMedia.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				txtAddMedia.SetTextColor (Utils.TopNavBackgroundColor);

				// Post mode: each picked item fills the width and has its own remove button.
				adapter = new WritePostGalleryAdapter (this);
				adapter.AddAll (new List<CustomGallery> (), true);
				lstMedia.Adapter = adapter;

				SetUpActionBar ();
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
				SupportActionBar.Title = Resources.GetString (Resource.String.writepost_title);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.cancelIcon);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			lytAddMedia.Click += AddMedia_Click;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			lytAddMedia.Click -= AddMedia_Click;
		}

		/// <summary>
		/// Opens the gallery for several photos or one video; the picks come to OnActivityResult.
		/// </summary>
		void AddMedia_Click (object sender, EventArgs e)
		{
			try {
				Intent intent = new Intent (this, typeof(CustomGalleryActivity));
				intent.SetAction (ActionGallery.ACTION_MULTIPLE_PICK);
				StartActivityForResult (intent, PickMediaRequest);
				Utils.EnterAnim (this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "AddMedia_Click", ex);
			}
		}

		/// <summary>
		/// The gallery answers with its selection as JSON under "media"; it is added after what is
		/// already listed. A picked video is the item that carries a video file path.
		/// </summary>
		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			try {
				if (requestCode != PickMediaRequest || resultCode != Result.Ok || data == null) {
					return;
				}
				string json = data.GetStringExtra ("media");
				if (string.IsNullOrEmpty (json)) {
					return;
				}
				List<CustomGallery> picked = JsonConvert.DeserializeObject<List<CustomGallery>> (json);
				List<CustomGallery> all = adapter.data.ToList ();
				foreach (var item in picked) {
					if (!string.IsNullOrEmpty (item.videoSdCardPath)) {
						item.mediaSelected = SelectedMedia.Videos;
					}
					item.IsSelected = false;
					all.Add (item);
				}
				adapter.AddAll (all, true);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnActivityResult", ex);
			}
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			try {
				Utils.SetTextAction (this, menu, Resources.GetString (Resource.String.writepost_post), Post_Click);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreateOptionsMenu", ex);
			}
			return base.OnCreateOptionsMenu (menu);
		}

		/// <summary>
		/// Sends the text and the listed media. A post needs a text or at least one item.
		/// </summary>
		async void Post_Click (object sender, EventArgs e)
		{
			if (isApiInProgress) {
				return;
			}
			try {
				string text = edtPost.Text.Trim ();
				List<CustomGallery> media = adapter.data.ToList ();
				if (string.IsNullOrEmpty (text) && media.Count == 0) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.writepost_empty));
					return;
				}
				if (!Utils.IsNetworkAvailable) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.str_network_error));
					return;
				}

				Utils.HideKeyboard (edtPost);
				isApiInProgress = true;
				LoadingIndicator.Instance.Show (this, Resources.GetString (Resource.String.Dashboardpage_Sync_txt));
				// A picked video carries its file in videoSdCardPath (SdCardPath is its thumbnail).
				List<string> imagePaths = media.Where (x => string.IsNullOrEmpty (x.videoSdCardPath)).Select (x => x.SdCardPath).ToList ();
				List<string> videoPaths = media.Where (x => !string.IsNullOrEmpty (x.videoSdCardPath)).Select (x => x.videoSdCardPath).ToList ();
				JResponse<Post> response;
				using (PostService service = new PostService ()) {
					// The service stores the new post and announces it through OnPostChange.
					response = await service.SavePost (text, imagePaths, videoPaths);
				}
				LoadingIndicator.Instance.Dismiss ();
				isApiInProgress = false;

				if (response != null && response.Status == "Success") {
					Finish ();
					Utils.ExitAnim (this);
				} else if (response != null && !string.IsNullOrEmpty (response.ErrorMessage)) {
					Utils.CustomToast (this, response.ErrorMessage);
				} else {
					Utils.CustomToast (this, Resources.GetString (Resource.String.api_error));
				}
			} catch (Exception ex) {
				LoadingIndicator.Instance.Dismiss ();
				isApiInProgress = false;
				Utility.ExceptionHandler (this.Class.Name, "Post_Click", ex);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			try {
				if (item.ItemId == global::Android.Resource.Id.Home) {
					OnBackPressed ();
					return true;
				}
				// The action's own view handles taps; a selection of the item does the same.
				if (item.ItemId == Resource.Id.action_save) {
					Post_Click (item, EventArgs.Empty);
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
			Utils.HideKeyboard (edtPost);
			base.OnBackPressed ();
			Utils.ExitAnim (this);
		}
	}
}
