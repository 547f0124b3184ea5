/*
 * Turns a list of notifications into rows that show a fixed icon glyph, a title, an optional
 * description and a relative age. Views are found and styled once per inflated row and cached in a
 * holder kept in the view's Tag. The icon glyph and colour are set only at that point because they
 * are the same for every row. The title, description and age are rewritten on every bind so
 * recycled rows show the right notification.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Rows of the notification slider: title, text and age of each notification, in the order
	/// given (the callers sort newest first).
	/// </summary>
	public class NotificationListAdapter : BaseAdapter<Notification>
	{
		/// <summary>
		/// The caller's list as given; rows follow its order exactly.
		/// </summary>
		List<Notification> _listNotification;
		Activity activity;

		public NotificationListAdapter (List<Notification> listNotification, Activity activity)
		{
			_listNotification = listNotification;
			this.activity = activity;
		}

		public override int Count {
			get { return _listNotification.Count; }
		}

		public override Notification this [int index] {
			get { return _listNotification == null ? null : _listNotification [index]; }
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			View view = convertView;
			try {
				Notification item = _listNotification [position];
				NotificationHolder holder = null;
				if (view != null)
					holder = view.Tag as NotificationHolder;
				// A recycled view without a NotificationHolder tag is replaced by a newly inflated
				// row.
				if (holder == null) {
					holder = new NotificationHolder ();
					view = LayoutInflater.From (activity).Inflate (Resource.Layout.listrow_notification, null);
					holder.txtNotificationIcon = view.FindViewById<TextView> (Resource.Id.txtNotificationIcon);
					holder.txtNotificationTitle = view.FindViewById<TextView> (Resource.Id.txtNotificationTitle);
					holder.txtNotificationDescription = view.FindViewById<TextView> (Resource.Id.txtNotificationDescription);
					holder.txtNotificationTime = view.FindViewById<TextView> (Resource.Id.txtNotificationTime);
					holder.txtNotificationIcon.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					// Set only at inflation, since every row shows the same glyph.
					holder.txtNotificationIcon.Text = Strings.GetString ("Notification");
					holder.txtNotificationIcon.SetTextColor (Utils.TopNavBackgroundColor);
					holder.txtNotificationTitle.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
					holder.txtNotificationDescription.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					holder.txtNotificationTime.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					view.Tag = holder;
				}

				holder.txtNotificationTitle.Text = item.Title;
				// An empty description collapses its line, leaving title and age only.
				if (!string.IsNullOrEmpty (item.Description)) {
					holder.txtNotificationDescription.Text = item.Description;
					holder.txtNotificationDescription.Visibility = ViewStates.Visible;
				} else {
					holder.txtNotificationDescription.Visibility = ViewStates.Gone;
				}
				// CreatedDate is moved to local time before Utility.GetRelativeTime formats the
				// age.
				holder.txtNotificationTime.Text = Utility.GetRelativeTime (item.CreatedDate.ToLocalTime ());
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "GetView", ex);
			}
			// On an exception the view is still returned, possibly half bound.
			return view;
		}

		private class NotificationHolder : Java.Lang.Object
		{
			public TextView txtNotificationIcon { get; set; }
			public TextView txtNotificationTitle { get; set; }
			public TextView txtNotificationDescription { get; set; }
			public TextView txtNotificationTime { get; set; }
		}
	}
}
