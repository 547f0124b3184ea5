/*
 * Wraps the app's REST service and the Google geocoding service behind one lazily created shared
 * client, turning each call into an HTTP request and a deserialized result of the caller's chosen
 * type. POST, PUT and DELETE calls use HttpWebRequest against RestServiceBaseAddress plus a
 * relative path, while GET and geocoding calls go through the HttpClient held in Client. Every
 * call to the REST service adds a bearer header when Utility.AuthToken is non-blank, except the
 * token request, which takes a full address and sends none. Failures are caught inside each method
 * and turned into default(T), so callers see null rather than an exception. GetLogin builds on the
 * JObject POST overload and stores the returned user through SQLClient<Users>.
 */
using CalvaZo;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Serialization;

namespace CalvaZo
{
    /// <summary>
    /// APIClient Instance
    /// </summary>
    public class APIClient
    {
        /// <summary>
        /// Only ProcessGetRequestAsync and GetAddressFromGoogleApi send through this HttpClient;
        /// the constructor builds it on a handler that transparently decompresses gzip and deflate
        /// responses.
        /// </summary>
        public System.Net.Http.HttpClient Client;

        /// <summary>
        /// Fields
        /// </summary>
        private static APIClient _instance;
        /// <summary>
        /// Read once when the type initializes, and the environment variable wins over the default.
        /// Paths are appended by plain concatenation with no separator added, so the base must end
        /// in "/": with a base ending in "v1/", "Account/Login" becomes ".../v1/Account/Login".
        /// </summary>
        public static readonly string RestServiceBaseAddress = Environment.GetEnvironmentVariable("CALVAZO_API_URL") ?? "https://api.invitations.example/v1/";
        /// <summary>
        /// Same rule as above: the relative geocode path is concatenated directly, so this value
        /// must end with "/".
        /// </summary>
        public static readonly string GeocodeBaseAddress = Environment.GetEnvironmentVariable("CALVAZO_GEOCODE_URL") ?? "https://maps.googleapis.com/";

        /// <summary>
        /// Constructor
        /// </summary>
        public APIClient()
        {
            var httpClientHandler = new System.Net.Http.HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };

            // The validation callback is appended to a process-wide static delegate, so it governs
            // HttpWebRequest connections in the whole process, and each new APIClient appends one
            // more copy.
            ServicePointManager.ServerCertificateValidationCallback =
            ServicePointManager.ServerCertificateValidationCallback +
            new System.Net.Security.RemoteCertificateValidationCallback((sender, certificate,
                chain, sslPolicyErrors) =>
                {
                    // Accepts a server certificate only when the platform reports no policy errors
                    // at all.
                    return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                });

            Client = new System.Net.Http.HttpClient(httpClientHandler);
        }

        /// <summary>
        /// Shared instance
        /// </summary>
        public static APIClient Instance
        {
            // Created on first access and then reused; the constructor stays public, so other
            // instances with their own HttpClient can still be made.
            get
            {
                if (_instance == null)
                {
                    _instance = new APIClient();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Process the authentication token requests.
        /// </summary>
        public async Task<T> ProcessTokenRequestAsync<T>(string uri, string payload)
        {
            HttpWebRequest request = null;
            try
            {
                // Unlike the other POST methods, uri is used as the complete address rather than
                // appended to RestServiceBaseAddress, and no Authorization header is added.
                request = (HttpWebRequest)WebRequest.Create(uri);

                request.ContentType = "application/json";
                request.Method = "POST";
                request.ContentLength = payload.Length;

                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(payload);

                // This second assignment is the one that counts: ContentLength must equal the
                // bytes written, not the characters, e.g. "é" is one character but two UTF-8
                // bytes, and writing more bytes than ContentLength throws.
                request.ContentLength = bytes.Length;
                using (var requestStream = await request.GetRequestStreamAsync())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }

                // HttpWebRequest throws a WebException for non-success status codes, so an error
                // response lands in the catch and the method returns default(T).
                using (var response = await request.GetResponseAsync())
                {
                    var httpResponse = (HttpWebResponse)response;

                    using (System.IO.StreamReader reader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        Console.WriteLine("Finished : {0}", uri);
                        var responseStr = reader.ReadToEnd();

                        return responseStr.Deserialize<T>();
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("APIClient", "ProcessRequestAsync", ex);
            }

            // Reached only after an exception; for reference types default(T) is null, so callers
            // must check the result.
            return default(T);
        }

        /// <summary>
        /// Process the requests using a HTTPWebRequest
        /// </summary>
        public async Task<T> ProcessRequestAsync<T>(string uri, string contentType, string payload)
        {
            // T is a type parameter of this method, so callers choose the result type.
            T result;
            try
            {
                // Logs the full request address to standard error before the request is built.
                Console.Error.WriteLine("{0}", RestServiceBaseAddress + uri);

                var url = string.Format("{0}{1}", RestServiceBaseAddress, uri);

                var request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = contentType;

                if (!string.IsNullOrWhiteSpace(Utility.AuthToken))
                {
                    request.Headers.Add("Authorization", string.Format("Bearer {0}", Utility.AuthToken));
                }

                request.Method = "POST";

                // The body write runs on the thread pool but is awaited here, so the request
                // stream is fully written and closed before GetResponseAsync starts.
                await Task.Run(async () =>
                {
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(payload);
                    request.ContentLength = bytes.Length;

                    using (var requestStream = await request.GetRequestStreamAsync())
                    {
                        requestStream.Write(bytes, 0, bytes.Length);
                        requestStream.Close();
                    }
                });

                using (var response = await request.GetResponseAsync())
                {
                    var httpResponse = (HttpWebResponse)response;

                    using (System.IO.StreamReader reader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        Console.WriteLine("Finished : {0}", uri);
                        var responseStr = reader.ReadToEnd();

                        // Deserializes with Newtonsoft settings where JSON nulls leave property
                        // defaults untouched and JSON fields with no matching member are skipped
                        // instead of throwing; unlike the other overloads it does not use the
                        // Deserialize extension.
                        result = await Task.Run(() =>
                        {
                            var settings = new JsonSerializerSettings
                            {
                                NullValueHandling = NullValueHandling.Ignore,
                                MissingMemberHandling = MissingMemberHandling.Ignore
                            };

                            return JsonConvert.DeserializeObject<T>(responseStr, settings);
                        });
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("APIClient", "ProcessRequestAsync", ex);

            }
            return default(T);
        }

        /// <summary>
        /// Process the requests using JObject
        /// </summary>
        public async Task<T> ProcessRequestAsync<T>(string uri, string contentType, JObject body)
        {
            HttpWebRequest request = null;
            try
            {
                Console.Error.WriteLine("{0}", RestServiceBaseAddress + uri);

                string url = string.Format("{0}{1}", RestServiceBaseAddress, uri);

                request = (HttpWebRequest)WebRequest.Create(url);

                request.ContentType = contentType;

                if (!string.IsNullOrWhiteSpace(Utility.AuthToken))
                {
                    request.Headers.Add("Authorization", string.Format("Bearer {0}", Utility.AuthToken));
                }

                request.Method = "POST";

                // JObject.ToString() produces indented JSON by default, and that text is sent as
                // the body; ContentLength is then reset to its UTF-8 byte count.
                var str = body.ToString();
                request.ContentLength = str.Length;

                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body.ToString ());

                request.ContentLength = bytes.Length;

                using (var requestStream = await request.GetRequestStreamAsync())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }

                using (var response = await request.GetResponseAsync())
                {
                    var httpResponse = (HttpWebResponse)response;

                    using (System.IO.StreamReader reader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        Console.WriteLine("Finished : {0}", uri);
                        var responseStr = reader.ReadToEnd();

                        return responseStr.Deserialize<T>();
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("APIClient", "ProcessRequestAsync", ex);
            }
            return default(T);
        }

        /// <summary>
        /// Process the put requests using a HttpWebRequest
        /// </summary>
        public async Task<T> ProcessPutRequestAsync<T>(string uri, string contentType, string payload)
        {
            HttpWebRequest request = null;
            try
            {
                Console.Error.WriteLine("{0}", RestServiceBaseAddress + uri);

                var url = string.Format("{0}{1}", RestServiceBaseAddress, uri);

                request = (HttpWebRequest)WebRequest.Create(url);

                request.ContentType = contentType;

                if (!string.IsNullOrWhiteSpace(Utility.AuthToken))
                {
                    request.Headers.Add("Authorization", string.Format("Bearer {0}", Utility.AuthToken));
                }

                // Same flow as the POST overloads except for the verb; the byte count from the
                // next lines overrides the character count.
                request.Method = "PUT";
                request.ContentLength = payload.Length;
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(payload);
                request.ContentLength = bytes.Length;

                using (var requestStream = await request.GetRequestStreamAsync())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }

                using (var response = await request.GetResponseAsync())
                {
                    var httpResponse = (HttpWebResponse)response;

                    using (System.IO.StreamReader reader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        Console.WriteLine("Finished : {0}", uri);
                        var responseStr = reader.ReadToEnd();

                        return responseStr.Deserialize<T>();
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(typeof(APIClient).ToString(), "ProcessPutRequestAsync", ex);
            }
            return default(T);
        }

        /// <summary>
        /// Process the put request without a body using a HttpWebRequest
        /// </summary>
        public async Task<T> ProcessPutRequestAsync<T>(string uri, string contentType)
        {
            HttpWebRequest request = null;
            try
            {
                Console.Error.WriteLine("{0}", RestServiceBaseAddress + uri);

                string url = string.Format("{0}{1}", RestServiceBaseAddress, uri);

                request = (HttpWebRequest)WebRequest.Create(url);

                request.ContentType = contentType;

                if (!string.IsNullOrWhiteSpace(Utility.AuthToken))
                {
                    request.Headers.Add("Authorization", string.Format("Bearer {0}", Utility.AuthToken));
                }

                request.Method = "PUT";
                // The body is empty, but the request stream is still opened and closed, so a
                // zero-length body with ContentLength 0 is sent.
                request.ContentLength = 0;
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(string.Empty);
                request.ContentLength = bytes.Length;

                using (var requestStream = await request.GetRequestStreamAsync())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }

                using (var response = await request.GetResponseAsync())
                {
                    var httpResponse = (HttpWebResponse)response;

                    using (System.IO.StreamReader reader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        Console.WriteLine("Finished : {0}", uri);
                        var responseStr = reader.ReadToEnd();

                        return responseStr.Deserialize<T>();
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("APIClient", "ProcessRequestAsync", ex);
            }
            return default(T);
        }

        /// <summary>
        /// Process the delete requests using a HttpWebRequest
        /// </summary>
        public async Task<T> ProcessDeleteRequestAsync<T>(string uri, string contentType)
        {
            HttpWebRequest request = null;
            try
            {
                Console.Error.WriteLine("{0}", RestServiceBaseAddress + uri);

                string url = string.Format("{0}{1}", RestServiceBaseAddress, uri);

                request = (HttpWebRequest)WebRequest.Create(url);

                request.ContentType = contentType;

                if (!string.IsNullOrWhiteSpace(Utility.AuthToken))
                {
                    request.Headers.Add("Authorization", string.Format("Bearer {0}", Utility.AuthToken));
                }

                // Sends a zero-length body with the same open-and-close step as the bodyless PUT,
                // then deserializes whatever the response body holds.
                request.Method = "DELETE";
                request.ContentLength = 0;
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(string.Empty);
                request.ContentLength = bytes.Length;

                using (var requestStream = await request.GetRequestStreamAsync())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }

                using (var response = await request.GetResponseAsync())
                {
                    var httpResponse = (HttpWebResponse)response;

                    using (System.IO.StreamReader reader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        Console.WriteLine("Finished : {0}", uri);
                        var responseStr = reader.ReadToEnd();

                        return responseStr.Deserialize<T>();
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("APIClient", "ProcessRequestAsync", ex);
            }
            return default(T);
        }

        /// <summary>
        /// Process the GET requests using HTTPClient
        /// </summary>
        public async Task<T> ProcessGetRequestAsync<T>(string uri, string contentType)
        {
            // Uses the shared HttpClient rather than HttpWebRequest, so compression handling comes
            // from the handler built in the constructor.
            try
            {
                Console.Error.WriteLine("{0}", RestServiceBaseAddress + uri);

                // The bearer header goes on this request alone, not on the shared Client's
                // DefaultRequestHeaders, so the geocode request never carries it and a blank token
                // sends none.
                var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, RestServiceBaseAddress + uri);
                if (!string.IsNullOrWhiteSpace(Utility.AuthToken))
                {
                    request.Headers.Add("Authorization", string.Format("Bearer {0}", Utility.AuthToken));
                }

                // Unlike HttpWebRequest, SendAsync does not throw on a non-success status, so an
                // error body is read and deserialized the same way as a success body.
                var response = await Client.SendAsync(request);
                // The body is read as a string whatever the status code, so an error payload is
                // deserialized into T the same way as a success payload.
                var result = await response.Content.ReadAsStringAsync();

                return result.Deserialize<T>();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("APIClient", "ProcessGetRequestAsync", ex);
                // Returns default(T) from inside the catch, so both network errors and
                // deserialization errors yield null for reference types.
                return default(T);
            }
        }

        /// <summary>
        /// Process the post requests without a body using HttpWebRequest
        /// </summary>
        public async Task<T> ProcessRequestAsync<T>(string uri, string contentType)
        {
            HttpWebRequest request = null;
            try
            {
                Console.Error.WriteLine("{0}", RestServiceBaseAddress + uri);

                string url = string.Format("{0}{1}", RestServiceBaseAddress, uri);

                request = (HttpWebRequest)WebRequest.Create(url);

                request.ContentType = contentType;

                if (!string.IsNullOrWhiteSpace(Utility.AuthToken))
                {
                    request.Headers.Add("Authorization", string.Format("Bearer {0}", Utility.AuthToken));
                }

                // POST with an empty body; otherwise identical to the bodyless PUT and DELETE,
                // including the bearer header when a token is present.
                request.Method = "POST";
                request.ContentLength = 0;
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(string.Empty);
                request.ContentLength = bytes.Length;

                using (var requestStream = await request.GetRequestStreamAsync())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }

                using (var response = await request.GetResponseAsync())
                {
                    var httpResponse = (HttpWebResponse)response;

                    using (System.IO.StreamReader reader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        Console.WriteLine("Finished : {0}", uri);
                        var responseStr = reader.ReadToEnd();

                        return responseStr.Deserialize<T>();
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("APIClient", "ProcessRequestAsync", ex);
            }
            return default(T);
        }


        /// <summary>
        /// Validate user login
        /// </summary>
        public async Task<JResponse> GetLogin(string Username, string Password)
        {
            // Starts null so an exception thrown before the request completes returns null; if the
            // exception comes after the request, the already assigned response is returned.
            JResponse result = null;
            try
            {
                var body = new JObject();

                body.Add("userName", Username);
                body.Add("password", Password);

                // Goes through the JObject overload, so the credentials are sent as indented JSON
                // to the login path under RestServiceBaseAddress.
                result = await ProcessRequestAsync<JResponse>("Account/Login", "application/json", body);

                // The user is stored only when the response has a non-null Result; the response
                // itself is returned either way.
                if (result != null && result.Result != null)
                {
                    // Result is turned back into JSON text and deserialized as Users before
                    // InsertOrReplace stores it through the shared SQLClient<Users> instance.
                    var user = result.Result.ToString().Deserialize<Users>();
                    SQLClient<Users>.Instance.InsertOrReplace(user);
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("APIClient", "GetLogin", ex);
            }

            return result;
        }

        /// <summary>
        /// T decides what the response is deserialized into.
        /// </summary>
        public async Task<T> GetAddressFromGoogleApi<T>(string Address)
        {
            try
            {
                // The address is percent-encoded so spaces and reserved characters survive in the
                // query, e.g. "1 Main St" becomes "1%20Main%20St".
                var googleApiUrl = GeocodeBaseAddress + "maps/api/geocode/json?address=" + Uri.EscapeDataString(Address);
                var response = await Client.GetAsync(googleApiUrl);

                var result = await response.Content.ReadAsStringAsync();

                // Any status code yields a body that is deserialized into T; only network and
                // parsing exceptions reach the catch.
                return result.Deserialize<T>();
            }
            catch (Exception ex)
            {
                // Only the message goes to standard error; this catch does not call
                // Utility.ExceptionHandler.
                System.Console.Error.WriteLine("GetAddressFromGoogleApi Error : " + ex.Message);
                return default(T);
            }
        }

        /// <summary>
        /// Geocodes Address and returns the first match. A null lookup result makes ToString()
        /// throw, and an empty results list makes the index throw, so both cases end in the catch
        /// and produce a new empty GoogleAPIResult rather than null.
        /// </summary>
        public async Task<GoogleAPIResult> GetResultOfCurrentLocation(string Address)
        {
            try
            {
                // Goes through the shared Instance, so the request uses that instance's Client.
                var result = await APIClient.Instance.GetAddressFromGoogleApi<JObject>(Address);
                // The JObject is turned back into text so it can be deserialized into the typed
                // GoogleAPIRootObject.
                var googleResult = result.ToString().Deserialize<GoogleAPIRootObject>();
                // Only the first geocoding match is used; any further matches are ignored.
                return googleResult.results[0];
            }
            catch (Exception ex)
            {
                System.Console.Error.WriteLine("GetResultOfCurrentLocation Error : " + ex.Message);
                return new GoogleAPIResult();
            }
        }
    }
}
