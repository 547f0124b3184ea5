/*
 * Fetches Information items under "mInformation", scoped to the current event and one event
 * feature. The list fetch and the detail fetch both go through the base GetAsync with the feature
 * id as the sync-key suffix, so they share the timestamp row "mInformation" plus that id. The list
 * call lets the base class cache the rows, while the detail call asks it not to and stores the
 * single Information and the timestamp itself.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace CalvaZo
{
    public class InformationsService : BaseService<Information>
    {
        public override string ServiceName
        {
            get
            {
                return "mInformation";
            }
        }

        /// <summary>
        /// Passing eventFeatureId as strDifferApi replaces the default event-id key suffix, giving
        /// each feature its own sync timestamp.
        /// </summary>
        public async Task<JResponse> GetAsync(int eventFeatureId,bool isTimeBasedApi=false)
        {
            JResponse response = null;
            try
            {
                response = null;
                string strQuery = string.Format("?eventId={0}&eventFeatureId={1}", Utility.EventId, eventFeatureId);
                response = await GetAsync(strQuery,true, eventFeatureId.ToString(),isTimeBasedApi);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("InformationsService", "GetAsync", ex);
            }

            return response;

        }

        
        public async Task<JResponse> GetDetailAsync(int eventFeatureId, bool isTimeBasedApi=false)
        {
            JResponse jsonResult = null;
            try
            {
                jsonResult = null;
                DateTime mySpecifiedDateTime = DateTime.UtcNow;
                string strDate = mySpecifiedDateTime.ToString("yyyy-MM-ddTHH:mm:ss");
                string strAPIName = ServiceName + eventFeatureId.ToString();
                // Read before the request only to choose between insert and update below. The base
                // call also appends this key's timestamp as modifiedSince.
                var listApi = DataBase.Instance.Conn.Query<ApiModifiedDate>("SELECT ModifiedSince FROM ApiModifiedDate WHERE APIName=?", strAPIName);
                string strRequest = string.Format("/InfoDetail?eventId={0}&eventFeatureId={1}", Utility.EventId, eventFeatureId);
                jsonResult =await GetAsync(strRequest, false, eventFeatureId.ToString(),isTimeBasedApi);

                
                if (jsonResult != null && jsonResult.Result != null)
                {
                    var information = jsonResult.Result.ToString().Deserialize<Information>();
                    // Any non-null Information counts as a refresh, unlike the list sync, which
                    // needs rows or deleted ids.
                    if (information != null)
                    {
                        jsonResult.IsRefreshed = true;
                        ApiModifiedDate api = new ApiModifiedDate() { APIName = strAPIName, ModifiedSince = strDate };
                        if (listApi.Count == 0)
                        {
                            SQLClient<ApiModifiedDate>.Instance.Insert(api);
                        }
                        else
                        {
                            DataBase.Instance.Conn.Query<ApiModifiedDate>("Update ApiModifiedDate SET ModifiedSince=? WHERE APIName=?", strDate, strAPIName);
                        }
                        SQLClient<Information>.Instance.InsertOrReplace(information);
                    }
                    return jsonResult;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("InformationsService", "GetDetailAsync", ex);
            }
            
            return jsonResult;

        }

    }




}
