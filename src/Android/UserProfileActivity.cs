using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
	/// <summary>
	/// A person's profile: picture, name, position and follow counts above their posts, which
	/// UserProfileRecyclerAdapter lists under a follow/message header. The person comes as JSON in
	/// the "User" extra (a By, a Participant or a post's author); the drawer opens the user's own
	/// profile with screenType "MainActivity" and the stored Profile, and then offers editing.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class UserProfileActivity : BaseActivity
	{
		public global::Android.Support.V7.Widget.Toolbar toolbar;
		public AppBarLayout appbarLayout;
		/// <summary>
		/// Set once a page brings fewer than Utility.Limit posts; the adapter then drops its loader
		/// row and no more pages are asked for.
		/// </summary>
		public bool loadComplete;
		/// <summary>
		/// The posts shown, newest first. The adapter holds this same list.
		/// </summary>
		public List<Post> feedList = new List<Post> ();

		RecyclerView recyclerProfile;
		LinearLayoutManager manager;
		RecyclerEndlessScrollListener scrollListener;
		UserProfileRecyclerAdapter adapter;
		LinearLayout lytLoader;
		ImageView imgProfile;
		TextView txtProfileName, txtProfileDesignation, txtFollowCount, txtFollowingCount;
		By _user;
		/// <summary>
		/// The signed-in user's own profile: no follow/message header, and an edit action.
		/// </summary>
		bool isOwnProfile;
		/// <summary>
		/// Set when the editor is opened, so the header is shown again from the saved profile on
		/// return.
		/// </summary>
		bool isEditorOpened;
		bool IsApiInProgress;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_user_profile);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				appbarLayout = FindViewById<AppBarLayout> (Resource.Id.appbarProfile);
				recyclerProfile = FindViewById<RecyclerView> (Resource.Id.recyclerProfile);
				lytLoader = FindViewById<LinearLayout> (Resource.Id.lyt_loader);
				imgProfile = FindViewById<ImageView> (Resource.Id.imgProfile);
				txtProfileName = FindViewById<TextView> (Resource.Id.txtProfileName);
				txtProfileDesignation = FindViewById<TextView> (Resource.Id.txtProfileDesignation);
				txtFollowCount = FindViewById<TextView> (Resource.Id.txtFollowCount);
				txtFollowingCount = FindViewById<TextView> (Resource.Id.txtFollowingCount);

				txtProfileName.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				txtProfileDesignation.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtFollowCount.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtFollowingCount.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtProfileName.SetTextColor (Utils.TopNavBarForegroundColor);
				txtProfileDesignation.SetTextColor (Utils.TopNavBarForegroundColor);
				txtFollowCount.SetTextColor (Utils.TopNavBarForegroundColor);
				txtFollowingCount.SetTextColor (Utils.TopNavBarForegroundColor);
				appbarLayout.SetBackgroundColor (Utils.TopNavBackgroundColor);
				lytLoader.Visibility = ViewStates.Visible;

				if (Intent.GetStringExtra ("screenType") == "MainActivity") {
					isOwnProfile = true;
					Profile profile = null;
					if (!string.IsNullOrEmpty (Intent.GetStringExtra ("Profile"))) {
						profile = Intent.GetStringExtra ("Profile").Deserialize<Profile> ();
					}
					_user = OwnUser (profile ?? SharedPreferences.Instance.Account);
				} else {
					_user = Intent.GetStringExtra ("User").Deserialize<By> ();
					// A tap on one's own name elsewhere also lands here as one's own profile.
					isOwnProfile = _user != null && Utility.CurrentUser != null && _user.UserId == Utility.CurrentUser.Id;
				}

				SetUpActionBar ();
				ShowUser ();

				manager = new LinearLayoutManager (this);
				recyclerProfile.SetLayoutManager (manager);
				scrollListener = new RecyclerEndlessScrollListener (manager, null, this);
				recyclerProfile.AddOnScrollListener (scrollListener);
				scrollListener.LoadMore += (page) => {
					LoadAPI (APIGetType.LoadMore);
				};

				LoadAPI (APIGetType.FirstTime);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		/// <summary>
		/// The own profile as a By: the details of the Profile with the id of the signed-in user,
		/// since a Profile carries no id.
		/// </summary>
		By OwnUser (Profile profile)
		{
			By user = new By ();
			user.UserId = Utility.CurrentUser != null ? Utility.CurrentUser.Id : null;
			if (profile != null) {
				user.FirstName = profile.FirstName;
				user.FirstName1 = profile.FirstName1;
				user.LastName = profile.LastName;
				user.LastName1 = profile.LastName1;
				user.Position = profile.Position;
				user.Position1 = profile.Position1;
				user.Company = profile.Company;
				user.Company1 = profile.Company1;
				user.ImagePath = profile.ImagePath;
				user.FollowCount = profile.FollowCount;
				user.FollowingCount = profile.FollowingCount;
			}
			return user;
		}

		void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = string.Empty;
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_arrow);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		void ShowUser ()
		{
			try {
				if (_user == null) {
					return;
				}
				string name = string.Format ("{0} {1}", _user.LocaleFirstName, _user.LocaleLastName).Trim ();
				txtProfileName.Text = name;
				SupportActionBar.Title = name;

				// "Manager At Acme" when both are known, else whichever one is.
				if (!string.IsNullOrEmpty (_user.LocalePosition) && !string.IsNullOrEmpty (_user.LocaleCompany)) {
					txtProfileDesignation.Text = string.Format ("{0} At {1}", _user.LocalePosition, _user.LocaleCompany);
					txtProfileDesignation.Visibility = ViewStates.Visible;
				} else if (!string.IsNullOrEmpty (_user.LocalePosition) || !string.IsNullOrEmpty (_user.LocaleCompany)) {
					txtProfileDesignation.Text = string.IsNullOrEmpty (_user.LocalePosition) ? _user.LocaleCompany : _user.LocalePosition;
					txtProfileDesignation.Visibility = ViewStates.Visible;
				} else {
					txtProfileDesignation.Visibility = ViewStates.Gone;
				}

				txtFollowCount.Text = string.Format (Resources.GetString (Resource.String.profile_followers), _user.FollowCount);
				txtFollowingCount.Text = string.Format (Resources.GetString (Resource.String.profile_following), _user.FollowingCount);

				if (!string.IsNullOrEmpty (_user.ImagePath)) {
					Utils.SetRemoteImage (imgProfile, _user.ImagePath, true, true, ContextCompat.GetDrawable (this, Resource.Drawable.ic_user_dp), Utils.ThumbnailSize.Medium);
				} else {
					Utils.SetPlaceHolder (this, imgProfile);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "ShowUser", ex);
			}
		}

		/// <summary>
		/// Loads the person's posts: the first page, or (LoadMore) the page older than the oldest
		/// shown. Offline, or for a user without an id, the list stays as it is and is complete.
		/// </summary>
		public async Task LoadAPI (APIGetType getType)
		{
			try {
				if (IsApiInProgress || (getType == APIGetType.LoadMore && loadComplete)) {
					return;
				}
				if (!Utils.IsNetworkAvailable || _user == null || string.IsNullOrEmpty (_user.UserId)) {
					loadComplete = true;
					BindData ();
					return;
				}
				IsApiInProgress = true;

				long ticks = 0;
				if (getType == APIGetType.LoadMore && feedList.Count > 0) {
					ticks = feedList.Min (x => x.UpdatedDate).Ticks;
				}

				List<Post> posts;
				using (var service = new PostService ()) {
					posts = await service.GetUserPosts (_user.UserId, getType, ticks);
				}

				if (posts != null) {
					if (getType != APIGetType.LoadMore) {
						feedList.Clear ();
					}
					feedList.AddRange (posts.Where (p => !feedList.Any (x => x.Id == p.Id)));
					feedList.Sort ((a, b) => b.UpdatedDate.CompareTo (a.UpdatedDate));
					loadComplete = posts.Count < Utility.Limit;
				} else {
					loadComplete = true;
				}
				BindData ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LoadAPI", ex);
			}
			IsApiInProgress = false;
		}

		void BindData ()
		{
			try {
				lytLoader.Visibility = ViewStates.Gone;
				if (adapter == null) {
					adapter = new UserProfileRecyclerAdapter (this, feedList, _user, isOwnProfile, false);
					recyclerProfile.SetAdapter (adapter);
				} else {
					adapter.UpdateItem (feedList);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}

		/// <summary>
		/// The own profile offers "Edit", which opens the profile editor.
		/// </summary>
		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			try {
				if (isOwnProfile) {
					Utils.SetTextAction (this, menu, Resources.GetString (Resource.String.profile_edit), EditProfile_Click);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreateOptionsMenu", ex);
			}
			return base.OnCreateOptionsMenu (menu);
		}

		void EditProfile_Click (object sender, EventArgs e)
		{
			try {
				isEditorOpened = true;
				StartActivity (new Intent (this, typeof(ProfileSettingActivity)));
				Utils.EnterAnim (this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "EditProfile_Click", ex);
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
					EditProfile_Click (item, EventArgs.Empty);
					return true;
				}
				return base.OnOptionsItemSelected (item);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnOptionsItemSelected", ex);
				return base.OnOptionsItemSelected (item);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Coming back from the editor, the own header shows the saved profile.
			if (isEditorOpened && SharedPreferences.Instance.Account != null) {
				isEditorOpened = false;
				string userId = _user != null ? _user.UserId : null;
				_user = OwnUser (SharedPreferences.Instance.Account);
				_user.UserId = userId ?? _user.UserId;
				ShowUser ();
			}
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			// Audio of a post stops when the screen leaves the front.
			if (adapter != null && adapter.mediaPlayer != null && adapter.mediaPlayer.IsPlaying) {
				adapter.mediaPlayer.Stop ();
			}
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Utils.ExitAnim (this);
		}
	}
}
