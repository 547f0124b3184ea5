/*
 * Lists the people who liked one post, fetched from the server each time the screen is created.
 * OnCreate shows the loader, reads "PostId", sets up the toolbar and starts LoadAPI. LoadAPI calls
 * PostService.GetLikers when the network is up, then hides the loader and shows either the list or
 * the empty message. The likers field is the same list the adapter draws, so a clicked position
 * indexes straight into it. The click handler is attached only between OnResume and OnPause.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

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
	/// The people who liked a post (extra "PostId"); a row opens that person's profile, for a
	/// guest the sign-up prompt.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class LikersActivity : BaseActivity
	{
		global::Android.Support.V7.Widget.Toolbar toolbar;
		ListView lstLikers;
		LinearLayout lytLoader, lytEmptyView;
		TextView txtEmptyView;
		LikersListAdapter adapter;
		/// <summary>
		/// Null before loading, offline, or when the service returns nothing; both the adapter rows
		/// and click positions index this list.
		/// </summary>
		List<By> likers;
		string postId;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_likers);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				lstLikers = FindViewById<ListView> (Resource.Id.lstLikers);
				lytLoader = FindViewById<LinearLayout> (Resource.Id.lyt_loader);
				lytEmptyView = FindViewById<LinearLayout> (Resource.Id.lytEmptyView);
				txtEmptyView = FindViewById<TextView> (Resource.Id.txtEmptyView);
				txtEmptyView.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtEmptyView.SetTextColor (Utils.TopNavBackgroundColor);
				txtEmptyView.Text = Resources.GetString (Resource.String.likers_empty);
				// The screen starts with the loader showing and the empty view hidden, so no empty
				// message appears before the request ends.
				lytEmptyView.Visibility = ViewStates.Gone;
				lytLoader.Visibility = ViewStates.Visible;

				postId = Intent.GetStringExtra ("PostId");

				SetUpActionBar ();
				// OnCreate returns right after starting the load; the views change when the
				// request completes.
				LoadAPI ();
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
				SupportActionBar.Title = Resources.GetString (Resource.String.likers_title);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_arrow);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		async Task LoadAPI ()
		{
			try {
				// Reset first so that the offline path ends in the empty view.
				likers = null;
				if (Utils.IsNetworkAvailable) {
					using (PostService service = new PostService ()) {
						likers = await service.GetLikers (postId);
					}
				} else {
					// When offline, the toast is shown and then the empty view, since likers is
					// still null.
					Utils.CustomToast (this, Resources.GetString (Resource.String.str_network_error));
				}
				lytLoader.Visibility = ViewStates.Gone;
				if (likers != null && likers.Count > 0) {
					lytEmptyView.Visibility = ViewStates.Gone;
					lstLikers.Visibility = ViewStates.Visible;
					adapter = new LikersListAdapter (likers, this);
					lstLikers.Adapter = adapter;
				} else {
					lytEmptyView.Visibility = ViewStates.Visible;
					lstLikers.Visibility = ViewStates.Gone;
				}
			} catch (Exception ex) {
				// On an error only the loader is hidden; neither the list nor the empty view is
				// switched.
				lytLoader.Visibility = ViewStates.Gone;
				Utility.ExceptionHandler (this.Class.Name, "LoadAPI", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			lstLikers.ItemClick += LstLikers_ItemClick;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			lstLikers.ItemClick -= LstLikers_ItemClick;
		}

		void LstLikers_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			try {
				// A guest gets the sign-up prompt instead of a profile.
				if (!SharedPreferences.Instance.IsRegisteredUser) {
					Utils.NavigateToSignUp (this);
					return;
				}
				Intent intent = new Intent (this, typeof(UserProfileActivity));
				// The tapped liker travels as JSON in the "User" extra.
				intent.PutExtra ("User", JsonConvert.SerializeObject (likers [e.Position]));
				StartActivity (intent);
				Utils.EnterAnim (this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LstLikers_ItemClick", ex);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			try {
				// Only the up arrow is handled here; any other item goes to the base class.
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
			// Back and the up arrow both leave through here, with the exit animation after the
			// base handling.
			base.OnBackPressed ();
			Utils.ExitAnim (this);
		}
	}
}
