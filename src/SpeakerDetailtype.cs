/*
 * Lists the entry kinds of a speaker detail, from the description through the social accounts to
 * sessions, plus three cell kinds; both enums count from zero.
 */
using SQLite;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;


namespace CalvaZo
{
    public enum SpeakerDetailtype
    {
        Description,
        Facebook,
        GooglePlus,
        Twitter,
        LinkedIn,
        Session
    }

    public enum CellType
    {
        UserAccounts,
        Description,
        Sessions
    }


}
