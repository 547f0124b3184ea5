/*
 * Shows a detail screen whose title, HTML description and optional image list arrive as intent
 * extras. OnCreate sets up a two-column grid and configures the toolbar as the action bar. It
 * reads "Title", "Path" (used as the description text) and a JSON "Images" list, then hands them
 * to InformationDetailGalleryAdapter, which renders the description as the first item and the
 * images after it. Any menu item and the back key close the screen with the exit animation.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using com.refractored.components.stickylistheaders;
using Square.Picasso;
using Android.Graphics;
using Newtonsoft.Json;
using Android.Util;
using Android.Support.Design.Widget;
using Android.Database;

namespace CalvaZo.Android
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation=ScreenOrientation.Portrait)]
	public class InformationDetailActivity : BaseActivity
	{
		private RecyclerView recyclerView;

		private global::Android.Support.V7.Widget.Toolbar toolbar;

		GridLayoutManager gridmanager;

		private string strDescription;

		InformationDetailGalleryAdapter adapter;

		private LinearLayout lyt_EmptyView;
		private TextView txt_EmptyView;
		private TextView txt_EmptyViewIcon;

		private TextView txt_Title;

		/// <summary>
		/// Starts empty so the adapter still gets a list when no "Images" extra is sent.
		/// </summary>
		private List<Image> _lstImage = new List<Image> ();

		public InformationDetailActivity ()
		{
		}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_about);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);

				recyclerView = FindViewById<RecyclerView> (Resource.Id.list_about_app);

				txt_EmptyView = FindViewById<TextView> (Resource.Id.txt_EmptyView);
				lyt_EmptyView = FindViewById<LinearLayout> (Resource.Id.lyt_EmptyView);
				txt_EmptyViewIcon = FindViewById<TextView> (Resource.Id.txt_EmptyViewIcon);
				txt_EmptyView.SetTypeface (FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
				txt_EmptyViewIcon.SetTypeface (FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
				txt_EmptyView.Text = this.Resources.GetString (Resource.String.no_gallery_images);

				txt_Title = FindViewById<TextView> (Resource.Id.txtTitle);
				txt_Title.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);

				// RecyclerViewUI already attaches the manager; the SetLayoutManager call below
				// sets the same one again.
				gridmanager = RecyclerViewUI (recyclerView);

				// The empty-state view starts hidden, since the adapter always has at least the
				// description item.
				lyt_EmptyView.Visibility = ViewStates.Gone;

				recyclerView.SetLayoutManager (gridmanager);
				SetUpActionBar ();

				// "Title" and "Path" are required. GetStringExtra returns null for a missing extra
				// and ToString then throws, sending control to the catch and skipping the data
				// binding.
				SupportActionBar.Title = Intent.GetStringExtra ("Title").ToString ();
				txt_Title.Text = Intent.GetStringExtra ("Title").ToString ();

				strDescription = Intent.GetStringExtra ("Path").ToString ();

				if (Intent.HasExtra ("Images")) {
					// The extra holds a JSON array of Image objects. A malformed string throws
					// into the same catch.
					_lstImage = JsonConvert.DeserializeObject<List<Image>> (Intent.GetStringExtra ("Images"));
				}

				if (Intent.HasExtra ("From")) {
					txt_Title.Visibility = ViewStates.Gone;
				}else{
					txt_Title.Visibility = ViewStates.Gone;
				}

				BindData (strDescription, _lstImage);

				Utils.EditToolbar (toolbar, this);
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", e);
			}

		}

		private void BindData (string description,List<Image> lstImg)
		{
			try {
				adapter = new InformationDetailGalleryAdapter (this, description, lstImg);
				recyclerView.SetAdapter (adapter);
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "BindData", e);
			}
		}


		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);

				SetSupportActionBar (toolbar);

				// Must run after SetSupportActionBar, since SupportActionBar has no toolbar until
				// one is set.
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back);


			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", e);
			}
		}

		/// <summary>
		/// Builds a two-column grid with the default spacing decoration and HeaderSpanLookUp. If
		/// that setup throws, a plain two-column manager without them is returned.
		/// </summary>
		public GridLayoutManager RecyclerViewUI (RecyclerView recyclerView)
		{
			try {
				GridLayoutManager manager = new GridLayoutManager (this, 2);
				recyclerView.AddItemDecoration (new GridSpacingItemDecoration ());
				manager.SetSpanSizeLookup (new HeaderSpanLookUp (manager));
				recyclerView.SetLayoutManager (manager);
				return manager;
			} catch (Exception e) {
				Utility.ExceptionHandler ("Helper", "RecyclerViewUI", e);
			}

			return new GridLayoutManager (this, 2);
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			return base.OnCreateOptionsMenu (menu);
		}

		/// <summary>
		/// Every menu item, not only home, closes the screen.
		/// </summary>
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			OnBackPressed ();
			return base.OnOptionsItemSelected (item);
		}

		/// <summary>
		/// ExitAnim runs between the base back handling and Finish, so the closing transition
		/// applies to this screen.
		/// </summary>
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			#region[Animation-right-to-left]
			Utils.ExitAnim (this);
			#endregion
			Finish();
		}

	}
}
