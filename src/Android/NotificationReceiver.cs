using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Java.Lang;

namespace CalvaZo.Android
{
    /// <summary>
    /// Registered under a fixed Java name so alarm intents can address this receiver by that name.
    /// </summary>
    [BroadcastReceiver(Name = "com.welriria.invite.Alarm_Action", Enabled = true)]
	public class NotificationReceiver : BroadcastReceiver
    {
        private Session objSession;
        private  int Id;
        private string sessionId;
        public NotificationReceiver() { }

		public override void OnReceive(Context context, Intent intent)
		{
			try
			{

				Console.Error.Write("OnReceive-->Broadcast Receiver");
                sessionId = intent.GetStringExtra("sessionId");
                // The session is read from local storage; if it is missing, the title and text
                // lines below throw and only the handler runs.
                objSession= SQLClient<Session>.Instance.GetById(sessionId);
                 Id = intent.GetIntExtra("notificationId",0);

                var intent1 = new Intent(context,typeof(SplashScreenActivity));
					// The notification id doubles as the request code, so each reminder keeps its
					// own pending intent and UpdateCurrent refreshes only that one.
					var pendingIntent = PendingIntent.GetActivity(context, Id, intent1,
							PendingIntentFlags.UpdateCurrent);

                    NotificationManagerCompat notificationManager = NotificationManagerCompat.From(context);

            var builder = new NotificationCompat.Builder(context);
            builder.SetSmallIcon (Resource.Drawable.logonoti);
            builder.SetContentTitle (objSession.LocaleTitle);
            builder.SetOnlyAlertOnce (true);
            builder.SetContentIntent(pendingIntent);
            builder.SetContentText(objSession.Location);
            builder.SetWhen (JavaSystem.CurrentTimeMillis ());
            builder.SetAutoCancel (true);
            builder.SetPriority((int)NotificationPriority.High);

            global::Android.App.Notification notification = builder.Build ();
            notification.Color = ContextCompat.GetColor(context, Resource.Color.Logo);
            NotificationManager app = (NotificationManager)context.GetSystemService (Context.NotificationService);
            // Posting under the same id replaces an earlier reminder for that id instead of adding
            // a second one.
            app.Notify (Id, notification);

			}
			catch (System.Exception ex)
			{
                Utility.ExceptionHandler(this.Class.Name, "OnReceive", ex);
			}
		}

	}
}
