/*
 * Shows one testimonial on its own screen: name, designation with company, and the message between
 * two quote glyphs. OnCreate reads the testimonial from the JSON intent extra "Testimonial" that
 * TestimonialListAdapter sets, fills and styles the text views, and then calls SetUpActionBar,
 * which uses the name as the toolbar title. Any toolbar item, the up arrow included, goes back
 * through OnBackPressed.
 */
using System;
using System.Text;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V7.App;
using Android.Graphics;
using Android.Support.Design.Widget;
using Square.Picasso;
using Newtonsoft.Json;
using Android.Content;

namespace CalvaZo.Android
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TestimonialDetailActivity : BaseActivity
    {
        private global::Android.Support.V7.Widget.Toolbar toolbar;
        /// <summary>
        /// Null when the extra holds JSON null. The text views then keep their layout text, while
        /// fonts, colours and the fallback title are still applied.
        /// </summary>
        Testimonial objTestimonial;

        TextView txtName;
        TextView txtDesignation;
        TextView txtLeftQuote;
        TextView txtMessage;
        TextView txtRightQuote;
      
        public TestimonialDetailActivity()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.testimonial_detail);

                this.txtName = FindViewById<TextView>(Resource.Id.txt_testimonial_Name);
                this.txtDesignation = FindViewById<TextView>(Resource.Id.txt_testimonial_designation);
                this.txtLeftQuote = FindViewById<TextView>(Resource.Id.txt_Left_Quote);
                this.txtMessage = FindViewById<TextView>(Resource.Id.txt_testimonial_message);
                this.txtRightQuote = FindViewById<TextView>(Resource.Id.txt_Right_Quote);

                this.toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                // If the extra is missing, deserialization throws; the rest of OnCreate is skipped
                // and the exception is logged.
                objTestimonial = JsonConvert.DeserializeObject<Testimonial>(Intent.GetStringExtra("Testimonial"));

                if (objTestimonial != null)
                {
                    // Designation and company are joined with one space, and a null part prints as
                    // empty: "Manager" and null give "Manager ".
                    txtDesignation.Text = string.Format("{0} {1}", objTestimonial.Designation, objTestimonial.Company);
                    txtName.Text = objTestimonial.Name;
                    if (!string.IsNullOrEmpty(objTestimonial.Message))
                    {
                        // Html.FromHtml parses the trimmed markup and ToString keeps only its
                        // plain text, so tags and styling are dropped.
                        txtMessage.Text = global::Android.Text.Html.FromHtml(objTestimonial.Message.Trim()).ToString();
                    }
                }

                txtLeftQuote.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                // Strings.GetString supplies the quote characters, drawn with the FontAwesome
                // typeface set on the line before.
                txtLeftQuote.Text = Strings.GetString("LeftQuote");

                txtRightQuote.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                txtRightQuote.Text = Strings.GetString("RightQuote");

                txtName.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                txtMessage.SetTypeface(FontFactory.GetGothamBook(this), TypefaceStyle.Normal);
                txtDesignation.SetTypeface(FontFactory.GetGothamBook(this), TypefaceStyle.Normal);

                // Each colour resource is read as text and parsed with Color.ParseColor. Name,
                // designation and message share one colour, and both quotes use another.
                txtName.SetTextColor(Color.ParseColor(this.Resources.GetString(Resource.Color.text_device_theme_color)));
                txtDesignation.SetTextColor(Color.ParseColor(this.Resources.GetString(Resource.Color.text_device_theme_color)));
                txtMessage.SetTextColor(Color.ParseColor(this.Resources.GetString(Resource.Color.text_device_theme_color)));
                txtLeftQuote.SetTextColor(Color.ParseColor(this.Resources.GetString(Resource.Color.quote_color)));
                txtRightQuote.SetTextColor(Color.ParseColor(this.Resources.GetString(Resource.Color.quote_color)));

                // Runs last, once objTestimonial is set, because the title depends on it.
                this.SetUpActionBar();
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnCreate", ex);
            }
        }

        private void SetUpActionBar()
        {
            try
            {
                this.toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
                this.toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
                this.SetSupportActionBar(this.toolbar);

                // A missing testimonial or an empty name falls back to a fixed title.
                if (objTestimonial != null && !string.IsNullOrEmpty(objTestimonial.Name))
                {
                    this.SupportActionBar.Title = objTestimonial.Name;
                }
                else
                {
                    this.SupportActionBar.Title = "Testimonial Detail";
                }

                // The up arrow uses the nav_back drawable; a tap on it reaches
                // OnOptionsItemSelected.
                this.SupportActionBar.SetHomeButtonEnabled(true);
                this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                this.SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.nav_back);
                Utils.EditToolbar(this.toolbar, this);

            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "SetUpActionBar", ex);
            }
        }

        public override void OnBackPressed()
        {
            try
            {
                base.OnBackPressed();
            }
            catch (System.Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnBackPressed", ex);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // Every menu item is treated as back. True is returned to mark the item handled,
                // even when going back threw.
                this.OnBackPressed();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnOptionsItemSelected", ex);
            }

            return true;
        }
    }
}
