using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;

namespace CalvaZo.Android
{
	/// <summary>
	/// Pages the images of a post in the post detail header, one image per page.
	/// </summary>
	public class PostDetailImagePaginationAdapter : FragmentStatePagerAdapter
	{
		List<string> _images;

		public PostDetailImagePaginationAdapter (global::Android.Support.V4.App.FragmentManager fragmentManager, List<string> images) : base (fragmentManager)
		{
			_images = images ?? new List<string> ();
		}

		public override int Count {
			get { return _images.Count; }
		}

		public override global::Android.Support.V4.App.Fragment GetItem (int position)
		{
			return new PostImagePageFragment (_images [position]);
		}

		/// <summary>
		/// One page: the image, with a relative path completed by the media host as the single
		/// image of the same header is.
		/// </summary>
		public class PostImagePageFragment : global::Android.Support.V4.App.Fragment
		{
			string imagePath;

			public PostImagePageFragment ()
			{
			}

			public PostImagePageFragment (string imagePath)
			{
				this.imagePath = imagePath;
			}

			public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
			{
				View view = null;
				try {
					view = inflater.Inflate (Resource.Layout.item_post_image_page, container, false);
					ImageView imgPostPage = view.FindViewById<ImageView> (Resource.Id.imgPostPage);
					if (!string.IsNullOrEmpty (imagePath)) {
						string path = imagePath;
						if (!path.Contains ("http")) {
							path = "http://api.mediahost.example/images/" + imagePath;
						}
						Utils.SetRemoteImage (imgPostPage, path, false, false, ContextCompat.GetDrawable (Activity, Resource.Drawable.ic_user_placeholder));
					}
				} catch (Exception ex) {
					Utility.ExceptionHandler (this.Class.Name, "OnCreateView", ex);
				}
				return view;
			}
		}
	}
}
