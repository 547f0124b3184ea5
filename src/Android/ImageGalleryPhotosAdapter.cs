/*
 * Binds a list of Photos to an Android adapter view, each row being a single image. GetView
 * recycles rows whose Tag holds an AlbumGalleryListHolder and otherwise inflates
 * ImageGalleryPhotoItem. It then loads the photo through Utils.SetRemoteImage, with the
 * imageloading drawable as a placeholder. Tapping an image looks up its position from the Tag and
 * opens ImageGalleryPhotoScaleActivity, passing only that photo's URL, with a zoom transition.
 * Errors are logged through Utility.ExceptionHandler.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Support.V4.Content;
using Square.Picasso;
using Android.App;
using Android.Content;

namespace CalvaZo.Android
{
	public class ImageGalleryPhotosAdapter : BaseAdapter<Photos>
	{
		View view;
		readonly Activity activity;
		readonly List<Photos> albumGalleryLst;
		/// <summary>
		/// Holds the item from the most recent GetView call; each call replaces it before binding.
		/// </summary>
		Photos objGallery  = new Photos ();

		public ImageGalleryPhotosAdapter (Activity _activity, List<Photos> _albumGalleryLst)
		{
			activity = _activity;
			albumGalleryLst = _albumGalleryLst;
		}

		/// <summary>
		/// Returns the boxed position rather than the Photos item; the indexer gives the item.
		/// </summary>
		public override Java.Lang.Object GetItem (int position)
		{
			return position;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override int Count
		{
			get { return albumGalleryLst.Count; }
		}

		/// <summary>
		/// Returns null when no list was supplied; otherwise normal List indexing applies.
		/// </summary>
		public override Photos this [int index] 
		{
			get {return albumGalleryLst == null ? null : albumGalleryLst [index];}
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			view = convertView;
			AlbumGalleryListHolder holder = null;
			try 
			{
				// Read before any view work, so an out-of-range position lands in the catch and
				// convertView is returned unchanged, which may be null.
				objGallery = albumGalleryLst [position];

				if (view != null)
					holder = view.Tag as AlbumGalleryListHolder;

				if (holder == null) 
				{
					holder = new AlbumGalleryListHolder ();
					view = LayoutInflater.From (Application.Context).Inflate (Resource.Layout.ImageGalleryPhotoItem, null);
					holder.albumGalleyImg = view.FindViewById<ImageView> (Resource.Id.image_album_gallery);
					view.Tag = holder;
				} 
				else 
				{
					holder = view.Tag as AlbumGalleryListHolder;
				}

				// Shows the imageloading drawable in the row's image view until objGallery.Photo
				// is loaded.
				Utils.SetRemoteImage (holder.albumGalleyImg,objGallery.Photo , false , false , ContextCompat.GetDrawable (activity,Resource.Drawable.imageloading));
				// Records the position so the shared click handler can find which photo was
				// tapped.
				holder.albumGalleyImg.Tag = position;

                // Removing first keeps recycled rows from stacking handlers and starting the
                // activity more than once per tap.
                holder.albumGalleyImg.Click -= Image_album_gallery_Click;
				holder.albumGalleyImg.Click += Image_album_gallery_Click;
			} 
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "Getview", ex);
			}
			return view;
		}


		void Image_album_gallery_Click (object sender, EventArgs e)
		{
			try
			{
				var photo = (ImageView)sender;
				Intent IntGalleryPhotoScale = new Intent (activity, typeof(ImageGalleryPhotoScaleActivity));
				// Only the photo string from the item is passed to the next screen.
				IntGalleryPhotoScale.PutExtra ("photo", albumGalleryLst[(int)photo.Tag].Photo);
				activity.StartActivity (IntGalleryPhotoScale);
				// Android applies this transition to the activity start that immediately precedes
				// it, so it must follow StartActivity.
				activity.OverridePendingTransition (Resource.Animation.ZoomInAnimation ,Resource.Animation.ZoomOutAnimation );
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "Image_album_gallery_Click", ex);
			}
		}

		private class AlbumGalleryListHolder : Java.Lang.Object 
		{
			public ImageView albumGalleyImg {
				get;
				set;
			}

			public AlbumGalleryListHolder () 
			{
			}
		}
	}
}
