using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalvaZo.Android
{
	/// <summary>
	/// The loading half of the admin's app list.
	/// </summary>
	public partial class ApplicationListActivity
	{
		/// <summary>
		/// Fetches the applications the administrator manages (GET mApplication) and binds them.
		/// The list is the admin's, so it is asked for under the admin's token, which the stored
		/// admin credentials get again ("token" with FromAdmin); the app's own token is kept for
		/// its other calls. A failed call binds an empty list, which shows the empty view.
		/// </summary>
		public async Task LoadAPI ()
		{
			string appToken = Utility.AuthToken;
			try {
				if (!string.IsNullOrEmpty (SharedPreferences.Instance.AdminEmail)) {
					UserService userService = new UserService ();
					JResponse tokenResponse = await userService.PostToken (SharedPreferences.Instance.AdminEmail, SharedPreferences.Instance.AdminPassword, true);
					if (tokenResponse.Status == "Success" && tokenResponse.Result != null) {
						Users admin = tokenResponse.Result.ToString ().Deserialize<Users> ();
						if (admin != null && !string.IsNullOrEmpty (admin.AccessToken)) {
							Utility.AuthToken = admin.AccessToken;
						}
					}
				}

				RootObject response = await APIClient.Instance.ProcessGetRequestAsync<RootObject> ("mApplication", "application/json");
				Utility.AuthToken = appToken;
				if (response != null && response.Result != null) {
					_listApplications = response.Result;
				} else {
					_listApplications = new List<Applications> ();
				}
				BindData ();
			} catch (Exception ex) {
				Utility.AuthToken = appToken;
				Utility.ExceptionHandler (this.Class.Name, "LoadAPI", ex);
				BindData ();
			}
		}
	}
}
