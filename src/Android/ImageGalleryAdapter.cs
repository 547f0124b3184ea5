/*
 * Binds a list of ImageGallery albums to an Android list view, one row per album showing a cover
 * image, the album name and its photo count. GetView reuses a recycled row when its Tag already
 * holds an AlbumListHolder. Otherwise it inflates ImageGalleryItem, sets the image height from the
 * screen width and caches the child views in a new holder. Tapping a cover reads the row position
 * stored in the image's Tag and opens ImageGalleryPhotosActivity for that album. Exceptions in
 * binding or clicking go to Utility.ExceptionHandler instead of propagating.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.App;
using Android.Content;
using Android.Support.V4.Util;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
	public class ImageGalleryAdapter : BaseAdapter<ImageGallery>
	{
		/// <summary>
		/// Shared across GetView calls and overwritten at the start of each one, so it only ever
		/// refers to the row currently being bound.
		/// </summary>
		private View view;
		readonly Activity activity;
		readonly List<ImageGallery> albumLst;

		public ImageGalleryAdapter (Activity _activity, List<ImageGallery> _albumLst)
		{
			activity = _activity;
			albumLst = _albumLst;
		}
			
		/// <summary>
		/// Yields null when no list was supplied; otherwise an out-of-range index throws as normal
		/// List indexing does.
		/// </summary>
		public override ImageGallery this [int index] 
		{
			get {return albumLst == null ? null : albumLst [index];}
		}

		/// <summary>
		/// Returns the boxed position, not the album; callers wanting the ImageGallery use the
		/// indexer.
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
			get {return albumLst.Count; }
		}


		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			view = convertView;
			var gallery = albumLst [position];
			AlbumListHolder holder = null;
			try
			{
				
				// A recycled row is only reused if its Tag is an AlbumListHolder; any other
				// convertView falls through and a fresh row is inflated.
				if (view != null)
					holder = view.Tag as AlbumListHolder;

				if (holder == null)
				{
					holder = new AlbumListHolder ();
					view = LayoutInflater.From(Application.Context).Inflate (Resource.Layout.ImageGalleryItem, null);
					holder.galleyImg = view.FindViewById<ImageView>(Resource.Id.img_gallery);
					ViewGroup.LayoutParams layoutParam = holder.galleyImg.LayoutParameters;
					// The image height is 70% of the system width, so a width of 1080 gives 756
					// pixels.
					layoutParam.Height = Convert.ToInt16 (Utils.getSystemWidth(activity) * 0.7);
					holder.galleyImg.LayoutParameters = layoutParam;
					holder.picNameTxt = view.FindViewById<TextView> (Resource.Id.txt_pic_Name);
					holder.picNameTxt.SetTypeface (FontFactory.GetGothamLight(activity), TypefaceStyle.Normal);
					holder.descriptionTxt = view.FindViewById<TextView> (Resource.Id.txt_description);
					holder.descriptionTxt.SetTypeface (FontFactory.GetGothamLight(activity), TypefaceStyle.Normal);
					view.Tag = holder;
				}
				else
				{
					holder = view.Tag as AlbumListHolder;
				}
			
				// Picasso shows imageloading while the download runs and imagedefault if it fails;
				// with no cover URL, the loading drawable is set as the background instead.
				if (!string.IsNullOrEmpty (gallery.CoverPhoto)) 
				{
				Square.Picasso.Picasso.With(activity)
									.Load(gallery.CoverPhoto)
									.Error(Resource.Drawable.imagedefault)
									.Placeholder(Resource.Drawable.imageloading)
									.Into(holder.galleyImg);
				}	
				else 
				{
					holder.galleyImg.SetBackgroundResource (Resource.Drawable.imageloading);
				}

				holder.picNameTxt.Text = gallery.LocaleName;
				// Produces text such as "12 Photos"; a null Photos list throws here and is caught
				// below.
				holder.descriptionTxt.Text = gallery.Photos.Count+" Photos";
				// The position travels in the Tag because one click handler serves every row and
				// needs it to find the album.
				holder.galleyImg.Tag = position;

				// Detaching before attaching keeps a recycled row from collecting several handlers
				// and opening the activity once per binding.
				holder.galleyImg.Click -= galleyImg_Click;
				holder.galleyImg.Click += galleyImg_Click;

			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "GetView", ex);
			}
			return view;
		}

		void galleyImg_Click (object sender, EventArgs e)
		{
			try
			{
			
				// Depends on GetView having stored an int in the image's Tag.
				int position = (int)(sender as ImageView).Tag;
				Intent IntGallery = new Intent (activity, typeof(ImageGalleryPhotosActivity));
				IntGallery.PutExtra ("Position", position);
				IntGallery.PutExtra ("Image_Title",albumLst[position].LocaleName);
				// The photo list is passed as a JSON string, because Intent extras hold simple
				// values rather than arbitrary objects.
				IntGallery.PutExtra ("Photos",JsonConvert.SerializeObject(albumLst [position].Photos));
				activity.StartActivity (IntGallery);
				Utils.EnterAnim(activity);
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "galleyImg_Click", ex);
			}
		}

		/// <summary>
		/// Derives from Java.Lang.Object so it can be stored in View.Tag.
		/// </summary>
		private class AlbumListHolder : Java.Lang.Object 
		{

			public TextView picNameTxt {
				get;
				set;
			}

			public TextView descriptionTxt {
				get;
				set;
			}

			public ImageView galleyImg {
				get;
				set;
			}

			public AlbumListHolder () 
			{
			}
		}
	}
}
