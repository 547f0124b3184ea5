/*
 * View holder for the description row of the speaker detail list, exposing its header text, a
 * WebView and the container layout for the adapter to fill.
 */
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using System;
using Android.Graphics;
using Android.Support.V4.Content;
using Square.Picasso;
using Android.Util;
using Java.Lang;


namespace CalvaZo.Android
{
    public class SpeakerDetailDescriptionListHolder : RecyclerView.ViewHolder
    {
        public TextView txt_Header { get; set; }
        public global::Android.Webkit.WebView WebView { get; set; }
        public LinearLayout lytDescription { get; set; }

        /// <summary>
        /// Takes the adapter only for its context, which loads the Gotham Medium font and the
        /// primary text color. A missing view id throws into the catch, which reports it and leaves
        /// the remaining properties unset.
        /// </summary>
        public SpeakerDetailDescriptionListHolder(View view, SpeakerDetailRecyclerViewAdapter adapter) : base(view)
        {
            try
            {
                txt_Header = view.FindViewById<TextView>(Resource.Id.txt_Header);
                WebView = view.FindViewById<global::Android.Webkit.WebView>(Resource.Id.webView);
                lytDescription = view.FindViewById<LinearLayout>(Resource.Id.lytDescription);
                txt_Header.SetTypeface(FontFactory.GetGothamMedium(adapter.context), global::Android.Graphics.TypefaceStyle.Normal);
                txt_Header.SetTextColor(adapter.context.Resources.GetColor(Resource.Color.textColorPrimary));
            }
            catch (System.Exception e)
            {
                Utility.ExceptionHandler(this.Class.Name, "SpeakerDetailDescriptionListHolder", e);
            }
        }
    }
}
