/*
 * Shows one event feature's sessions as a pager with a horizontal strip of session dates above it,
 * both filled from the local Session table. OnResume attaches the button and pager handlers and
 * runs init. init either waits for a first download, shows the empty view when offline with
 * nothing cached, or binds cached rows at once and refreshes them in the background. BindData
 * rebuilds both adapters and restores the page and strip offset saved by OnPause. The pager's page
 * index also selects the highlighted date in the strip.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Java.Util;
using Java.Lang;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Android.Support.Design.Widget;
using Cheesebaron.HorizontalListView;
using Android.Support.V4.View;
using Android.Content.Res;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
	public class ScheduleFragment : global::Android.Support.V4.App.Fragment
	{
		#region Variables
		/// <summary>
		/// Every Session query here filters on this id, so only this feature's sessions are shown.
		/// </summary>
		private int eventFeatureId;
		private FloatingActionButton floatBtn;
		public int mSelected;
		private List<Session> lstSession = new List<Session>();
		private EventFeature eventFeature;
		public int selectedPosition=0;
		public ViewPager viewPagerSchedule;
		SessionPagerAdapter scheduleAdapter;
		private List<DateTime> lstCalendar = new List<DateTime>();
		HorizontalListView horizontalListView;

		/// <summary>
		/// Sessions grouped by SessionDate; the keys, in sorted order, become lstCalendar, the
		/// dates shown in the strip.
		/// </summary>
		Dictionary<DateTime, List<Session>> _dicSession = new Dictionary<DateTime, List<Session>>();
		/// <summary>
		/// Sessions grouped by the text of their StartTime, for example "09:30:00", then flattened
		/// into _SessionHeaderItems with that text as each item's Headerkey.
		/// </summary>
		Dictionary<string, List<Session>> _dicSessionHeader = new Dictionary<string, List<Session>>();
		private List<SessionHeaderItems> _SessionHeaderItems;

		public TextView txt_headerMonth, txt_headerYear;
        ScheduleDateViewAdapter scheduleDateViewAdapter;
		LinearLayout lyt_EmptyView, lyt_Header, lytLoader;
		TextView txt_EmptyView, txt_EmptyViewIcon;
		global::Android.Views.View viewLine;
		/// <summary>
		/// ScrollX and position are written in OnPause and read by BindData to put the strip and
		/// pager back where the user left them.
		/// </summary>
		int ScrollX;
		int position;
		#endregion

		#region Constructors
		public ScheduleFragment()
		{
		}
		/// <summary>
		/// The feature is also stored as JSON in Arguments so that OnCreateView can rebuild it
		/// after Android recreates the fragment through the empty constructor.
		/// </summary>
		public ScheduleFragment(EventFeature _eventFeature)
		{
			
				this.eventFeature = _eventFeature;
				this.eventFeatureId = _eventFeature.Id;
				Arguments = new Bundle();
				Arguments.PutString("EventFeature", JsonConvert.SerializeObject(_eventFeature));
		}
		#endregion
		#region Overrides
		//-----------------------------------------------------------------------------------------
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				// eventFeature is null after a recreation through the empty constructor, so it is
				// read back from Arguments; without that bundle entry this throws and the catch
				// returns no view.
				if (eventFeature == null)
				{
					eventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
					eventFeatureId = eventFeature.Id;
				}
				View view = inflater.Inflate(Resource.Layout.ScheduleNewLayout, container, false);
				floatBtn = view.FindViewById<FloatingActionButton>(Resource.Id.myFab);
				viewPagerSchedule = view.FindViewById<ViewPager>(Resource.Id.viewPagerSchedule);
				horizontalListView = view.FindViewById<HorizontalListView>(Resource.Id.horizontalListView);

				txt_headerMonth = view.FindViewById<TextView>(Resource.Id.txt_headerMonth);
				txt_headerYear = view.FindViewById<TextView>(Resource.Id.txt_headerYear);


				lyt_EmptyView = view.FindViewById<LinearLayout>(Resource.Id.lytEmptyView);
				lyt_Header = view.FindViewById<LinearLayout>(Resource.Id.lytHeader);
				viewLine = view.FindViewById<View>(Resource.Id.viewLate);

				lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lytLoader);
				// The loader stays visible until BindData runs or the offline branch of init hides
				// it.
				lytLoader.Visibility = ViewStates.Visible;
				viewLine.SetBackgroundColor(Resources.GetColor(Resource.Color.primaryColor));

				txt_EmptyView = view.FindViewById<TextView>(Resource.Id.txt_EmptyView);
				txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(this.Activity), TypefaceStyle.Normal);
				txt_EmptyView.Text = this.Resources.GetString(Resource.String.emptyText);
				txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);
				txt_EmptyViewIcon = view.FindViewById<TextView>(Resource.Id.txt_EmptyViewIcon);
				// The empty-view icon is the feature's CSSCode after decoding, drawn in the
				// FontAwesome typeface.
				txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters(this.eventFeature.CSSCode);
				txt_EmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
				txt_EmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);


				txt_headerYear.SetTypeface(FontFactory.GetGothamLight(this.Activity), TypefaceStyle.Normal);
				txt_headerMonth.SetTypeface(FontFactory.GetGothamMedium(this.Activity), TypefaceStyle.Normal);
				txt_headerYear.SetTextColor(Utils.TopNavBackgroundColor);
				txt_headerMonth.SetTextColor(Resources.GetColor(Resource.Color.black));

				if (floatBtn != null)
				{
					floatBtn.BackgroundTintList = global::Android.Content.Res.ColorStateList.ValueOf(Utils.TopNavBackgroundColor);
					var Drawable = floatBtn.Drawable;
					Drawable.SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);
				}

				// init is async void and not awaited, so the view may be returned before any data
				// is bound. OnResume also calls init, so the first display loads data twice.
				init();
				return view;
			}
			catch (System.Exception e)
			{
				// Any failure while building the view is logged and the fragment gets no view.
				Utility.ExceptionHandler(Class.Name, "OnCreateView", e);
				return null;
			}
		}
		public async void init()
		{
			try
			{
					// The row count decides the path: an empty cache needs a download first, while
					// cached rows can be shown before refreshing.
					if (SQLClient<Session>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).ToList().Count == 0)
					{
						if (Utils.IsNetworkAvailable)
						{
							await LoadAPI();
						}
						else
						{
							// Offline with nothing cached: only the empty view is shown.
							lytLoader.Visibility = ViewStates.Gone;
							lyt_EmptyView.Visibility = ViewStates.Visible;
							lyt_Header.Visibility = ViewStates.Gone;

						}
					}
					else
					{
						this.BindData();
						// The refresh is not awaited; its isTimeBasedApi flag makes LoadAPI rebind
						// only when the server answers successfully.
						this.LoadAPI(true);
					}
				
			}
			catch (System.Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "init", ex);
			}
		}
		/// <summary>
		/// BindData reads sessions only from the local table and never from checkResponse.
		/// </summary>
		public async Task LoadAPI(bool isTimeBasedApi = false)
		{
			SessionService sessionService = new SessionService();
			JResponse checkResponse = await sessionService.GetAsync(eventFeature.FeatureId, isTimeBasedApi);
			// A failed first load (no response without the network) binds too, so the loader goes
			// and the empty view shows.
			if ((checkResponse != null && checkResponse.IsSuccess) || !isTimeBasedApi)
			{	
				this.BindData();
			}
				
		}


		 public void BindData()
		{
			try
			{
				// Sorting by EndTime happens before grouping, and GroupBy keeps source order
				// within each group, so sessions in a date or start-time group stay in end-time
				// order.
				lstSession = SQLClient<Session>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).OrderBy(x => x.EndTime).ToList();

				lstCalendar.Clear();


				_dicSessionHeader = lstSession.GroupBy(x => x.StartTime.ToString()).OrderBy(x => x.Key).ToDictionary(
				   t => t.Key, t => t.ToList());

				_dicSession = lstSession.GroupBy(x => x.SessionDate).OrderBy(x => x.Key).ToDictionary(
					t => t.Key, t => t.ToList());

				lstCalendar = _dicSession.Select(x => x.Key).ToList();

				// With no dates the else branch hides the header and button. Otherwise both
				// adapters are rebuilt from scratch on every bind.
				if (lstCalendar.Count>0 && lstCalendar!=null)
				{
					floatBtn.Visibility = ViewStates.Visible;
					lyt_EmptyView.Visibility = ViewStates.Gone;
					lyt_Header.Visibility = ViewStates.Visible;

					// Sessions sharing a start time stay next to each other in this list and carry
					// the same Headerkey.
					_SessionHeaderItems = new List<SessionHeaderItems>();
					foreach (var item in _dicSessionHeader)
					{
						for (int i = 0; i < item.Value.Count; i++)
						{
							SessionHeaderItems _SessionHeaderItem = new SessionHeaderItems();
							_SessionHeaderItem.SessionItem = item.Value[i];
							_SessionHeaderItem.Headerkey = item.Key;
							_SessionHeaderItems.Add(_SessionHeaderItem);
						}
					}
					scheduleAdapter = new SessionPagerAdapter(Activity, _SessionHeaderItems, this, lstCalendar, eventFeatureId);
					viewPagerSchedule.Adapter = scheduleAdapter;
					// Keeps that many pages on each side alive, so swiping does not recreate
					// pages.
					viewPagerSchedule.OffscreenPageLimit = _SessionHeaderItems.Count;
					// The header shows the month and year of the earliest date until a page is
					// selected.
					txt_headerMonth.Text = lstCalendar[0].Date.ToString("MMMMM");
					txt_headerYear.Text = lstCalendar[0].Year.ToString();

					scheduleDateViewAdapter = new ScheduleDateViewAdapter(Activity, this, lstCalendar, scheduleAdapter);
					horizontalListView.Adapter = scheduleDateViewAdapter;
					viewLine.Visibility = ViewStates.Visible;
					// This restores the page saved in OnPause; it is zero on first display.
					viewPagerSchedule.CurrentItem = position;
					// After 100 ms the strip is scrolled back to the saved offset, nudged 50 px
					// forward or back depending on the restored page and the adapter's selected
					// date.
					horizontalListView.PostDelayed(() =>
					{
						if (position != 0 && position <= scheduleDateViewAdapter.SelectedPosition)
							horizontalListView.ScrollTo(ScrollX + 50);
						else
							horizontalListView.ScrollTo(ScrollX - 50);
						
						horizontalListView.PostInvalidate();
                   
                   }, 100);

					// Reminders the server holds for this user get their alarms once.
					if (!SharedPreferences.Instance.IsSetLocalNotification)
						SetLocalNotifications();
				}
				else
				{
					lyt_EmptyView.Visibility = ViewStates.Visible;
					lyt_Header.Visibility = ViewStates.Gone;
					floatBtn.Visibility = ViewStates.Gone;
				}
				lytLoader.Visibility = ViewStates.Gone;
			}
			catch (System.Exception ex)
			{
				lytLoader.Visibility = ViewStates.Gone;
				Utility.ExceptionHandler(this.Class.Name, "BindData", ex);
			}
		}

		 void SetLocalNotifications()
		{
			// The flag is set before the loop, so alarms are scheduled at most once, even if an
			// exception ends the loop early.
			SharedPreferences.Instance.IsSetLocalNotification = true;
			try
			{
				if (lstSession.Count > 0)
				{
					for (int i = 0; i < lstSession.Count; i++)
					{
						var userSession = lstSession[i].UserSession;
						if (userSession != null)
						{
							if (userSession.Reminder != null)
							{
								// SessionDate holds the day and StartTime the time of day, so
								// adding the ticks gives the session's start.
								var sessionStart = lstSession[i].SessionDate.AddTicks(lstSession[i].StartTime.Ticks);
								// Only reminders whose fire time is still in the future are
								// scheduled.
								if (sessionStart.AddMinutes(-(double)userSession.Reminder) > DateTime.Now)
								{
									// The minute can go negative. Calendar.getInstance is lenient
									// by default, so a 10:05 start with Reminder 15 gives minute
									// -10, which rolls back to 09:50.
									var minutes = (lstSession[i].StartTime.Minutes - (int)userSession.Reminder);
									Calendar calendarPushNotifications = Calendar.Instance;
									calendarPushNotifications.Set(Java.Util.CalendarField.Year, lstSession[i].SessionDate.Year);
									// Java Calendar months count from 0, while DateTime months
									// count from 1.
									calendarPushNotifications.Set(Java.Util.CalendarField.Month, lstSession[i].SessionDate.Month - 1);
									calendarPushNotifications.Set(Java.Util.CalendarField.Date, lstSession[i].SessionDate.Day);
									calendarPushNotifications.Set(Java.Util.CalendarField.HourOfDay, lstSession[i].StartTime.Hours);
									calendarPushNotifications.Set(Java.Util.CalendarField.Minute, minutes);
									calendarPushNotifications.Set(Java.Util.CalendarField.Second, lstSession[i].StartTime.Seconds);

									var time = (int)calendarPushNotifications.TimeInMillis;


									global::Android.Support.V4.App.NotificationCompat.Builder notificationCompat = new global::Android.Support.V4.App.NotificationCompat.Builder(this.Activity);
									notificationCompat.SetSmallIcon(Resource.Drawable.appicon);
									notificationCompat.SetContentTitle(lstSession[i].LocaleTitle);
									notificationCompat.SetOnlyAlertOnce(true);
									notificationCompat.SetContentText(lstSession[i].Location);
									notificationCompat.SetWhen(JavaSystem.CurrentTimeMillis());
									notificationCompat.SetAutoCancel(true);

									MyScheduleDroid myScheduleDroid = new MyScheduleDroid();
									myScheduleDroid.SessionId = lstSession[i].Id;
									// The inserted row's Id is passed on as the notificationId
									// extra and as the PendingIntent request code.
									SQLClient<MyScheduleDroid>.Instance.Insert(myScheduleDroid);
									List<MyScheduleDroid> lstSchedule = SQLClient<MyScheduleDroid>.Instance.GetAll().ToList();
									
									Intent alertIntent = new Intent(this.Activity, typeof(NotificationReceiver));
									alertIntent.PutExtra("sessionId", myScheduleDroid.SessionId);
									alertIntent.PutExtra("notificationId", myScheduleDroid.Id);
									alertIntent.PutExtra("notificationHandle", notificationCompat.Handle.ToString());
									// Broadcasts with the same request code match, so
									// UpdateCurrent replaces the earlier extras instead of adding
									// an alarm. Convert.ToInt16 throws above 32767, and the catch
									// then stops the remaining alarms.
									PendingIntent pendingIntent = PendingIntent.GetBroadcast(this.Activity, Convert.ToInt16(myScheduleDroid.Id), alertIntent, PendingIntentFlags.UpdateCurrent);
									AlarmManager alarmManager = (AlarmManager)this.Activity.GetSystemService(Context.AlarmService);
									//Sets an alarm
									alarmManager.Set(AlarmType.RtcWakeup, calendarPushNotifications.TimeInMillis, pendingIntent);
								}
							}
						}
					}

				}
			}
			catch (System.Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "Schedule Fragment-->Set Local Notifications", ex);
			}
		}
		 /// <summary>
		 /// Registered users open their schedule with the enter animation; everyone else is sent to
		 /// sign-up.
		 /// </summary>
		 public void FloatBtnClick(object sender, EventArgs e)
		{
			
			if (SharedPreferences.Instance.IsRegisteredUser)
			{
				List<Session> lstSessions = SQLClient<Session>.Instance.GetAll().ToList().Where(x=>x.UserSession!=null && x.UserSession.Reminder!=null).OrderBy(x => x.StartTime).ToList();
					this.Activity.StartActivity(typeof(MyScheduleActivity));
				Utils.EnterAnim(Activity);
			}
			else
			{
				Utils.NavigateToSignUp(Activity);
			}
		}
		/// <summary>
		/// The page index is used directly as an index into the date adapter, keeping the
		/// highlighted date and the month/year header in step with the pager.
		/// </summary>
		private void PagerPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
		{
			try
			{
				// The previous selection sets the scroll direction below.
				int lastPosition = scheduleDateViewAdapter.SelectedPosition;
				scheduleDateViewAdapter.SelectedPosition = e.Position;
				txt_headerMonth.Text = scheduleDateViewAdapter[e.Position].Date.ToString("MMMMM");
				txt_headerYear.Text = scheduleDateViewAdapter[e.Position].Year.ToString();
				scheduleDateViewAdapter.NotifyDataSetChanged();


				// After 100 ms the strip shifts 100 px in the direction of paging, keeping the
				// newly selected date near view.
				horizontalListView.PostDelayed(() =>
				{
					
                    if (lastPosition<e.Position)
						horizontalListView.ScrollTo(horizontalListView.CurrentX + 100);
					else
						horizontalListView.ScrollTo(horizontalListView.CurrentX - 100);
                    horizontalListView.PostInvalidate();

				}, 100);

				
			}
			catch (System.Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "PagerPageSelected", ex);
			}
		}
		/// <summary>
		/// Handlers are attached here and removed in OnPause, so each resume adds them exactly
		/// once. init then reloads from the table each time.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			floatBtn.Click += FloatBtnClick;
			viewPagerSchedule.PageSelected += PagerPageSelected;
			init();
		}
		public override void OnPause()
		{
			base.OnPause();
			floatBtn.Click -= FloatBtnClick;
			viewPagerSchedule.PageSelected -= PagerPageSelected;
			// The current page and strip offset are saved so the next BindData can restore them.
			position = viewPagerSchedule.CurrentItem;
			ScrollX = horizontalListView.CurrentX;
		}
		#endregion
	}
}
