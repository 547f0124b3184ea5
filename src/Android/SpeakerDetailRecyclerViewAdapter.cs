/*
 * Feeds a RecyclerView on a speaker's detail page with one flat list of rows: the speaker's
 * contact entries, the biography, a sessions title, and the speaker's sessions grouped under date
 * headers. init builds that list from the speaker and a session list, GetItemViewType picks each
 * row's kind from which SessionItem field is set, and OnCreateViewHolder and OnBindViewHolder
 * inflate and fill the matching holder. Tapping a session's reminder area either opens a dialog to
 * pick a reminder time or asks to remove the existing one. The choice goes to SessionService, then
 * the local Session and MyScheduleDroid tables and the alarm are updated and the list is rebuilt
 * from the local store. The tapped row's index travels through view Tags into CurrentPos, which
 * every later reminder step reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Util;
using Android.Views;
using Android.Widget;
using CalvaZo.Droid.Service;
using Android.Support.V4.App;
using Java.Util;
using System.Reactive.Linq;
using CalvaZo.Android;
using Android.Support.V7.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Adapter over a single heterogeneous list; a row's kind is not stored separately but inferred
	/// from which field of its SessionItem is non-null.
	/// </summary>
	public class SpeakerDetailRecyclerViewAdapter : RecyclerView.Adapter
	{
		/// <summary>
		/// Flat row list built by init. It is public because the session holder's click handler
		/// indexes into it with the position stored in the view Tag.
		/// </summary>
		public List<SessionItem> listSession = new List<SessionItem> ();

		public Activity context;

		/// <summary>
		/// Never assigned in the shown code, so it keeps the int default of 0 and description rows
		/// use view type 0, distinct from the constants below.
		/// </summary>
		public int View_Description;

		public int
		View_Header = 1,
			View_SessionItem = 2,
			View_Session = 3,
			View_DateHeader = 4,
		    View_Empty = 5;

		Speaker objSpeaker;

		/// <summary>
		/// Reminder picker dialog, built on the first tap and then reused for every later row; its
		/// buttons read CurrentPos when clicked, so reuse across rows depends on CurrentPos being
		/// set before the dialog is shown.
		/// </summary>
		AlertDialog dialog;
		/// <summary>
		/// Index in listSession of the session whose reminder is being edited; set by
		/// lytNotification_Click and read by SaveSesssion, DeleteSession, SetLocalNotification,
		/// RemoveLocalNotification and SetUserSession.
		/// </summary>
		int CurrentPos;
		AlertDialog.Builder builder;

		/// <summary>
		/// Shared across binds rather than local; it is reassigned on every session-row bind.
		/// </summary>
		SpeakerDetailSessionListHolder holderSession;
		/// <summary>
		/// Row being bound, kept as a field and overwritten on each OnBindViewHolder call.
		/// </summary>
		SessionItem item;

		public SpeakerDetailRecyclerViewAdapter (Activity context, List<SessionItem> _lstSession, Speaker speaker)
		{
			this.context = context;
			objSpeaker = speaker;
			// init needs objSpeaker, so the speaker must be stored before this call.
			init (_lstSession);
		}

		/// <summary>
		/// Rebuilds listSession from scratch in a fixed order: contact rows, biography, sessions
		/// title, then sessions with date headers. Any exception is passed to
		/// Utility.ExceptionHandler, leaving whatever rows were added before the failure.
		/// </summary>
		void init (List<SessionItem> _lstSession)
		{
			int count = 0;
			try {
				// Clearing first lets UpdateData call init again without duplicating rows.
				listSession.Clear ();

				// Each contact field that is non-empty becomes one row holding the text and its
				// icon string; empty or null fields produce no row.
				if (!String.IsNullOrEmpty (objSpeaker.Phone)) {
					listSession.Add (new SessionItem {
						strUserAccount = objSpeaker.Phone,
						strUserAccountIcon = Strings.GetString ("Phone")});
				}

				if (!String.IsNullOrEmpty (objSpeaker.Email)) {
					listSession.Add (new SessionItem {
						strUserAccount = objSpeaker.Email,
						strUserAccountIcon =Strings.GetString ("MessageFilled")
					});
				}

				if (!String.IsNullOrEmpty (objSpeaker.Facebook)) {
					listSession.Add (new SessionItem {
						strUserAccount = objSpeaker.Facebook,
						strUserAccountIcon = Strings.GetString ("Facebook")
					});
				}

				if (!String.IsNullOrEmpty (objSpeaker.GooglePlus)) {
					listSession.Add (new SessionItem {
						strUserAccount = objSpeaker.GooglePlus,
						strUserAccountIcon = Strings.GetString ("GooglePlus")
					});
				}

				if (!String.IsNullOrEmpty (objSpeaker.Twitter)) {
					listSession.Add (new SessionItem {
						strUserAccount = objSpeaker.Twitter,
						strUserAccountIcon =Strings.GetString ("Twitter")
					});
				}

				if (!String.IsNullOrEmpty (objSpeaker.LinkedIn)) {
					listSession.Add (new SessionItem {
						strUserAccount = objSpeaker.LinkedIn,
						strUserAccountIcon = Strings.GetString ("LinkedIn")
					});
				}

				// Biography and the sessions title both use strDescription, so both get the
				// description view type; OnBindViewHolder tells them apart by comparing the text
				// with the SpeakerSessions resource string.
				if (!String.IsNullOrEmpty (objSpeaker.LocaleDescription)) {
					listSession.Add (new SessionItem { strDescription = objSpeaker.LocaleDescription});
				}

				// The title row is added only when the speaker has at least one session.
				if (_lstSession.Count > 0) {
					listSession.Add (new SessionItem { strDescription = context.Resources.GetString (Resource.String.SpeakerSessions) });
				}
				count = listSession.Count;
				// Assumes _lstSession is already sorted by date. A header goes before the first
				// session and before each session whose SessionDate differs from the previous one;
				// for dates Mon, Mon, Tue this gives header Mon, s1, s2, header Tue, s3.
				for (var i = 0; i < _lstSession.Count; i++) {
					if (i == 0) {
						// Inserting at listSession.Count appends to the end.
						listSession.Insert (listSession.Count, new SessionItem { strDateHeader = _lstSession [i].session.SessionDate.ToString ("dddd, dd MMMM") }); 
						listSession.Insert (listSession.Count, _lstSession [i]);
					} else {

						// DateTime.Compare compares the whole value, time of day included, so two
						// SessionDate values on the same day with different times would each get a
						// header.
						if (DateTime.Compare (_lstSession [i - 1].session.SessionDate, _lstSession [i].session.SessionDate) != 0) {
							listSession.Insert (listSession.Count, new SessionItem { strDateHeader = _lstSession [i].session.SessionDate.ToString ("dddd, dd MMMM") }); 
						}
						listSession.Insert (listSession.Count, _lstSession [i]);
					}
				}

			} catch (Exception ex) {

				Utility.ExceptionHandler (this.Class.Name, "Init", ex);
			}
		}


		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			// On the first bind, item starts as an empty SessionItem so the null case is avoided
			// when the list is empty.
			if (item == null) {
				item = new SessionItem ();
			}
			try {
				// With an empty list the single row is the empty placeholder, and indexing would
				// fail, so item is left as it was.
				if (listSession.Count > 0)
					item = listSession [position];

				if (holder is EmptyViewHolder) {
					var emptyHolder = (holder as EmptyViewHolder);
					emptyHolder.txtEmpty.Text = context.Resources.GetString (Resource.String.SpeakerDetailEmpty);
					emptyHolder.txtEmptyIcon.Text = Strings.GetString ("Frown");
					emptyHolder.lytEmpty.Visibility = ViewStates.Visible;
				} else if (holder is SpeakerDetailUserAccountListHolder) {
					var accountHolder = (SpeakerDetailUserAccountListHolder)holder;
					accountHolder.txt_header.Text = item.strUserAccount;
					accountHolder.txt_icon.Text = item.strUserAccountIcon;
					// Linkify turns the contact text into tappable phone, email or web links,
					// depending on what it recognises.
					Linkify.AddLinks (accountHolder.txt_header, MatchOptions.All);
				} else if (holder is SpeakerDetailDescriptionListHolder) {

					var descriptionHolder = (SpeakerDetailDescriptionListHolder)holder;
					// When Utility.IsTagsOnly reports true for the text, the whole description
					// block is hidden instead of rendered.
					if (!Utility.IsTagsOnly (listSession [position].strDescription)) {
						descriptionHolder.lytDescription.Visibility = ViewStates.Visible;
						// The sessions title row is shown as plain header text and its WebView is
						// hidden.
						if (item.strDescription.Equals (context.Resources.GetString (Resource.String.SpeakerSessions))) {
							descriptionHolder.txt_Header.Text = item.strDescription;
							descriptionHolder.WebView.Visibility = ViewStates.Gone;
						} else {

							descriptionHolder.WebView.Visibility = ViewStates.Visible;
							string mimeType = "text/html";
							string encoding = "UTF-8";
							string text = "<html>\n" +
							            " <head>\n" +
							            "<link rel=\"stylesheet\" href=\"default.css\">\n" +
							            "</head>\n" +
							            "<body><p align=justify>" +
							            listSession [position].strDescription +
							            "</p></body></html>";
							// The biography is rendered with JavaScript turned off and a fixed
							// default font size of 16.
							descriptionHolder.WebView.Settings.JavaScriptEnabled = false;
							descriptionHolder.WebView.Settings.DefaultFontSize = 16;
							descriptionHolder.WebView.LoadDataWithBaseURL ("file:///android_asset/", text, mimeType, encoding, "");
						}
					} else {
						descriptionHolder.lytDescription.Visibility = ViewStates.Gone;
					}
				} else if (holder is SpeakerDetailDateHeaderHolder) {
					var dateHeaderHolder = (SpeakerDetailDateHeaderHolder)holder;
					dateHeaderHolder.txt_Header.Text = item.strDateHeader;
				} else {
					// Any holder not matched above is treated as a session row, so the cast
					// assumes OnCreateViewHolder produced a SpeakerDetailSessionListHolder for it.
					holderSession = null;
					holderSession = (SpeakerDetailSessionListHolder)holder;

					// Start and end are SessionDate plus a TimeSpan offset, shown in 12-hour form;
					// a SessionDate at midnight plus a StartTime of 14:30 gives "02:30 PM".
					holderSession.txt_Session_StartTime.Text = string.Format ("{0:hh:mm tt}", item.session.SessionDate.AddTicks (item.session.StartTime.Ticks));
					holderSession.txt_Session_EndTime.Text = string.Format ("{0:hh:mm tt}", item.session.SessionDate.AddTicks (item.session.EndTime.Ticks));
					holderSession.txt_Session_Title.Text = item.session.LocaleTitle;
					holderSession.txt_Session_Location.Text = item.session.Location;

					// With no UserSession, or a UserSession without a Reminder, the row shows the
					// add icon and the alarm-off image and hides the badge.
					if (item.session.UserSession != null) {
						if (item.session.UserSession.Reminder != null) {
							holderSession.txt_Session_ReminderIcon.Text = Strings.GetString ("CheckedSquare");
							Utils.SetLocalImage (context, Resource.Drawable.AlarmOn, holderSession.imgAdded);
							holderSession.lyt_Session_Reminder.Selected = true;
							holderSession.lyt_Session_SetReminder.Visibility = ViewStates.Visible;
							LayerDrawable bgDrawable = (LayerDrawable)holderSession.lyt_Session_SetReminder.Background;        
							GradientDrawable shape = (GradientDrawable)bgDrawable.FindDrawableByLayerId (Resource.Id.shape_corners);
							// Only 10, 30 and 60 minutes get a colored badge with the minute
							// count; any other stored value hides the badge.
							switch (item.session.UserSession.Reminder) {
							case 10:
								shape.SetColor (Color.Rgb (235, 128, 64));
								holderSession.txt_Session_Reminder.Text = item.session.UserSession.Reminder.ToString ();
								break;
							case 30:
								shape.SetColor (Color.Rgb (109, 185, 82));
								holderSession.txt_Session_Reminder.Text = item.session.UserSession.Reminder.ToString ();
								break;
							case 60:
								shape.SetColor (Color.Rgb (0, 154, 215));
								holderSession.txt_Session_Reminder.Text = item.session.UserSession.Reminder.ToString ();
								break;
							default:
								holderSession.lyt_Session_SetReminder.Visibility = ViewStates.Gone; 
								break;
							}
						} else {
							holderSession.txt_Session_ReminderIcon.Text = Strings.GetString ("PlusSquare");
							Utils.SetLocalImage (context, Resource.Drawable.AlarmOff, holderSession.imgAdded);
							holderSession.lyt_Session_SetReminder.Visibility = ViewStates.Gone; 
						}

					} else {
						holderSession.txt_Session_ReminderIcon.Text = Strings.GetString ("PlusSquare");
						Utils.SetLocalImage (context, Resource.Drawable.AlarmOff, holderSession.imgAdded);
						holderSession.lyt_Session_SetReminder.Visibility = ViewStates.Gone; 
					}

					// Removing before adding keeps exactly one handler on a recycled holder, which
					// would otherwise fire once per past bind.
					holderSession.lyt_Session_Reminder.Click -= lytNotification_Click;
					holderSession.lyt_Session_Reminder.Click += lytNotification_Click;
					// The position is stored in the Tags so click handlers can find the row in
					// listSession later.
					holderSession.lyt_Session_SetReminder.Tag = position;
					holderSession.lyt_Session_Reminder.Tag = position;
					holderSession.lyt_Session.Tag = position;
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BindViewHolder", ex);
			}
		}

		/// <summary>
		/// Chooses a layout and holder from the type returned by GetItemViewType. Types 2 and 3
		/// both reach the final branch.
		/// </summary>
		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			View itemView = null;
			if (viewType == View_Header) {
				itemView = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.SpeakerDetailUserAccounts, parent, false);
					
				return new SpeakerDetailUserAccountListHolder (itemView, this);
			} else if (viewType == View_Description) {
				itemView = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.SpeakerDetailDescription, parent, false);
					
				return new SpeakerDetailDescriptionListHolder (itemView, this);
			} else if (viewType == View_DateHeader) {
				itemView = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.ListItemHeaderDate, parent, false);
				return new SpeakerDetailDateHeaderHolder (itemView, this);
			} else if (viewType == View_Empty) {
				itemView = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.Empty, parent, false);
				return new EmptyViewHolder (itemView, this);
			} else {

				itemView = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.ListItemSpeakerSchedule, parent, false);
				return new SpeakerDetailSessionListHolder (itemView, this);
			}
		}

		/// <summary>
		/// An empty list still reports one row (View_Header is 1), which GetItemViewType maps to
		/// the empty placeholder.
		/// </summary>
		public override int ItemCount {
			get {
				if (listSession.Count == 0) {
					return View_Header;

				} else {
					return listSession.Count;
				}

			}
		}

		/// <summary>
		/// Checks are in priority order: contact text, then description text, then date header. A
		/// row with none of them is a session.
		/// </summary>
		public override int GetItemViewType (int position)
		{
			if (listSession.Count == 0) {
				return View_Empty;
			}

			if (listSession [position].strUserAccount != null) {
				return View_Header;
			} else if (listSession [position].strDescription != null) {
				return View_Description;
			} else if (listSession [position].strDateHeader != null) {
				return View_DateHeader;
			} 

			return View_SessionItem;
		}

		/// <summary>
		/// Handles taps on a session's reminder area. Unregistered users are sent to sign-up and
		/// nothing else happens.
		/// </summary>
		public void lytNotification_Click (object sender, EventArgs e)
		{
			try {
				if (!SharedPreferences.Instance.IsRegisteredUser) {
					Utils.NavigateToSignUp (context);
					return;
				}

				var lytReminder = (RelativeLayout)sender;
				// The Tag set in OnBindViewHolder gives the row index; storing it in CurrentPos
				// hands it to the reminder steps that follow.
				CurrentPos = (int)lytReminder.Tag;
				Session session = listSession [CurrentPos].session;

				// No reminder yet, so the picker is offered. An existing reminder instead leads to
				// a removal confirmation handled by DeleteSession.
				if ((session.UserSession == null) || (session.UserSession.Reminder == null)) {
					builder = new AlertDialog.Builder (context);
					try {
						// The dialog view, fonts and click handlers are set up only once; later
						// taps reuse the same dialog.
						if (dialog == null) {
							LayoutInflater factory = context.LayoutInflater;
							View view = factory.Inflate (Resource.Layout.DialogSessionReminder, null);
							builder.SetView (view);
							TextView lblReminder = view.FindViewById<TextView> (Resource.Id.lblReminder);

							TextView txt_10min = view.FindViewById<TextView> (Resource.Id.txt_10min);
							TextView txt_10min_icon = view.FindViewById<TextView> (Resource.Id.txt_10min_icon);

							TextView txt_30min = view.FindViewById<TextView> (Resource.Id.txt_30min);
							TextView txt_30min_icon = view.FindViewById<TextView> (Resource.Id.txt_30min_icon);

							TextView txt_60min = view.FindViewById<TextView> (Resource.Id.txt_60min);
							TextView txt_60min_icon = view.FindViewById<TextView> (Resource.Id.txt_60min_icon);

							TextView txt_Remove = view.FindViewById<TextView> (Resource.Id.txt_Remove);
							TextView txt_Remove_icon = view.FindViewById<TextView> (Resource.Id.txt_Remove_icon);

							LinearLayout lyt_10min = view.FindViewById<LinearLayout> (Resource.Id.lyt_10min);
							LinearLayout lyt_30min = view.FindViewById<LinearLayout> (Resource.Id.lyt_30min);
							LinearLayout lyt_60min = view.FindViewById<LinearLayout> (Resource.Id.lyt_60min);
							LinearLayout lyt_remove = view.FindViewById<LinearLayout> (Resource.Id.lyt_remove);

							lblReminder.SetTypeface (FontFactory.GetGothamMedium (context), TypefaceStyle.Normal);

							txt_10min.SetTypeface (FontFactory.GetFontAwesome (context), TypefaceStyle.Normal);
							txt_10min_icon.SetTypeface (FontFactory.GetGothamLight (context), TypefaceStyle.Normal);

							txt_30min.SetTypeface (FontFactory.GetFontAwesome (context), TypefaceStyle.Normal);
							txt_30min_icon.SetTypeface (FontFactory.GetGothamLight (context), TypefaceStyle.Normal);

							txt_60min.SetTypeface (FontFactory.GetFontAwesome (context), TypefaceStyle.Normal);
							txt_60min_icon.SetTypeface (FontFactory.GetGothamLight (context), TypefaceStyle.Normal);

							txt_Remove.SetTypeface (FontFactory.GetFontAwesome (context), TypefaceStyle.Normal);
							txt_Remove_icon.SetTypeface (FontFactory.GetGothamLight (context), TypefaceStyle.Normal);

							txt_Remove.Text = Strings.GetString ("NoAlert");
							txt_10min.Text = Strings.GetString ("Clock");
							txt_30min.Text = Strings.GetString ("Clock");
							txt_60min.Text = Strings.GetString ("Clock");

							// The 30-minute option is drawn in blue, setting it apart from the
							// other choices.
							txt_30min_icon.SetTextColor (Color.ParseColor (context.Resources.GetString (Resource.Color.color_blue)));
							txt_30min.SetTextColor (Color.ParseColor (context.Resources.GetString (Resource.Color.color_blue)));

							// Each option passes its minute count to SaveSesssion; 0 means no
							// reminder.
							lyt_remove.Click += delegate(object senderNoReminder, EventArgs eNoReminder) {
								SaveSesssion (0);
							};

							lyt_10min.Click += delegate(object s10min, EventArgs e10Min) {
								SaveSesssion (10);
							};

							lyt_30min.Click += delegate(object s30min, EventArgs e30min) {
								SaveSesssion (30);
							};

							lyt_60min.Click += delegate(object s60min, EventArgs e60min) {
								SaveSesssion (60);
							};

							dialog = builder.Create ();
							// A transparent window background leaves only the inflated layout
							// visible.
							dialog.Window.SetBackgroundDrawable (new ColorDrawable (Color.Transparent));
						} else {
							dialog.Show ();
						}
						dialog.Show ();
					} catch (Exception ex) {
						Utility.ExceptionHandler (this.Class.Name, "clickEmail_Click", ex);
					}
				} else {
					// DeleteSession receives the button result as a bool when the alert closes.
					Utils.ShowAlert (context,
						context.Resources.GetString (Resource.String.my_schedule),
						context.Resources.GetString (Resource.String.Reminder),
						context.Resources.GetString (Resource.String.yes_text),
						DeleteSession,
						context.Resources.GetString (Resource.String.cancel_text));

				}
				return;
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "lytNotification_Click", ex);
			}
		}

		/// <summary>
		/// Applies a reminder choice for the session at CurrentPos: 0 deletes it on the server, any
		/// other value saves that many minutes. The local state changes only if the server reports
		/// success.
		/// </summary>
		async void  SaveSesssion (int time)
		{
			try {
				Session session = listSession [CurrentPos].session;
				// The dialog is dismissed before the network call, so it is gone while the request
				// runs.
				dialog.Dismiss ();

				JResponse response = null;
				var objSessionService = new SessionService ();

				if (time == 0) {
					response = await objSessionService.DeleteSessionReminder (session.Id);

					if (response.IsSuccess) {
						// A "[]" result is read as nothing removed on the server, and the local
						// alarm is left alone in that case.
						if (response.Result.ToString () != "[]")
							RemoveLocalNotification ();
						SetUserSession (null);
						UpdateData ();
					}


				} else {
					response = await objSessionService.SaveSessionReminder (session.Id, time);

					if (response.IsSuccess) {
						// Any earlier alarm for this session is cancelled first, so only one
						// scheduled notification remains after the new one is set.
						RemoveLocalNotification ();
						SetUserSession (time);
						SetLocalNotification (time);
						UpdateData ();
					}
				}


			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "clickTime Event", ex);
			}
		}

		/// <summary>
		/// Schedules a wake-up alarm that fires NotificationReceiver the given number of minutes
		/// before the session starts, and records the alarm in MyScheduleDroid so it can be
		/// cancelled later.
		/// </summary>
		void SetLocalNotification (int time)
		{
			try {

				Session item = listSession [CurrentPos].session;
				// Calendar.Instance starts at the current time; the fields below overwrite it, and
				// the millisecond field is not set.
				Calendar calendar = Calendar.Instance;
				calendar.Set (CalendarField.Year, item.SessionDate.Year);
				// Java Calendar months are zero-based, so a December session (12) is set as 11.
				calendar.Set (CalendarField.Month, item.SessionDate.Month - 1);
				calendar.Set (CalendarField.DayOfMonth, item.SessionDate.Day);
				calendar.Set (CalendarField.HourOfDay, item.StartTime.Hours);
				// The lenient Java Calendar rolls out-of-range minutes over; a 09:05 start with a
				// 10-minute reminder sets minute -5, which gives 08:55.
				calendar.Set (CalendarField.Minute, item.StartTime.Minutes - time);
				calendar.Set (CalendarField.Second, item.StartTime.Seconds);

				// The trigger time in milliseconds, narrowed to int, doubles as the notification
				// id passed to the receiver.
				int notificationId = (int)calendar.TimeInMillis;
				NotificationCompat.Builder builder = new NotificationCompat.Builder (context);
				builder.SetSmallIcon (Resource.Drawable.icon);
				builder.SetContentTitle (item.LocaleTitle);
				builder.SetOnlyAlertOnce (true);
				builder.SetContentText (item.Location);
				builder.SetWhen (Java.Lang.JavaSystem.CurrentTimeMillis ());
				builder.SetAutoCancel (true);

				var newItem = new MyScheduleDroid ();
				newItem.SessionId = item.Id;
				SQLClient<MyScheduleDroid>.Instance.Insert (newItem);

				var lstItem = SQLClient<MyScheduleDroid>.Instance.GetAll ().ToList<MyScheduleDroid> ();

				// The receiver gets the session id, the notification id and the builder's handle
				// as extras.
				Intent notifIntent = new Intent (context, typeof(NotificationReceiver));
				notifIntent.PutExtra ("sessionId", newItem.SessionId); 
				notifIntent.PutExtra ("notificationId", notificationId); 
				notifIntent.PutExtra ("notificationHandle", builder.Handle.ToString ()); 

				// The request code is the stored MyScheduleDroid Id, by which
				// RemoveLocalNotification looks the alarm up: PendingIntent identity includes the
				// request code.
				var pendingIntent = PendingIntent.GetBroadcast (context, newItem.Id, notifIntent, PendingIntentFlags.UpdateCurrent);
				// RtcWakeup fires at the wall-clock time and wakes the device if it is asleep.
				var alarmManager = (AlarmManager)context.GetSystemService ("alarm"); 
				alarmManager.Set (AlarmType.RtcWakeup, calendar.TimeInMillis, pendingIntent);  
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetLocalNotification", ex);
			}
		}

		/// <summary>
		/// Callback of the removal confirmation; false means the user did not confirm, and nothing
		/// changes.
		/// </summary>
		async void DeleteSession (bool isClicked)
		{

			try {
				if (!isClicked)
					return;
				
				var objSessionService = new SessionService ();
				Session item = listSession [CurrentPos].session;

				// The local alarm, UserSession and list are updated only after the server confirms
				// the deletion.
				var response = await objSessionService.DeleteSessionReminder (item.Id);
				if (response.IsSuccess) {
					RemoveLocalNotification ();
					SetUserSession (null);
					UpdateData ();

				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "DeleteSession", ex);
			}
		}

		/// <summary>
		/// Cancels the alarm stored for the session at CurrentPos and deletes its MyScheduleDroid
		/// row; with no stored row it does nothing.
		/// </summary>
		void RemoveLocalNotification ()
		{
			try {
				Session item = listSession [CurrentPos].session;
				AlarmManager alarmManager = (AlarmManager)context.GetSystemService ("alarm");

				// Only the first stored row for the session is handled.
				var reminder = SQLClient<MyScheduleDroid>.Instance.GetAll ().Where (x => x.SessionId == item.Id).FirstOrDefault ();
				if (reminder != null) {
					// The PendingIntent is rebuilt with the same receiver class and request code
					// used when scheduling. Extras are not part of PendingIntent matching, so the
					// bare intent finds the same alarm.
					Intent notifIntent = new Intent (context, typeof(NotificationReceiver));
					PendingIntent sender = PendingIntent.GetBroadcast (context, reminder.Id, notifIntent, 0);
					alarmManager.Cancel (sender);
					sender.Cancel ();
					SQLClient<MyScheduleDroid>.Instance.DeleteById (reminder.Id.ToString ());
				}

			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "RemoveLocalNotification", ex);
			}

		}

		/// <summary>
		/// Writes the reminder minutes, or null for none, into the session's UserSession and saves
		/// the session to the local table, so UpdateData's reread reflects it.
		/// </summary>
		void SetUserSession (int? time)
		{
			try {
				Session item = listSession [CurrentPos].session;
				var objUserSession = item.UserSession;
				if (objUserSession == null) {
					// A session without a UserSession gets a new one holding the reminder.
					objUserSession = new UserSession ();
					objUserSession.Reminder = time;
				} else {
					objUserSession.Reminder = time;
				}
				item.UserSession = objUserSession;
				SQLClient<Session>.Instance.InsertOrReplace (item);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUserSession", ex);
			}
		}

		/// <summary>
		/// The list is rebuilt by init from the local Session table, sorted as the page first was,
		/// so the contact, biography and date header rows stay.
		/// </summary>
		void UpdateData ()
		{
			try {
				var _lstSession = new List<SessionItem> ();
				// Selects this speaker's sessions, ordered by date and then start time, which is
				// the order init expects for grouping under date headers.
				var speakerSesions = (from p in SQLClient<Session>.Instance.GetAll () where p.lstSpeakerId != null && p.lstSpeakerId.Contains (objSpeaker.Id) orderby p.SessionDate, p.StartTime select p).ToList<Session> ();
				for (var i = 0; i < speakerSesions.Count; i++) {
					_lstSession.Add (new SessionItem {
						session = speakerSesions [i]
					});
				}
				// With no matching sessions the list is left as it is and no refresh is requested.
				if (speakerSesions.Count > 0) {
					init (_lstSession);
					NotifyDataSetChanged ();
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "UpdateData", ex);
			}
		}

		public class SpeakerDetailDateHeaderHolder : RecyclerView.ViewHolder
		{
			/// <summary>
			/// Holder for date header rows; font and color are set once when the holder is created.
			/// </summary>
			public SpeakerDetailDateHeaderHolder (View view, SpeakerDetailRecyclerViewAdapter adapter) : base (view)
			{
				txt_Header = view.FindViewById<TextView> (Resource.Id.txtDateHeader);
				txt_Header.SetTypeface (FontFactory.GetGothamMedium (adapter.context), TypefaceStyle.Normal);
				txt_Header.SetTextColor (adapter.context.Resources.GetColor (Resource.Color.colorLightBlack));
			}

			public TextView txt_Header { get; set; }
		}

		public class EmptyViewHolder : RecyclerView.ViewHolder
		{
			/// <summary>
			/// Holder for the single placeholder row shown when the list is empty. It also changes
			/// the host activity's layout, so the adapter's context must be a SpeakerDetailActivity
			/// with toolbar and collpasLayout set.
			/// </summary>
			public EmptyViewHolder (View view, SpeakerDetailRecyclerViewAdapter adapter) : base (view)
			{
				try {
					lytEmpty = view.FindViewById<LinearLayout> (Resource.Id.lytEmpty);
					txtEmptyIcon = view.FindViewById<TextView> (Resource.Id.txtEmptyIcon);
					txtEmpty = view.FindViewById<TextView> (Resource.Id.txtEmpty);

					txtEmpty.SetTypeface (FontFactory.GetGothamMedium (adapter.context), TypefaceStyle.Normal);
					txtEmptyIcon.SetTypeface (FontFactory.GetFontAwesome (adapter.context), TypefaceStyle.Normal);

					txtEmpty.SetTextColor (Utils.TopNavBackgroundColor);
					txtEmptyIcon.SetTextColor (Utils.TopNavBackgroundColor);

					lytEmpty.SetMinimumHeight (Utils.getSystemHeight (adapter.context));
					txtEmptyIcon.SetTextColor (Utils.TopNavBackgroundColor);

					var activity = (adapter.context as SpeakerDetailActivity);
					ViewGroup.LayoutParams layoutParams = lytEmpty.LayoutParameters;
					// The placeholder takes half the screen height minus half the toolbar height;
					// with a height of 1920 and a toolbar of 112 that is 960 - 56 = 904.
					layoutParams.Height = Utils.getSystemHeight (adapter.context) / 2 - activity.toolbar.Height / 2;
					lytEmpty.LayoutParameters = layoutParams;

					var lp = (global::Android.Support.Design.Widget.AppBarLayout.LayoutParams)activity.collpasLayout.LayoutParameters;
					// With nothing to list, the collapsing header's scroll flag is switched to
					// enter-always-collapsed.
					lp.ScrollFlags = global::Android.Support.Design.Widget.AppBarLayout.LayoutParams.ScrollFlagEnterAlwaysCollapsed;
					activity.collpasLayout.LayoutParameters = lp;
				} catch (Exception ex) {
					Utility.ExceptionHandler (this.Class.Name, "EmptyViewHolder", ex);
				}

			}

			public TextView txtEmpty { get; set; }

			public TextView txtEmptyIcon { get; set; }

			public LinearLayout lytEmpty { get; set; }
		}

		/// <summary>
		/// Holder for a session row. Fonts, tint and the open-details handler are set once here;
		/// reminder state and Tags are refreshed on every bind.
		/// </summary>
		public class SpeakerDetailSessionListHolder : RecyclerView.ViewHolder
		{
			public SpeakerDetailSessionListHolder (View view, SpeakerDetailRecyclerViewAdapter adapter) : base (view)
			{
				try {
					lyt_Session = view.FindViewById<LinearLayout> (Resource.Id.lytSession);
					txt_Session_StartTime = view.FindViewById<TextView> (Resource.Id.txt_Session_StartTime);
					txt_Session_StartTime.SetTypeface (FontFactory.GetGothamLight (adapter.context), TypefaceStyle.Normal);
					txt_Session_EndTime = view.FindViewById<TextView> (Resource.Id.txt_Session_EndTime);
					txt_Session_EndTime.SetTypeface (FontFactory.GetGothamLight (adapter.context), TypefaceStyle.Normal);
					txt_Session_Title = view.FindViewById<TextView> (Resource.Id.txt_Session_Title);
					txt_Session_Title.SetTypeface (FontFactory.GetGothamMedium (adapter.context), TypefaceStyle.Normal);
					txt_Session_Location = view.FindViewById<TextView> (Resource.Id.txt_Session_Location);
					txt_Session_Location.SetTypeface (FontFactory.GetGothamLight (adapter.context), TypefaceStyle.Normal);
					txt_Session_ReminderIcon = view.FindViewById<TextView> (Resource.Id.txt_Session_ReminderIcon);
					txt_Session_ReminderIcon.SetTypeface (FontFactory.GetFontAwesome (adapter.context), TypefaceStyle.Normal);
					txt_Session_ReminderIcon.SetTextColor (Utils.TopNavBackgroundColor);

					imgAdded = view.FindViewById<ImageView> (Resource.Id.imgAdded);
					// SrcAtop tints the alarm image in the top navigation color.
					imgAdded.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);

					lyt_Session_SetReminder = view.FindViewById<RelativeLayout> (Resource.Id.lyt_Session_SetReminder);
					txt_Session_Reminder = view.FindViewById<TextView> (Resource.Id.Session_Reminder);
					txt_Session_Reminder.SetTypeface (FontFactory.GetGothamLight (adapter.context), TypefaceStyle.Normal);

					txt_Session_Reminder.SetTextColor (Utils.TopNavBarForegroundColor);

					lyt_Session_Reminder = view.FindViewById<RelativeLayout> (Resource.Id.lyt_Session_Reminder);

					// Unlike the reminder handler, this one is attached only once, at holder
					// creation, and reads the current position from the Tag each time it fires.
					lyt_Session.Click += (_sender, _e) => {
						try {
							var layout = (LinearLayout)_sender;
							int pos = (int)layout.Tag;
							Session session = adapter.listSession [pos].session;
							var intent = new Intent (adapter.context, typeof(ScheduleDetailsActivity));
							// The details screen receives the session id as the "id" extra.
							intent.PutExtra ("id", session.Id);
							adapter.context.StartActivity (intent);
							Utils.EnterAnim (adapter.context);
						} catch (Exception ex) {
							Utility.ExceptionHandler (this.Class.Name, "lyt_Session_Click", ex);
						}
					};
				} catch (Exception ex) {

					Utility.ExceptionHandler (this.Class.Name, "SpeakerDetailSessionHolder", ex);
				}
			}

			public TextView txt_FB { get; set; }

			public TextView txt_Twitter { get; set; }

			public TextView txt_LinkedIn { get; set; }

			public TextView txt_GooglePlus { get; set; }

			public TextView txt_Description { get; set; }

			public TextView txt_Session_StartTime { get; set; }

			public TextView txt_Session_EndTime { get; set; }

			public TextView txt_Session_Location { get; set; }

			public TextView txt_Session_Title { get; set; }

			public TextView txt_Session_ReminderIcon { get; set; }

			public TextView txt_Session_Reminder { get; set; }

			public RelativeLayout lyt_Session_Reminder { get; set; }

			public LinearLayout lyt_Session { get; set; }

			public RelativeLayout lyt_Session_SetReminder { get; set; }

			public ImageView imgAdded { get; set; }
		}
	}
}
