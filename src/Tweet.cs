/*
 * Plain classes that Newtonsoft.Json fills from tweet JSON. Each property matches a key by name,
 * so no attributes are needed. A key absent from the JSON leaves its property null, and JSON keys
 * with no matching property are skipped. A retweet's original tweet, its author and its place use
 * separate parallel types (RetweetedStatus, RetweetedUser, RetweetedPlace), so the outer and inner
 * shapes can differ.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace CalvaZo
{
    /// <summary>
    /// A tweet as the timeline and search calls return it; property names are the JSON keys.
    /// </summary>
    public class Tweet
    {
        /// <summary>
        /// Kept as the raw string; no date parsing happens here.
        /// </summary>
        public string created_at { get; set; }
        /// <summary>
        /// The id is kept in its string form, so large ids lose no digits in conversion.
        /// </summary>
        public string id_str { get; set; }
        public string text { get; set; }
        public Entities5 entities { get; set; }
        /// <summary>
        /// Null when the tweet carries no extended_entities key.
        /// </summary>
        public ExtendedEntities2 extended_entities { get; set; }
        public User user { get; set; }
        public Geo2 geo { get; set; }
        public Coordinates2 coordinates { get; set; }
        public Place place { get; set; }
        /// <summary>
        /// Null for a tweet that is not a retweet, since the key is then absent.
        /// </summary>
        public RetweetedStatus retweeted_status { get; set; }
    }

    /// <summary>
    /// The original tweet of a retweet.
    /// </summary>
    public class RetweetedStatus
    {
        public string created_at { get; set; }
        public string id_str { get; set; }
        public string text { get; set; }
        public Entities3 entities { get; set; }
        public ExtendedEntities extended_entities { get; set; }
        public RetweetedUser user { get; set; }
        public Geo geo { get; set; }
        public Coordinates coordinates { get; set; }
        public RetweetedPlace place { get; set; }
    }

    public class User
    {
        public string id_str { get; set; }
        public string name { get; set; }
        public string screen_name { get; set; }
        /// <summary>
        /// A URL string, used as given; no image is loaded here.
        /// </summary>
        public string profile_image_url { get; set; }
        public Entities6 entities { get; set; }
    }

    public class RetweetedUser
    {
        public string id_str { get; set; }
        public string name { get; set; }
        public string screen_name { get; set; }
        public string profile_image_url { get; set; }
        public Entities4 entities { get; set; }
    }

    public class Place
    {
        public string full_name { get; set; }
        public string country { get; set; }
        public Attributes2 attributes { get; set; }
    }

    public class RetweetedPlace
    {
        public string full_name { get; set; }
        public string country { get; set; }
        public Attributes attributes { get; set; }
    }

    public class UserMention
    {
        public string screen_name { get; set; }
        public string name { get; set; }
        public string id_str { get; set; }
        public List<long> indices { get; set; }
    }

    /// <summary>
    /// Media entities of a retweet's extended entities.
    /// </summary>
    public class Medium3
    {
        public string id_str { get; set; }
        public string media_url { get; set; }
        /// <summary>
        /// The media kind as the JSON states it, such as "photo" or "video".
        /// </summary>
        public string type { get; set; }
        public Sizes2 sizes { get; set; }
        /// <summary>
        /// Only this media type has video_info; for Medium5 and Medium7, a video_info key in the
        /// JSON is skipped.
        /// </summary>
        public VideoInfo video_info { get; set; }
    }

    public class Medium5
    {
        public string id_str { get; set; }
        public string media_url { get; set; }
        public string type { get; set; }
        public Sizes3 sizes { get; set; }
    }

    public class Medium7
    {
        public string id_str { get; set; }
        public string media_url { get; set; }
        public string type { get; set; }
        public Sizes4 sizes { get; set; }
    }
}
