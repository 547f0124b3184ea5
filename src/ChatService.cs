/*
 * Fetches chat threads and a thread's messages through the BaseService helpers, deserializes each
 * reply's Result into a model list and writes every item into the local SQLite cache with
 * InsertOrReplace. Sending a message posts a small JSON object and hands back the raw response.
 * Each method catches every exception, reports it to Utility.ExceptionHandler and returns what it
 * had built so far, which may be null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CalvaZo
{
    public class ChatService : BaseService<ChatThread>
    {
        public override string ServiceName => "mMessage";

        public async Task<List<ChatThread>> GetThread()
        {
            List<ChatThread> list = null;
            try
            {
                var result = await GetAsync(string.Empty);
                if (result != null && result.Result != null)
                {
                    // InsertOrReplace works on the Id primary key, so fetching the same threads
                    // again overwrites their cached rows instead of adding copies.
                    list = result.Result.ToString().Deserialize<List<ChatThread>>();
                    foreach (var item in list)
                    {
                        SQLClient<ChatThread>.Instance.InsertOrReplace(item);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // If the failure happens inside the loop, list is already assigned and is returned
                // with only some of its items cached.
                Utility.ExceptionHandler("InformationsService", "GetAsync", ex);
            }
            return list;
        }

        public async Task<List<ChatMessage>> GetMessage(string messageThreadId)
        {
            List<ChatMessage> list = null;
            try
            {
                var endPoint = $"/chat?threadId={messageThreadId}";
                var result = await GetAsync(endPoint, false, messageThreadId);
                if (result != null && result.Result != null)
                {
                    list = result.Result.ToString().Deserialize<List<ChatMessage>>();
                    foreach (var item in list)
                    {
                        // The requested thread id is stamped on each message before caching, so
                        // local rows can be matched to the thread they were fetched for.
                        item.MessageThreadId = messageThreadId;
                        SQLClient<ChatMessage>.Instance.InsertOrReplace(item);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler("InformationsService", "GetAsync", ex);
            }
            return list;
        }

        public async Task<JResponse> SaveMessage(string message, string toUserId)
        {

            JResponse result = null;
            try
            {
                JObject jsonObj = new JObject();
                jsonObj.Add("Message", message);
                jsonObj.Add("ToUserId", toUserId);
                var response = await SaveAsync(jsonObj, string.Empty);

                // A response whose Result is null is treated as a failure, and null is returned.
                if (response != null && response.Result != null)
                {
                    result = response;
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler("PostService", "SaveMessage", ex);
            }

            return result;
        }
    }
}
