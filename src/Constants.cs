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
    }
}
