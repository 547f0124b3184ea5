/*
 * Fetches the web view content of one event feature from the mWebview service. It sends the shared
 * Utility.EventId and the feature id as the query, and passes the feature id as a string to the
 * base GetAsync.
 */
using System;
using System.Threading.Tasks;

namespace CalvaZo
{
    public class WebViewService : BaseService<WebViewModel>
    {
        public WebViewService()
        {
        }
        public override string ServiceName
        {
            get
            {
                return "mWebview";
            }
        }

        #region Public Methods
        public async Task<JResponse> GetAsync(int eventFeatureId, bool isTimeBasedApi = false)
        {

            JResponse res = null;
            try
            {
                string pars = string.Format("?eventId={0}&eventFeatureId={1}",
                  Utility.EventId, eventFeatureId);
                res = await GetAsync(pars, true, eventFeatureId.ToString(), isTimeBasedApi);
            }
            catch (Exception ex)
            {
                // A caught error is logged and leaves res null, so callers must check the result
                // for null.
                Utility.ExceptionHandler("SponsorsService", "GetAsync", ex);
            }
            return res;
        } 
        #endregion
    }
}
