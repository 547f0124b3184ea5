using System;
using Android.App;
using Android.Content;

namespace CalvaZo.Android
{
	/// <summary>
	/// One modal progress dialog for the whole app, shown while a request runs.
	/// </summary>
	public class LoadingIndicator
	{
		static LoadingIndicator _instance;
		ProgressDialog progressDialog;

		public static LoadingIndicator Instance
		{
			get {
				if (_instance == null)
					_instance = new LoadingIndicator();
				return _instance;
			}
		}

		/// <summary>
		/// A dialog still open is replaced, so at most one shows.
		/// </summary>
		public void Show(Context context, string message)
		{
			try {
				Dismiss();
				progressDialog = new ProgressDialog(context);
				progressDialog.SetMessage(message);
				progressDialog.SetCancelable(false);
				progressDialog.Show();
			} catch (Exception ex) {
				Utility.ExceptionHandler("LoadingIndicator", "Show", ex);
			}
		}

		/// <summary>
		/// Safe to call when nothing is shown.
		/// </summary>
		public void Dismiss()
		{
			try {
				if (progressDialog != null && progressDialog.IsShowing)
					progressDialog.Dismiss();
				progressDialog = null;
			} catch (Exception ex) {
				Utility.ExceptionHandler("LoadingIndicator", "Dismiss", ex);
			}
		}
	}
}
