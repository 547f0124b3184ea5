using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Content;

namespace CalvaZo.Android
{
	/// <summary>
	/// One photo ("photo" extra, its address) full screen, to be zoomed and dragged in a
	/// ScaleImageView; back closes it.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ImageGalleryPhotoScaleActivity : BaseActivity
	{
		ScaleImageView imgScale;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.image_gallery_photo_scale);
			try {
				imgScale = FindViewById<ScaleImageView> (Resource.Id.imgScalePhoto);
				// The full-size image is loaded, since the picture is meant to be zoomed.
				Utils.SetRemoteImage (imgScale, Intent.GetStringExtra ("photo"), true, false, ContextCompat.GetDrawable (this, Resource.Drawable.imageloading));
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Finish ();
			Utils.ExitAnim (this);
		}
	}
}
