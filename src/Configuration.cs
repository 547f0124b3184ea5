using System;

namespace CalvaZo
{
    public class Configuration
    {
        public const int ApplicationId =9;
        public const string InsightsKey = "YOUR_INSIGHTS_KEY";
        public const bool ShowMeltalioStudioScreen = false;

        /// <summary>
        /// Api base url
        /// </summary>
        public const string APIBaseUrl = "http://api.appvendor.example/v1/";
        public const string APIImagePath = "http://api.appvendor.example/images/";
        /// <summary>
        /// Minutes; a time-based fetch is skipped while the last sync is younger than this.
        /// </summary>
        public const int APIRefreshTime = 15;
        public const string PowerdByUrl = "http://www.appvendor.example";
    }

}
