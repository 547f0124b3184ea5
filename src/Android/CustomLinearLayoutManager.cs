/*
 * LinearLayoutManager whose vertical scrolling is turned on or off once, at construction, by the
 * flag passed in.
 */
using Android.OS;
using Android.App;
using Android.Content;
using Android.Support.V7.App;
using Android.Widget;
using Android.Views;
using Android.Content.PM;
using Android.Util;
using Android.Telephony;
using Android.Provider;
using Android.Graphics;
using Android.Runtime;
using AndroidHUD;




using Android.Net;
using Android.Text;


using Android.Views.InputMethods;
using Android.Content.Res;
using Android.Support.V4.Content;
using Android.Support.V4.App;
 


using Android.Locations;

using CalvaZo.Android;

using SQLite;
using Android.Text.Method;

namespace CalvaZo.Android
{
    public class CustomLinearLayoutManager : global::Android.Support.V7.Widget.LinearLayoutManager
    {
        global::Android.App.Activity context;
        bool ScrollEnable;

        public CustomLinearLayoutManager(global::Android.App.Activity _context, bool _scrollEnable)
           : base(_context)
        {
            context = _context;
            ScrollEnable = _scrollEnable;
        }

        /// <summary>
        /// Returning false stops the RecyclerView from scrolling vertically on touch or fling; the
        /// flag cannot change after construction.
        /// </summary>
        public override bool CanScrollVertically()
        {
            return ScrollEnable;
        }
    }
}
