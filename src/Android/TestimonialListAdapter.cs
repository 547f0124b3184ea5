/*
 * Binds testimonials to list rows showing the name, the message as plain text and an arrow, and
 * opens TestimonialDetailActivity for a tapped row. GetView reuses a row whose Tag holds a
 * TestimonialListHolder and otherwise inflates and styles a new one. On every bind it writes the
 * row's position into the clickable layout's Tag. lnlTestimonial_Click reads that position back
 * and sends the matching testimonial as JSON.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Square.Picasso;
using Android.Webkit;

namespace CalvaZo.Android
{
    public class TestimonialListAdapter : BaseAdapter<Testimonial>
    {
        List<Testimonial> listTestimonial;
        Activity activity;
        /// <summary>
        /// Holds the row that the latest GetView call is building; GetView returns it.
        /// </summary>
        View view = null;

        public TestimonialListAdapter(List<Testimonial> _listTestimonial, Activity _activity)
        {
            this.listTestimonial = _listTestimonial;
            this.activity = _activity;
        }

        /// <summary>
        /// The id is the position itself, so ids shift when the list changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Testimonial item = listTestimonial[position];
            this.view = convertView;

            try
            {
                TestimonialListHolder holder = null;

                // convertView is a recycled row; its holder is reused when its Tag has one.
                if (view != null)
                {
                    holder = view.Tag as TestimonialListHolder;
                }

                // New row: it is inflated without a parent, its views are found and styled once,
                // and the holder is stored in the Tag for later reuse.
                if (holder == null)
                {
                    holder = new TestimonialListHolder();
                    view = LayoutInflater.From(activity).Inflate(Resource.Layout.list_item_testimonial, null);
                    holder.txtTestimonialTitle = view.FindViewById<TextView>(Resource.Id.txt_testimonial_title);
                    holder.txtTestimonialTitle.SetTypeface(FontFactory.GetGothamMedium(activity), TypefaceStyle.Normal);
                    holder.txtTestimonialTitle.SetTextColor(Color.ParseColor(activity.Resources.GetString(Resource.Color.text_device_theme_color)));

                    holder.txtTestimonialDescription = view.FindViewById<TextView>(Resource.Id.txt_testimonial_description);

                    holder.txtTestimonialDescription.SetTypeface(FontFactory.GetGothamBook(activity), TypefaceStyle.Normal);
                    holder.txtTestimonialDescription.SetTextColor(Color.ParseColor(activity.Resources.GetString(Resource.Color.text_device_theme_color)));

                    holder.txtArrow = view.FindViewById<TextView>(Resource.Id.txtarrow);
                    holder.txtArrow.SetTypeface(FontFactory.GetFontAwesome(activity), TypefaceStyle.Normal);
                    holder.txtArrow.SetTextColor(Color.ParseColor(activity.Resources.GetString(Resource.Color.text_device_theme_color)));

                    holder.lnlTestimonial = view.FindViewById<LinearLayout>(Resource.Id.lnl_Testimonial);

                    // Subscribed only when the row is created, so a recycled row never gets a
                    // second handler.
                    holder.lnlTestimonial.Click += lnlTestimonial_Click;
                   view.Tag = holder;
                }

                // Rewritten on every bind because a reused row may now show a different position,
                // and the click handler depends on it.
                holder.lnlTestimonial.Tag = position;

                holder.txtArrow.Text = Strings.GetString("AngleRight");

                // An empty name or message hides its view, so no text from the row's previous item
                // is left visible.
                if (!string.IsNullOrEmpty(item.Name))
                {
                    holder.txtTestimonialTitle.Text = item.Name;
                    holder.txtTestimonialTitle.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.txtTestimonialTitle.Visibility = ViewStates.Gone;
                }

                if (!string.IsNullOrEmpty(item.Message))
                {
                    holder.txtTestimonialDescription.Visibility = ViewStates.Visible;
                    // The HTML is parsed and only its plain text kept, so tags do not show in the
                    // list.
                    holder.txtTestimonialDescription.Text = global::Android.Text.Html.FromHtml(item.Message).ToString();
                }
                else
                {
                    holder.txtTestimonialDescription.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                // The row is still returned after a logged failure, possibly partly filled.
                Utility.ExceptionHandler(this.Class.Name, "GetView", ex);
            }
            return view;
        }

        public override int Count
        {
            get
            {
                return listTestimonial.Count;
            }
        }

        public override Testimonial this[int index]
        {
            get
            {
                // Returns null when the list is null instead of throwing.
                return this.listTestimonial != null ? this.listTestimonial[index] : null;
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so that an instance can be stored in View.Tag.
        /// </summary>
        private class TestimonialListHolder : Java.Lang.Object
        {
            public TextView txtTestimonialTitle
            {
                get;
                set;
            }

            public TextView txtTestimonialDescription
            {
                get;
                set;
            }

            public TextView txtArrow
            {
                get;
                set;
            }

            public LinearLayout lnlTestimonial
            {
                get;
                set;
            }

            public RelativeLayout rltTestimonialIcon
            {
                get;
                set;
            }
        }

        void lnlTestimonial_Click(object sender, EventArgs e)
        {
            try
            {
                var lnlTestimonial = (LinearLayout)sender;
                // The position stored by GetView for this row.
                int pos = (int)lnlTestimonial.Tag;

                Intent intent = new Intent(activity, typeof(TestimonialDetailActivity));
                // The extra key "Testimonial" is the one TestimonialDetailActivity deserializes in
                // OnCreate.
                intent.PutExtra("Testimonial", JsonConvert.SerializeObject(listTestimonial[pos]));
                activity.StartActivity(intent);
                // The enter animation is applied right after the activity is started.
                Utils.EnterAnim(activity);

            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "lnlTestimonial_Click", ex);
            }
        }
    }
}
