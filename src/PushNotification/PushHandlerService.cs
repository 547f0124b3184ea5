/*
 * Receives Google Cloud Messaging broadcasts through a PushSharp client receiver and handles them
 * in a service. Registration and unregistration send the device token with device details to the
 * app's server through RegisterDeviceService. An incoming message with an "alert" extra is parsed
 * as JSON into PushNotificationAlert and shown as a system notification that opens the splash
 * screen. Errors are only logged.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Telephony;
using Newtonsoft.Json;
using CalvaZo;

namespace PushNotification
{
    /// <summary>
    /// Only senders holding the C2DM SEND permission can deliver to this receiver; the three
    /// filters cover incoming messages, registration results and retries.
    /// </summary>
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new[] { "com.google.android.gcm.intent.RETRY" }, Categories = new[] { "@PACKAGE_NAME@" })]
    public class PushHandlerBroadcastReceiver : PushSharp.Client.PushHandlerBroadcastReceiverBase<PushHandlerService>
    {
        public const string TAG = "PushNotification";

        // Sender ids handed to the service's base constructor for registration.
        public static string[] SENDER_IDS = new string[] { "YOUR_GCM_SENDER_ID" };
    }

    [Service]
    public class PushHandlerService : PushSharp.Client.PushHandlerServiceBase
    {
        /// <summary>
        /// Kept on the instance but rebuilt for every notification.
        /// </summary>
        private Intent uiIntent;

        public PushHandlerService() : base(PushHandlerBroadcastReceiver.SENDER_IDS) { }
        protected async override void OnRegistered(Context context, string registrationId)
        {
            string strUniqueID = CalvaZo.App.DeviceInfoService.UniqueDeviceID;
            TelephonyManager telephonyManager = (TelephonyManager)Application.Context.GetSystemService(Context.TelephonyService);
            // The record carries the token, manufacturer and model joined by a space, the SIM
            // operator name, the current local time and the unique device id.
            RegisterDevice objRegisterDevice = new RegisterDevice() { DeviceToken = registrationId, Make = Android.OS.Build.Manufacturer + " " + Android.OS.Build.Model, ServiceProvider = telephonyManager.SimOperatorName, UTCTimeOffset = DateTime.Now, UId = strUniqueID };
            RegisterDeviceService objRegisterDeviceService = new RegisterDeviceService();
            await objRegisterDeviceService.RegisterDevice(objRegisterDevice);
        }

        protected async override void OnUnRegistered(Context context, string registrationId)
        {
            string strUniqueID = CalvaZo.App.DeviceInfoService.UniqueDeviceID;
            TelephonyManager telephonyManager = (TelephonyManager)Application.Context.GetSystemService(Context.TelephonyService);
            RegisterDevice objRegisterDevice = new RegisterDevice() { DeviceToken = registrationId, Make = Android.OS.Build.Manufacturer + " " + Android.OS.Build.Model, ServiceProvider = telephonyManager.SimOperatorName, UTCTimeOffset = DateTime.Now, UId = strUniqueID };
            RegisterDeviceService objRegisterDeviceService = new RegisterDeviceService();
            // Unregistration builds the same record and sends it to the deregistration call
            // instead.
            await objRegisterDeviceService.DeRegisterDevice(objRegisterDevice);
        }

        protected override void OnMessage(Context context, Intent intent)
        {
            Android.Util.Log.Info(PushHandlerBroadcastReceiver.TAG, "GCM Message Received!");

            try
            {
                // Messages without an alert extra are ignored apart from the log line above.
                if (intent.HasExtra("alert"))
                {
                    string strMessage = intent.GetStringExtra("alert");
                    CreateNotification(strMessage);
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnMessage", ex);
            }
        }

        protected override bool OnRecoverableError(Context context, string errorId)
        {
            Android.Util.Log.Warn(PushHandlerBroadcastReceiver.TAG, "Recoverable Error: " + errorId);
            // Defers to the base class to decide whether to retry.
            return base.OnRecoverableError(context, errorId);
        }

        protected override void OnError(Context context, string errorId)
        {
            // Non-recoverable errors are only logged; no retry or user message follows.
            Android.Util.Log.Error(PushHandlerBroadcastReceiver.TAG, "GCM Error: " + errorId);
        }

        private void CreateNotification(string alert)
        {
            try
            {
                PushNotificationAlert objPushNotificationAlert = new PushNotificationAlert();
                objPushNotificationAlert = JsonConvert.DeserializeObject<PushNotificationAlert>(alert);

                var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
                uiIntent = new Intent(this, typeof(CalvaZo.Android.SplashScreenActivity));
                uiIntent.PutExtra("IsFromNotification", true);

                // NewTask is needed to start an activity from a service, and with ClearTask the
                // existing task is emptied so the splash screen starts a fresh stack.
                uiIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.FromBackground);
                Android.Support.V4.App.NotificationCompat.Builder builder = new Android.Support.V4.App.NotificationCompat.Builder(this);

                // Request code 0 with UpdateCurrent reuses one PendingIntent and refreshes its
                // extras each time.
                var pendingIntent = PendingIntent.GetActivity(this, 0, uiIntent, PendingIntentFlags.UpdateCurrent);
                Android.App.Notification objNotification = builder.SetContentIntent(pendingIntent)
                    .SetSmallIcon(CalvaZo.Android.Resource.Drawable.Icon).SetTicker(objPushNotificationAlert.Title)
                    .SetAutoCancel(true)
                    .SetContentTitle(objPushNotificationAlert.Title).SetContentText(objPushNotificationAlert.Description)
                    .Build();
                objNotification.Defaults = NotificationDefaults.Sound;
                // The fixed id 1 makes each new notification replace the one shown before.
                notificationManager.Notify(1, objNotification);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "CreateNotification", ex);
            }
        }
    }

    /// <summary>
    /// Shape of the JSON inside the alert extra; only Title and Description are read here.
    /// </summary>
    public class PushNotificationAlert
    {
        public PushNotificationAlert()
        {
        }
        public string Id { set; get; }
        public string Title { set; get; }
        public string Description { set; get; }
        public object UserId { set; get; }
        public DateTime CreatedDate { set; get; }
    }
}
