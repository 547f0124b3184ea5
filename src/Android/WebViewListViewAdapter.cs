/*
 * Binds a list of WebViewModel items to rows inflated from the commonlistfooter layout. Recycled
 * rows are reused through a holder kept in the row's Tag. Each row's clickable layout carries its
 * current position in its own Tag. The click handler reads that position back, picks the item, and
 * starts WebViewActivity with the "Path" and "Title" extras, followed by the enter animation.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Rows of the web links feature, in the same title-and-arrow row as the about list; a tap
	/// opens the link's page in WebViewActivity.
	/// </summary>
	public class WebViewListViewAdapter : BaseAdapter<WebViewModel>
	{
		Activity activity;
		/// <summary>
		/// Kept by reference, not copied. Count, GetView and the click handler all read the
		/// caller's list as it is at that moment.
		/// </summary>
		List<WebViewModel> webViewLst;
		View view;

		public WebViewListViewAdapter (Activity _activity, List<WebViewModel> _webViewLst)
		{
			activity = _activity;
			webViewLst = _webViewLst;
		}

		public override long GetItemId (int position)
		{
			// The position doubles as the id, so ids follow list order and are not tied to an
			// item.
			return position;
		}

		public override int Count {
			get { return webViewLst.Count; }
		}

		public override WebViewModel this [int index] {
			get { return webViewLst == null ? null : webViewLst [index]; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			view = convertView;
			try {
				WebViewModel item = webViewLst [position];
				WebViewListHolder holder = null;

				// A recycled view whose Tag is not a WebViewListHolder falls through to a fresh
				// inflate below.
				if (view != null)
					holder = view.Tag as WebViewListHolder;

				if (holder == null) {
					holder = new WebViewListHolder ();
					view = LayoutInflater.From (activity).Inflate (Resource.Layout.commonlistfooter, null);

					holder.txtTitle = view.FindViewById<TextView> (Resource.Id.txtCommon);
					holder.txtTitle.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
					holder.txtTitle.SetTextColor (activity.Resources.GetColor (Resource.Color.common_text_color));

					holder.txtArrow = view.FindViewById<TextView> (Resource.Id.txtArrow);
					holder.txtArrow.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					holder.txtArrow.SetTextColor (activity.Resources.GetColor (Resource.Color.common_text_color));

					holder.lnlWebView = view.FindViewById<LinearLayout> (Resource.Id.lnlCommon);
					// Attached once per inflated row; the position tag below tells the handler
					// which link a recycled row shows now.
					holder.lnlWebView.Click += lnlWebView_Click;
					view.Tag = holder;
				}

				holder.txtTitle.Text = item.Title;
				holder.txtArrow.Text = Strings.GetString ("AngleRight");
				// Set on every bind, including reused rows, so a click always resolves to the item
				// the row shows now.
				holder.lnlWebView.Tag = position;
			} catch (Exception ex) {
				// On an error the method still returns whatever view it had, which may be an
				// unbound recycled row.
				Utility.ExceptionHandler (this.Class.Name, "GetView", ex);
			}
			return view;
		}

		void lnlWebView_Click (object sender, EventArgs e)
		{
			try {
				// Tag comes back as a Java object; the cast unwraps the int stored in GetView.
				int position = (int)((LinearLayout)sender).Tag;
				WebViewModel item = webViewLst [position];
				Intent intent = new Intent (activity, typeof(WebViewActivity));
				intent.PutExtra ("Path", item.URL);
				intent.PutExtra ("Title", item.Title);
				activity.StartActivity (intent);
				Utils.EnterAnim (activity);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "lnlWebView_Click", ex);
			}
		}

		/// <summary>
		/// Derives from Java.Lang.Object so it can be stored in View.Tag.
		/// </summary>
		private class WebViewListHolder : Java.Lang.Object
		{
			public TextView txtTitle { get; set; }

			public TextView txtArrow { get; set; }

			public LinearLayout lnlWebView { get; set; }
		}
	}
}
