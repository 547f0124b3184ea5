/*
 * Binds conference sessions, grouped under sticky time headers, to an Android list, and lets a
 * registered user set or remove a reminder on each session. Each SessionHeaderItems pairs a
 * Session with a Headerkey. GetHeaderId returns that key, so consecutive rows that share it sit
 * under one header drawn by GetHeaderView, while GetView draws the row itself. Tapping a row's
 * notification area stores the row in CurrentPos, then either opens a cached reminder picker whose
 * choices call SaveSesssion, or asks for confirmation and hands the answer to DeleteSession. Both
 * paths call the server first; on success they schedule or cancel a local alarm and persist the
 * reminder on the local Session, and the list is then rebuilt from the local database by
 * UpdateData.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Support.V4.App;

using System;
using System.Linq;
using System.Globalization;



namespace CalvaZo.Android
{
    /// <summary>
    /// Implements the sticky-header adapter interface alongside BaseAdapter, so the list asks the
    /// same object for row views, header ids and header views, all by the same position.
    /// </summary>
    public class SessionListViewAdapter : BaseAdapter<SessionHeaderItems>, com.refractored.components.stickylistheaders.IStickyListHeadersAdapter
    {
        /// <summary>
        /// Scratch field shared by GetView and GetHeaderView; each call overwrites it, so it only
        /// holds meaning during the current call.
        /// </summary>
        View view;
        /// <summary>
        /// Overwritten on every GetView call with the Session of the row being bound.
        /// </summary>
        Session item;
        Activity activity;
        SummitListHolder holder;
        /// <summary>
        /// Reminder picker, built on the first tap that needs it and reused afterwards; its option
        /// handlers read CurrentPos, so one instance serves every row.
        /// </summary>
        AlertDialog dialog;
        /// <summary>
        /// Position of the row whose notification area was last tapped. Only lytNotification_Click
        /// sets it, and SaveSesssion, DeleteSession, SetUserSession, SetLocalNotification and
        /// RemoveLocalNotification all act on the session at this position.
        /// </summary>
        int CurrentPos;
        /// <summary>
        /// Used by UpdateData to choose which locally stored sessions belong in this list.
        /// </summary>
        int eventFeatureId;

        /// <summary>
        /// Recreated on each tap that opens the picker, but only the builder from the first such
        /// tap is turned into the dialog.
        /// </summary>
        AlertDialog.Builder builder;
        /// <summary>
        /// Backing rows; a list-view position indexes straight into this list, and UpdateItem or
        /// UpdateData replaces it as a whole.
        /// </summary>
        List<SessionHeaderItems> _HeaderItems;
      
        /// <summary>
        /// Keeps the activity for inflating layouts, reading resources and starting activities, and
        /// keeps eventFeatureId for the reload in UpdateData.
        /// </summary>
        public SessionListViewAdapter(Activity _activity, global::Android.Support.V4.App.Fragment _fragment, List<SessionHeaderItems> _items, int eventFeatureId)
            : base()
        {
            this.activity = _activity;
            this._HeaderItems = _items;
            this.eventFeatureId = eventFeatureId;
          
        }

        /// <summary>
        /// Returns the position itself, so an id follows the slot in the list, not the session
        /// shown there.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get { return _HeaderItems.Count; }
        }

        /// <summary>
        /// Yields null when no list is set; otherwise an out-of-range index throws from the list.
        /// </summary>
        public override SessionHeaderItems this[int index]
        {
            get { return  _HeaderItems == null ? null : _HeaderItems[index]; }
        }

        /// <summary>
        /// Reuses convertView when its Tag holds a SummitListHolder, and otherwise inflates a new
        /// row, styles it once and stores the holder in Tag. On every call it then binds the
        /// session at position into the holder's views. Exceptions are logged rather than thrown,
        /// and the view reached so far is returned.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                holder = null;
                if (item == null)
                {
                    item = new Session();
                }
                // Every binding below reads from this session.
                item = _HeaderItems[position].SessionItem;
                view = convertView;
                try
                {
                    // A recycled row carries its holder in Tag. A missing view, or a view from
                    // another layout, leaves holder null and forces inflation.
                    if (view != null)
                        holder = view.Tag as SummitListHolder;
                    if (holder == null)
                    {
                        holder = new SummitListHolder();
                        // Fonts, colors and fixed icon text are set only here, at inflation,
                        // because they do not depend on the row; recycled views keep them.
                        view = LayoutInflater.From(this.activity).Inflate(Resource.Layout.ScheduleListItem, null);

                        holder.eventTime = view.FindViewById<TextView>(Resource.Id.txtEventTime);
                        holder.eventTime.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                        holder.eventTime.SetTextColor(activity.Resources.GetColor(Resource.Color.gray_text));

                        holder.eventTitle = view.FindViewById<TextView>(Resource.Id.txtEventTitle);
                        holder.eventTitle.SetTypeface(FontFactory.GetGothamMedium(this.activity), TypefaceStyle.Normal);
                        holder.eventTitle.SetTextColor(activity.Resources.GetColor(Resource.Color.black_text));

                        holder.eventTimeIcon = view.FindViewById<TextView>(Resource.Id.txtEventTimeIcon);
                        holder.eventTimeIcon.SetTypeface(FontFactory.GetFontAwesome(this.activity), TypefaceStyle.Normal);
                        holder.eventTimeIcon.SetTextColor(activity.Resources.GetColor(Resource.Color.gray_text));

                        holder.eventMaxTime = view.FindViewById<TextView>(Resource.Id.txtEventMaxTime);
                        holder.eventMaxTime.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                        holder.eventMaxTime.SetTextColor(activity.Resources.GetColor(Resource.Color.gray_text));

                        holder.eventLocationIcon = view.FindViewById<TextView>(Resource.Id.txtEventLocationIcon);
                        holder.eventLocationIcon.SetTypeface(FontFactory.GetFontAwesome(this.activity), TypefaceStyle.Normal);
                        holder.eventLocationIcon.Text = Strings.GetString("Location");
                        holder.eventLocationIcon.SetTextColor(activity.Resources.GetColor(Resource.Color.gray_text));

                        holder.eventLocation = view.FindViewById<TextView>(Resource.Id.txtEventLocation);
                        holder.eventLocation.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                        holder.eventLocation.SetTextColor(activity.Resources.GetColor(Resource.Color.gray_text));

                        holder.imgFollow = view.FindViewById<ImageView>(Resource.Id.imgFollow);
                        holder.imgFollow.SetColorFilter(Utils.TopNavBackgroundColor, global::Android.Graphics.PorterDuff.Mode.SrcAtop);

                        holder.txt_addIcon = view.FindViewById<TextView>(Resource.Id.txt_addIcon);
                        holder.txt_addIcon.SetTypeface(FontFactory.GetFontAwesome(this.activity), TypefaceStyle.Normal);
                        holder.txt_addIcon.SetTextColor(Utils.TopNavBackgroundColor);


                        holder.lytNotification = view.FindViewById<RelativeLayout>(Resource.Id.lytNotification);
                        holder.lytReminder = view.FindViewById<RelativeLayout>(Resource.Id.lytReminderLayout);

                        holder.lyt_Schedule = view.FindViewById<RelativeLayout>(Resource.Id.lyt_Schedule);

                        holder.eventNotificationTime = view.FindViewById<TextView>(Resource.Id.txtEventNotification);
                        holder.eventNotificationTime.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);


                        holder.imgScheduleStartTime = view.FindViewById<ImageView>(Resource.Id.imgScheduletime);
                        holder.imgScheduleStartTime.SetColorFilter(activity.Resources.GetColor(Resource.Color.gray_text), global::Android.Graphics.PorterDuff.Mode.SrcAtop);

                        holder.lytEventLocationVertical = view.FindViewById<LinearLayout>(Resource.Id.lytEventLocationVertical);

                        holder.eventLocIcon = view.FindViewById<TextView>(Resource.Id.txtLocationIcon);
                        holder.eventLocIcon.SetTypeface(FontFactory.GetFontAwesome(this.activity), TypefaceStyle.Normal);
                        holder.eventLocIcon.Text = Strings.GetString("Location");
                        holder.eventLocIcon.SetTextColor(activity.Resources.GetColor(Resource.Color.gray_text));

                        holder.eventLoc = view.FindViewById<TextView>(Resource.Id.txtEventLoc);
                        holder.eventLoc.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                        holder.eventLoc.SetTextColor(activity.Resources.GetColor(Resource.Color.gray_text));

                        holder.viewLine = view.FindViewById<View>(Resource.Id.sessionList_view);

                        // Handlers are attached once per inflated view, not on each bind. They
                        // find their row through the Tag written at the end of each bind, so a
                        // recycled view acts on the row it currently shows.
                        holder.lytNotification.Click += lytNotification_Click;
                        holder.lyt_Schedule.Click += (sender, e) =>
                        {

                            var layout = (RelativeLayout)sender;
                            // Tag holds the position written during the latest bind; for example,
                            // a view recycled from row 2 to row 7 yields 7 here.
                            var pos = (int)layout.Tag;
                            var eventItem = _HeaderItems[pos].SessionItem;
                            // Opens the details screen for the tapped session, passing its Id
                            // under the "id" extra.
                            var intent = new Intent(activity, typeof(ScheduleDetailsActivity));
                            intent.PutExtra("id", eventItem.Id);
                            activity.StartActivity(intent);
                            Utils.EnterAnim(activity);


                        };
                        // Storing the holder lets the next recycle of this view skip inflation and
                        // view lookup.
                        view.Tag = holder;
                    }

                    holder.eventTimeIcon.Text = Strings.GetString("LongArrow");

                    // A non-null Reminder marks the session as followed: a checked icon, a
                    // selected notification area and a colored badge for 10, 30 or 60 minutes.
                    if (item.UserSession != null && item.UserSession.Reminder != null)
                    {
                        holder.txt_addIcon.Text = Strings.GetString("CheckedSquare");
                        Utils.SetLocalImage(activity, Resource.Mipmap.TabEventFollowSelected, holder.imgFollow);
                        holder.lytNotification.Selected = true;
                        holder.lytNotification.Visibility = ViewStates.Visible;
                        holder.lytReminder.Visibility = ViewStates.Visible;
                        var bgdDrawable = (LayerDrawable)holder.lytReminder.Background;
                        var shape = (GradientDrawable)bgdDrawable.FindDrawableByLayerId(Resource.Id.bgReminder);
                        // Any other reminder value, for instance 45, still shows the row as
                        // followed but hides the badge.
                        switch (item.UserSession.Reminder)
                        {
                            case 10:
                                shape.SetColor(Color.Rgb(235, 128, 64));
                                holder.eventNotificationTime.Text = this.activity.Resources.GetString(Resource.String.tenminutes);
                                break;
                            case 30:
                                shape.SetColor(Color.Rgb(109, 185, 82));
                                holder.eventNotificationTime.Text = this.activity.Resources.GetString(Resource.String.thirtyminutes);

                                break;
                            case 60:
                                shape.SetColor(Color.Rgb(0, 154, 215));
                                holder.eventNotificationTime.Text = this.activity.Resources.GetString(Resource.String.oneHourminutes);

                                break;
                            default:
                                holder.lytReminder.Visibility = ViewStates.Gone;
                                break;
                        }
                    }
                    else
                    {
                        // The selection, badge, icon and image are reset here because a recycled
                        // view may still show a previous row's reminder.
                        holder.lytNotification.Selected = false;
                        holder.lytReminder.Visibility = ViewStates.Gone;
                        holder.txt_addIcon.Text = Strings.GetString("PlusSquare");
                        Utils.SetLocalImage(activity, Resource.Mipmap.TabEventFollow, holder.imgFollow);
                      
                    }
                    holder.eventTitle.Text = item.LocaleTitle;
                    // Shows the end time as SessionDate plus the EndTime ticks, on a 12-hour clock
                    // in upper case. For example, EndTime 14:30 gives "02:30 PM"; the AM/PM
                    // designator comes from the current culture.
                    holder.eventTime.Text = item.SessionDate.AddTicks(item.EndTime.Ticks).ToString("hh:mm tt").ToUpper();
                    // Locations up to 15 characters appear inline. Longer ones switch to the
                    // vertical block and hide the inline icon and text, so a 16-character name
                    // uses the vertical block and a 15-character name stays inline.
                    if (!string.IsNullOrEmpty(item.Location))
                    {
                        holder.eventLocation.Text = item.Location;
                        holder.eventLocation.Visibility = ViewStates.Visible;

                        holder.eventLocationIcon.Visibility = ViewStates.Visible;
                        holder.eventLoc.Text = item.Location;
                        if (!string.IsNullOrEmpty(item.Location) && item.Location.Length > 15)
                        {
                            
                            holder.lytEventLocationVertical.Visibility = ViewStates.Visible;
                            holder.eventLoc.Visibility = ViewStates.Gone;
                            holder.eventLocIcon.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            holder.lytEventLocationVertical.Visibility = ViewStates.Gone;
                            holder.eventLoc.Visibility = ViewStates.Visible;
                            holder.eventLocIcon.Visibility = ViewStates.Visible;
                        }
                    }
                    else
                    {
                        holder.eventLocationIcon.Visibility = ViewStates.Gone;
                        holder.eventLocation.Visibility = ViewStates.Gone;
                        holder.eventLocIcon.Visibility = ViewStates.Gone;
                        holder.eventLoc.Visibility = ViewStates.Gone;
                    }

                    // Tags are rewritten on every bind so the handlers attached at inflation
                    // resolve the row now on screen.
                    holder.lytNotification.Tag = position;
                    holder.lyt_Schedule.Tag = position;
                    holder.txt_addIcon.Tag = position;
                    holder.imgFollow.Tag = position;
                }
                catch (Exception ex)
                {
                    // Errors in view lookup or binding are logged under their own label, separate
                    // from the outer catch; either way the method goes on to return view.
                    Utility.ExceptionHandler(this.Class.Name, "SummitListHolder", ex);
                }

            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "GetView", ex);

            }
            return view;

        }
        /// <summary>
        /// Entry point for setting or removing a reminder on one row. Unregistered users are sent
        /// to sign-up. For registered users, the row position is read from the tapped layout into
        /// CurrentPos, where the methods that follow find it.
        /// </summary>
        public void lytNotification_Click(object sender, EventArgs e)
        {
            try
            {
                if (SharedPreferences.Instance.IsRegisteredUser)
                {
                    var layout = (RelativeLayout)sender;
                    CurrentPos = (int)layout.Tag;
                    var eventItem = _HeaderItems[CurrentPos].SessionItem;
                    // The start instant is SessionDate plus StartTime, and reminders are only
                    // allowed while it is more than 10 minutes away. For example, a 15:00 start
                    // tapped at 14:51 gives 14:50, which is not later than now, so the toast is
                    // shown instead.
                    var sessionstartDateTime = eventItem.SessionDate.AddTicks(eventItem.StartTime.Ticks);
                    if (sessionstartDateTime.AddMinutes(-10) > DateTime.Now)
                    {
                        // With no reminder yet, the picker opens. With an existing reminder,
                        // ShowAlert asks for confirmation and is given DeleteSession as its
                        // callback.
                        if (eventItem.UserSession == null || eventItem.UserSession.Reminder == null)
                        {

                            builder = new AlertDialog.Builder(this.activity);

                            try
                            {
                                // The picker is only built on the first tap; later taps show the
                                // same instance, and its options act on the CurrentPos that this
                                // tap has just set.
                                if (dialog == null)
                                {

                                    LayoutInflater layoutInflater = this.activity.LayoutInflater;
                                    View dialog_layout = layoutInflater.Inflate(Resource.Layout.ScheduleAlertView, null);
                                    // Pass the layout into the alert dialog.
                                    builder.SetView(dialog_layout);


                                    var txtReminderTitle = dialog_layout.FindViewById<TextView>(Resource.Id.txtReminderTitle);
                                    var txtNoReminder = dialog_layout.FindViewById<TextView>(Resource.Id.txtNoReminder);
                                    var clock10min = dialog_layout.FindViewById<TextView>(Resource.Id.clock10min);
                                    var txt10min = dialog_layout.FindViewById<TextView>(Resource.Id.txt10min);
                                    var clock30min = dialog_layout.FindViewById<TextView>(Resource.Id.clock30min);
                                    var txt30min = dialog_layout.FindViewById<TextView>(Resource.Id.txt30min);

                                    var clock60min = dialog_layout.FindViewById<TextView>(Resource.Id.clock60min);
                                    var txt60Min = dialog_layout.FindViewById<TextView>(Resource.Id.txt60min);
                                    var txtNoReminderIcon = dialog_layout.FindViewById<TextView>(Resource.Id.txtNoReminderIcon);

                                    var lytNoReminder = dialog_layout.FindViewById<LinearLayout>(Resource.Id.lytNoReminder);
                                    var lyt10min = dialog_layout.FindViewById<LinearLayout>(Resource.Id.lyt10Min);
                                    var lyt30min = dialog_layout.FindViewById<LinearLayout>(Resource.Id.lyt30Min);
                                    var lyt60min = dialog_layout.FindViewById<LinearLayout>(Resource.Id.lyt60Min);

                                    txtReminderTitle.SetTypeface(FontFactory.GetGothamMedium(this.activity), TypefaceStyle.Normal);

                                    txtNoReminderIcon.SetTypeface(FontFactory.GetFontAwesome(this.activity), TypefaceStyle.Normal);
                                    txtNoReminder.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);

                                    clock10min.SetTypeface(FontFactory.GetFontAwesome(this.activity), TypefaceStyle.Normal);
                                    txt10min.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);

                                    clock30min.SetTypeface(FontFactory.GetFontAwesome(this.activity), TypefaceStyle.Normal);
                                    txt30min.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);

                                    clock60min.SetTypeface(FontFactory.GetFontAwesome(this.activity), TypefaceStyle.Normal);
                                    txt60Min.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);

                                    txt30min.SetTextColor(Color.ParseColor(this.activity.Resources.GetString(Resource.Color.main_color)));
                                    clock30min.SetTextColor(Color.ParseColor(this.activity.Resources.GetString(Resource.Color.main_color)));

                                    txtNoReminderIcon.Text = Strings.GetString("NoAlert");
                                    clock10min.Text = Strings.GetString("Clock");
                                    clock30min.Text = Strings.GetString("Clock");
                                    clock60min.Text = Strings.GetString("Clock");

                                    // Each option checks registration again and then saves a lead
                                    // time in minutes; 0 means no reminder and makes SaveSesssion
                                    // cancel any local alarm.
                                    lytNoReminder.Click += (senderNoReminder, eNoReminder) =>
                                    {
                                        if (SharedPreferences.Instance.IsRegisteredUser)
                                        {
                                            SaveSesssion(0);
                                        }
                                        else
                                        {
                                            Utils.NavigateToSignUp(activity);
                                        }
                                    };
                                    lyt10min.Click += (s10min, e10Min) =>
                                    {
                                        if (SharedPreferences.Instance.IsRegisteredUser)
                                        {
                                            SaveSesssion(10);
                                        }
                                        else
                                        {
                                            Utils.NavigateToSignUp(activity);
                                        }
                                    };
                                    lyt30min.Click += (s30min, e30min) =>
                                    {
                                        if (SharedPreferences.Instance.IsRegisteredUser)
                                        {
                                            SaveSesssion(30);
                                        }
                                        else
                                        {
                                            Utils.NavigateToSignUp(activity);
                                        }
                                    };
                                    lyt60min.Click += (s60min, e60min) =>
                                    {
                                        if (SharedPreferences.Instance.IsRegisteredUser)
                                        {
                                            SaveSesssion(60);
                                        }
                                        else
                                        {
                                            Utils.NavigateToSignUp(activity);
                                        }
                                    };
                                    // The transparent window background lets only the inflated
                                    // layout's own shape show.
                                    dialog = builder.Create();
                                    dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                                }
                                else
                                {
                                    dialog.Show();
                                }
                                dialog.Show();
                            }
                            catch (Exception ex)
                            {
                                Utility.ExceptionHandler(this.Class.Name, "clickEmail_Click", ex);
                            }
                        }
                        else
                        {
                            Utils.ShowAlert(activity, this.activity.Resources.GetString(Resource.String.MessageForRemoveNotification), this.activity.Resources.GetString(Resource.String.app_name), this.activity.Resources.GetString(Resource.String.yes), DeleteSession, this.activity.Resources.GetString(Resource.String.no));
                        }
                    }
                    else
                    {
                        Utils.CustomToast(activity, this.activity.Resources.GetString(Resource.String.MessageForLessSessionTime));
                    }
                }
                else
                {
                    Utils.NavigateToSignUp(activity);
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "lytNotificationClick", ex);
            }
        }

        /// <summary>
        /// Sends the chosen lead time for the session at CurrentPos to the server. On success it
        /// cancels the local alarm (0) or schedules one (10, 30 or 60) and records the result
        /// locally. The dialog is dismissed and the list reloaded whether or not the call
        /// succeeded, so after a failed save the reloaded row still shows its earlier state.
        /// </summary>
        async void SaveSesssion(int time)
        {

            var eventItem = _HeaderItems[CurrentPos].SessionItem;

                var restResult = await new SessionService().SaveSessionReminder(eventItem.Id.ToString(), time);
                if (restResult != null && restResult.IsSuccess)
                {
                    if (time == 0)
                    {
                        RemoveLocalNotification();
                    }
                    else
                    {
                        SetLocalNotification(time);
                    }
                    // The local Session record takes what the server stored: "no reminder" (0)
                    // is stored as none, so the row is unchecked and My Schedule leaves it out.
                    SetUserSession(time == 0 ? (int?)null : time);
                }
                // dialog is non-null here because, in this class, only the picker's own options
                // call this method.
                dialog.Dismiss();
                UpdateData();
        }

        /// <summary>
        /// Callback from the removal confirmation. Only a true argument deletes the reminder on the
        /// server, and only a successful response cancels the local alarm, clears the stored
        /// reminder and reloads the list.
        /// </summary>
        async void DeleteSession(bool isClicked){

            if (isClicked)
            {
                var response = await new SessionService().DeleteSessionReminder(_HeaderItems[CurrentPos].SessionItem.Id.ToString());
                if (response != null && response.IsSuccess)
                {
                    RemoveLocalNotification();
                    SetUserSession(null);
                    UpdateData();
                }
             
            }
        
        }
        /// <summary>
        /// Writes the reminder, null for none, onto the Session at CurrentPos and creates its
        /// UserSession when absent. It then saves the whole Session with InsertOrReplace so the
        /// reload in UpdateData sees the change.
        /// </summary>
        void SetUserSession(int? time)
        {
            try
            {
                Session SessionItem = _HeaderItems[CurrentPos].SessionItem;                  
                var userSession = SessionItem.UserSession;
                if (userSession == null)
                {
                    userSession = new UserSession();
                    userSession.Reminder = time;
                }
                userSession.Reminder = time;
                SessionItem.UserSession = userSession;

                SQLClient<Session>.Instance.InsertOrReplace(SessionItem);
            }
            catch (Exception ex)
            {

                Utility.ExceptionHandler(this.Class.Name, "SetUserSession", ex);
            }
        }
        /// <summary>
        /// Schedules a wake-up alarm the given number of minutes before the session at CurrentPos
        /// starts and records it as a MyScheduleDroid row. The row's Id becomes the PendingIntent
        /// request code, so RemoveLocalNotification can rebuild a matching intent.
        /// </summary>
        void SetLocalNotification(int time)
        {
            try
            {
                Session eventItem = _HeaderItems[CurrentPos].SessionItem;
                Java.Util.Calendar calendar = Java.Util.Calendar.Instance;
                calendar.Set(Java.Util.CalendarField.Year, eventItem.SessionDate.Year);
                // Java Calendar months start at 0 and .NET months at 1, so month 3 becomes 2.
                calendar.Set(Java.Util.CalendarField.Month, eventItem.SessionDate.Month - 1);
                calendar.Set(Java.Util.CalendarField.Date, eventItem.SessionDate.Day);
                calendar.Set(Java.Util.CalendarField.HourOfDay, eventItem.StartTime.Hours);
                // Subtracting the lead time can give a negative minute, which the default lenient
                // Calendar rolls back into the previous hour; for example, a 09:05 start with 10
                // minutes gives minute -5, which resolves to 08:55.
                calendar.Set(Java.Util.CalendarField.Minute, eventItem.StartTime.Minutes - time);
                calendar.Set(Java.Util.CalendarField.Second, eventItem.StartTime.Seconds);

                 var notifyId = (int)calendar.TimeInMillis;
                // This builder's Handle is passed on to the receiver as text in the intent extras.
                var builder = new NotificationCompat.Builder(activity);
                builder.SetSmallIcon(Resource.Mipmap.notification_logo); 
                builder.SetContentTitle(eventItem.LocaleTitle);
                builder.SetOnlyAlertOnce(true);
                builder.SetContentText(eventItem.Location);
                builder.SetWhen(Java.Lang.JavaSystem.CurrentTimeMillis());

                builder.SetAutoCancel(true);
                // The stored row links the alarm to its session; RemoveLocalNotification finds it
                // again by SessionId.
                MyScheduleDroid reminderItem = new MyScheduleDroid();
                reminderItem.SessionId = eventItem.Id;
                SQLClient<MyScheduleDroid>.Instance.Insert(reminderItem);
                List<MyScheduleDroid> data = SQLClient<MyScheduleDroid>.Instance.GetAll().ToList();
                var notificationIntent = new Intent(activity, typeof(NotificationReceiver));
                notificationIntent.PutExtra("sessionId", reminderItem.SessionId);
                // reminderItem.Id is read after Insert, both as the receiver's notificationId and
                // as the request code below.
                notificationIntent.PutExtra("notificationId", reminderItem.Id);
                notificationIntent.PutExtra("notificationHandle", builder.Handle.ToString());
                // Convert.ToInt16 throws OverflowException for an Id above 32767, and the catch
                // below then logs it without setting the alarm. UpdateCurrent replaces the extras
                // of an existing PendingIntent that has the same request code.
                var pendingIntent = PendingIntent.GetBroadcast(activity, Convert.ToInt16(reminderItem.Id), notificationIntent, PendingIntentFlags.UpdateCurrent);
                var alarmManager = (AlarmManager)activity.GetSystemService(Context.AlarmService);
                // RtcWakeup takes a wall-clock time in milliseconds and wakes the device when the
                // alarm fires.
                alarmManager.Set(AlarmType.RtcWakeup, calendar.TimeInMillis, pendingIntent);

            }
            catch (Exception ex)
            {

                Utility.ExceptionHandler(this.Class.Name, "SetLocalNotification", ex);
            }

        }

        /// <summary>
        /// Cancels the alarm for the session at CurrentPos and deletes its MyScheduleDroid row; it
        /// does nothing when no row exists for that session.
        /// </summary>
        void RemoveLocalNotification()
        {
            try
            {
                Session eventItem = _HeaderItems[CurrentPos].SessionItem;
                var alarmManager = (AlarmManager)activity.GetSystemService(Context.AlarmService);
                // Only the first stored row for the session is cancelled and deleted.
                var reminder = SQLClient<MyScheduleDroid>.Instance.GetAll().Where(x => x.SessionId == eventItem.Id).FirstOrDefault();
               

                if (reminder != null)
                {
                    // PendingIntent matching compares the intent's component and the request code
                    // but ignores extras, so this bare intent finds the broadcast scheduled in
                    // SetLocalNotification when the request code is the same.
                    var notificationIntent = new Intent(activity, typeof(NotificationReceiver));
                    var pendingIntent = PendingIntent.GetBroadcast(activity, Convert.ToInt16(reminder.Id), notificationIntent, 0);
                    alarmManager.Cancel(pendingIntent);
                    // Cancelling the PendingIntent as well as the alarm also stops any other
                    // holder of it from firing it.
                    pendingIntent.Cancel();
                    SQLClient<MyScheduleDroid>.Instance.DeleteById(reminder.Id.ToString());

                }

            }
            catch (Exception ex)
            {

                Utility.ExceptionHandler(this.Class.Name, "RemoveLocalNotification", ex);
            }

        }


        /// <summary>
        /// Replaces the rows and redraws. CurrentPos still refers to a position in the old list
        /// until the next tap sets it.
        /// </summary>
        public void UpdateItem(List<SessionHeaderItems> Items)
        {
            _HeaderItems = Items;
            NotifyDataSetChanged();

        }

        /// <summary>
        /// Uses the same recycle pattern as GetView with its own holder type. It shows the group's
        /// key as a time and draws the divider white for the first header and gray for the rest.
        /// </summary>
        public View GetHeaderView(int position, View convertView, ViewGroup parent)
        {
            SessionHeaderItems headerItem = _HeaderItems[position];


            view = convertView;

            SummitSecTxtHolder SecHolder = null;

            try
            {
                if (view != null)
                    SecHolder = view.Tag as SummitSecTxtHolder;

                if (SecHolder == null)
                {
                    SecHolder = new SummitSecTxtHolder();

                    view = LayoutInflater.From(this.activity).Inflate(Resource.Layout.ScheduleListGroupHeader, null);

                    SecHolder.TxtViewSecHeaderTitle = view.FindViewById<TextView>(Resource.Id.txtEventTime);
                    SecHolder.TxtViewSecHeaderTitle.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                    SecHolder.TxtViewSecHeaderTitle.SetTextColor(Utils.TopNavBackgroundColor);

                    SecHolder.TxtViewSecHeaderIcon = view.FindViewById<TextView>(Resource.Id.txtHeaderIcon);
                    SecHolder.TxtViewSecHeaderIcon.SetTypeface(FontFactory.GetFontAwesome(this.activity), TypefaceStyle.Normal);
                    SecHolder.viewLine = view.FindViewById<View>(Resource.Id.sessionList_view);

                    view.Tag = SecHolder;
                }
                SecHolder.TxtViewSecHeaderIcon.Text = Strings.GetString("Clock");
                // Headerkey is parsed as a date-time. A key such as "09:00:00", the TimeSpan text
                // that UpdateData produces, parses to today at 09:00 and prints as "09:00 AM".
                SecHolder.TxtViewSecHeaderTitle.Text = (Convert.ToDateTime(headerItem.Headerkey)).ToString("hh:mm tt").ToUpper();
                if (position == 0)
                {
                    SecHolder.viewLine.SetBackgroundColor(Color.White);
                }
                else
                {
                    SecHolder.viewLine.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.gray_text1));
                }
            }
            catch (Exception ex)
            {

                Utility.ExceptionHandler(this.Class.Name, "GetHeaderView", ex);
            }
            return view;
        }

        /// <summary>
        /// Rows that return equal keys are grouped under one header.
        /// </summary>
        public string GetHeaderId(int position)
        {
            return _HeaderItems[position].Headerkey;
        }

        /// <summary>
        /// Reloads the rows from the local database after a reminder change. It takes the sessions
        /// for eventFeatureId, groups them by the text of StartTime, and flattens them back into
        /// rows that carry that text as Headerkey.
        /// </summary>
        private void UpdateData()
        {
            try
            {
                var data = SQLClient<Session>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).OrderBy(x => x.StartTime).ToList();
                // TimeSpan text is zero-padded, as in "09:00:00" and "13:30:00", so sorting the
                // keys as strings keeps time order, and each distinct start time becomes one
                // header.
                var groupData = data.GroupBy(x => x.StartTime.ToString()).OrderBy(x => x.Key).ToDictionary(t => t.Key, t => t.ToList());
                List<SessionHeaderItems> headerItems = new List<SessionHeaderItems>();
                foreach (KeyValuePair<string, List<Session>> item in groupData)
                {
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        SessionHeaderItems headerItem = new SessionHeaderItems();
                        headerItem.SessionItem = item.Value[i];
                        headerItem.Headerkey = item.Key;
                        headerItems.Add(headerItem);
                    }
                }
                // Keeps only sessions on the same date as the current first row, so a list showing
                // one day stays on that day. When the current list is empty, index 0 throws and
                // the catch logs it.
                headerItems = headerItems.Where(x => x.SessionItem.SessionDate == _HeaderItems[0].SessionItem.SessionDate).ToList();
                // An empty result leaves the old rows in place rather than blanking the list.
                if (headerItems.Count > 0)
                {
                    _HeaderItems = headerItems;
                    NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {

                Utility.ExceptionHandler(this.Class.Name, "UpdateData", ex);
            }
        }
      
        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag, and caches the row's
        /// looked-up views so that binding a recycled row needs no FindViewById.
        /// </summary>
        class SummitListHolder : Java.Lang.Object
        {   
            public TextView eventDateIcon { get; set; }
            public TextView eventTime { get; set; }
            public TextView eventTitle { get; set; }
            public TextView eventTimeIcon { get; set; }
            public TextView eventMaxTime { get; set; }
            public TextView eventLocationIcon { get; set; }
            public TextView eventLocation { get; set; }
            public TextView txt_addIcon { get; set; }

            public RelativeLayout lytNotification { get; set; }
            public TextView eventNotificationTime { get; set; }
            public RelativeLayout lytReminder { get; set; }
            public RelativeLayout lyt_Schedule { get; set; }
            public ImageView imgFollow { get; set; }
            public ImageView imgScheduleStartTime { get; set; }
            public TextView eventLocIcon { get; set; }
            public TextView eventLoc { get; set; }
            public LinearLayout lytEventLocationVertical { get; set; }

            public View viewLine { get; set; }
        }
        /// <summary>
        /// Header counterpart of SummitListHolder, stored in the Tag of each header view.
        /// </summary>
        class SummitSecTxtHolder : Java.Lang.Object
        {
            /// <summary>
            /// Gets or sets the text view sec header title.
            /// </summary>
            /// <value>The text view sec header title.</value>
            public TextView TxtViewSecHeaderTitle { get; set; }

            /// <summary>
            /// Gets or sets the text view sec header icon.
            /// </summary>
            /// <value>The text view sec header icon.</value>
            public TextView TxtViewSecHeaderIcon { get; set; }    

            public View viewLine { get; set; }
        }
    }
}
