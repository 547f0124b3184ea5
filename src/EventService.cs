/*
 * Talks to the mEvent service. GetAsync lists the events of the application in
 * Utility.ApplicationId, while ActivateEvent and EventCheckOut call the ActivateEvent and
 * DeactivateEvent actions through the shared APIClient. Only EventCheckOut writes to the local
 * SQLite store, putting in the server's copy of the event; the other two only hand back the
 * response.
 */
using System;
using System.Threading.Tasks;

namespace CalvaZo
{
    public class EventService: BaseService<Event>
    {
        public EventService()
        {
        }

        #region Override

        public override string ServiceName
        {
            get
            {
                return "mEvent";
            }
        }

        #endregion

        #region Public Methods

        public async Task<JResponse> GetAsync(bool isTimeBasedApi = false)
        {
            JResponse res = null;
            // For example, ApplicationId 3 gives ?appId=3. A caught error is logged and the method
            // returns null.
            string pars = string.Format("?appId={0}",Utility.ApplicationId);
            try
            {
                res = await GetAsync(pars, isTimeBasedAPI: isTimeBasedApi);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("EventService", "GetAsync", ex);
            }
            return res;
        }
        #endregion
        public async Task<JResponse> ActivateEvent(int eventId, bool IsLocalStorage = true)
        {  
            JResponse res = null;

            string uri = string.Format("/ActivateEvent?eventId={0}", eventId);
            try
            {
                string url = string.Empty;

                // Joins the service name and action into a relative path such as
                // mEvent/ActivateEvent?eventId=7.
                url = string.Format("{0}{1}", ServiceName, uri);

                res = await APIClient.Instance.ProcessRequestAsync<JResponse>(url, "application/json"); 
                if (res != null)
                {                    
                    return res;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("ProgramService", "GetAsync", ex);
            }
            // A null response or a caught error yields an empty JResponse rather than null, so
            // callers can read the result without a null check.
            return new JResponse();
            
        }

        /// <summary>
        /// Checks the user out of the event, the reverse of ActivateEvent, and stores the event as
        /// the server returns it. Never returns null.
        /// </summary>
        public async Task<JResponse> EventCheckOut(int eventId)
        {
            JResponse res = null;
            try
            {
                res = await APIClient.Instance.ProcessRequestAsync<JResponse>(string.Format("{0}/DeactivateEvent?eventId={1}", ServiceName, eventId), "application/json");
                // The event the server returns goes into the store through InsertOrReplace. A
                // missing Result leaves the store unchanged, and the caller still gets the
                // response.
                if (res != null && res.Result != null)
                    SQLClient<Event>.Instance.InsertOrReplace(res.Result.ToString().Deserialize<Event>());
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("EventService", "EventCheckOut", ex);
            }
            return res ?? new JResponse();
        }
    }
}
