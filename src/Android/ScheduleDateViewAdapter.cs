using System;
using System.Collections.Generic;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// The day strip above the schedule pager: one cell per session date, in the pager's order, so
	/// cell N and page N are the same day. The selected day is drawn in the nav colours; tapping a
	/// day turns the pager to that page, and the fragment's page handler then moves the selection.
	/// </summary>
	public class ScheduleDateViewAdapter : BaseAdapter<DateTime>
	{
		Activity activity;
		ScheduleFragment scheduleFragment;
		List<DateTime> lstCalendar;
		SessionPagerAdapter pagerAdapter;
		View view;

		/// <summary>
		/// The highlighted day; ScheduleFragment sets it when a page is selected.
		/// </summary>
		public int SelectedPosition { get; set; }

		public ScheduleDateViewAdapter (Activity _activity, ScheduleFragment _fragment, List<DateTime> _lstCalendar, SessionPagerAdapter _pagerAdapter)
		{
			activity = _activity;
			scheduleFragment = _fragment;
			lstCalendar = _lstCalendar;
			pagerAdapter = _pagerAdapter;
			// The strip starts on the page the pager shows, which BindData restores before the
			// first draw.
			SelectedPosition = scheduleFragment.viewPagerSchedule != null ? scheduleFragment.viewPagerSchedule.CurrentItem : 0;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override int Count {
			get { return lstCalendar.Count; }
		}

		public override DateTime this [int index] {
			get { return lstCalendar [index]; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			view = convertView;
			try {
				DateTime date = lstCalendar [position];
				ScheduleDateHolder holder = null;

				if (view != null)
					holder = view.Tag as ScheduleDateHolder;

				if (holder == null) {
					holder = new ScheduleDateHolder ();
					view = LayoutInflater.From (activity).Inflate (Resource.Layout.schedule_date_item, null);
					holder.lytDate = view.FindViewById<LinearLayout> (Resource.Id.lytScheduleDate);
					holder.txtDay = view.FindViewById<TextView> (Resource.Id.txtScheduleDay);
					holder.txtDay.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					holder.txtDate = view.FindViewById<TextView> (Resource.Id.txtScheduleDate);
					holder.txtDate.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
					// Attached once per inflated cell; the tag below carries the cell's current
					// position.
					holder.lytDate.Click += DateItemClick;
					view.Tag = holder;
				}

				// For example "MON" above "05".
				holder.txtDay.Text = date.ToString ("ddd").ToUpper ();
				holder.txtDate.Text = date.ToString ("dd");

				if (position == SelectedPosition) {
					holder.lytDate.SetBackgroundColor (Utils.TopNavBackgroundColor);
					holder.txtDay.SetTextColor (Utils.TopNavBarForegroundColor);
					holder.txtDate.SetTextColor (Utils.TopNavBarForegroundColor);
				} else {
					holder.lytDate.SetBackgroundColor (Color.Transparent);
					holder.txtDay.SetTextColor (activity.Resources.GetColor (Resource.Color.black));
					holder.txtDate.SetTextColor (activity.Resources.GetColor (Resource.Color.black));
				}
				holder.lytDate.Tag = position;
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "GetView", ex);
			}
			return view;
		}

		void DateItemClick (object sender, EventArgs e)
		{
			try {
				int position = (int)((LinearLayout)sender).Tag;
				pagerAdapter.Position = position;
				// Turning the page raises the fragment's page handler, which moves SelectedPosition,
				// sets the month and year and scrolls the strip toward the new day.
				scheduleFragment.viewPagerSchedule.CurrentItem = position;
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "DateItemClick", ex);
			}
		}

		private class ScheduleDateHolder : Java.Lang.Object
		{
			public LinearLayout lytDate { get; set; }

			public TextView txtDay { get; set; }

			public TextView txtDate { get; set; }
		}
	}
}
