/*
 * Android service with no behaviour of its own: starting it does no work, and it refuses binding.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;
using Java.Lang;

namespace CalvaZo.Android 
{
    [Service]
    public class PushNotificationService : Service
    {
        public PushNotificationService()
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Sticky asks the system to recreate the service after killing it, calling this method
            // again with a null intent.
            return StartCommandResult.Sticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            // Null means no client can bind to this service.
            return null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
