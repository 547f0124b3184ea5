/*
 * Turns an alarm broadcast into a high-priority notification for a session stored in the local
 * database. Tapping the notification opens the splash screen. OnReceive reads the sessionId and
 * notificationId extras, loads the session, builds a notification showing the session's title and
 * location, and posts it under notificationId. If any step throws, such as a session that cannot
 * be found, the error is reported and no notification is posted.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Java.Lang;

namespace CalvaZo.Android
{
    [BroadcastReceiver(Name = "com.welriria.invite.Alarm_Action", Enabled = true)]
	public class NotificationReceiver : BroadcastReceiver
    {
        private Session session;
        private  int notificationId;
        private string sessionId;
        public NotificationReceiver() { }

		public override void OnReceive(Context context, Intent intent)
		{
			try
			{

				Console.Error.Write("OnReceive-->Broadcast Receiver");
                sessionId = intent.GetStringExtra("sessionId");
                session= SQLClient<Session>.Instance.GetById(sessionId);
                 // Defaults to 0 when the extra is missing. The same value is the PendingIntent
                 // request code and the notification id, so a repeated id replaces the earlier
                 // notification, and UpdateCurrent refreshes its intent.
                 notificationId = intent.GetIntExtra("notificationId",0);

                var splashIntent = new Intent(context,typeof(SplashScreenActivity));
					var pendingIntent = PendingIntent.GetActivity(context, notificationId, splashIntent,
							PendingIntentFlags.UpdateCurrent);

                    NotificationManagerCompat notificationManager = NotificationManagerCompat.From(context);

            var builder = new NotificationCompat.Builder(context);
            builder.SetSmallIcon (Resource.Drawable.logonoti);
            builder.SetContentTitle (session.LocaleTitle);
            builder.SetOnlyAlertOnce (true);
            builder.SetContentIntent(pendingIntent);
            builder.SetContentText(session.Location);
            builder.SetWhen (JavaSystem.CurrentTimeMillis ());
            builder.SetAutoCancel (true);
            builder.SetPriority((int)NotificationPriority.High);

            global::Android.App.Notification notification = builder.Build ();
            // The accent colour is set on the built Notification object rather than through the
            // builder.
            notification.Color = ContextCompat.GetColor(context, Resource.Color.Logo);
            NotificationManager manager = (NotificationManager)context.GetSystemService (Context.NotificationService);
            manager.Notify (notificationId, notification);

			}
			catch (System.Exception ex)
			{
                Utility.ExceptionHandler(this.Class.Name, "OnReceive", ex);
			}
		}

	}
}
