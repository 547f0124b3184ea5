/*
 * Shows a sponsor's contact details and profile text in a RecyclerView. init flattens the sponsor
 * into SponsorDetail rows in a fixed order: one per non-empty contact field, plus a final
 * description row for the profile. GetItemViewType chooses each row's layout from which of its
 * fields is filled. Contact rows show the value beside a glyph from Strings and turn it into
 * tappable links, and the description row renders the profile as HTML in a WebView. An empty list
 * shows a single message row that also changes how the activity's collapsing toolbar scrolls.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text.Util;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Android.Webkit;

using Android.Support.Design.Widget;

namespace CalvaZo.Android
{
    /// <summary>
    /// One row of the detail list: contact rows fill strUserAccount and strIcon, the profile row
    /// fills only strDescription.
    /// </summary>
    public class SponsorDetail
    {
        public SponsorDetail()
        {
        }

        public string strDescription { get; set; }

        public string strIcon { get; set; }

        public string strUserAccount { get; set; }
    }

    public class SponsorsDetailAdapter : RecyclerView.Adapter
    {
        public Activity context;
        /// <summary>
        /// View type codes as used here: View_Header selects a contact row, View_Item the
        /// description row and View_Empty the empty message.
        /// </summary>
        public int View_Item = 0;
        public int View_Header = 1;
        public int View_Empty = 2;

        public List<SponsorDetail> _sponsorDetails;

        /// <summary>
        /// The rows are built once from the sponsor when the adapter is created.
        /// </summary>
        public SponsorsDetailAdapter(Activity context, Sponsor sponsor)
        {
            this.context = context;
            init(sponsor);
        }

        /// <summary>
        /// The order of the checks sets the row order: phone, email, website, Facebook, Twitter,
        /// Google Plus, LinkedIn, then the profile, always last when present. Null or empty fields
        /// add no row. The list is created before the sponsor is read, so a null sponsor leaves it
        /// empty and the empty message shows.
        /// </summary>
        private void init(Sponsor _sponsor)
        {
            try
            {
                _sponsorDetails = new List<SponsorDetail>();
                if (!string.IsNullOrEmpty(_sponsor.Phone))
                {
                    _sponsorDetails.Add(new SponsorDetail()
                    {
                        strUserAccount = _sponsor.Phone,
                        strIcon = Strings.GetString("Phone"),
                    });
                }
                if (!string.IsNullOrEmpty(_sponsor.Email))
                {
                    _sponsorDetails.Add(new SponsorDetail
                    {
                        strUserAccount = _sponsor.Email,
                        strIcon = Strings.GetString("MessageFilled"),
                    });
                }
                if (!string.IsNullOrEmpty(_sponsor.Website))
                {
                    _sponsorDetails.Add(new SponsorDetail
                    {
                        strUserAccount = _sponsor.Website,
                        strIcon = Strings.GetString("Website"),
                    });
                }
                if (!string.IsNullOrEmpty(_sponsor.Facebook))
                {
                    _sponsorDetails.Add(new SponsorDetail
                    {
                        strUserAccount = _sponsor.Facebook,
                        strIcon = Strings.GetString("Facebook"),
                    });
                }
                if (!string.IsNullOrEmpty(_sponsor.Twitter))
                {
                    _sponsorDetails.Add(new SponsorDetail
                    {
                        strUserAccount = _sponsor.Twitter,
                        strIcon = Strings.GetString("Twitter"),
                    });
                } if (!string.IsNullOrEmpty(_sponsor.GooglePlus))
                {
                    _sponsorDetails.Add(new SponsorDetail
                    {
                        strUserAccount = _sponsor.GooglePlus,
                        strIcon = Strings.GetString("GooglePlus")
                    });
                } if (!string.IsNullOrEmpty(_sponsor.LinkedIn))
                {
                    _sponsorDetails.Add(new SponsorDetail
                    {
                        strUserAccount = _sponsor.LinkedIn,
                        strIcon = Strings.GetString("LinkedIn"),
                    });
                } if (!string.IsNullOrEmpty(_sponsor.Profile))
                {
                    // The description row has no icon or account text; GetItemViewType routes it
                    // by strDescription alone.
                    _sponsorDetails.Add(new SponsorDetail
                    {
                        strDescription = _sponsor.Profile
                    });
                }
            }
            catch (Exception exception)
            {
                Utility.ExceptionHandler(this.Class.Name, "Init", exception);

            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                if (holder is SponsorsDetailDescriptionHolder)
                {
                    SponsorsDetailDescriptionHolder _holder = (SponsorsDetailDescriptionHolder)holder;
                    // When Utility.IsTagsOnly returns true for the profile, the whole description
                    // section is collapsed instead of rendering a page.
                    if (!Utility.IsTagsOnly(_sponsorDetails[position].strDescription))
                    {
                        _holder.lyt_Description.Visibility = ViewStates.Visible;
                        _holder.txt_Header.Text = context.Resources.GetString(Resource.String.str_Description);


                        string mimeType = "text/html";
                        string encoding = "UTF-8";
                        // The profile is wrapped in a minimal page that links default.css and
                        // justifies the paragraph.
                        string text = "<html>\n" +
                            "\t                                 <head>\n" +
                            "\t                              <link rel=\"stylesheet\" href=\"default.css\">\n" +
                            "\t                                </head>\n" +
                            "\t                               <body><p align=justify>" + _sponsorDetails[position].strDescription + "</p></body></html>";
                        _holder.webview.Settings.JavaScriptEnabled = true;
                        _holder.webview.Settings.DefaultFontSize = 16;

                        // The asset base URL lets the relative default.css link resolve inside the
                        // app's assets folder.
                        _holder.webview.LoadDataWithBaseURL("file:///android_asset/", text, mimeType, encoding, string.Empty);
                    }
                    else
                    {
                        _holder.lyt_Description.Visibility = ViewStates.Gone;
                    }
                }
                else if (holder is EmptyViewHolder)
                {
                    // Only reached when the list is empty, since GetItemViewType returns
                    // View_Empty only then.
                    EmptyViewHolder holderEmpty = (EmptyViewHolder)holder;
                    holderEmpty.txtEmpty.Text = context.Resources.GetString(Resource.String.nosponsors);
                    holderEmpty.txtEmptyIcon.Text = Strings.GetString("Frown");
                    holderEmpty.lytEmpty.Visibility = ViewStates.Visible;
                }
                else
                {
                    SponsorsDetailUserAccountHolder _holder = (SponsorsDetailUserAccountHolder)holder;
                    _holder.txt_header.Text = _sponsorDetails[position].strUserAccount;
                    _holder.txt_icon.Text = _sponsorDetails[position].strIcon;
                    // Runs after the text is set, so phone numbers, email addresses and web URLs
                    // in the value become links.
                    Linkify.AddLinks(_holder.txt_header, MatchOptions.All);
                }
            }
            catch (Exception exception)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnBindViewHolder", exception);

            }

        }

        /// <summary>
        /// Any type other than View_Header or View_Empty, that is View_Item, gets the description
        /// layout.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = null;
            if (viewType == View_Header)
            {
                itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_sponsor_user_account, parent, false);
                return new SponsorsDetailUserAccountHolder(itemView, this);
            }
            else if (viewType == View_Empty)
            {
                itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_empty_message, parent, false);
                return new EmptyViewHolder(itemView, this);
            }
            else
            {
                itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_sponsor_descrption, parent, false);
                return new SponsorsDetailDescriptionHolder(itemView, this);
            }
        }

        /// <summary>
        /// An empty list still reports one row, the value of View_Header, so the empty message has
        /// a position to appear in.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (_sponsorDetails.Count == 0)
                    return View_Header;

                return _sponsorDetails.Count;
            }
        }

        /// <summary>
        /// Rows with a description use the description layout; every other row is a contact row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (_sponsorDetails.Count == 0)
                return View_Empty;

            if (!string.IsNullOrEmpty(_sponsorDetails[position].strDescription))
                return View_Item;

            return View_Header;
        }
    }

    /// <summary>
    /// Holder for the empty message; its constructor also resizes the message area and changes the
    /// hosting activity's toolbar.
    /// </summary>
    class EmptyViewHolder : RecyclerView.ViewHolder
    {
        public TextView txtEmpty { get; set; }
        public TextView txtEmptyIcon { get; set; }
        public LinearLayout lytEmpty { get; set; }

        public EmptyViewHolder(View view, SponsorsDetailAdapter adapter) : base(view)
        {
            try
            {
                lytEmpty = view.FindViewById<LinearLayout>(Resource.Id.lytEmpty);
                txtEmptyIcon = view.FindViewById<TextView>(Resource.Id.txt_EmptyIcon);
                txtEmpty = view.FindViewById<TextView>(Resource.Id.txtEmptyMsg);
                txtEmpty.SetTypeface(FontFactory.GetGothamMedium(adapter.context), TypefaceStyle.Normal);
                txtEmptyIcon.SetTypeface(FontFactory.GetFontAwesome(adapter.context), TypefaceStyle.Normal);
                txtEmpty.SetTextColor(Utils.TopNavBackgroundColor);
                txtEmptyIcon.SetTextColor(Utils.TopNavBackgroundColor);
               
                // Requires the adapter's context to be a SponsorsDetailActivity. Otherwise the
                // cast gives null and the toolbar change below throws into the catch, after the
                // height change has already been applied.
                var sponsorActivity = adapter.context as SponsorsDetailActivity;
                    // The cast requires lytEmpty to sit in a LinearLayout so that its params are
                    // LinearLayout params.
                    var parameters = (LinearLayout.LayoutParams)lytEmpty.LayoutParameters;
                    // The message area takes half the height from Utils.getSystemHeight and is
                    // centered vertically.
                    parameters.Height = Utils.getSystemHeight(adapter.context)/2;
                    parameters.Gravity = GravityFlags.CenterVertical;
                    lytEmpty.LayoutParameters = parameters;
                    var layoutParams=(AppBarLayout.LayoutParams)sponsorActivity.collpasLayout.LayoutParameters;
                    // The collapsing layout's scroll flags are replaced by EnterAlwaysCollapsed
                    // alone.
                    layoutParams.ScrollFlags=AppBarLayout.LayoutParams.ScrollFlagEnterAlwaysCollapsed;
                    sponsorActivity.collpasLayout.LayoutParameters=layoutParams;     
            }
            catch (Exception exception)
            {
                Utility.ExceptionHandler(this.Class.Name, "EmptyViewHolder", exception);

            }
        }
    }

    /// <summary>
    /// Holder for a contact row: an icon glyph and the selectable contact value, whose links are
    /// drawn in black.
    /// </summary>
    public class SponsorsDetailUserAccountHolder : RecyclerView.ViewHolder
    {
        public TextView txt_icon { get; set; }
        public TextView txt_header { get; set; }
        public SponsorsDetailUserAccountHolder(View view, SponsorsDetailAdapter adapter) : base(view)
        {
            try
            {
                txt_icon = view.FindViewById<TextView>(Resource.Id.txt_icon);
                txt_icon.SetTypeface(FontFactory.GetFontAwesome(adapter.context), TypefaceStyle.Normal);
                txt_header = view.FindViewById<TextView>(Resource.Id.txt_Header);
                txt_header.SetTypeface(FontFactory.GetGothamLight(adapter.context), TypefaceStyle.Normal);
                txt_header.SetLinkTextColor(Color.Black);
                txt_header.SetTextIsSelectable(true);
            }
            catch (Exception exception)
            {
                Utility.ExceptionHandler(this.Class.Name, "SponsorsDetailUserAccountHolder", exception);

            }
        }
    }

    /// <summary>
    /// Holder for the profile section: a header label, the WebView that shows the HTML, and the
    /// layout that is hidden when the profile has nothing to show.
    /// </summary>
    public class SponsorsDetailDescriptionHolder : RecyclerView.ViewHolder
    {
        public TextView txt_Header { get; set; }
        public LinearLayout lyt_Description { get; set; }
        public WebView webview { get; set; }
        public SponsorsDetailDescriptionHolder(View view, SponsorsDetailAdapter adapter) : base(view)
        {
            try
            {
                txt_Header = view.FindViewById<TextView>(Resource.Id.txt_SponsorHeader);
                webview = view.FindViewById<WebView>(Resource.Id.webview);
                txt_Header.SetTypeface(FontFactory.GetGothamMedium(adapter.context), TypefaceStyle.Normal);
                lyt_Description = view.FindViewById<LinearLayout>(Resource.Id.lyt_description);
                txt_Header.SetTextColor(adapter.context.Resources.GetColor(Resource.Color.cust_darkyellowcolor));
            }
            catch (Exception exception)
            {
                Utility.ExceptionHandler(this.Class.Name, "SponsorsDetailDescriptionHolder", exception);

            }
        }
    }
}
