/*
 * Fetches social content for an event: feature data through the base service, tweets from Twitter,
 * a Facebook page feed and RSS items parsed from XML. All Twitter calls share one static bearer
 * token, which GetTweets requests on first use and then reuses. Each fetch catches its own
 * exceptions and returns null or an empty list instead of throwing.
 */
using System;
using Android.Util;
using System.Net.Http;
using Android.Content.Res;
using Android.Views;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Xml;

namespace CalvaZo
{
    public class SocialMediaService : BaseService<SocialMedia>
    {
		/// <summary>
		/// Shared by all instances and null until GetTweets obtains a token; if that fetch fails it
		/// stays null, so the next call tries again.
		/// </summary>
		public static TwitAuthenticateResponse TwitAuthenticateResponse;

		public SocialMediaService() : base() { }

        public override string ServiceName
        {
            get
            {
                return "mSocialMedia";
            }
        }

		public async Task<JResponse> GetAsync(int eventFeatureId, bool isTimeBasedApi = false)
		{
			JResponse result = null;
			try
			{
				// Example: event 12 and feature 3 give ?eventId=12&eventFeatureId=3.
				string parameter = string.Format("?eventId={0}&eventFeatureId={1}", Utility.EventId, eventFeatureId);

				result = await base.GetAsync(parameter, true, eventFeatureId.ToString(), isTimeBasedApi);
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("SocialMediaService", "GetAsync", ex);
			}
			return result;
		}

		public async Task<TwitAuthenticateResponse> GetAccessToken()
		{
			try
			{
				var httpClient = new HttpClient();
				var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, Constants.TwitterUrl + "oauth2/token");

				var encoder = new System.Text.UTF8Encoding();
				// Basic credentials are the Base64 of key and secret joined by a colon, as the
				// OAuth2 client-credentials grant expects.
				string basicToken = Convert.ToBase64String(encoder.GetBytes("YOUR_TWITTER_CONSUMER_KEY:YOUR_TWITTER_CONSUMER_SECRET"));

				httpRequestMessage.Headers.Add("Authorization", "Basic " + basicToken);
				httpRequestMessage.Content = new StringContent("grant_type=client_credentials", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");

				var responseMsg = await httpClient.SendAsync(httpRequestMessage);
				var responseStr = await responseMsg.Content.ReadAsStringAsync();

				return responseStr.Deserialize<TwitAuthenticateResponse>();
			}
			catch (Exception e)
			{
				// Any exception yields null, and GetTweets stores that null as its token, so its
				// header line then throws and it returns an empty list.
				return null;
			}
		}

		public async Task<List<Tweet>> GetTweets(string screenname)
		{
			List<Tweet> tweets = null;
			try
			{
				tweets = new List<Tweet>();
				// number of tweets in the list
				int count = 50;

				if (null == TwitAuthenticateResponse)
					TwitAuthenticateResponse = await GetAccessToken();

				// here we are constructing type of request message to retrive data from twitter and also we are replacing # 
				string message = string.Format(Constants.TwitterUrl + "1.1/statuses/user_timeline.json?count={0}&screen_name={1}", count, screenname);
				// A name containing # is treated as a hashtag: the search endpoint is used and #
				// is percent-encoded, so #news becomes q=%23news.
				if (screenname.Contains("#"))
				{
					message = string.Format(Constants.TwitterUrl + "1.1/search/tweets.json?count={0}&q={1}&result_type=recent", count, screenname.Replace("#", "%23"));
				}

				//Authorization is a type of header
				var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, message);
				httpRequestMessage.Headers.Add("Authorization", TwitAuthenticateResponse.token_type + " " + TwitAuthenticateResponse.access_token);

				var httpClient = new HttpClient();

				var responseMsg = await httpClient.SendAsync(httpRequestMessage);

				using (var response = responseMsg)
				{
					//Reads the contents from the response as a string
					var responseStr = await response.Content.ReadAsStringAsync();
					// Search results wrap the tweet array in a statuses property, while the user
					// timeline returns the bare array, so both reach the same deserialization.
					if (screenname.Contains("#"))
					{
						var twitterResponse = JObject.Parse(responseStr);
						responseStr = twitterResponse["statuses"].ToString();
					}

					tweets = responseStr.Deserialize<List<Tweet>>();
				}

			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("SocialMediaService", "GetTweet", ex);
			}

			return tweets;
		}

		public async Task<FBResponse> GetFBFeed(string pageName)
		{
			try
			{
				var Url = Constants.GraphFacebookUrl + pageName + "/feed?access_token=YOUR_FACEBOOK_APP_ID|YOUR_FACEBOOK_APP_SECRET";

				HttpClient client = new HttpClient();
				HttpResponseMessage response = await client.GetAsync(Url);

				var responseStr = await response.Content.ReadAsStringAsync();

				return responseStr.Deserialize<FBResponse>();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("GetAddressFromGoogleApi Error : " + ex.Message);
			}
			return null;
		}

		public async Task<List<RssModel>> GetRss(string url)
		{
			var rssItems = new List<RssModel>();
			try
			{
				var settings = new XmlReaderSettings();
				// Ignore skips any DOCTYPE, where the default Prohibit setting would throw on a
				// feed that declares one.
				settings.DtdProcessing = DtdProcessing.Ignore;
				var reader = XmlReader.Create(url, settings);

				var allitems = new List<RssModel>();

				if (null != reader)
				{
					var xmlDoc = new XmlDocument();

					System.Net.HttpWebRequest myReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
					myReq.Method = "GET";
					myReq.UserAgent = "Fiddler";

					System.Net.WebResponse myRes = await myReq.GetResponseAsync();
					System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(myRes.GetResponseStream(), settings);
					xmlDoc.Load(xmlReader);

					var nodes = xmlDoc.GetElementsByTagName("item");

					for (int i = 0; i < nodes.Count; i++)
					{
						var xMLItems = nodes[i].ChildNodes;

						var item = new RssModel();
						for (int j = 0; j < xMLItems.Count; j++)
						{
							var xNode = xMLItems.Item(j);
							switch (xNode.Name)
							{
								case "title":
									item.title = xNode.InnerText;
									break;

								case "pubDate":

									if (!string.IsNullOrEmpty(xNode.InnerText))
									{
										try
										{
											// A date that parses is rewritten in the current
											// culture's default format; text that fails to parse
											// is kept as is by the catch below.
											var dateTime = Convert.ToDateTime(xNode.InnerText);
											item.pubDate = dateTime.ToString();
										}
										catch
										{
											item.pubDate = xNode.InnerText;
										}
									}
									break;

								case "description":
									// Adds two spaces between a closing bracket and a following
									// img tag, so </p><img becomes </p>  <img.
									item.description = xNode.InnerText.Replace("><img", ">  <img");
									break;
								case "link":
									item.link = xNode.InnerText;
									break;
							}
						}
						allitems.Add(item);
						// True only after the last item, so the complete list is returned once;
						// with no items the loop never runs and the empty list is returned.
						if (allitems.Count == nodes.Count)
						{
							rssItems = allitems;
							return rssItems;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("SocialMediaService", "GetRss", ex);
			}
			return rssItems;
		}
	}

	/// <summary>
	/// token_type and access_token are joined with a space to form the Authorization header for
	/// tweet requests.
	/// </summary>
	public class TwitAuthenticateResponse
	{
		public string token_type { get; set; }
		public string access_token { get; set; }
	}

	public class RssModel
	{
		public string title { get; set; }
		/// <summary>
		/// Kept as text because it holds either a reformatted date or the feed's raw value.
		/// </summary>
		public string pubDate { get; set; }
		public string link { get; set; }
		public string description { get; set; }
	}
}
