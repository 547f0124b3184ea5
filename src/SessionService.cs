/*
 * Wraps the session endpoints: listing sessions for an event feature, attendance, reminders and
 * ratings. Each method builds a query string or JSON payload and calls the BaseService helpers or
 * APIClient. Any exception is caught and reported through Utility.ExceptionHandler instead of
 * being thrown. What comes back on failure differs per method: null, an empty JResponse, or one
 * carrying an error message.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalvaZo
{
    public class SessionService:BaseService<Session>
    {
        public SessionService():base()
        {
        }
        public override string ServiceName
        {
            get
            {
                // This name also prefixes the delete URL built in DeleteSessionReminder.
                return "mSession";
            }
        }

		public async Task<JResponse> GetAsync(int eventFeatureId, bool isTimeBasedApi = false)
        {
            JResponse response = null;
            try
            {
				// With Utility.EventId 5 and feature 12 the query is
				// "?eventId=5&eventFeatureId=12". The feature id is also passed as strDifferApi.
				string query = string.Format("?eventId={0}&eventFeatureId={1}",
				                             Utility.EventId, eventFeatureId);
				response = await GetAsync(query,
				                          strDifferApi: eventFeatureId.ToString(), isTimeBasedAPI: isTimeBasedApi);
				// Both paths return the same response; only an exception leaves it null.
				if (response != null && response.Result != null)
					return response;
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("SessionService", "GetAsync", ex);
            }
			return response;
		}

		public async Task<JResponse> GetSessionAttendees(string sessionId)
		{
			JResponse response = null;
			try
			{
				string query = string.Format("/SessionAttendees?sessionId={0}", sessionId);
				// Returns null if the call throws.
				response = await GetAsync(query, false);
				if (response != null && response.Result != null)
					return response;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("SessionService", "GetSessionAttendees", ex);
			}
			return response;
		}

		public async Task<JResponse> SaveSessionAttendees(string sessionId,int option)
		{
			// This preset error response survives only when SaveAsync throws. A null return from
			// SaveAsync replaces it.
			JResponse response = new JResponse { ErrorMessage = "Server Failed" };
			try
			{
				string query = string.Format("/SessionAttendees?sessionId={0}&option={1}", sessionId, option);
				response = await SaveAsync(query); 
				if (response != null && response.Result != null)
					return response;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("SessionService", "SaveSessionAttendees", ex);
			}
			return response;
		}

		public async Task<JResponse> SaveSessionReminder(string sessionId,int reminder)
		{
			JResponse response = new JResponse();
			try
			{
                // The reminder is sent as a JSON body with SessionId and Reminder fields, not in
                // the query string.
                JObject payload = new JObject();
                payload.Add("SessionId", sessionId);
                payload.Add("Reminder", reminder);
				response = await SaveAsync(payload, "/SessionReminder", false);
				if (response != null && response.Result != null)
					return response;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("SessionService", "SaveSessionReminder", ex);
			}
			// After an exception the caller gets an empty JResponse, not null.
			return response;
		}

		public async Task<JResponse> DeleteSessionReminder(string sessionId)
		{
			JResponse response = new JResponse();
			try
			{
				// Calls APIClient directly, so the full path is assembled here, for example
				// "mSession/SessionReminder?sessionId=abc".
				response = await APIClient.Instance.ProcessDeleteRequestAsync<JResponse>(
					String.Format("{0}/SessionReminder?sessionId={1}", ServiceName, sessionId),"application/json");
				if (response != null && response.Result != null)
					return response;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("SessionService", "DeleteSessionReminder", ex);
			}
			// A response lacking a Result, or an exception, is replaced by a fresh one marked
			// Failed with "Server Failed".
			response = new JResponse();
			response.Status = "Failed";
			response.ErrorMessage = "Server Failed";
			return response;
		}

		public async Task<JResponse> SaveRating(string sessionId,float rating,string messege)
		{
			JResponse response = null; ;
			try
			{
				JObject payload = new JObject();
                payload.Add("SessionId", sessionId);
                payload.Add("Rating", rating);
                payload.Add("Message", messege);
				response = await SaveAsync(payload, "/Rating", true);
				// Unlike the other methods, any non-null response is returned even without a
				// Result.
				if (response != null)
					return response;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("SessionService", "SaveRating", ex);
			}
			return response;
		}

    }
}
