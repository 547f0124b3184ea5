/*
 * Shows one social media post passed in as JSON extras: "objSocial" gives the source type, and
 * "list" holds either an RSS item or a Facebook post. initRss or initFB renders that post into the
 * title, date and message views. RSS descriptions appear as HTML in a web view, while Facebook
 * messages appear as linkified text. When the post has a link, the Read More button opens it in
 * WebViewActivity; its click handler is attached in OnResume and removed in OnPause.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Content;
using Android.Widget;
using Android.Webkit;
using Android.Text.Util;
using Newtonsoft.Json;
using Android.Content.PM;
using Android.Views;
using Android.Graphics;

namespace CalvaZo.Android
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]

    public class FacebookRssDetailActivity : BaseActivity
    {
        /// <summary>
        /// Target of Read More. It is reset to empty in OnCreate and set by initRss or initFB only
        /// when the post has a link.
        /// </summary>
        private string morelink;
        global::Android.Support.V7.Widget.Toolbar toolbar;
        Button btn_ReadMore;
        WebView webViewPostDesc;
        RelativeLayout lytReadMore;
        TextView txt_FBPostTitle, txt_FBPostDate, txt_FBPostMessage;
        /// <summary>
        /// These start as empty instances, and only the one matching the post type is replaced from
        /// the intent.
        /// </summary>
        FBData objFBPost = new FBData();
        RssModel rssPost = new RssModel();
        SocialMedia objSocialMedia = new SocialMedia();
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.SocialMediaDetails_Layout);
                toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetUpActionBar();
                txt_FBPostTitle = FindViewById<TextView>(Resource.Id.txt_FBPostTitle);
                txt_FBPostTitle.SetTypeface(FontFactory.GetGothamMedium(this),TypefaceStyle.Normal);
                txt_FBPostDate = FindViewById<TextView>(Resource.Id.txt_FBPostDate);
                txt_FBPostDate.SetTypeface(FontFactory.GetGothamBook(this), TypefaceStyle.Normal);
                txt_FBPostMessage = FindViewById<TextView>(Resource.Id.txt_FBPostMessage);
                txt_FBPostMessage.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
                webViewPostDesc = FindViewById<WebView>(Resource.Id.webViewPostDesc);
                btn_ReadMore = FindViewById<Button>(Resource.Id.btn_ReadMore);
                btn_ReadMore.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                btn_ReadMore.SetTextColor(Utils.TopNavBarForegroundColor);
                btn_ReadMore.SetBackgroundColor(Utils.TopNavBackgroundColor);
                lytReadMore = FindViewById<RelativeLayout>(Resource.Id.lytReadMore);
                objSocialMedia = JsonConvert.DeserializeObject<SocialMedia>(Intent.GetStringExtra("objSocial"));
                morelink = string.Empty;
                // Only the Blog_RSS and Facebook types are rendered; any other type leaves the
                // views as the layout defines them.
                switch (objSocialMedia.Type)
                {
                    case (int)SocialMediaType.Blog_RSS:
                        rssPost = JsonConvert.DeserializeObject<RssModel>(Intent.GetStringExtra("list"));
                        initRss();
                        break;
                    case (int)SocialMediaType.Facebook:
                        objFBPost = JsonConvert.DeserializeObject<FBData>(Intent.GetStringExtra("list"));
                        initFB();
                        break;

                }

            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "Init()", ex);
            }
        }

        private void SetUpActionBar()
        {
            try
            {
                toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
                toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
                SetSupportActionBar(toolbar);
                SupportActionBar.Title = Resources.GetString(Resource.String.SocialMediaTitle);
                SupportActionBar.SetHomeButtonEnabled(true);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back_Icon);
                Utils.EditToolbar(toolbar, this);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "SetUpActionBar", ex);
            }
        }

        private void initRss()
        {
            try
            {
                txt_FBPostTitle.Text = rssPost.title;
                // The shown date comes from Utils.ZoneTimeToDateTime and uses the "MMM dd,yyyy"
                // pattern; with no pubDate the date view is left untouched.
                if (!string.IsNullOrEmpty(rssPost.pubDate))
                {
                    DateTime dateTime;
                    DateTime.TryParse(rssPost.pubDate, out dateTime);
                    dateTime = Utils.ZoneTimeToDateTime(rssPost.pubDate);
                    txt_FBPostDate.Text = string.Format("{0:MMM dd,yyyy}", dateTime);
                }
                if (!string.IsNullOrEmpty(rssPost.description))
                {
                    txt_FBPostMessage.Visibility = ViewStates.Gone;
                    webViewPostDesc.Visibility = ViewStates.Visible;
                    // The description is inserted as raw HTML with a null base URL, and the plain
                    // message view is hidden in its place.
                    webViewPostDesc.LoadDataWithBaseURL(null, "<html><body>" + rssPost.description + "</body></html>", "text/html", "utf-8", null);
                }
                // The Read More bar appears only when there is a link to open.
                if (!string.IsNullOrEmpty(rssPost.link))
                {
                    morelink = rssPost.link;
                    lytReadMore.Visibility = ViewStates.Visible;
                }
                else
                {
                    lytReadMore.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "initRss", ex);

            }
        }

        /// <summary>
        /// Uses the message as both title and body. Linkify turns web addresses, emails, phone
        /// numbers and map addresses into tappable links, tinted with the nav background colour.
        /// </summary>
        private void initFB()
        {
            try
            {
                txt_FBPostTitle.Text = objFBPost.message;
                txt_FBPostDate.Text = objFBPost.created_time.ToString("MMM dd, yyyy");
                webViewPostDesc.Visibility = ViewStates.Gone;
                txt_FBPostMessage.Visibility = ViewStates.Visible;
                txt_FBPostMessage.Text = objFBPost.message;
                txt_FBPostMessage.SetLinkTextColor(Utils.TopNavBackgroundColor);
                Console.Error.WriteLine("rsspost desc-->{0}", objFBPost.message);
                Linkify.AddLinks(txt_FBPostMessage, MatchOptions.All);
                if (!string.IsNullOrEmpty(objFBPost.link))
                {
                    morelink = objFBPost.link;
                    lytReadMore.Visibility = ViewStates.Visible;
                }
                else
                {
                    lytReadMore.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "initFB", ex);

            }
        }

        /// <summary>
        /// Every menu item, including the up arrow, is handled as a back press.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            OnBackPressed();
            return true;
        }

        /// <summary>
        /// Runs the base back handling, then finishes and plays the exit animation.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            this.Finish();
            Utils.ExitAnim(this);

        }

        protected override void OnPause()
        {
            base.OnPause();
            btn_ReadMore.Click -= btn_ReadMore_Click;
        }

        /// <summary>
        /// Paired with OnPause so the click handler is attached once while the screen is visible.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            btn_ReadMore.Click += btn_ReadMore_Click;
        }

        /// <summary>
        /// Opens morelink in WebViewActivity with the title "Details" and plays the enter
        /// animation.
        /// </summary>
        private void btn_ReadMore_Click(object sender, EventArgs e)
        {
            try
            {
                Intent readMoreIntent = new Intent(this, typeof(WebViewActivity));
                readMoreIntent.PutExtra("Path", morelink);
                readMoreIntent.PutExtra("Title", "Details");
                this.StartActivity(readMoreIntent);
                Utils.EnterAnim(this);

            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "btnReadMoreClick", ex);
            }
        }
    }
}
