using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace CalvaZo
{
    /// <summary>
    /// The app's shared state (current application, event, user and token) and small helpers.
    /// </summary>
    public static partial class Utility
    {
        public static string ApplicationId = Configuration.ApplicationId.ToString();
        public static int EventId;
        public static string AuthToken;
        public static string DeviceToken;
        public static bool IsSecondLanguage;
        public static ApplicationSettings App;
        public static Users CurrentUser;

        /// <summary>
        /// Page size of the paged lists.
        /// </summary>
        public static int Limit = 10;
        /// <summary>
        /// Seconds between two polls of a comment or message screen.
        /// </summary>
        public static int CommentTimerInterval = 10;
        public static int RatingMaxLength = 200;

        public static int DBVersion = 1;
        public static string DBPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), string.Format("CalvaZo_{0}.sqlite", DBVersion)); }
        }

        /// <summary>
        /// Prefix of relative image paths.
        /// </summary>
        public static string bucketName = Environment.GetEnvironmentVariable("CALVAZO_IMAGES_URL") ?? Configuration.APIImagePath;
        /// <summary>
        /// Marks an image path that holds the image data itself.
        /// </summary>
        public static string byteArrayPrefix = "data:image/png;base64,";

        public static void ExceptionHandler(string className, string methodName, Exception ex)
        {
            Console.Error.WriteLine("{0} -> {1}: {2}", className, methodName, ex);
        }

        /// <summary>
        /// A client on the REST base, for the calls that post forms.
        /// </summary>
        public static HttpClient GetHttpClient()
        {
            return new HttpClient { BaseAddress = new Uri(APIClient.RestServiceBaseAddress) };
        }

        /// <summary>
        /// Opens the database of the current application, creating its tables.
        /// </summary>
        public static void InitializeDatabase()
        {
            DataBase.Instance.CreateDB();
        }

        /// <summary>
        /// Turns the \uXXXX escapes of an icon code into its characters.
        /// </summary>
        public static string DecodeEncodedNonAsciiCharacters(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return Regex.Replace(value, @"\\u(?<Value>[a-fA-F0-9]{4})", m => ((char)Convert.ToInt32(m.Groups["Value"].Value, 16)).ToString());
        }

        public static string GetRelativeTime(DateTime date)
        {
            var span = DateTime.Now - date;
            if (span.TotalMinutes < 1)
                return "Just now";
            if (span.TotalHours < 1)
                return string.Format("{0} min ago", (int)span.TotalMinutes);
            if (span.TotalDays < 1)
                return string.Format("{0} hr ago", (int)span.TotalHours);
            if (span.TotalDays < 7)
                return string.Format("{0} days ago", (int)span.TotalDays);
            return date.ToString("dd MMM yyyy");
        }

        public static string GetRelativeTimeComment(DateTime date)
        {
            var span = DateTime.Now - date;
            if (span.TotalMinutes < 1)
                return "now";
            if (span.TotalHours < 1)
                return string.Format("{0}m", (int)span.TotalMinutes);
            if (span.TotalDays < 1)
                return string.Format("{0}h", (int)span.TotalHours);
            if (span.TotalDays < 7)
                return string.Format("{0}d", (int)span.TotalDays);
            return date.ToString("dd MMM");
        }

        /// <summary>
        /// True when the HTML holds no text outside its tags.
        /// </summary>
        public static bool IsTagsOnly(string html)
        {
            if (string.IsNullOrEmpty(html))
                return true;
            return string.IsNullOrWhiteSpace(Regex.Replace(html, "<[^>]*>", string.Empty).Replace("&nbsp;", " "));
        }

        public static List<T> Deserialise<T>(string json)
        {
            return json.Deserialize<List<T>>();
        }
    }
}
