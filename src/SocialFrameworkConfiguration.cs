/*
 * Client ids, secrets and a callback address for LinkedIn, Facebook, Twitter and Google sign-in,
 * kept as compile-time constants.
 */
namespace CalvaZo
{
    public class SocialFrameworkConfiguration
    {

        #region Linkedin

         /// <summary>
         /// Being const, these values are copied into every assembly that reads them, so changing
         /// them means rebuilding those callers.
         /// </summary>
         public const string LinkedInClientId = "YOUR_LINKEDIN_CLIENT_ID";
        public const string LinkedInClientSecret = "YOUR_LINKEDIN_CLIENT_SECRET";
        #endregion


        #region FB
        public const string FBClientId = "YOUR_FACEBOOK_APP_ID";
        #endregion

        #region Twitter

        public const string TwitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
        public const string TwitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
        public const string TwitterCallbackUrl = "http://appvendor.example/";
        #endregion


        #region GooglePlus

        public const string GooglePlusClientId = "YOUR_GOOGLE_CLIENT_ID";

        public const string GooglePlusClientSecret = "YOUR_GOOGLE_CLIENT_SECRET";



        #endregion
    }

}
