using System;
using System.Linq;
using Android.App;
using Android.Content;

namespace CalvaZo
{
	/// <summary>
	/// The part of Utility that needs the Android screens.
	/// </summary>
	public static partial class Utility
	{
		/// <summary>
		/// An alert with one OK button.
		/// </summary>
		public static void SimpleDialog(Context context, string title, string message)
		{
			try {
				var builder = new AlertDialog.Builder(context);
				builder.SetTitle(title);
				builder.SetMessage(message);
				builder.SetPositiveButton(global::CalvaZo.Android.Resource.String.ok, (sender, e) => { });
				builder.Create().Show();
			} catch (Exception ex) {
				ExceptionHandler("Utility", "SimpleDialog", ex);
			}
		}

		/// <summary>
		/// When the list of the task was last synced for the current event (the marker kept in
		/// ApiModifiedDate under the service name and event id), or null before the first sync.
		/// </summary>
		public static string GetLastUpdatedDateTime(CalvaZo.Android.Utils.CurrenTaskType taskType)
		{
			try {
				string apiName = null;
				switch (taskType) {
				case CalvaZo.Android.Utils.CurrenTaskType.Speakers:
					apiName = new SpeakerService().ServiceName + EventId;
					break;
				}
				var listApi = DataBase.Instance.Conn.Query<ApiModifiedDate>("SELECT ModifiedSince FROM ApiModifiedDate WHERE APIName=?", apiName);
				return listApi.Select(x => x.ModifiedSince).FirstOrDefault();
			} catch (Exception ex) {
				ExceptionHandler("Utility", "GetLastUpdatedDateTime", ex);
				return null;
			}
		}
	}
}
