/*
 * Shared JSON helper that the models and services use to turn strings into typed objects.
 */
using Newtonsoft.Json;

namespace CalvaZo
{
    public static class Extensions
    {
        /// <summary>
        /// JSON properties with no matching member are skipped, and JSON nulls leave the target
        /// property at its current value.
        /// </summary>
        public static T Deserialize<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json,
                                                    new JsonSerializerSettings
                                                    {
                                                        MissingMemberHandling = MissingMemberHandling.Ignore,
                                                        NullValueHandling = NullValueHandling.Ignore
                                                    });
        }
    }
}
