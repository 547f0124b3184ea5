/*
 * View holder for an account row of the speaker detail list, pairing a FontAwesome icon with
 * header text.
 */
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Text.Method;

namespace CalvaZo.Android
{
    public class SpeakerDetailUserAccountListHolder : RecyclerView.ViewHolder
    {
        public TextView txt_icon { get; set; }
        public TextView txt_header { get; set; }

        /// <summary>
        /// The adapter supplies the context used to load both fonts.
        /// </summary>
        public SpeakerDetailUserAccountListHolder(View view, SpeakerDetailRecyclerViewAdapter adapter) : base(view)
        {
            try {
                txt_icon = view.FindViewById<TextView>(Resource.Id.txt_icon);
                txt_icon.SetTypeface(FontFactory.GetFontAwesome(adapter.context), global::Android.Graphics.TypefaceStyle.Normal);

                txt_header = view.FindViewById<TextView>(Resource.Id.txt_header);
                txt_header.SetTypeface(FontFactory.GetGothamLight(adapter.context), global::Android.Graphics.TypefaceStyle.Normal);
                // Links in the header render in black, and the text can be selected so users can
                // copy it.
                txt_header.SetLinkTextColor(global::Android.Graphics.Color.Black);
                txt_header.SetTextIsSelectable(true);
            } catch (System.Exception e) {
                Utility.ExceptionHandler(this.Class.Name, "SpeaekerDetailUserAccountListHolder", e);
            }
        }
    }
}
