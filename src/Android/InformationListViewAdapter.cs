using System;
using System.Collections.Generic;

using Android.App;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Rows of the information list: the entry's icon when it has one, its title and an arrow. The
	/// rows take no clicks themselves, so a tap reaches InformationFragment's item click.
	/// </summary>
	public class InformationListViewAdapter : BaseAdapter<Information>
	{
		Activity activity;
		List<Information> infoList;
		View view;

		public InformationListViewAdapter (Activity _activity, List<Information> _infoList)
		{
			activity = _activity;
			infoList = _infoList;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override int Count {
			get { return infoList.Count; }
		}

		public override Information this [int index] {
			get { return infoList == null ? null : infoList [index]; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			view = convertView;
			try {
				Information item = infoList [position];
				InformationListHolder holder = null;

				if (view != null)
					holder = view.Tag as InformationListHolder;

				if (holder == null) {
					holder = new InformationListHolder ();
					view = LayoutInflater.From (activity).Inflate (Resource.Layout.information_row, null);

					holder.imgIcon = view.FindViewById<ImageView> (Resource.Id.imgInformationIcon);
					holder.txtTitle = view.FindViewById<TextView> (Resource.Id.txtInformationTitle);
					holder.txtTitle.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
					holder.txtTitle.SetTextColor (activity.Resources.GetColor (Resource.Color.common_text_color));
					holder.txtArrow = view.FindViewById<TextView> (Resource.Id.txtInformationArrow);
					holder.txtArrow.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					holder.txtArrow.SetTextColor (activity.Resources.GetColor (Resource.Color.common_text_color));
					view.Tag = holder;
				}

				holder.txtTitle.Text = item.LocaleTitle;
				holder.txtArrow.Text = Strings.GetString ("AngleRight");

				// Every branch sets the icon's visibility, because a recycled row may still show
				// the icon of the entry it held before.
				if (!string.IsNullOrEmpty (item.IconUrl)) {
					holder.imgIcon.Visibility = ViewStates.Visible;
					Utils.SetRemoteImage (holder.imgIcon, item.IconUrl, false, false, ContextCompat.GetDrawable (activity, Resource.Drawable.imageloading));
				} else {
					holder.imgIcon.Visibility = ViewStates.Gone;
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "GetView", ex);
			}
			return view;
		}

		private class InformationListHolder : Java.Lang.Object
		{
			public ImageView imgIcon { get; set; }

			public TextView txtTitle { get; set; }

			public TextView txtArrow { get; set; }
		}
	}
}
