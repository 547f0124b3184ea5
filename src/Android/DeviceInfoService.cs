using System;
using Android.App;

namespace CalvaZo.App
{
	/// <summary>
	/// Facts about this phone sent with its push registration.
	/// </summary>
	public static class DeviceInfoService
	{
		/// <summary>
		/// The id Android keeps for this app on this phone (Settings.Secure.AndroidId).
		/// </summary>
		public static string UniqueDeviceID
		{
			get {
				try {
					return global::Android.Provider.Settings.Secure.GetString(Application.Context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
				} catch (Exception ex) {
					Utility.ExceptionHandler("DeviceInfoService", "UniqueDeviceID", ex);
					return null;
				}
			}
		}
	}
}
