using System;
using Android.Graphics;
using SQLite;
using Android.Widget;
using Android.Runtime;
using Android.App;
using Android.Views;

namespace CalvaZo
{
    /// <summary>
    /// Row kinds on a schedule detail screen, numbered from zero.
    /// </summary>
    public enum ScheduleDetailstype
    {
        Description,
        People_are_going,
        Speaker
    }

    /// <summary>
    /// The screen that opened event details, so the back action can return to it.
    /// </summary>
    public enum EventDetailsScreenOpenFrom
    {
        SplashScreen,
        MainActivity,
        EventActivity
    }

    public static class Constants
    {
        /// <summary>
        /// Minutes a login token lives.
        /// </summary>
        public const int SessionTimeOut = 60 * 24 * 30;

        /// <summary>
        /// JResponse.Status of a request that succeeded.
        /// </summary>
        public const string SUCCESS_CODE = "Success";

        /// <summary>
        /// Put before a blog's feed address (SocialMedia.Value); empty, so the value is the whole
        /// address, unless CALVAZO_RSS_URL names a feed host.
        /// </summary>
        public static readonly string RssFeedUrl = Environment.GetEnvironmentVariable("CALVAZO_RSS_URL") ?? string.Empty;

        /// <summary>
        /// Base of the Facebook Graph API, where page feeds are read.
        /// </summary>
        public static readonly string GraphFacebookUrl = Environment.GetEnvironmentVariable("CALVAZO_FACEBOOK_URL") ?? "https://graph.facebook.com/";

        /// <summary>
        /// Base of the Twitter API, for its token and the timelines.
        /// </summary>
        public static readonly string TwitterUrl = Environment.GetEnvironmentVariable("CALVAZO_TWITTER_URL") ?? "https://api.twitter.com/";
    }
}
