/*
 * Feeds a RecyclerView with one header item followed by one tile per image. Position 0 is always
 * the header, a WebView showing the description wrapped in a small HTML page with an asset
 * stylesheet. Positions from 1 hold the images, each loaded remotely at medium thumbnail size into
 * a tile sized from the screen width. Tapping a tile opens ImageGalleryPhotoScaleActivity with
 * that image's URL. The list may be null or empty, in which case only the header item appears,
 * with its heading hidden.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Square.Picasso;
using System.Collections.Generic;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.App;

namespace CalvaZo.Android
{
	public class InformationDetailGalleryAdapter : RecyclerView.Adapter
	{
		private Activity activity;

		private List<Image> GalleryLst;

		private string description;
		/// <summary>
		/// These are the view type ids. View_Item also serves as the count of header items added in
		/// ItemCount.
		/// </summary>
		private int View_Header = 0;
		int View_Item = 1;

		/// <summary>
		/// Scratch fields that are reused and overwritten on each bind.
		/// </summary>
		private Image objGallery = new Image ();
		DisplayMetrics metrics = new DisplayMetrics ();

		public InformationDetailGalleryAdapter (Activity _activity, string description, List<Image> _GalleryLst = null)
		{
			GalleryLst = _GalleryLst;
			activity = _activity;
			this.description = description;
		}

		void Image_album_gallery_Click (object sender, EventArgs e)
		{
			try {
				ImageView clickedImage = (ImageView)sender;
				// Tag holds the list index set in OnBindViewHolder, already shifted past the
				// header.
				int position = (int)clickedImage.Tag;
				Intent intent = new Intent (activity, typeof(ImageGalleryPhotoScaleActivity));
				intent.PutExtra ("photo", GalleryLst [position].Url);
				activity.StartActivity (intent);
				Utils.EnterAnim (activity);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "Image_album_gallery_Click", ex);
			}

		}

		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			View view = null;
			if (viewType == View_Header) {
				view = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.lyt_Webview, parent, false);
				return new WebViewHolder (view, this);
			} else {
				view = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.lyt_Information_Gallery_Item, parent, false);
				return new GalleryListHolder (view);
			}
		}

		public override int GetItemViewType (int position)
		{
			if (position == 0)
				return View_Header;
			else
				return View_Item;
		}

		public override int ItemCount {
			get {
				// One header plus the images: 3 images give 4 items, and null or empty gives 1.
				if (GalleryLst != null && GalleryLst.Count > 0)
					return GalleryLst.Count + View_Item;
				else
					return View_Item;
			}
		}

		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{

			if (holder is GalleryListHolder) {
				try {
					// Shift past the header, so adapter position 2 maps to GalleryLst[1].
					position--;

					GalleryListHolder vh = (GalleryListHolder)holder;

					objGallery = GalleryLst [position];
					// Tiles with a null or empty URL get no image request.
					if (!string.IsNullOrEmpty (objGallery.Url)) {
						Utils.SetRemoteImage (vh.albumGalleyImg, objGallery.Url, false, false, ContextCompat.GetDrawable (activity, Resource.Drawable.Adimageholder), Utils.ThumbnailSize.Medium);
					}

					activity.WindowManager.DefaultDisplay.GetMetrics (metrics);

					// Two tiles fit across, with 15 pixels taken for spacing, at a 4:3 ratio. On a
					// 1080-pixel-wide screen each tile is 532 wide and 399 high after integer
					// division.
					vh.albumGalleyImg.LayoutParameters.Width = (metrics.WidthPixels - 15) / 2;
					vh.albumGalleyImg.LayoutParameters.Height = (((metrics.WidthPixels - 15) / 2) * 3) / 4;

					vh.albumGalleyImg.Tag = position;

					// Removing first keeps a recycled holder from gaining a second handler and
					// opening the viewer twice per tap.
					vh.albumGalleyImg.Click -= Image_album_gallery_Click;
					vh.albumGalleyImg.Click += Image_album_gallery_Click;


				} catch (Exception e) {
					Utility.ExceptionHandler (this.Class.Name, "BindVIewholder-->GalleryListholder", e);
				}
			} else if (holder is WebViewHolder) {
				try {
					WebViewHolder vh = (WebViewHolder)holder;

					// The header's heading row is shown only when images follow it.
					if (GalleryLst != null && GalleryLst.Count > 0) {
						vh.lytHeaderItem.Visibility = ViewStates.Visible;
					} else {
						vh.lytHeaderItem.Visibility = ViewStates.Gone;
					}

					if (!string.IsNullOrEmpty (description)) {
						vh.webview.Visibility = ViewStates.Visible;
						string mimeType = "text/html";
						string encoding = "UTF-8";
						string data = "<html>\n" +
							              "                                 <head>\n" +
							              "                              <link rel=\"stylesheet\" href=\"default.css\">\n" +
							              "                                </head>\n" +
							              "                               <body><p align=justify>" + description + "</p></body></html>";
						// The asset base URL lets the page's relative "default.css" link load from
						// the app's assets. The description is inserted into the HTML as is.
						vh.webview.LoadDataWithBaseURL ("file:///android_asset/", data, mimeType, encoding, string.Empty);

					} else {
						vh.webview.Visibility = ViewStates.Gone;
					}


				} catch (Exception e) {
					Utility.ExceptionHandler (this.Class.Name, "BindVIewHOlder-->WebviewHoplder", e);
				}
			}
		}

		class GalleryListHolder : RecyclerView.ViewHolder
		{
			public ImageView albumGalleyImg{ get; set; }

			public LinearLayout lytImage{ get; set; }

			public GalleryListHolder (View v) : base (v)
			{
				albumGalleyImg = v.FindViewById<ImageView> (Resource.Id.root_gallery_list_album_gallery_video_img);
			}
		}

		class WebViewHolder : RecyclerView.ViewHolder
		{
			public LinearLayout lytHeaderItem{ get; set; }

			public TextView txtHeaderItem{ get; set; }

			public WebView webview{ get; set; }

			/// <summary>
			/// Takes the adapter for its activity, which supplies the heading's font, text and
			/// colors.
			/// </summary>
			public WebViewHolder (View v, InformationDetailGalleryAdapter adapter) : base (v)
			{
				try {
					lytHeaderItem = v.FindViewById<LinearLayout> (Resource.Id.lytHeaderItem);
					webview = v.FindViewById<WebView> (Resource.Id.lyt_webView);
					txtHeaderItem = v.FindViewById<TextView> (Resource.Id.txtTitle);
					txtHeaderItem.SetTypeface (FontFactory.GetGothamMedium (adapter.activity), TypefaceStyle.Normal);
					txtHeaderItem.Text = adapter.activity.Resources.GetString (Resource.String.DetailScreen_Description);
					txtHeaderItem.SetTextColor (adapter.activity.Resources.GetColor (Resource.Color.textColorPrimary));
					txtHeaderItem.SetBackgroundColor (adapter.activity.Resources.GetColor (Resource.Color.application_bg_white));
				} catch (Exception e) {
					Utility.ExceptionHandler (this.Class.Name, "WebviewHolder", e);
				}

			}
		}
	}
}
