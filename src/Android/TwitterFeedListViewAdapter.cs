/*
 * Binds a list of tweets to list-view rows using two layouts: a plain tweet row, and a retweet row
 * that shows both the retweeting account and the original post. GetItemViewType picks the layout
 * by checking whether retweeted_status is set. GetView reuses a recycled row only when its Tag
 * holds the matching holder type, and otherwise inflates and wires a new row. Every bind rewrites
 * each clickable view's Tag with the row position. The click handlers read that Tag to index
 * listTweet and then open a location screen or the account's page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Nfc;
using Android.Text.Util;
using Android.Text.Method;
using Java.Security;

using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public class TwitterFeedListViewAdapter : BaseAdapter<Tweet>
    {
        /// <summary>
        /// Holds the tweet of the current GetView call; it is replaced at the top of each call, so
        /// its value only matters during one bind.
        /// </summary>
        Tweet item = new Tweet();
        View view;
        /// <summary>
        /// Used to inflate rows and load drawables, and as the activity that starts new screens
        /// from the click handlers.
        /// </summary>
        Activity context;
        SocialMedia objSocialMedia;
        List<Tweet> listTweet = new List<Tweet>();

        /// <summary>
        /// These are the values returned by GetItemViewType: View_RT selects the retweet layout and
        /// ReTweetHolder, and View_Normal selects the plain layout and TweetHolder.
        /// </summary>
        int View_Normal = 0;
        int View_RT = 1;

        public TwitterFeedListViewAdapter(Activity context, List<Tweet> listTweet, SocialMedia objSocailMedia)
        {
            this.context = context;
            this.listTweet = listTweet;
            objSocialMedia = objSocailMedia;
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int Count
        {
            get { return listTweet.Count; }
        }
        public override int GetItemViewType(int position)
        {
            // A non-null retweeted_status alone chooses the retweet layout; if its nested user is
            // null, the row still uses that layout, but the original-post fields are left unfilled
            // below.
            if (listTweet[position].retweeted_status != null) //re-tweet
            {
                return View_RT;
            }
            else
            {
                return View_Normal;
            }
        }

        public override Tweet this[int index]
        {
            // Returns null only when the list itself is null; an out-of-range index still throws.
            get { return listTweet == null ? null : listTweet[index]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Both branches read the tweet through the item field set here, and the layout is
            // chosen from the same position.
            item = listTweet[position];
            int viewType = GetItemViewType(position);

            if (viewType == View_RT)
            {
                view = convertView;
                ReTweetHolder holder = null;

                try
                {
                    // A recycled plain row carries a TweetHolder, so this as-cast yields null and
                    // a retweet row is inflated instead of reusing it.
                    if (view != null)
                        holder = view.Tag as ReTweetHolder;

                    if (holder == null)
                    {
                        holder = new ReTweetHolder();
                        view = LayoutInflater.From(context).Inflate(Resource.Layout.auto_generated_tweet_retweet_row, null);
                        holder.txtTweetDate = view.FindViewById<TextView>(Resource.Id.txtTweetDate);
                        holder.txtTweetDate.SetTypeface(FontFactory.GetGothamBook(context), TypefaceStyle.Normal);

                        holder.txtRTTime = view.FindViewById<TextView>(Resource.Id.txtRTTime);
                        holder.txtRTTime.SetTypeface(FontFactory.GetGothamBook(context), TypefaceStyle.Normal);

                        holder.txtTweet = view.FindViewById<TextView>(Resource.Id.txtTweet);
                        holder.txtTweet.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);
                        // Links that Linkify adds to this text are drawn in black.
                        holder.txtTweet.SetLinkTextColor(Color.Black);

                        holder.txtTweetUserId = view.FindViewById<TextView>(Resource.Id.txtTweetUserId);
                        holder.txtTweetUserId.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);
                        holder.txtTweetUserName = view.FindViewById<TextView>(Resource.Id.txtTweetUserName);
                        holder.txtTweetUserName.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);

                        holder.txtLocation = view.FindViewById<TextView>(Resource.Id.txtLocation);
                        holder.txtLocation.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);
                        // The text is drawn with the FontAwesome typeface set just above, and its
                        // colour follows the top navigation bar.
                        holder.txtLocation.Text = Strings.GetString("MapIcon");
                        holder.txtLocation.SetTextColor(Utils.TopNavBackgroundColor);

                        holder.txtRTUserId = view.FindViewById<TextView>(Resource.Id.txtRTUserId);
                        holder.txtRTUserId.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);
                        holder.txtRTUserName = view.FindViewById<TextView>(Resource.Id.txtRTUserName);
                        holder.txtRTUserName.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);

                        holder.txtRTLocation = view.FindViewById<TextView>(Resource.Id.txtRTLocation);
                        holder.txtRTLocation.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);
                        holder.txtLocation.Text = Strings.GetString("MapIcon");
                        holder.txtLocation.SetTextColor(Utils.TopNavBackgroundColor);

                        holder.lyt_Tweet = view.FindViewById<LinearLayout>(Resource.Id.lyt_Tweet);

                        holder.imgUser = view.FindViewById<ImageView>(Resource.Id.imgUser);
                        holder.imgTweet = view.FindViewById<ImageView>(Resource.Id.imgTweet);
                        holder.imgRTUser = view.FindViewById<ImageView>(Resource.Id.imgRTUser);

                        holder.imgRT = view.FindViewById<ImageView>(Resource.Id.imgRT);
                        holder.imgRtText = view.FindViewById<ImageView>(Resource.Id.imgRtText);

                        // Tints the retweet marker images with the navigation bar colours; SrcAtop
                        // keeps each image's shape and replaces its colour.
                        holder.imgRT.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                        holder.imgRtText.SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);

                        holder.rltLocation = view.FindViewById<RelativeLayout>(Resource.Id.rltLocation);
                        holder.rltRt = view.FindViewById<RelativeLayout>(Resource.Id.rltRt);
                        holder.lytName = view.FindViewById<LinearLayout>(Resource.Id.lytName);
                        holder.lytRTName = view.FindViewById<LinearLayout>(Resource.Id.lytRTName);

                        // These Tags only cover the first bind; they are rewritten after the data
                        // is bound further down.
                        holder.lyt_Tweet.Tag = position;
                        holder.lyt_Tweet.Click += SocialMediaDetailRowClick;

                        // In this layout the txt-prefixed views show the original post and its
                        // author, and the RT-prefixed views show the retweeting account. Each view
                        // is therefore wired to the handler that reads the matching object:
                        // txtLocation and lytName go to the retweeted_status handlers, and
                        // txtRTLocation and lytRTName go to the handlers that read the tweet
                        // itself.
                        holder.txtLocation.Tag = position;
                        holder.txtLocation.Click += Holder_txtRTLocation_Click;
                        holder.txtRTLocation.Tag = position;
                        holder.txtRTLocation.Click += Holder_txtLocation_Click;
                        holder.lytName.Tag = position;
                        holder.lytName.Click += Holder_RTlytName_Click;
                        holder.lytRTName.Tag = position;
                        holder.lytRTName.Click += Holder_lytName_Click;

                        view.Tag = holder;
                    }

                    try
                    {
                        // The RT location icon belongs to the retweeting tweet, so it follows
                        // item.place. full_name is only tested here; the icon is shown, and the
                        // name is used only when the icon is tapped.
                        if (item.place != null && !string.IsNullOrEmpty(item.place.full_name.ToString()))
                        {
                            holder.txtRTLocation.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            holder.txtRTLocation.Visibility = ViewStates.Gone;
                        }

                        // A field is written only when a value exists, so a recycled row keeps
                        // whatever the previous tweet left in any field skipped here.
                        if (item.user != null && !string.IsNullOrEmpty(item.user.name))
                        {
                            holder.txtRTUserName.Text = item.user.name;
                        }
                        if (item.user != null && !string.IsNullOrEmpty(item.user.screen_name))
                        {
                            holder.txtRTUserId.Text = "@" + item.user.screen_name;

                        }
                        if (item.user != null && !string.IsNullOrEmpty(item.user.profile_image_url))
                        {
                            Utils.SetRemoteImage(holder.imgRTUser, item.user.profile_image_url, false, false, ContextCompat.GetDrawable(context, Resource.Drawable.appicon), Utils.ThumbnailSize.Medium, 10, 3, 2, Color.Black);
                        }
                        // Only the first media entry is shown. The image view is hidden when there
                        // is none, which also hides any picture a recycled row still shows.
                        if (item.extended_entities != null && item.extended_entities.media != null && item.extended_entities.media.Count > 0)
                        {
                            holder.imgTweet.Visibility = ViewStates.Visible;
                            Utils.SetRemoteImage(holder.imgTweet, item.extended_entities.media[0].media_url, false, false, ContextCompat.GetDrawable(context, Resource.Drawable.appicon), Utils.ThumbnailSize.Medium, 10, 3);
                        }
                        else
                        {
                            holder.imgTweet.Visibility = ViewStates.Gone;
                        }

                        if (!string.IsNullOrEmpty(item.created_at))
                        {
                            // created_at is parsed in invariant culture as weekday, month, day,
                            // 24-hour time, offset and year. A string that does not match throws;
                            // the catch below logs it, and every later step in this try, including
                            // the original-post fields and Linkify, is skipped for this row.
                            var date = DateTime.ParseExact(item.created_at, "ddd MMM dd HH:mm:ss zzz yyyy", CultureInfo.InvariantCulture);
                            holder.txtRTTime.Text = Utility.GetRelativeTime(date);
                        }

                        // The tweet text and the original author's fields come from
                        // retweeted_status; the outer tweet's own text is not shown in this
                        // layout.
                        if (item.retweeted_status != null && item.retweeted_status.user != null)
                        {
                            holder.txtTweet.Text = item.retweeted_status.text;

                            if (item.retweeted_status.place != null && !string.IsNullOrEmpty(item.retweeted_status.place.full_name.ToString()))
                            {
                                holder.txtLocation.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                holder.txtLocation.Visibility = ViewStates.Gone;
                            }

                            if (!string.IsNullOrEmpty(item.retweeted_status.user.name))
                            {
                                holder.txtTweetUserName.Text = item.retweeted_status.user.name;
                            }
                            if (!string.IsNullOrEmpty(item.retweeted_status.user.screen_name))
                            {
                                holder.txtTweetUserId.Text = "@" + item.retweeted_status.user.screen_name;
                            }
                            if (!string.IsNullOrEmpty(item.retweeted_status.user.profile_image_url))
                            {
                                Utils.SetRemoteImage(holder.imgUser, item.retweeted_status.user.profile_image_url, false, false, ContextCompat.GetDrawable(context, Resource.Drawable.appicon), Utils.ThumbnailSize.Medium, 10, 3, 2, Color.Black);
                            }
                            // txtTweetDate holds the original post's relative time, and txtRTTime,
                            // set above, holds the retweet's.
                            if (!string.IsNullOrEmpty(item.retweeted_status.created_at))
                            {
                                var date = DateTime.ParseExact(item.retweeted_status.created_at, "ddd MMM dd HH:mm:ss zzz yyyy", CultureInfo.InvariantCulture);
                                holder.txtTweetDate.Text = Utility.GetRelativeTime(date);
                            }
                        }
                        // Linkify runs after the text is set so it scans the current tweet;
                        // MatchOptions.All turns web addresses, email addresses, phone numbers and
                        // map addresses into links.
                        Linkify.AddLinks(holder.txtTweet, MatchOptions.All);
                    }
                    catch (Exception ex)
                    {
                        Utility.ExceptionHandler(this.Class.Name, "SocialMediaDetailAdapter->GetView->tweetDate setText", ex);
                    }
                    // Tags are rewritten on every bind, outside the inner try, so a row whose data
                    // failed to bind still maps taps to its current position rather than the one
                    // it was built for.
                    holder.lyt_Tweet.Tag = position; //row position
                    holder.txtLocation.Tag = position;
                    holder.txtRTLocation.Tag = position;
                    holder.lytName.Tag = position;
                    holder.lytRTName.Tag = position;

                }
                catch (Exception e)
                {
                    Utility.ExceptionHandler(this.Class.Name, "GetView --->ReTweetHolder ", e);
                }

                return view;
            }
            else
            {
                view = convertView;
                TweetHolder holder = null;
                try
                {
                    // A recycled retweet row fails this cast and is replaced with a freshly
                    // inflated plain row.
                    if (view != null)
                        holder = view.Tag as TweetHolder;

                    if (holder == null)
                    {
                        holder = new TweetHolder();
                        view = LayoutInflater.From(context).Inflate(Resource.Layout.auto_generated_tweet_row, null);
                        holder.txtTweetDate = view.FindViewById<TextView>(Resource.Id.txtTweetDate);
                        holder.txtTweetDate.SetTypeface(FontFactory.GetGothamBook(context), TypefaceStyle.Normal);

                        holder.txtTweet = view.FindViewById<TextView>(Resource.Id.txtTweet);
                        holder.txtTweet.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);
                        holder.txtTweet.SetLinkTextColor(Color.Black);

                        holder.txtTweetUserId = view.FindViewById<TextView>(Resource.Id.txtTweetUserId);
                        holder.txtTweetUserId.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);
                        holder.txtTweetUserName = view.FindViewById<TextView>(Resource.Id.txtTweetUserName);
                        holder.txtTweetUserName.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);

                        holder.txtLocation = view.FindViewById<TextView>(Resource.Id.txtLocation);
                        holder.txtLocation.SetTypeface(FontFactory.GetFontAwesome(context), TypefaceStyle.Normal);
                        holder.txtLocation.Text = Strings.GetString("MapIcon");
                        holder.txtLocation.SetTextColor(Utils.TopNavBackgroundColor);

                        holder.txtLocation.Text = Strings.GetString("MapIcon");
                        holder.txtLocation.SetTextColor(Utils.TopNavBackgroundColor);

                        holder.lyt_Tweet = view.FindViewById<LinearLayout>(Resource.Id.lyt_Tweet);
                        holder.imgUser = view.FindViewById<ImageView>(Resource.Id.imgUser);
                        holder.imgTweet = view.FindViewById<ImageView>(Resource.Id.imgTweet);
                        holder.rltLocation = view.FindViewById<RelativeLayout>(Resource.Id.rltLocation);

                        holder.lytName = view.FindViewById<LinearLayout>(Resource.Id.lytName);

                        holder.lyt_Tweet.Tag = position;
                        holder.lyt_Tweet.Click += SocialMediaDetailRowClick;

                        holder.txtLocation.Tag = position;
                        holder.lytName.Tag = position;

                        // In the plain layout, the location icon and name area use the handlers
                        // that read the tweet itself, not retweeted_status.
                        holder.txtLocation.Click += Holder_txtLocation_Click;
                        holder.lytName.Click += Holder_lytName_Click;
                        view.Tag = holder;

                    }
                    // Text and links are set before the inner try, so they are applied even if the
                    // location, image or date steps below fail.
                    holder.txtTweet.Text = item.text;
                    Linkify.AddLinks(holder.txtTweet, MatchOptions.All);

                    try
                    {
                        if (item.place != null && !string.IsNullOrEmpty(item.place.full_name.ToString()))
                        {
                            holder.txtLocation.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            holder.txtLocation.Visibility = ViewStates.Gone;
                        }

                        if (item.user != null && !string.IsNullOrEmpty(item.user.name))
                        {
                            holder.txtTweetUserName.Text = item.user.name;
                        }
                        if (item.user != null && !string.IsNullOrEmpty(item.user.screen_name))
                        {
                            holder.txtTweetUserId.Text = "@" + item.user.screen_name;
                        }
                        if (item.user != null && !string.IsNullOrEmpty(item.user.profile_image_url))
                        {
                            Utils.SetRemoteImage(holder.imgUser, item.user.profile_image_url, false, false, ContextCompat.GetDrawable(context, Resource.Drawable.appicon), Utils.ThumbnailSize.Medium, 10, 3, 2, Color.Black);
                        }
                        if (item.extended_entities != null && item.extended_entities.media != null && item.extended_entities.media.Count > 0)
                        {
                            holder.imgTweet.Visibility = ViewStates.Visible;
                            Utils.SetRemoteImage(holder.imgTweet, item.extended_entities.media[0].media_url, false, false, ContextCompat.GetDrawable(context, Resource.Drawable.appicon), Utils.ThumbnailSize.Medium, 10, 3);
                        }
                        else
                        {
                            holder.imgTweet.Visibility = ViewStates.Gone;
                        }

                        if (!string.IsNullOrEmpty(item.created_at))
                        {
                            // This uses the same format as the retweet branch; here the date is
                            // the last step, so a parse failure leaves only the date text from an
                            // earlier bind.
                            var date = DateTime.ParseExact(item.created_at, "ddd MMM dd HH:mm:ss zzz yyyy", CultureInfo.InvariantCulture);
                            holder.txtTweetDate.Text = Utility.GetRelativeTime(date);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.ExceptionHandler(this.Class.Name, "SocialMediaDetailAdapter->GetView->tweetDate setText", ex);
                    }
                    holder.lyt_Tweet.Tag = position; //row position
                    holder.txtLocation.Tag = position;
                    holder.lytName.Tag = position;
                }
                catch (Exception e)
                {
                    Utility.ExceptionHandler(this.Class.Name, "GetView ---> ", e);
                }
                return view;
            }
        }

        /// <summary>
        /// Used by the plain row's location icon and by the retweet row's RT location icon. It
        /// takes the position from the tapped view's Tag and opens SessionLocationActivity with the
        /// place's full name. It does nothing when the tweet has no place or name.
        /// </summary>
        void Holder_txtLocation_Click(object sender, EventArgs e)
        {
            int position = (int)(sender as TextView).Tag;
            if (listTweet[position].place != null && !string.IsNullOrEmpty(listTweet[position].place.full_name))
            {
                Intent intent = new Intent(context, typeof(SessionLocationActivity));
                intent.PutExtra("location", listTweet[position].place.full_name);
                context.StartActivity(intent);
                Utils.EnterAnim(context);
            }
        }
        /// <summary>
        /// Wired only to the retweet row's txtLocation. It reads the original post's place, relying
        /// on retweeted_status being set, which holds for every row given the retweet layout.
        /// </summary>
        void Holder_txtRTLocation_Click(object sender, EventArgs e)
        {
            int position = (int)(sender as TextView).Tag;
            if (listTweet[position].retweeted_status.place != null && !string.IsNullOrEmpty(listTweet[position].retweeted_status.place.full_name))
            {
                Intent intent = new Intent(context, typeof(SessionLocationActivity));
                intent.PutExtra("location", listTweet[position].retweeted_status.place.full_name);
                context.StartActivity(intent);
                Utils.EnterAnim(context);
            }
        }
        /// <summary>
        /// Opens the tweet author's profile by passing a twitter.com URL, built from screen_name,
        /// to whatever app handles ActionView; nothing happens without a user or screen name.
        /// </summary>
        void Holder_lytName_Click(object sender, EventArgs e)
        {
            int position = (int)(sender as LinearLayout).Tag;

            if (listTweet[position].user != null && !string.IsNullOrEmpty(listTweet[position].user.screen_name))
            {
                Intent i = new Intent(Intent.ActionView,
                 global::Android.Net.Uri.Parse(string.Format("https://www.twitter.com/{0}", listTweet[position].user.screen_name)));
                context.StartActivity(i);
                Utils.EnterAnim(context);
            }
        }
        /// <summary>
        /// The retweet row's counterpart for lytName: it builds the profile URL from the original
        /// post's author, again relying on retweeted_status being set for that row.
        /// </summary>
        void Holder_RTlytName_Click(object sender, EventArgs e)
        {
            int position = (int)(sender as LinearLayout).Tag;

            if (listTweet[position].retweeted_status.user != null && !string.IsNullOrEmpty(listTweet[position].retweeted_status.user.screen_name))
            {
                Intent i = new Intent(Intent.ActionView,
                 global::Android.Net.Uri.Parse(string.Format("https://www.twitter.com/{0}", listTweet[position].retweeted_status.user.screen_name)));
                context.StartActivity(i);
                Utils.EnterAnim(context);
            }
        }

        /// <summary>
        /// Attached to every row's main layout. It casts the Tag back to a position, and a null
        /// sender or a failed cast is passed to Utility.ExceptionHandler instead of propagating.
        /// </summary>
        private void SocialMediaDetailRowClick(object sender, EventArgs e)
        {
            try
            {
                int position = (int)(sender as LinearLayout).Tag;
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "SocialMediaDetailRowClick", ex);
            }

        }


        /// <summary>
        /// Caches the retweet row's views so that FindViewById runs once per inflated row; it
        /// derives from Java.Lang.Object so that a view's Tag can hold it.
        /// </summary>
        class ReTweetHolder : Java.Lang.Object
        {
            public TextView txtTweetUserName { get; set; }
            public TextView txtTweet { get; set; }
            public TextView txtTweetUserId { get; set; }
            public TextView txtTweetDate { get; set; }
            public TextView txtLocation { get; set; }
            public LinearLayout lyt_Tweet { get; set; }
            public ImageView imgUser { get; set; }
            public ImageView imgTweet { get; set; }
            public ImageView imgRT { get; set; }
            public ImageView imgRtText { get; set; }

            public RelativeLayout rltLocation { get; set; }
            public RelativeLayout rltRt { get; set; }
            public LinearLayout lytName { get; set; }

            public TextView txtRTUserName { get; set; }
            public TextView txtRTUserId { get; set; }
            public TextView txtRTTime { get; set; }
            public TextView txtRTLocation { get; set; }
            public ImageView imgRTUser { get; set; }
            public LinearLayout lytRTName { get; set; }
        }
        /// <summary>
        /// Plain-row counterpart of ReTweetHolder, holding only the views that the tweet layout
        /// contains; its type is what GetView checks to tell the two kinds of recycled row apart.
        /// </summary>
        class TweetHolder : Java.Lang.Object
        {
            public TextView txtTweetUserName { get; set; }
            public TextView txtTweet { get; set; }
            public TextView txtTweetUserId { get; set; }
            public TextView txtTweetDate { get; set; }
            public TextView txtLocation { get; set; }
            public LinearLayout lyt_Tweet { get; set; }
            public ImageView imgUser { get; set; }
            public ImageView imgTweet { get; set; }
            public RelativeLayout rltLocation { get; set; }
            public LinearLayout lytName { get; set; }
        }
    }
}
