using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.refractored.components.stickylistheaders;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
	/// <summary>
	/// The user's own schedule: the sessions that have a reminder, under one sticky header per day,
	/// in MyScheduleListViewAdapter. A row opens the session; the tick removes its reminder (in the
	/// adapter). The list is read again on every resume, so reminders changed on the session
	/// screen show on return.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class MyScheduleActivity : BaseActivity
	{
		Toolbar toolbar;
		StickyListHeadersListView myScheduleListView;
		MyScheduleListViewAdapter myScheduleAdapter;
		LinearLayout lyt_EmptyView;
		TextView txt_EmptyView, txt_EmptyViewIcon;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.my_schedule);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				myScheduleListView = FindViewById<StickyListHeadersListView> (Resource.Id.myScheduleListView);
				lyt_EmptyView = FindViewById<LinearLayout> (Resource.Id.lytMyScheduleEmpty);
				txt_EmptyView = FindViewById<TextView> (Resource.Id.txtMyScheduleEmpty);
				txt_EmptyView.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txt_EmptyView.SetTextColor (Utils.TopNavBackgroundColor);
				txt_EmptyView.Text = Resources.GetString (Resource.String.empty_my_schedule);
				txt_EmptyViewIcon = FindViewById<TextView> (Resource.Id.txtMyScheduleEmptyIcon);
				txt_EmptyViewIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txt_EmptyViewIcon.SetTextColor (Utils.TopNavBackgroundColor);
				txt_EmptyViewIcon.Text = Strings.GetString ("Calendar");

				SetUpActionBar ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			BindData ();
		}

		/// <summary>
		/// Builds the rows as the adapter's own reload does: sessions with a reminder value,
		/// ordered by start time within each day and the days newest first; every row carries its
		/// day as the header key, which the adapter parses back for the header text.
		/// </summary>
		void BindData ()
		{
			try {
				var results = SQLClient<Session>.Instance.GetAll ().Where (x => x.UserSession != null && x.UserSession.Reminder.HasValue).OrderBy (x => x.StartTime).ToList ();
				var itemList = new List<MyScheduleHeaderItem> ();
				foreach (var day in results.GroupBy (x => x.SessionDate).OrderByDescending (x => x.Key)) {
					foreach (Session session in day) {
						var item = new MyScheduleHeaderItem ();
						item.ScheduleItem = session;
						item.Headerkey = day.Key.ToString ();
						itemList.Add (item);
					}
				}

				if (itemList.Count > 0) {
					myScheduleListView.Visibility = ViewStates.Visible;
					lyt_EmptyView.Visibility = ViewStates.Gone;
					myScheduleAdapter = new MyScheduleListViewAdapter (this, itemList);
					myScheduleListView.Adapter = myScheduleAdapter;
				} else {
					myScheduleListView.Visibility = ViewStates.Gone;
					lyt_EmptyView.Visibility = ViewStates.Visible;
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = Resources.GetString (Resource.String.my_schedule);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_Arrow);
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
