/*
 * Defines the shapes that Json.NET fills from server payloads and that sqlite-net stores locally.
 * Most classes are small nested records whose lowercase snake_case names match the payload keys:
 * size entries grouped by Sizes classes, video variants, URL and mention entity lists, geo points
 * and description URL lists. Applications is both a JSON record and a SQLite row holding an app's
 * branding, text and feature settings. Three of its image URL setters turn bare file names into
 * full addresses on a fixed image host, and AdminIds keeps its list as JSON text so SQLite can
 * store it. RootObject wraps a list of Applications with a status and an error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Newtonsoft.Json;
namespace CalvaZo
{
    /// <summary>
    /// Entity lists of one payload item; hashtags, symbols, mentions and URLs are untyped objects,
    /// so Json.NET leaves each item as a raw JSON token, while media is typed.
    /// </summary>
    public class Entities
    {
        public Entities()
        {
        }
        public List<object> hashtags { get; set; }
        public List<object> symbols { get; set; }
        public List<object> user_mentions { get; set; }
        public List<object> urls { get; set; }
        public List<Medium> media { get; set; }

    }


    /// <summary>
    /// Small2, Large2, Thumb2 and Medium4 share one shape (w, h, resize) and differ only in which
    /// Sizes2 property holds them.
    /// </summary>
    public class Small2
    {
        public Small2()
        {

        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    public class Large2
    {
        public Large2()
        {

        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    public class Thumb2
    {
        public Thumb2()
        {

        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    public class Medium4
    {
        public Medium4()
        {

        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    /// <summary>
    /// Groups the four size entries; a key missing from the JSON leaves its property null.
    /// </summary>
    public class Sizes2
    {
        public Sizes2()
        {

        }

        public Small2 small { get; set; }

        public Large2 large { get; set; }

        public Thumb2 thumb { get; set; }

        public Medium4 medium { get; set; }

    }

    /// <summary>
    /// One entry of VideoInfo.variants: its bitrate, content type and address.
    /// </summary>
    public class Variant
    {
        public Variant()
        {

        }
        public long bitrate { get; set; }
        public string content_type { get; set; }
        public string url { get; set; }

    }

    /// <summary>
    /// variants holds one Variant per entry in the payload; no order is imposed here, so a caller
    /// wanting a given bitrate must choose by Variant.bitrate.
    /// </summary>
    public class VideoInfo
    {
        public VideoInfo()
        {

        }

        public List<long> aspect_ratio { get; set; }

        public List<Variant> variants { get; set; }

    }

    /// <summary>
    /// Carries its own media list, separate from the one in Entities.
    /// </summary>
    public class ExtendedEntities
    {
        public ExtendedEntities()
        {

        }

        public List<Medium3> media { get; set; }

    }

    public class Description
    {
        public Description()
        {

        }

        public List<object> urls { get; set; }

    }

    /// <summary>
    /// Wraps only the description entity, whose urls list stays untyped.
    /// </summary>
    public class Entities2
    {
        public Entities2(){
        }
        public Description description { get; set; }

    }

    /// <summary>
    /// Geo and Coordinates have the same shape: a type string and coordinates as doubles in payload
    /// order; neither checks the list's length.
    /// </summary>
    public class Geo
    {
        public Geo()
        {

        }
        public string type { get; set; }

        public List<double> coordinates { get; set; }

    }

    public class Coordinates
    {
        public Coordinates()
        {

        }
        public string type { get; set; }

        public List<double> coordinates { get; set; }

    }

    /// <summary>
    /// Has no properties, so Json.NET drops every field found under this key; Attributes2 does the
    /// same.
    /// </summary>
    public class Attributes
    {
        public Attributes()
        {

        }
    }

    public class Small3
    {
        public Small3()
        {

        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    public class Thumb3
    {
        public Thumb3()
        {

        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    public class Large3
    {
        public Large3()
        {

        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    public class Medium6
    {
        public Medium6()
        {

        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    /// <summary>
    /// Sizes3 and Sizes4 put thumb before large, unlike Sizes2; property order has no effect on
    /// JSON binding, which goes by name.
    /// </summary>
    public class Sizes3
    {
        public Sizes3()
        {

        }

        public Small3 small { get; set; }

        public Thumb3 thumb { get; set; }

        public Large3 large { get; set; }

        public Medium6 medium { get; set; }

    }

    public class Entities3
    {
        public Entities3(){

        }


        public List<object> hashtags { get; set; }

        public List<object> symbols { get; set; }

        public List<object> user_mentions { get; set; }

        public List<object> urls { get; set; }

        public List<Medium5> media { get; set; }

    }

    /// <summary>
    /// One URL entity: url, expanded_url, display_url and indices as whole numbers; Url4 and Url6
    /// repeat this shape under other parents.
    /// </summary>
    public class Url2
    {
        public Url2()
        {

        }

        public string url { get; set; }

        public string expanded_url { get; set; }

        public string display_url { get; set; }

        public List<long> indices { get; set; }

    }

    /// <summary>
    /// Wrapper whose urls list holds Url2 entries; Url3 and Url5 wrap Url4 and Url6 the same way.
    /// </summary>
    public class Url
    {
        public Url()
        {

        }

        public List<Url2> urls { get; set; }

    }

    public class Description2
    {
        public Description2()
        {

        }

        public List<object> urls { get; set; }

    }

    /// <summary>
    /// Pairs a url wrapper with a description; Entities6 and Entities8 repeat the pair using their
    /// own numbered types.
    /// </summary>
    public class Entities4
    {
        public Entities4()
        {

        }

        public Url url { get; set; }

        public Description2 description { get; set; }

    }

    public class Geo2
    {
        public Geo2()
        {

        }
        public string type { get; set; }

        public List<double> coordinates { get; set; }

    }

    public class Coordinates2
    {
        public Coordinates2()
        {

        }
        public string type { get; set; }

        public List<double> coordinates { get; set; }

    }

    public class Attributes2
    {
        public Attributes2()
        {
        }
    }

    public class Small4
    {
        public Small4()
        {
        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    public class Thumb4
    {
        public Thumb4()
        {
        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    public class Large4
    {
        public Large4()
        {
        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    public class Medium8
    {
        public Medium8()
        {
        }
        public long w { get; set; }
        public long h { get; set; }
        public string resize { get; set; }

    }

    public class Sizes4
    {
        public Sizes4()
        {
        }

        public Small4 small { get; set; }

        public Thumb4 thumb { get; set; }

        public Large4 large { get; set; }

        public Medium8 medium { get; set; }

    }

    public class ExtendedEntities2
    {
        public ExtendedEntities2()
        {
        }

        public List<Medium7> media { get; set; }


    }

    /// <summary>
    /// user_mentions is typed here as UserMention, where Entities, Entities3 and Entities7 keep it
    /// untyped; like Entities7, it has no media list.
    /// </summary>
    public class Entities5
    {
        public Entities5()
        {
        }
        public List<object> hashtags { get; set; }
        public List<object> symbols { get; set; }
        public List<UserMention> user_mentions { get; set; }
        public List<object> urls { get; set; }

    }

    public class Url4
    {
        public Url4()
        {
        }

        public string url { get; set; }

        public string expanded_url { get; set; }

        public string display_url { get; set; }

        public List<long> indices { get; set; }

    }

    public class Url3
    {
        public Url3()
        {

        }

        public List<Url4> urls { get; set; }
    }

    public class Description3
    {
        public Description3()
        {

        }

        public List<object> urls { get; set; }
    }

    public class Entities6
    {
        public Entities6()
        {

        }

        public Url3 url { get; set; }

        public Description3 description { get; set; }
    }

    public class Entities7
    {
        public Entities7()
        {
        }
        public List<object> hashtags { get; set; }
        public List<object> symbols { get; set; }
        public List<object> user_mentions { get; set; }
        public List<object> urls { get; set; }

    }

    public class Url6
    {
        public Url6()
        {
        }

        public string url { get; set; }

        public string expanded_url { get; set; }

        public string display_url { get; set; }

        public List<long> indices { get; set; }

    }

    public class Url5
    {
        public Url5()
        {
        }

        public List<Url6> urls { get; set; }

    }

    public class Description4
    {
        public Description4()
        {
        }

        public List<object> urls { get; set; }

    }

    public class Entities8
    {
        public Entities8()
        {
        }

        public Url5 url { get; set; }

        public Description4 description { get; set; }

    }

    /// <summary>
    /// One application's settings, stored as a SQLite row and read from JSON; most values are plain
    /// strings, so the code checks none of their formats.
    /// </summary>
    public class Applications
    {
        /// <summary>
        /// Primary key of the local row, which sqlite-net uses to identify it.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        public string LogoUrl { get; set; }
        public string TopNavBackgroundColor { get; set; }
        public string TopNavForegroundColor { get; set; }
        public string TabBarBackgroundColor { get; set; }
        public string TabBarForegroundColor { get; set; }
        string _pageBackgroundUrl;
        /// <summary>
        /// Stores the value, then prefixes the fixed image host when the text is non-empty and
        /// contains no "http" anywhere. Example: "bg.png" becomes the host path followed by
        /// "bg.png"; a value starting with https is kept; null and empty are stored unchanged. A
        /// prefixed value contains "http", so setting it again, as happens when sqlite-net or
        /// Json.NET reloads it, adds nothing.
        /// </summary>
        public string PageBackgroundUrl
        {
            get
            {
                return _pageBackgroundUrl;
            }
            set
            {
                _pageBackgroundUrl = value;
                if (!string.IsNullOrEmpty(_pageBackgroundUrl) && !_pageBackgroundUrl.Contains("http"))
                {
                    _pageBackgroundUrl = string.Format("{0}{1}", "http://api.sample-host.example/images/", _pageBackgroundUrl);
                }

            }

        }

        public string PageIntroductionText { get; set; }

        string _startJoinBackgroundUrl;
        /// <summary>
        /// Same rule as PageBackgroundUrl: a bare name gains the image host prefix, while empty
        /// values and anything containing "http" are kept.
        /// </summary>
        public string StartJoinBackgroundUrl
        {
            get
            {
                return _startJoinBackgroundUrl;
            }
            set
            {
                _startJoinBackgroundUrl = value;
                if (!string.IsNullOrEmpty(_startJoinBackgroundUrl) && !_startJoinBackgroundUrl.Contains("http"))
                {
                    _startJoinBackgroundUrl = string.Format("{0}{1}", "http://api.sample-host.example/images/", _startJoinBackgroundUrl);
                }


            }
        }

        public string StartBackgroundCListolor { get; set; }
        public string StartForegroundColor { get; set; }

        string _splashImageUrl;
        /// <summary>
        /// Same prefixing rule again; PrivacyPolicyUrl and LegalTermsUrl below get no such
        /// treatment and are stored exactly as given.
        /// </summary>
        public string SplashImageUrl
        {
            get
            {
                return _splashImageUrl;
            }
            set
            {
                _splashImageUrl = value;
                if (!string.IsNullOrEmpty(_splashImageUrl) && !_splashImageUrl.Contains("http"))
                {
                    _splashImageUrl = string.Format("{0}{1}", "http://api.sample-host.example/images/", _splashImageUrl);
                }

            }
        }

        public string PrivacyPolicyUrl { get; set; }

        public string LegalTermsUrl { get; set; }

        public string ProfileBackgroundColor { get; set; }
        public string EventBackgroundColor { get; set; }
        public string StatusBarBackgroundColor { get; set; }

        public bool EnableActivityFeed { get; set; }

        public string ApplicationName { get; set; }

        public string MaxNumberOfEvents { get; set; }
        public bool RequireRegistration { get; set; }

        /// <summary>
        /// An int, not the BannerType enum below; that enum starts at 1, so the default 0 names no
        /// member.
        /// </summary>
        public int BannerType { get; set; }
        public string ExpiryDate { get; set; }

        public bool EnableSecondaryLanguage { get; set; }

        public string SecondaryLanguage { get; set; }

        /// <summary>
        /// Backing column for AdminIds: sqlite-net stores this JSON text, while JsonIgnore keeps it
        /// out of the JSON payload so only the list travels there.
        /// </summary>
        [JsonIgnore]
        public string strAdminIds { get; set; }

        /// <summary>
        /// List form of the admin ids: JsonProperty keeps it in JSON and Ignore keeps it out of
        /// SQLite. The getter prefers strAdminIds when that holds text, so after a row is loaded
        /// only that column is read; otherwise it falls back to the field. The setter rewrites
        /// both, so edits must go through the setter, because changing the returned list in place
        /// leaves strAdminIds as it was.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        [Ignore]
        public List<string> AdminIds
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(strAdminIds))
                { return strAdminIds.Deserialize<List<string>>(); }

                return _AdminIds;
            }
            set
            {
                strAdminIds = JsonConvert.SerializeObject(value);
                _AdminIds = value;
            }

        }




        /// <summary>
        /// Fallback for the AdminIds getter, used only while strAdminIds is null, empty or
        /// whitespace.
        /// </summary>
        List<string> _AdminIds;
    }




    /// <summary>
    /// Envelope of a response: Status and ErrorMessage describe the outcome, and Result carries the
    /// Applications rows, which stays null when the JSON omits it.
    /// </summary>
    public class RootObject
    {
        public string Status { get; set; }
        public string ErrorMessage { get; set; }
        public List<Applications> Result { get; set; }
    }

    /// <summary>
    /// Numbered 1 to 3; Applications.BannerType is an int, so other numbers can appear there and
    /// map to no member.
    /// </summary>
    public enum BannerType
    {
        Text = 1,
        Banner = 2,
        BlurredIcon = 3
    }
}
