/*
 * Fetches the features of the current event from the mEventFeature service and keeps the
 * deserialized list in EventFeatures. GetAsync builds the query from Utility.EventId, calls the
 * base GetAsync, and replaces the list only when the response carries a Result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalvaZo
{
    public class EventFeatureService : BaseService<EventFeature>
    {
        public EventFeatureService()
        {
        }

        #region Override

        public override string ServiceName
        {
            get
            {
                return "mEventFeature";
            }
        }
        #endregion

        /// <summary>
        /// The features of the last GetAsync that returned any.
        /// </summary>
        public IEnumerable<EventFeature> EventFeatures { get; private set; } = new List<EventFeature>();

        #region Public Methods

        public async Task<JResponse> GetAsync(bool isTimeBasedAPI = false)
        {
            JResponse res = null;
            // The event comes from the shared Utility.EventId, so it must be set before the call;
            // for example, EventId 12 gives ?eventId=12.
            string pars = string.Format("?eventId={0}", Utility.EventId);

            try
            {
                res = await GetAsync(pars,true, isTimeBasedAPI: isTimeBasedAPI );
                // A null response or Result leaves the previous list in place. An error goes to
                // Utility.ExceptionHandler, and the method then returns whatever res held, which
                // is null if the base call threw.
                if (res != null && res.Result != null)
                    EventFeatures = res.Result.ToString().Deserialize<List<EventFeature>>();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("EventFeatureService", "GetAsync", ex);
            }
            return res;
        }
        #endregion
    }
}
