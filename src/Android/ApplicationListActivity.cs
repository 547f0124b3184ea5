/*
 * Shows a refreshable list of applications with a toolbar whose menu offers logout. OnCreate
 * builds the views and calls init, which either awaits LoadAPI when the network is up or calls
 * BindData with an empty list to show the empty view. BindData attaches an ApplicationListAdapter
 * over _listApplications, or the empty view when that list is null or empty, and hides the loader.
 * Pull-to-refresh and scroll handlers are attached in OnResume and removed in OnPause, so they are
 * live only while the activity is in the foreground. The scroll handler keeps pull-to-refresh
 * enabled only while the list is at its very top.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Webkit;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;

namespace CalvaZo.Android
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public partial class ApplicationListActivity : BaseActivity
	{
		global::Android.Support.V7.Widget.Toolbar toolbar;

		/// <summary>
		/// Replaced with a new empty list on each init call; BindData treats null and empty alike.
		/// </summary>
		List<Applications> _listApplications;

		/// <summary>
		/// Set by HandleRefresh and cleared only by ResetRefresh.
		/// </summary>
		private bool refreshInProgress = false;

		public ListView appListView;

		SwipeRefreshLayout srlApp;

		LinearLayout lyt_EmptyView;

		LinearLayout lytLoader;
		TextView txt_EmptyView, txt_EmptyIcon;

		ApplicationListAdapter appListAdpater;

		public ApplicationListActivity ()
		{
		}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_ApplicationList);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);

				appListView = FindViewById<ListView> (Resource.Id.lstApp);

				lyt_EmptyView = FindViewById<LinearLayout> (Resource.Id.lytEmptyView);
				txt_EmptyIcon = FindViewById<TextView> (Resource.Id.txtEmptyIcon);
				txt_EmptyView = FindViewById<TextView> (Resource.Id.txtEmpty);

				lytLoader = FindViewById<LinearLayout> (Resource.Id.envelopeLoader);
				// The loader stays visible from creation until BindData or the offline branch of
				// init hides it.
				lytLoader.Visibility = ViewStates.Visible;
				// The animation is started only when the layout contains the gif view.
				if (FindViewById<AnimatedGifImageView> (Resource.Id.gif) != null) {
					FindViewById<AnimatedGifImageView> (Resource.Id.gif).setAnimatedGif (this, Resource.Raw.loading_animation_icon, AnimatedGifImageView.ScaleType.FIT_CENTER);
				}

				srlApp = FindViewById<SwipeRefreshLayout> (Resource.Id.srlApp);
				srlApp.SetColorSchemeResources (Utils.colorSchemes);

				txt_EmptyView.Text = Resources.GetString (Resource.String.ApplicationEmpty);
				txt_EmptyView.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txt_EmptyView.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.color_ColorPrimary)));

				txt_EmptyIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txt_EmptyIcon.SetTextColor (Color.ParseColor (Resources.GetString (Resource.Color.color_ColorPrimary)));
				txt_EmptyIcon.Text = string.Empty;

				// Cleared each time this list opens; the adapter's row click sets it back to true.
				SharedPreferences.Instance.IsAppSelected	= false;

				SetUpActionBar ();

				// Runs after the toolbar is set up, so the empty view and loader visibility are
				// decided last.
				init ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor(Color.ParseColor (Resources.GetString (Resource.Color.color_ColorPrimary)));
				toolbar.SetTitleTextColor((int)Color.White);
				SetSupportActionBar(toolbar);
				SupportActionBar.Title = "Your Apps";
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ContactUs_Back_Icon);
				// Tints the status bar only when SdkInt is above 21, i.e. API level 22 and up.
				if ((int) Build.VERSION.SdkInt > 21) {
					Window.SetStatusBarColor(Color.ParseColor (Resources.GetString (Resource.Color.color_ColorPrimary)));
				}
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		async void init ()
		{
			try {
				_listApplications = new List<Applications> ();
				if (Utils.IsNetworkAvailable) {
					lyt_EmptyView.Visibility = ViewStates.Gone;
					appListView.Visibility = ViewStates.Visible;
					await LoadAPI ();
				} else {
					lytLoader.Visibility = ViewStates.Gone;
					lyt_EmptyView.Visibility = ViewStates.Visible;
					appListView.Visibility = ViewStates.Gone;
					BindData ();
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "init", ex);
			}
		}

		public void BindData ()
		{
			try {
				// Any list with at least one entry gets a fresh adapter on each call.
				if (_listApplications != null && _listApplications.Count > 0) {
					lyt_EmptyView.Visibility = ViewStates.Gone;
					appListView.Visibility = ViewStates.Visible;

					appListAdpater = new ApplicationListAdapter (_listApplications, this);
					appListView.Adapter = appListAdpater;
				} else {
					lyt_EmptyView.Visibility = ViewStates.Visible;
					appListView.Visibility = ViewStates.Gone;
				}
				// Hidden on both branches and also in the catch, so an error never leaves the
				// loader spinning.
				lytLoader.Visibility = ViewStates.Gone;
			} catch (Exception ex) {
				lytLoader.Visibility = ViewStates.Gone;
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}

		private async void HandleRefresh (object sender, EventArgs e)
		{
			try {
				// The flag blocks overlapping refreshes. It is cleared only by ResetRefresh, after a fixed
				// 5000 ms delay, so a second pull within five seconds of a refresh finishing does
				// nothing.
				if (!refreshInProgress) {
					refreshInProgress = true;
					srlApp.Refreshing = true;
					try {
						// With no network the pull does nothing except start the delayed reset
						// below.
						if (Utils.IsNetworkAvailable) {
							await LoadAPI ();
						}
					} catch (Exception ex) {
						Utility.ExceptionHandler (this.Class.Name, "Update->HandleRefresh", ex);
					}
					var handler = new Handler ();
					handler.PostDelayed (ResetRefresh, 5000);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "HandleRefresh", ex);
			}
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			// Unsubscribing here pairs with the subscriptions in OnResume, so a pause and resume
			// cycle never attaches a second copy of either handler.
			srlApp.Refresh -= HandleRefresh;
			appListView.Scroll -= ScrollListView;
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			srlApp.Refresh += HandleRefresh;
			appListView.Scroll += ScrollListView;
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			try {
				// The menu's logout icon is tinted white with SrcAtop to match the white toolbar
				// title.
				MenuInflater.Inflate (Resource.Menu.menuItemLogout, menu);
				IMenuItem item = menu.FindItem (Resource.Id.action_logout);
				Drawable icon = item.Icon;
				icon.SetColorFilter (Color.White, PorterDuff.Mode.SrcAtop);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreateOptionsMenu", ex);
			}
			return true;
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			try {
				int id = item.ItemId;
				// Logout clears the stored admin email and password and the login flag before
				// opening the admin login screen; every other item, including the home/up button,
				// acts as back.
				if (id == Resource.Id.action_logout)
				{
					SharedPreferences.Instance.AdminEmail = string.Empty;
					SharedPreferences.Instance.AdminPassword = string.Empty;
					SharedPreferences.Instance.IsAdminLogin = false;
					GotoAdminLogin ();
				}
				else
					OnBackPressed ();

				return true;
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnOptionsItemSelected", ex);
				return false;
			}
		}

		private void GotoAdminLogin()
		{
			Intent intent = new Intent(this, typeof(AdminLoginActivity));
			StartActivity(intent);
			Utils.ExitAnim(this);
		}

		void ScrollListView (object sender, AbsListView.ScrollEventArgs e)
		{
			try {
				// Top of the first visible child, or 0 when there are no children; a row scrolled
				// 12 px up gives -12.
				int scrolloffset = (appListView == null || appListView.ChildCount == 0) ? 0 : appListView.GetChildAt (0).Top;
				// Pull-to-refresh is enabled only when item 0 is first visible and its top is not
				// above the list edge, so with an offset of -12 it is disabled and scrolling up
				// moves the list instead.
				srlApp.Enabled = e.FirstVisibleItem == 0 && !(scrolloffset < 0);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "ScrollListView", ex);
			}
		}


		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Utils.ExitAnim (this);
		}

		/// <summary>
		/// Runs on the Handler's thread after the 5000 ms delay; the flag is cleared there and the
		/// spinner stop is posted to the UI thread.
		/// </summary>
		void ResetRefresh ()
		{
			refreshInProgress = false;
			if (this != null) {
				RunOnUiThread (() => {
					if (srlApp != null)
						srlApp.Refreshing = false;
				});
			}
		}	
	}
}
