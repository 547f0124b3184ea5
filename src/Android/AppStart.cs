using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;

namespace CalvaZo.Android
{
	/// <summary>
	/// The app process: opens the database and follows the network state for the offline banner
	/// of every screen.
	/// </summary>
	[Application]
	public class AppStart : Application
	{
		public AppStart(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			try {
				Utility.InitializeDatabase();
				SharedPreferences.Instance.IsConnected = Utils.IsNetworkAvailable;
				RegisterReceiver(new NetworkChangesReceiver(), new IntentFilter(ConnectivityManager.ConnectivityAction));
			} catch (Exception ex) {
				Utility.ExceptionHandler("AppStart", "OnCreate", ex);
			}
		}

		/// <summary>
		/// Keeps SharedPreferences.IsConnected current and tells the screens listening through
		/// NetworkChanged.
		/// </summary>
		public class NetworkChangesReceiver : BroadcastReceiver
		{
			public static event Action<bool> NetworkChanged;

			public override void OnReceive(Context context, Intent intent)
			{
				try {
					bool isConnected = Utils.IsNetworkAvailable;
					SharedPreferences.Instance.IsConnected = isConnected;
					if (NetworkChanged != null)
						NetworkChanged(isConnected);
				} catch (Exception ex) {
					Utility.ExceptionHandler("NetworkChangesReceiver", "OnReceive", ex);
				}
			}
		}
	}
}
