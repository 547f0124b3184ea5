using System;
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

        #region Public Methods

        /// <summary>
        /// Loads the features of the event currently held in Utility.EventId; returns null if the
        /// call throws.
        /// </summary>
        public async Task<JResponse> GetAsync(bool isTimeBasedAPI = false)
        {
            JResponse res = null;
            string pars = string.Format("?eventId={0}", Utility.EventId);

            try
            {
                res = await GetAsync(pars,false, isTimeBasedAPI: isTimeBasedAPI );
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
