/*
 * Sends the user's push and sound notification choices to the server as PUT requests built from
 * the ServiceName prefix. The server's response is returned only when it carries a Result. A null
 * response, a missing Result or a thrown exception all end in a locally built response marked
 * Failed.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CalvaZo
{
    public class SettingsPreferenceService : BaseService<Profile>
    {
		public SettingsPreferenceService() : base() { }

		public override string ServiceName
        {
            // The trailing slash matters because endpoint names are appended directly to this
            // prefix.
            get { return "mSettings/preferences/"; }
        }

		public async Task<JResponse> SetPushNotification(bool isOn)
		{
			JResponse response = new JResponse();
			try
			{
				// The bool formats as True or False, so isOn true yields
				// mSettings/preferences/pushNotification?receivePush=True.
				response = await APIClient.Instance.ProcessPutRequestAsync<JResponse>(String.Format("{0}pushNotification?receivePush={1}", ServiceName, isOn), "application/json");
				if (response != null && response.Result != null)
				{
					return response;
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("SettingsPreferenceService", "SetPushNotification", ex);
			}

			response = new JResponse
			{
				Status = "Failed",
				ErrorMessage = "Server Failed"
			};
			return response;
		}

		public async Task<JResponse> SetSoundNotification(bool isOn)
		{
			JResponse response = new JResponse();
			try
			{
				response = await APIClient.Instance.ProcessPutRequestAsync<JResponse>(String.Format("{0}sound?soundNotification={1}", ServiceName, isOn), "application/json");
				if (response != null && response.Result != null)
				{
					return response;
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("SettingsPreferenceService", "SetPushNotification", ex);
			}

			response = new JResponse
			{
				Status = "Failed",
				ErrorMessage = "Server Failed"
			};
			return response;
		}
    }
}
