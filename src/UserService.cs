/*
 * Wraps the account calls to the server, and each call returns a JResponse instead of throwing.
 * PostToken builds a form-encoded password grant, posts it to "token" on the client from
 * Utility.GetHttpClient, and parses the body itself. The other methods send a JObject as JSON
 * through APIClient.Instance.ProcessRequestAsync. In every method, a null result or a caught
 * exception becomes a new JResponse with an empty Status and the ErrorMessage "Server Failed", and
 * each caught exception is first passed to Utility.ExceptionHandler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Android.Telephony;
using System.Net.Http.Headers;


namespace CalvaZo
{
	public class UserService : BaseService<Users>
	{
		public UserService ()
		{
		}

		public override string ServiceName {
			get {
				return "Users";
			}
		}

		/// <summary>
		/// Email and password go in as username and password, along with the device token and the
		/// session length; IsAdmin only decides which extra fields are added.
		/// </summary>
		public async Task<JResponse> PostToken (string email, string password, bool IsAdmin = false)
		{
			JResponse jresult = new JResponse ();

			try {
				HttpClient httpClient = Utility.GetHttpClient ();
				var values = new List<KeyValuePair<string, string>> ();
				values.Add (new KeyValuePair<string, string> ("grant_type", "password"));
				values.Add (new KeyValuePair<string, string> ("username", email));
				values.Add (new KeyValuePair<string, string> ("password", password));
				values.Add (new KeyValuePair<string, string> ("deviceType", "2"));
				values.Add (new KeyValuePair<string, string> ("DeviceId", Utility.DeviceToken));
				// The session lifetime is sent in minutes, taken from Constants.SessionTimeOut.
				values.Add (new KeyValuePair<string, string> ("MinutesToExpire", Constants.SessionTimeOut.ToString ()));

				// Admin logins send only the FromAdmin flag, while other logins name the app
				// through Utility.ApplicationId and send EventUserId as "-1".
				if (IsAdmin) {
					values.Add (new KeyValuePair<string, string> ("FromAdmin", "true"));
				} else {
					values.Add (new KeyValuePair<string, string> ("AppId", Utility.ApplicationId));
					values.Add (new KeyValuePair<string, string> ("EventUserId", "-1"));
				}

				var content = new FormUrlEncodedContent (values);
				// The relative path "token" is resolved against the HttpClient's BaseAddress, so
				// the client from Utility.GetHttpClient needs one set for this call to work.
				HttpResponseMessage response = await httpClient.PostAsync ("token", content);

				// The body is parsed whatever the HTTP status code is, so an error body that
				// deserializes into a JResponse reaches the caller unchanged, with the server's
				// own Status and ErrorMessage.
				try {
					string strResult = await response.Content.ReadAsStringAsync ();

					// An empty body makes DeserializeObject return null, which the check below
					// turns into the "Server Failed" response.
					jresult = JsonConvert.DeserializeObject<JResponse> (strResult);
					if (jresult != null) {
					} else {
						jresult = new JResponse ();
						jresult.Status = string.Empty;
						jresult.ErrorMessage = "Server Failed";
					}

				} catch (Exception ex) {
					Utility.ExceptionHandler ("UserService", "GetAsync", ex);

					jresult = new JResponse ();
					jresult.Status = string.Empty;
					jresult.ErrorMessage = "Server Failed";
				}

			} catch (Exception ex) {
				// This outer handler catches failures from getting the client, building the form
				// or sending the request, such as a network error.
				Utility.ExceptionHandler ("UserService", "GetAsync", ex);

				jresult = new JResponse ();
				jresult.Status = string.Empty;
				jresult.ErrorMessage = "Server Failed";
			}

			return jresult;
		}

		/// <summary>
		/// The caller builds the whole payload, and it is sent unchanged as JSON to
		/// mAccount/Register.
		/// </summary>
		public async Task<JResponse> Register (JObject payload)
		{
			JResponse jresult = new JResponse ();

			try {
				jresult = await APIClient.Instance.ProcessRequestAsync<JResponse> ("mAccount/Register", "application/json", payload);

				if (jresult != null) {
				} else {
					jresult = new JResponse ();
					jresult.Status = string.Empty;
					jresult.ErrorMessage = "Server Failed";
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler ("UserService", "GetAsync", ex);

				jresult = new JResponse ();
				jresult.Status = string.Empty;
				jresult.ErrorMessage = "Server Failed";
			}

			return jresult;
		}

		public async Task<JResponse> AutoRegister ()
		{
			JResponse jresult = new JResponse ();

			try {
				// The payload carries only the application id, so the server is given nothing
				// about the user.
				JObject payload = new JObject();
				payload.Add ("AppId", Utility.ApplicationId);

				jresult = await APIClient.Instance.ProcessRequestAsync<JResponse> ("mAccount/AutoRegister", "application/json", payload);

				if (jresult != null) {
				} else {
					jresult = new JResponse ();
					jresult.Status = string.Empty;
					jresult.ErrorMessage = "Server Failed";
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler ("UserService", "GetAsync", ex);

				jresult = new JResponse ();
				jresult.Status = string.Empty;
				jresult.ErrorMessage = "Server Failed";
			}

			return jresult;
		}

		public async Task<JResponse> ForgotPassword (JObject payload)
		{
			JResponse jresult = new JResponse ();

			try {
				// Unlike the registration calls, this one and ChangePassword use the Account route
				// prefix rather than mAccount.
				jresult = await APIClient.Instance.ProcessRequestAsync<JResponse> ("Account/ForgotPassword", "application/json", payload);

				if (jresult != null) {
				} else {
					jresult = new JResponse ();
					jresult.Status = string.Empty;
					jresult.ErrorMessage = "Server Failed";
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler ("UserService", "ForgotPassword", ex);

				jresult = new JResponse ();
				jresult.Status = string.Empty;
				jresult.ErrorMessage = "Server Failed";
			}

			return jresult;
		}

		public async Task<JResponse> ChangePassword (JObject payload)
		{
			JResponse jresult = new JResponse ();

			try {
				// The payload's contents are up to the caller, and a server-side rejection comes
				// back in Status and ErrorMessage instead of as an exception.
				jresult = await APIClient.Instance.ProcessRequestAsync<JResponse> ("Account/ChangePassword", "application/json", payload);

				if (jresult != null) {
				} else {
					jresult = new JResponse ();
					jresult.Status = string.Empty;
					jresult.ErrorMessage = "Server Failed";
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler ("UserService", "ChangePassword", ex);

				jresult = new JResponse ();
				jresult.Status = string.Empty;
				jresult.ErrorMessage = "Server Failed";
			}

			return jresult;
		}
	}
}
