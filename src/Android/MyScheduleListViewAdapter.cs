/*
 * Backs a sticky-header list of scheduled sessions, where each item pairs a Session with a header
 * key string, and rows with equal keys share one date header. GetView and GetHeaderView bind
 * recycled rows through holder objects kept in View.Tag, and each row's list position is stored in
 * its clickable layouts' Tag. A tap on the schedule toggle asks for confirmation. DeleteSession
 * then removes the reminder through SessionService, saves the cleared session locally, reloads the
 * row and cancels its alarm. The position chosen by SetScheduleClick is kept in currentPos and
 * read by every later step of that chain.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.OS;
using Newtonsoft.Json;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Graphics.Drawables;

using com.refractored.components.stickylistheaders;

namespace CalvaZo.Android
{
	/// <summary>
	/// Implements both the plain adapter contract and the sticky-header contract, so the header
	/// methods index the same list as the row methods.
	/// </summary>
	public class MyScheduleListViewAdapter : BaseAdapter<MyScheduleHeaderItem>, IStickyListHeadersAdapter
	{
		/// <summary>
		/// Scratch fields that GetView and GetHeaderView both overwrite on every call, so they hold
		/// no meaning between calls.
		/// </summary>
		View view;
		/// <summary>
		/// Set by SetScheduleClick and read later by DeleteSession, SetUserSession and
		/// RemoveLocalNotification, which must still point at the same row when the alert is
		/// confirmed.
		/// </summary>
		int currentPos;
		Activity activity ;
		Session sessionItem;
		MyScheduleListHolder holder;
		/// <summary>
		/// The constructor replaces this empty list with the caller's list, so the adapter and the
		/// caller share one list instance.
		/// </summary>
		List<MyScheduleHeaderItem> myScheduleLst=new List<MyScheduleHeaderItem>();

		public MyScheduleListViewAdapter(Activity _activity,List<MyScheduleHeaderItem> items) 
		{
			activity=_activity;
			myScheduleLst=items;
		}
		public override long GetItemId (int position)
		{
			// Ids are positions, so they change when items are replaced or removed.
			return position; 
		}
		public override int Count {
			get {return myScheduleLst.Count;}
		}

		public override MyScheduleHeaderItem this[int index] {
			get {
				// An index outside the list still throws. Only a null list returns null.
				if (myScheduleLst==null)
					return null;			
				else
					return myScheduleLst[index];
			}
		}

		// View For Row 
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// Read before the try block, so a bad position throws to the caller instead of
			// reaching the exception handler.
			sessionItem = myScheduleLst[position].ScheduleItem;
			view = convertView;
			try 
			{
				holder = null;
				if (view != null)						
				{
					holder = view.Tag as MyScheduleListHolder;

				}
				// A missing or foreign Tag means a new row is inflated. Click handlers are
				// attached only here, so reused rows do not stack duplicate handlers.
				if (holder == null)
				{
					holder = new MyScheduleListHolder();
					view = LayoutInflater.From (activity).Inflate (Resource.Layout.schedule_row, null);
					holder.lytSchedule=view.FindViewById<LinearLayout>(Resource.Id.lytSchedule);
					holder.txtViewStartTime=view.FindViewById<TextView>(Resource.Id.startTime);
					holder.txtViewStartTime.SetTypeface(FontFactory.GetGothamLight (activity), global::Android.Graphics.TypefaceStyle.Normal);
					holder.txtViewEndTime=view.FindViewById<TextView>(Resource.Id.endTime);
					holder.txtViewEndTime.SetTypeface(FontFactory.GetGothamLight (activity), global::Android.Graphics.TypefaceStyle.Normal);
					holder.sessionTitle= view.FindViewById<TextView>(Resource.Id.sessionTitle);
					holder.sessionTitle.SetTypeface(FontFactory.GetGothamMedium (activity), global::Android.Graphics.TypefaceStyle.Normal);
					holder.sessionLocation=view.FindViewById<TextView>(Resource.Id.sessionLocation);
					holder.sessionLocation.SetTypeface(FontFactory.GetGothamLight (activity), global::Android.Graphics.TypefaceStyle.Normal);
					holder.sessionAdded=view.FindViewById<TextView>(Resource.Id.sessionAdded);
					holder.sessionAdded.SetTypeface(FontFactory.GetFontAwesome (activity), global::Android.Graphics.TypefaceStyle.Normal);
					holder.sessionAdded.SetTextColor (Utils.TopNavBackgroundColor);
					holder.lytNotifyTime=view.FindViewById<RelativeLayout>(Resource.Id.notifyTime);
					holder.txtNotifyTime= view.FindViewById<TextView>(Resource.Id.txtNotifyTime);
					holder.txtNotifyTime.SetTypeface(FontFactory.GetGothamLight (activity), global::Android.Graphics.TypefaceStyle.Normal);
					holder.lytSetSchedule=view.FindViewById<RelativeLayout>(Resource.Id.lytSetSchedule);
					holder.imgAdded=view.FindViewById<ImageView>(Resource.Id.imgAdded);
					holder.imgAdded.SetColorFilter (Utils.TopNavBackgroundColor, global::Android.Graphics.PorterDuff.Mode.SrcAtop); 

					holder.lytSetSchedule.Click+=SetScheduleClick;
					holder.lytSchedule.Click+=ScheduleRowClick;
					view.Tag=holder;
				}
				// The start is SessionDate plus the StartTime ticks. A midnight date plus a
				// StartTime of 13:30 prints 01:30 PM.
				holder.txtViewStartTime.Text=  string.Format("{0:hh:mm tt}",sessionItem.SessionDate.AddTicks(sessionItem.StartTime.Ticks));
				holder.txtViewEndTime.Text=  string.Format("{0:hh:mm tt}",sessionItem.SessionDate.AddTicks(sessionItem.EndTime.Ticks));
				holder.sessionTitle.Text=sessionItem.LocaleTitle;
				holder.sessionLocation.Text=sessionItem.Location;


				// A session with no UserSession and one without a reminder look the same: the
				// unselected icon, and an Invisible badge that still takes up its space.
				if (sessionItem.UserSession != null)
				{
					if (sessionItem.UserSession.Reminder.HasValue)
					{
						holder.sessionAdded.Text = Strings.GetString("CheckedSquare");
						Utils.SetLocalImage(activity,Resource.Drawable.btn_schedule_viewer_checkbox_active,holder.imgAdded);
						holder.lytSetSchedule.Selected=true;
						holder.lytNotifyTime.Visibility=ViewStates.Visible;
						// Assumes the badge background is a LayerDrawable whose layer with id bg
						// is a GradientDrawable, and any other background throws into the catch.
						var rect=(LayerDrawable)holder.lytNotifyTime.Background;
						var shape=(GradientDrawable)rect.FindDrawableByLayerId (Resource.Id.bg);
						// Only 10, 30 and 60 minutes get a coloured badge showing the number, such
						// as 30. Any other value hides the badge with Gone, removing its space.
						switch (sessionItem.UserSession.Reminder.Value) 
						{
						case 10:
							shape.SetColor(Color.Rgb(235, 128, 64));
							holder.txtNotifyTime.Text=sessionItem.UserSession.Reminder.ToString();
							break;
						case 30:
							shape.SetColor(Color.Rgb(109, 185, 82));
							holder.txtNotifyTime.Text=sessionItem.UserSession.Reminder.ToString();
							break;
						case 60:
							shape.SetColor(Color.Rgb(0, 154, 215));
							holder.txtNotifyTime.Text=sessionItem.UserSession.Reminder.ToString();
							break;
						default:
							holder.lytNotifyTime.Visibility=ViewStates.Gone;
							break;
						}
					}
					else
					{
						holder.sessionAdded.Text = Strings.GetString("CheckedSquare");
						Utils.SetLocalImage(activity,Resource.Drawable.btn_addtoscheduler_unselected,holder.imgAdded);
						holder.lytNotifyTime.Visibility=ViewStates.Invisible;
					}		
				}
				else
				{
					holder.sessionAdded.Text = Strings.GetString("CheckedSquare");
					Utils.SetLocalImage(activity,Resource.Drawable.btn_addtoscheduler_unselected,holder.imgAdded);
					holder.lytNotifyTime.Visibility=ViewStates.Invisible;
				}
				// Reassigned on every bind because a recycled view can move to a new position, and
				// the click handlers read the position from these tags.
				holder.lytSchedule.Tag = position;
				holder.lytSetSchedule.Tag = position;
			}
			catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name, "GetView",ex);
			}
			return view;
		}
		// Row Click
		public void ScheduleRowClick(object sender,EventArgs e)
		{
			System.Console.Error.WriteLine(" schedule  row clicked==>{0}",e);
			LinearLayout rootView=(LinearLayout)sender;
			// The position comes from the tag GetView set, and the detail screen receives the
			// session's Id under the key id.
			Session item =myScheduleLst[(int)rootView.Tag].ScheduleItem;
			try
			{
				if(item!=null)
				{
					Intent intent = new Intent(activity,typeof(ScheduleDetailsActivity));
					intent.PutExtra("id",item.Id);
					activity.StartActivity(intent);
					Utils.EnterAnim(activity);
				}
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "RowSelected",ex);
			}
		}
		public void SetScheduleClick(object sender,EventArgs e)
		{
			try 
			{
				RelativeLayout rootView=(RelativeLayout)sender;
				 currentPos=(int)rootView.Tag;
				// Only a session with a reminder prompts the alert, so a tap on any other row does
				// nothing here.
				sessionItem = myScheduleLst[currentPos].ScheduleItem;

                if (sessionItem.UserSession != null)
                {
                    if (sessionItem.UserSession.Reminder.HasValue)
                    {
                        // The confirm button runs DeleteSession, which later reads currentPos.
                        Utils.ShowAlert(activity, activity.Resources.GetString(Resource.String.Appname), activity.Resources.GetString(Resource.String.schedule_unadd), activity.Resources.GetString(Resource.String.Unadd),DeleteSession, activity.Resources.GetString(Resource.String.cancel));
                    }
                }
			}
			catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name, "SetScheduleClick",ex);
			}
		}
		/// <summary>
		/// Runs as the alert callback with the button result, and a cancel passes false and exits
		/// at once.
		/// </summary>
		async void DeleteSession(bool isClicked)
		{
			if (!isClicked)
				return;
			var service = new SessionService ();
			// The row tapped, read from the list: GetView overwrites the sessionItem field
			// whenever the list lays out.
			var session = myScheduleLst[currentPos].ScheduleItem;
			var response = await service.DeleteSessionReminder (session.Id);
			// On a failed response nothing is changed, locally or on screen.
			if (response.IsSuccess) 
			{
				// Clears the reminder on the stored copy before that copy is read back from the
				// local database.
				SetUserSession (null);
				sessionItem=SQLClient<Session>.Instance.GetAll().Where(x=>x.Id==session.Id).FirstOrDefault();
				// Keeps the old header key so the row stays under the same date header after the
				// swap.
				myScheduleLst[currentPos] = new MyScheduleHeaderItem(){ ScheduleItem = sessionItem, Headerkey = myScheduleLst[currentPos].Headerkey };
				NotifyDataSetChanged ();
				// Called after the list swap, and still finds the session because the new item has
				// the same Id.
				RemoveLocalNotification();
			}
		}
		private void SetUserSession(int? time)
		{
			try{
			// Stores the whole session with InsertOrReplace, creating a UserSession first when the
			// session has none.
			var session= myScheduleLst[currentPos].ScheduleItem;
			var userSession = session.UserSession;
			if (userSession == null) 
			{
					userSession  = new UserSession ();
					userSession.Reminder = time;
			}
			userSession.Reminder = time;
			session.UserSession = userSession;
			SQLClient<Session>.Instance.InsertOrReplace (session);
			}
			catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name, "SetUserSession",ex);
			}
		}

		void RemoveLocalNotification()
		{
			try
			{

				var session= myScheduleLst[currentPos].ScheduleItem;
				var alarmManager = (AlarmManager)activity.GetSystemService (Context.AlarmService);
				// The alarm row is found by session Id. When none is cached, no alarm is cancelled
				// and nothing is deleted.
				var cachedIdItem = SQLClient<MyScheduleDroid>.Instance.GetAll ().Where (x => x.SessionId == session.Id).FirstOrDefault();
				if(cachedIdItem!=null)
				{
					var alarmIntent = new Intent (activity, typeof(NotificationReceiver));
					// The request code is the reminder row's Id, as SessionListViewAdapter set it,
					// and the intent targets NotificationReceiver with flags 0. A PendingIntent
					// only matches an existing one when both of these agree.
					var pendingIntent = PendingIntent.GetBroadcast (activity, cachedIdItem.Id, alarmIntent, 0);
					alarmManager.Cancel (pendingIntent);
					// Cancels both the scheduled alarm and the PendingIntent itself, then deletes
					// the cached row so it cannot be matched again.
					pendingIntent.Cancel ();
					SQLClient<MyScheduleDroid>.Instance.DeleteById (cachedIdItem.Id.ToString ());
				}
			}
			catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name, "Remove Local Notification",ex);
			}
		}
		void  UpdateData()
		{
			try{
			// Keeps only sessions that have a reminder, ordered by start time so rows within a
			// date run earliest first.
			var results = SQLClient<Session>.Instance.GetAll ().ToList().Where (x => x.UserSession!=null && x.UserSession.Reminder.HasValue).OrderBy(x=>x.StartTime).ToList();
			var sessionGroupByDate = results.GroupBy( x=>x.SessionDate).OrderByDescending (x=>x.Key).ToDictionary(t => t.Key, t => t.ToList());
			if (results.Count > 0) 
			{
				var itemList = new List<MyScheduleHeaderItem> ();
				foreach(KeyValuePair<DateTime,List<Session>> item in sessionGroupByDate)
				{
					for (int i = 0; i < item.Value.Count; i++) 
					{
						var headerItem = new MyScheduleHeaderItem ();
						headerItem.ScheduleItem = item.Value [i];	
						// The key is the date's default string form, which GetHeaderView parses
						// back with Convert.ToDateTime, so both must use the same culture.
						headerItem.Headerkey = item.Key.ToString ();				
						itemList.Add (headerItem);
					}
				}
				if (itemList.Count > 0 && itemList!=null) 
				{
					myScheduleLst = itemList;
					NotifyDataSetChanged ();
				}
			} 
			else 
			{
				// With no reminders left the shared list is emptied in place rather than replaced.
				myScheduleLst.Clear ();
				NotifyDataSetChanged ();
			}
			}
			catch (Exception ex) 
			{
				System.Console.Error.WriteLine("Exception in my schedule update==>{0}",ex.Message);
			}
		}

		#region HeaderView

		public View GetHeaderView (int position, View convertView, ViewGroup parent)
		{
			// Header views are built per row position, and the list shows one for each run of rows
			// sharing a header id.
			MyScheduleHeaderItem item = myScheduleLst[position];

			view = convertView;
			MyScheduleHeaderHolder holder=null;
			try 
			{
				if (view != null)						
				{
					holder = view.Tag as MyScheduleHeaderHolder;
				}
				if (holder == null)
				{
					holder = new MyScheduleHeaderHolder();
					view = LayoutInflater.From (activity).Inflate (Resource.Layout.my_schedule_header_row, null);
					holder.txtViewScheduleHeader=view.FindViewById<TextView>(Resource.Id.txtViewScheduleHeader);
					holder.txtViewScheduleHeader.SetTypeface(FontFactory.GetGothamMedium (activity), global::Android.Graphics.TypefaceStyle.Normal);
					view.Tag=holder;
				}
				// Prints the full weekday name, a two-digit day and the full month name.
				holder.txtViewScheduleHeader.Text = string.Format("{0:dddd, dd MMMM}",Convert.ToDateTime(item.Headerkey));
				}
			catch (Exception ex) 
			{
				Utility.ExceptionHandler(Class.Name, "GetHeaderView",ex);
			}
			return view;
		}

		public string GetHeaderId (int position)
		{
			// Rows with the same key must sit next to each other to fall under one header.
			return myScheduleLst[position].Headerkey;
		}
		#endregion

		/// <summary>
		/// Derives from Java.Lang.Object so it can be stored in a View's Tag.
		/// </summary>
		private class MyScheduleListHolder:Java.Lang.Object
		{
			public LinearLayout lytSchedule{ get; set; }
			public TextView txtViewStartTime { get; set; }
			public TextView txtViewEndTime {get;set;}
			public TextView sessionTitle {get;set;}
			public TextView sessionLocation {get;set;}
			public TextView sessionAdded {get;set;}
			public RelativeLayout lytNotifyTime {get;set;}
			public TextView txtNotifyTime {get;set;}
			public RelativeLayout lytSetSchedule { get; set; }
			public ImageView imgAdded {get;set;}


		}
		private class MyScheduleHeaderHolder:Java.Lang.Object
		{
			public TextView txtViewScheduleHeader {get;set;}

		}
	}
	public class MyScheduleHeaderItem : Java.Lang.Object,ICloneable
	{
		public MyScheduleHeaderItem ()
		{
	   }
		#region ICloneable implementation

		/// <summary>
		/// MemberwiseClone gives a shallow copy, so the clone shares the same Session object.
		/// </summary>
		object ICloneable.Clone ()
		{
			return this.MemberwiseClone ();
		}
		public string Headerkey { get;set; }

		public Session ScheduleItem { get; set; }
		#endregion
	}

}
