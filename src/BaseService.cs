/*
 * Base for REST services over one entity type T: each call builds its path as ServiceName plus an
 * optional query and sends it through APIClient.Instance. Results may be copied into the local
 * SQLite cache through SQLClient<T>. GetAsync adds incremental sync: it keeps a per-API timestamp
 * in the ApiModifiedDate table, sends it as modifiedSince, and applies the returned rows and
 * deleted ids to the cache. Exceptions go to Utility.ExceptionHandler and are not rethrown, so
 * callers inspect the returned response instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace CalvaZo
{
    public abstract class BaseService<T> : IDisposable where T : new()
    {
        public abstract string ServiceName
        {
            get;
        }

        /// <summary>
        /// Posts payload to ServiceName plus Query. With IsLocalStorage, Result is turned back into
        /// a string and deserialized into T before the upsert, so the server must return one
        /// T-shaped object, not a list.
        /// </summary>
        public async Task<JResponse> SaveAsync(JObject payload, string Query = "", bool IsLocalStorage = false)
        {
            JResponse jsonResult = null;
            try
            {
                
                jsonResult = null;

                string strPath = string.Empty;
                if (string.IsNullOrEmpty(Query))
                {
                    strPath = ServiceName;


                }
                else
                {
                    strPath = string.Format("{0}{1}", ServiceName, Query);
                }


                jsonResult = await APIClient.Instance.ProcessRequestAsync<JResponse>(strPath, "application/json", payload);
                if (jsonResult != null && jsonResult.Result != null)
                {
                    if (IsLocalStorage)
                    {
                        T item = jsonResult.Result.ToString().Deserialize<T>();
                        SQLClient<T>.Instance.InsertOrReplace(item);
                    }

                    return jsonResult;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("BaseService", "SaveAsync", ex);
            }

            // Any failure, a null result or an exception, ends in a "Failed" response with the
            // server's message when it sent one, so callers never get null back.
            var serverMessage = jsonResult?.ErrorMessage;
            jsonResult = new JResponse();
            jsonResult.Status = "Failed";
            jsonResult.ErrorMessage = serverMessage ?? "Server Failed";

            return jsonResult;
        }

        /// <summary>
        /// Works like the JObject SaveAsync, but the reply is parsed straight into
        /// JResponse&lt;T&gt;, so Result is already a T for the cache. A null payload goes through
        /// the overload without a body, and every failure reports only "Server Failed".
        /// </summary>
        public async Task<JResponse<T>> SaveAsyncDeserialized(JObject payload, string Query = "", bool IsLocalStorage = false)
        {
            JResponse<T> jsonResult = null;

            try
            {
                jsonResult = null;
                string strPath = string.Empty;
                if (string.IsNullOrEmpty(Query))
                {
                    strPath = ServiceName;
                }
                else
                {
                    strPath = string.Format("{0}{1}", ServiceName, Query);
                }

                if (payload != null)
                {
                    jsonResult = await APIClient.Instance.ProcessRequestAsync<JResponse<T>>(strPath, "application/json", payload);
                }
                else
                {
                    jsonResult = await APIClient.Instance.ProcessRequestAsync<JResponse<T>>(strPath, "application/json");
                }

                if (jsonResult != null && jsonResult.Result != null)
                {
                    if (IsLocalStorage)
                    {
                        SQLClient<T>.Instance.InsertOrReplace(jsonResult.Result);
                    }

                    return jsonResult;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("BaseService", "SaveAsync", ex);
            }

            jsonResult = new JResponse<T>();
            jsonResult.Status = "Failed";
            jsonResult.ErrorMessage = "Server Failed";

            return jsonResult;

        }

        /// <summary>
        /// Sends a request with no body and returns the reply as received. Unlike the other calls,
        /// an exception or a null reply reaches the caller as null, not as a Failed response.
        /// </summary>
        public async Task<JResponse> SaveAsync(string Query = "")
        {
            JResponse jsonResult = null;
            try
            {
                
                jsonResult = null;

                string strPath = string.Empty;
                if (string.IsNullOrEmpty(Query))
                {
                    strPath = ServiceName;
                }
                else
                {
                    strPath = string.Format("{0}{1}", ServiceName, Query);
                }

                jsonResult = await APIClient.Instance.ProcessRequestAsync<JResponse>(strPath, "application/json");
                return jsonResult;

            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("BaseService", "SaveAsync", ex);
            }


            return jsonResult;
        }

        /// <summary>
        /// The sync key is ServiceName plus strDifferApi when that is given; otherwise it is
        /// ServiceName plus Utility.EventId, unless T is Event. For example, "mInformation" with
        /// strDifferApi "12" gives the key "mInformation12". strDate is taken before the request,
        /// so anything changed while the request runs is still newer than the saved timestamp on
        /// the next call.
        /// </summary>
        public async Task<JResponse> GetAsync(string Query = "", bool IsLocalStorage = true, string strDifferApi = null, bool isTimeBasedAPI=false)
        {
            JResponse jsonResult = null;

            string strAPIName = ServiceName;
            DateTime mySpecifiedDateTime = DateTime.UtcNow;
            string strDate = mySpecifiedDateTime.ToString("yyyy-MM-ddTHH:mm:ss");

            if (!string.IsNullOrEmpty(strDifferApi))
            {
                strAPIName = strAPIName + strDifferApi;
            }
            else if (typeof(T) != typeof(Event))
            {
                strAPIName = strAPIName + Utility.EventId;
            }
            var listApi = DataBase.Instance.Conn.Query<ApiModifiedDate>("SELECT ModifiedSince FROM ApiModifiedDate WHERE APIName=?", strAPIName);
            jsonResult = null;

            // Time-based calls are skipped while the last sync is within
            // Configuration.APIRefreshTime minutes. With a sync stored at 10:00 and 15 minutes,
            // any call up to 10:15 returns an empty JResponse without contacting the server. When
            // no sync is stored, the request goes out.
            if(isTimeBasedAPI)
            {
                if (listApi.Count > 0)
                {
                    var date = Convert.ToDateTime(listApi[0].ModifiedSince).AddMinutes(Configuration.APIRefreshTime);

                    if(DateTime.Compare(DateTime.UtcNow, date) <= 0)
                    {
                        return new JResponse();
                    }
                }
            }

            try
            {
                string strPath = string.Empty;
                // An empty Query fetches the bare service path with no modifiedSince, even when a
                // timestamp exists. Otherwise the stored value is appended with '&', so Query must
                // already carry its own '?' part.
                if (string.IsNullOrEmpty(Query))
                {
                    strPath = ServiceName;
                }
                else if (listApi.Count > 0)
                {
                    strPath = string.Format("{0}{1}&modifiedSince={2}", ServiceName, Query, listApi[0].ModifiedSince);
                }
                else
                {
                    strPath = string.Format("{0}{1}", ServiceName, Query);
                }

                jsonResult = await APIClient.Instance.ProcessGetRequestAsync<JResponse>(strPath, "application/json");
                // The cache and the timestamp change only when IsLocalStorage is true and Result
                // is present. Otherwise the response comes back as is.
                if (jsonResult != null && jsonResult.Result != null && IsLocalStorage)
                {
                    var lstResult = jsonResult.Result.ToString().Deserialize<List<T>>();
                    // A reply with neither rows nor deleted ids leaves the timestamp unchanged, so
                    // the next call asks from the same point again.
                    if (lstResult.Count > 0 || (jsonResult.DeletedIds != null && jsonResult.DeletedIds.Count > 0))
                    {
                        jsonResult.IsRefreshed = true;
                        ApiModifiedDate api = new ApiModifiedDate() { APIName = strAPIName, ModifiedSince = strDate };
                        // Inserts on the first sync for this key and updates afterwards, keeping
                        // one row per key.
                        if (listApi.Count == 0)
                        {
                            SQLClient<ApiModifiedDate>.Instance.Insert(api);
                        }
                        else
                        {
                            DataBase.Instance.Conn.Query<ApiModifiedDate>("Update ApiModifiedDate SET ModifiedSince=? WHERE APIName=?", strDate, strAPIName);
                        }

                        foreach (var item in lstResult)
                        {
                            SQLClient<T>.Instance.InsertOrReplace(item);
                        }

                        // Deleted ids are removed after the upserts, so an id returned in both
                        // lists ends up deleted.
                        if (jsonResult.DeletedIds != null)
                        {
                            foreach (var id in jsonResult.DeletedIds)
                            {
                                SQLClient<T>.Instance.DeleteById(id);
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("BaseService", "GetAsync", ex);
            }
            // After an exception, any response already received is still returned, and the cache
            // may be partly updated.
            return jsonResult;

        }

        /// <summary>
        /// Any non-null reply is returned as is, even one reporting failure. Only a null reply or
        /// an exception yields the generic Failed response.
        /// </summary>
        public async Task<JResponse> DeleteAsync(string Query = "")
        {

            JResponse jsonResult = null;

            try
            {
                
                jsonResult = null;
                string strPath = string.Empty;
                if (string.IsNullOrEmpty(Query))
                {
                    strPath = ServiceName;
                }
                else
                {
                    strPath = string.Format("{0}{1}", ServiceName, Query);
                }

                jsonResult = await APIClient.Instance.ProcessDeleteRequestAsync<JResponse>(strPath, "application/json");

                if (jsonResult != null)
                {
                    return jsonResult;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("BaseService", "SaveAsync", ex);
            }

            jsonResult = new JResponse();
            jsonResult.Status = "Failed";
            jsonResult.ErrorMessage = "Something went wrong,please try again";


            return jsonResult;
        }


        /// <summary>
        /// The body is empty; the class holds no state of its own to release.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
