/*
 * Numbers the social feed sources from 1: Blog_RSS, Twitter and Facebook, so 0 names none.
 */
using System.Json;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;

namespace CalvaZo
{
    public enum SocialMediaType
    {
        Blog_RSS = 1,
        Twitter = 2,
        Facebook = 3
    }

}
