/*
 * Enumerates attendance answers; None comes first, so it is the zero value an unset field holds.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Message = Android.OS.Message;
using Square.Picasso;

namespace CalvaZo
{
    public enum AttendeesOptions
    {
        None,
        Yes,
        No,
        MayBe
    }


}
