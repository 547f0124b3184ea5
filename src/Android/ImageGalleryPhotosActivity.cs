/*
 * Shows one album's photos in a grid built from JSON handed over in the starting intent; nothing
 * is fetched or stored here. OnCreate styles the empty view and titles the toolbar with the
 * "Image_Title" extra. It then deserializes the "Photos" extra when present and calls BindData.
 * BindData shows either the grid, backed by an ImageGalleryPhotosAdapter over that list, or the
 * empty message. The up arrow and the back key both finish the screen with the exit animation.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
	/// <summary>
	/// Photo grid of one album, opened from the album list with the album's name ("Image_Title")
	/// and its photos as JSON ("Photos"). A photo opens the zoom screen through the adapter.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ImageGalleryPhotosActivity : BaseActivity
	{
		Toolbar toolbar;
		GridView gridPhotos;
		LinearLayout lyt_EmptyView;
		TextView txt_EmptyView;
		/// <summary>
		/// Stays null when the "Photos" extra is absent; BindData treats null and an empty list the
		/// same way.
		/// </summary>
		List<Photos> lstPhotos;
		ImageGalleryPhotosAdapter photosAdapter;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.image_gallery_photos);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				gridPhotos = FindViewById<GridView> (Resource.Id.gridAlbumPhotos);
				lyt_EmptyView = FindViewById<LinearLayout> (Resource.Id.lytPhotosEmpty);
				txt_EmptyView = FindViewById<TextView> (Resource.Id.txtPhotosEmpty);
				txt_EmptyView.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txt_EmptyView.SetTextColor (Utils.TopNavBackgroundColor);
				// The empty message is prepared before any data is read, so it is ready whichever
				// view BindData picks.
				txt_EmptyView.Text = Resources.GetString (Resource.String.no_gallery_images);

				SetUpActionBar (Intent.GetStringExtra ("Image_Title"));

				// Without the extra nothing is deserialized and the empty view is shown.
				if (Intent.HasExtra ("Photos"))
					lstPhotos = JsonConvert.DeserializeObject<List<Photos>> (Intent.GetStringExtra ("Photos"));
				BindData ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		void BindData ()
		{
			try {
				// For example, a JSON array of four photos shows the grid with four cells, while
				// "[]" shows the empty message.
				if (lstPhotos != null && lstPhotos.Count > 0) {
					gridPhotos.Visibility = ViewStates.Visible;
					lyt_EmptyView.Visibility = ViewStates.Gone;
					// The adapter gets the deserialized list itself, so grid positions match list
					// positions.
					photosAdapter = new ImageGalleryPhotosAdapter (this, lstPhotos);
					gridPhotos.Adapter = photosAdapter;
				} else {
					gridPhotos.Visibility = ViewStates.Gone;
					lyt_EmptyView.Visibility = ViewStates.Visible;
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}

		private void SetUpActionBar (string title)
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				// The title comes from the caller's extra, not from the photo data.
				SupportActionBar.Title = title;
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.icon_back);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			OnBackPressed ();
			return true;
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Finish ();
			Utils.ExitAnim (this);
		}
	}
}
