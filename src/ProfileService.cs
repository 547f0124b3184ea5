/*
 * Reads the profile from mAccount/GetProfile with a GET and saves changes with a PUT of the
 * serialized profile. Both calls go through the shared APIClient instance and use JSON.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CalvaZo
{
	public class ProfileService : BaseService<Profile>
	{
		public ProfileService ()
		{
		}

		public override string ServiceName {
			get {
				return "mAccount/GetProfile";
			}
		}

		public async Task<Profile> GetAsync (bool IsLocalStorage = false)
		{
			Profile profile = null;
			JResponse response = null;
			string url = string.Empty;
			try {
				url = ServiceName;
				response = await APIClient.Instance.ProcessGetRequestAsync<JResponse> (url, "application/json");
				// The profile is parsed from the Result part of the response. A null response, a
				// null Result or any exception yields null.
				if (response != null && response.Result != null) {
					profile = Extensions.Deserialize<Profile> (response.Result.ToString ());
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler ("ProfileService", "GetAsync", ex);
			}
			return profile;
		}

		public async Task<JResponse> SetProfile (Profile userAccount)
		{
			JResponse result = null;
			try {
				var url = "mAccount/SetProfile";
				var jsonvalue = Newtonsoft.Json.JsonConvert.SerializeObject (userAccount);
				// The raw JResponse goes back to the caller to inspect, and it is null if an
				// exception was caught.
				result = await APIClient.Instance.ProcessPutRequestAsync<JResponse> (url, "application/json", jsonvalue);
			} catch (Exception ex) {
				Utility.ExceptionHandler ("APIClient", "UpdateUser", ex);
			}
			return result;
		}
	}
}
