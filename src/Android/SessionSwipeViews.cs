/*
 * Provides the adapters for the session screens. A pager shows one page per calendar date, and
 * each page is a sticky-header list of that day's sessions. A detail adapter renders a mixed list
 * of description, speaker and attendee rows, grouped under header keys. A third adapter renders
 * social-media post cards. Each list adapter inflates a row once, keeps its child views in a
 * holder stored in the row's Tag, and on later calls only rebinds data. Row positions are written
 * into the clickable views' Tags so that shared click handlers can find their item. Clicks either
 * open an activity with the item serialized to JSON in an Intent extra, or toggle a speaker's
 * follow state and redraw the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

using com.refractored.components.stickylistheaders;
using Newtonsoft.Json;
using Square.Picasso;

namespace CalvaZo.Android
{
    /// <summary>
    /// Pairs a session with the header key it is grouped under; SessionPagerAdapter filters these
    /// by SessionItem.SessionDate to build each day's page. It derives from Java.Lang.Object so
    /// instances can be handed to Android APIs that take Java objects.
    /// </summary>
    public class SessionHeaderItems : Java.Lang.Object, ICloneable
    {
        #region intialization

        public SessionHeaderItems() { }

        #endregion

        #region Declaration

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so a clone shares the same Session object with the
        /// original, and edits to that session show through both. Because the interface is
        /// implemented explicitly, this is reachable only through an ICloneable reference.
        /// </summary>
        object ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public string Headerkey { get; set; }

        public Session SessionItem { get; set; }

        #endregion
    }

    /// <summary>
    /// Renders a session's detail list, in which each entry is a description, a speaker or an
    /// attendee row, depending on ScheduleDetailsType. It also builds the sticky header above each
    /// group of rows that share a Headerkey, and it handles the follow, speaker-detail and profile
    /// clicks raised from those rows.
    /// </summary>
    public class SessionDetailListViewAdapter : BaseAdapter<ScheduleDetailListHeaderItems>, IStickyListHeadersAdapter
    {
        #region Private Variables
        /// <summary>
        /// Reassigned at the start of every GetView and GetHeaderView call and returned at the end
        /// of that same call, so it carries nothing from one call to the next.
        /// </summary>
        private View view;
        private Activity activity;
        /// <summary>
        /// The adapter holds the caller's list by reference. The click handlers index it with
        /// positions saved in view Tags during binding, so the list must only change together with
        /// NotifyDataSetChanged; otherwise a saved position may point at a different row or past
        /// the end.
        /// </summary>
        private List<ScheduleDetailListHeaderItems> scheduleDetailList;
        #endregion

        #region Constructor
        public SessionDetailListViewAdapter(Activity _activity, List<ScheduleDetailListHeaderItems> _item)
        {
            activity = _activity;
            scheduleDetailList = _item;
        }
        #endregion

        #region Overriden Methods
        public override int Count
        {
            get { return scheduleDetailList.Count; }
        }

        /// <summary>
        /// Returns the position itself wrapped as a Java object, not the row. Code that needs the
        /// row data uses the typed indexer instead.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override ScheduleDetailListHeaderItems this[int index]
        {
            get { return scheduleDetailList == null ? null : scheduleDetailList[index]; }
        }

        // Each row type has its own layout, so the list hands a recycled row only to a row of
        // the same type.
        public override int ViewTypeCount
        {
            // GetItemViewType casts the enum straight to int, so the list accepts those values
            // only if they run from 0 to this count minus one. For example, an enum holding just
            // the three values used here, numbered 0 to 2, gives a count of 3 and one recycling
            // slot per row type.
            get { return Enum.GetValues(typeof(ScheduleDetailstype)).Length; }
        }

        public override int GetItemViewType(int position)
        {
            return (int)scheduleDetailList[position].ScheduleDetailsType;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ScheduleDetailListHeaderItems item = scheduleDetailList[position];
            view = convertView;
            var holder = default(ScheduleDetailListHolder);
            try
            {
                // A recycled row is reused only when its Tag holds this holder type. Otherwise the
                // row is inflated afresh below, and the convertView is dropped.
                if (view != null)
                {
                    holder = view.Tag as ScheduleDetailListHolder;
                }

                if (holder == null)
                {
                    holder = new ScheduleDetailListHolder();
                    // Layout inflation, view lookups, fonts and colours depend only on the row
                    // type, so they run once per new row. Click handlers are attached here for the
                    // same reason: a recycled row keeps its single handler instead of gaining
                    // another one on each bind, and the handler finds its item through the
                    // position Tag that binding refreshes.
                    switch (item.ScheduleDetailsType)
                    {
                        case ScheduleDetailstype.Description:
                            view = LayoutInflater.From(activity).Inflate(Resource.Layout.lyt_session_details, null);
                            holder.lyt_txt_description = view.FindViewById<RelativeLayout>(Resource.Id.lyt_txt_description);
                            holder.webview = view.FindViewById<global::Android.Webkit.WebView>(Resource.Id.webview);
                            holder.lytDescription = view.FindViewById<LinearLayout>(Resource.Id.lyt_Description);
                            break;
                        case ScheduleDetailstype.Speaker:
                            view = LayoutInflater.From(activity).Inflate(Resource.Layout.lyt_speaker_list_row, null);
                            holder.peopleDp = view.FindViewById<ImageView>(Resource.Id.img_speaker_dp);
                            holder.peopleName = view.FindViewById<TextView>(Resource.Id.txt_speakers_name);
                            holder.peopleName.SetTypeface(FontFactory.GetGothamMedium(this.activity), TypefaceStyle.Normal);
                            holder.peopleName.SetTextColor(activity.Resources.GetColor(Resource.Color.txt_navigation_header));
                            holder.peopleDesigntation = view.FindViewById<TextView>(Resource.Id.txt_speakers_designation);
                            holder.peopleDesigntation.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                            holder.peopleDesigntation.SetTextColor(activity.Resources.GetColor(Resource.Color.txt_header));
                            holder.peopleLocation = view.FindViewById<TextView>(Resource.Id.txt_speakers_company);
                            holder.peopleLocation.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                            holder.peopleLocation.SetTextColor(activity.Resources.GetColor(Resource.Color.txt_header));
                            holder.addpeopleImgView = view.FindViewById<ImageView>(Resource.Id.img_speakers_add);
                            // SrcAtop tints the add/remove icon with the navigation bar colour
                            // while keeping the icon's shape.
                            holder.addpeopleImgView.SetColorFilter(Utils.TopNavBackgroundColor, global::Android.Graphics.PorterDuff.Mode.SrcAtop);
                            holder.addpeopleImgView.Click += SpeakerItemClick;
                            holder.lytEmptyImage = view.FindViewById<RelativeLayout>(Resource.Id.lytEmptyImage);
                            holder.txtEmptyImage = view.FindViewById<TextView>(Resource.Id.txtEmptyImage);
                            holder.txtEmptyImage.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                            holder.txtEmptyImage.SetTextColor(Utils.TopNavBackgroundColor);
                            holder.lytProfile = view.FindViewById<LinearLayout>(Resource.Id.lyt_headerProfile);
                            holder.lytProfile.Click += SpeakerDetailClick;

                            break;
                        case ScheduleDetailstype.People_are_going:
                            view = LayoutInflater.From(activity).Inflate(Resource.Layout.lyt_headerProfileRow, null);
                            holder.peopleDp = view.FindViewById<ImageView>(Resource.Id.img_msg_dp);
                            holder.peopleName = view.FindViewById<TextView>(Resource.Id.txt_people_name);
                            holder.peopleName.SetTypeface(FontFactory.GetGothamMedium(this.activity), TypefaceStyle.Normal);
                            holder.peopleName.SetTextColor(activity.Resources.GetColor(Resource.Color.txt_navigation_header));
                            holder.peopleDesigntation = view.FindViewById<TextView>(Resource.Id.txt_designation_name);
                            holder.peopleDesigntation.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                            holder.peopleDesigntation.SetTextColor(activity.Resources.GetColor(Resource.Color.txt_header));
                            holder.peopleLocation = view.FindViewById<TextView>(Resource.Id.txt_location_name);
                            holder.peopleLocation.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                            holder.peopleLocation.SetTextColor(activity.Resources.GetColor(Resource.Color.txt_header));
                            holder.lytEmptyImage = view.FindViewById<RelativeLayout>(Resource.Id.lytEmptyImage);
                            holder.txtEmptyImage = view.FindViewById<TextView>(Resource.Id.txtEmptyImage);
                            holder.txtEmptyImage.SetTypeface(FontFactory.GetGothamLight(this.activity), TypefaceStyle.Normal);
                            holder.txtEmptyImage.SetTextColor(Utils.TopNavBackgroundColor);
                            holder.lytProfile = view.FindViewById<LinearLayout>(Resource.Id.lytHeaderPeopleProfile);
                            // Attendee rows start with the profile hidden; the binding step below
                            // shows it only when the person has a name.
                            holder.lytProfile.Visibility = ViewStates.Gone;
                            holder.lytProfile.Click += lytProfileClick;

                            break;
                        default:
                            break;
                    }
                    // Saving the holder in the Tag is what lets the next reuse of this row skip
                    // inflation and FindViewById.
                    view.Tag = holder;
                }

                // Binding runs on every call, for both new and recycled rows. Each path must
                // therefore set every value it shows; a value left unset would keep the text or
                // visibility of whatever row last used this view.
                switch (item.ScheduleDetailsType)
                {
                    case ScheduleDetailstype.Description:
                        // The block named lyt_txt_description is hidden on every bind. Only the
                        // web view container lytDescription switches with the description text.
                        holder.lyt_txt_description.Visibility = ViewStates.Gone;
                        if (string.IsNullOrEmpty(item.ScheduleDescription))
                        {
                            holder.lytDescription.Visibility = ViewStates.Gone;
                        }

                        else
                        {
                            holder.lytDescription.Visibility = ViewStates.Visible;
                            // for Webview
                            string mime = "text/html";
                            string encoding = "UTF-8";
                            // The description is wrapped in a justified paragraph. The relative
                            // link to default.css is resolved against the base URL passed to
                            // LoadDataWithBaseURL below, so the stylesheet is read from the app's
                            // assets folder.
                            string summary = "<html>\n" +
                                 "                                 <head>\n" +
                                 "                              <link rel=\"stylesheet\" href=\"default.css\">\n" +
                                 "                                </head>\n" +
                                 "                               <body><p align=justify>" + item.ScheduleDescription + "</p></body></html>";
                            holder.webview.Settings.JavaScriptEnabled = true;
                            holder.webview.Settings.DefaultFontSize = 16;
                            // The final argument is the history URL, passed as an empty string.
                            holder.webview.LoadDataWithBaseURL("file:///android_asset/", summary, mime, encoding, string.Empty);
                        }
                        break;
                    case ScheduleDetailstype.Speaker:
                        // A Speaker row with no Speaker object hides the whole profile layout and
                        // binds nothing else.
                        if (item.Speaker != null)
                        {
                            holder.lytProfile.Visibility = ViewStates.Visible;
                            if (!string.IsNullOrEmpty(item.Speaker.Photo))
                            {
                                holder.lytEmptyImage.Visibility = ViewStates.Gone;
                                holder.peopleDp.Visibility = ViewStates.Visible;
                                // When a photo path is present, the remote image is shown with the
                                // placeholder drawable passed in, and the initial badge is hidden.
                                Utils.SetRemoteImage(holder.peopleDp, item.Speaker.Photo, true, true, ContextCompat.GetDrawable(activity, Resource.Drawable.placeholder));
                            }
                            else
                            {
                                holder.lytEmptyImage.Visibility = ViewStates.Visible;
                                holder.peopleDp.Visibility = ViewStates.Gone;
                                // With no photo, a badge tinted with the navigation colour shows
                                // the first letter of the first name; for a first name "Ana" the
                                // badge reads "A".
                                var background = holder.lytEmptyImage.Background;
                                background.SetColorFilter(Utils.TopNavBackgroundColor, global::Android.Graphics.PorterDuff.Mode.SrcAtop);
                                holder.txtEmptyImage.Text = item.Speaker.LocaleFirstName.Substring(0, 1);
                            }
                            // The name is joined with a single space, so "Ana" and "Lee" give "Ana
                            // Lee".
                            holder.peopleName.Text = string.Format("{0} {1}", item.Speaker.LocaleFirstName, item.Speaker.LocaleLastName);
                            if (!string.IsNullOrEmpty(item.Speaker.LocalePosition))
                            {
                                holder.peopleDesigntation.Text = item.Speaker.LocalePosition;
                            }
                            else
                            {
                                // The text is blanked rather than left alone, so a recycled row
                                // never shows the previous speaker's position. The same applies to
                                // the company line below.
                                holder.peopleDesigntation.Text = string.Empty;
                            }
                            if (!string.IsNullOrEmpty(item.Speaker.LocaleCompany))
                            {
                                holder.peopleLocation.Text = item.Speaker.LocaleCompany;
                            }
                            else
                            {
                                holder.peopleLocation.Text = string.Empty;
                            }
                            // The icon shows the follow state: the remove icon while the user
                            // follows this speaker, the add icon otherwise. SpeakerItemClick flips
                            // this flag and redraws the list, which swaps the icon.
                            if (Convert.ToBoolean(item.Speaker.IsFollowing))
                            {
                                Utils.SetLocalImage(activity, Resource.Drawable.schedule_remove_icon, holder.addpeopleImgView);
                            }
                            else
                            {
                                Utils.SetLocalImage(activity, Resource.Drawable.schedule_add_icon, holder.addpeopleImgView);
                            }

                            // Both clickable views get the current position on every bind, because
                            // a recycled row may now stand for a different entry. SpeakerItemClick
                            // and SpeakerDetailClick read these Tags.
                            holder.addpeopleImgView.Tag = position;
                            holder.lytProfile.Tag = position;
                        }
                        else
                        {

                            holder.lytProfile.Visibility = ViewStates.Gone;
                        }
                        break;

                    case ScheduleDetailstype.People_are_going:
                        // The profile is hidden only when both names are empty. A first name alone
                        // still shows, with a trailing space, for example "Ana ".
                        if (string.IsNullOrEmpty(item.By.LocaleFirstName) && string.IsNullOrEmpty(item.By.LocaleLastName))
                        {
                            holder.lytProfile.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            holder.lytProfile.Visibility = ViewStates.Visible;
                            holder.peopleName.Text = string.Format("{0} {1}", item.By.LocaleFirstName, item.By.LocaleLastName);
                            holder.lytProfile.Tag = position;
                            // Attendee rows hide the company and position views when they are
                            // empty, whereas speaker rows keep those views and blank their text.
                            if (!string.IsNullOrEmpty(item.By.LocaleCompany))
                            {
                                holder.peopleLocation.Text = item.By.LocaleCompany;
                                holder.peopleLocation.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                holder.peopleLocation.Visibility = ViewStates.Gone;
                            }
                            if (!string.IsNullOrEmpty(item.By.LocalePosition))
                            {
                                holder.peopleDesigntation.Text = item.By.LocalePosition;
                                holder.peopleDesigntation.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                holder.peopleDesigntation.Visibility = ViewStates.Gone;
                            }
                            if (!string.IsNullOrEmpty(item.By.ImagePath))
                            {
                                holder.lytEmptyImage.Visibility = ViewStates.Gone;
                                holder.peopleDp.Visibility = ViewStates.Visible;
                                Utils.SetRemoteImage(holder.peopleDp, item.By.ImagePath, true, false, ContextCompat.GetDrawable(activity, Resource.Drawable.placeholder));
                            }
                            else
                            {
                                holder.lytEmptyImage.Visibility = ViewStates.Visible;
                                holder.peopleDp.Visibility = ViewStates.Gone;
                                var background = holder.lytEmptyImage.Background;
                                background.SetColorFilter(Utils.TopNavBackgroundColor, global::Android.Graphics.PorterDuff.Mode.SrcAtop);
                                holder.txtEmptyImage.Text = item.By.LocaleFirstName.Substring(0, 1);
                            }

                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the method still returns view, which may be the
                // convertView or a row that was only partly bound.
                Utility.ExceptionHandler(Class.Name, "GetView", ex);
            }
            return view;
        }

        /// <summary>
        /// Opens the profile of the attendee whose row was tapped. The row is found through the
        /// position stored in the profile layout's Tag during binding.
        /// </summary>
        public void lytProfileClick(object sender, EventArgs e)
        {


            try
            {
                var lay = (LinearLayout)sender;
                var position = (int)lay.Tag;
                // Unregistered users are sent to sign-up, and the method returns before any
                // profile is opened.
                if (!SharedPreferences.Instance.IsRegisteredUser)
                {
                    Utils.NavigateToSignUp(activity);
                    return;
                }
                var profileActivity = new Intent(this.activity, typeof(UserProfileActivity));
                // The attendee's By object travels as JSON under the "User" extra, so the
                // receiving activity must deserialize it from that key.
                profileActivity.PutExtra("User", JsonConvert.SerializeObject(scheduleDetailList[position].By));
                activity.StartActivity(profileActivity);
                // The enter transition is applied after StartActivity, once the new activity has
                // been launched.
                Utils.EnterAnim(activity);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "lytProfileClick", ex);
            }
        }

        /// <summary>
        /// Opens the detail screen for the tapped speaker, passing the Speaker serialized as JSON
        /// under "speaker_item". Unlike the other two handlers, it does not check whether the user
        /// is registered.
        /// </summary>
        public void SpeakerDetailClick(object sender, EventArgs e)
        {
            try
            {
                var lay = (LinearLayout)sender;
                var position = (int)lay.Tag;

                var speakerDetail = new Intent(this.activity, typeof(SpeakerDetailActivity));
                speakerDetail.PutExtra("speaker_item", JsonConvert.SerializeObject(scheduleDetailList[position].Speaker));
                activity.StartActivity(speakerDetail);
                Utils.EnterAnim(activity);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "SpeakerDetailClick", ex);
            }
        }


        /// <summary>
        /// Toggles following for the speaker whose add/remove icon was tapped. The order of checks
        /// is: registration, then network, then that the row is a speaker row with a user id; only
        /// then is the request sent.
        /// </summary>
        public void SpeakerItemClick(object sender, EventArgs e)
        {
            try
            {
                if (!SharedPreferences.Instance.IsRegisteredUser)
                {
                    Utils.NavigateToSignUp(activity);
                    return;
                }
                // Without a network the tap is ignored, and no message is shown.
                if (!Utils.IsNetworkAvailable)
                {
                    return;
                }
                var position = (int)(sender as ImageView).Tag;
                var item = scheduleDetailList[position];
                if (item.ScheduleDetailsType == ScheduleDetailstype.Speaker)
                {
                    // A speaker without an AspNetUserId cannot be followed, so no request is sent
                    // and the icon stays as it is.
                    if (string.IsNullOrEmpty(item.Speaker.AspNetUserId))
                    {
                        return;
                    }
                    using (SpeakerService speakerService = new SpeakerService())
                    {
                        // The returned task is not awaited. The local flag is flipped right away,
                        // so the icon changes without waiting for the server.
                        Task followTask = speakerService.FollowUnFollow(item.Speaker.AspNetUserId);
                        item.Speaker.IsFollowing = !item.Speaker.IsFollowing;
                        scheduleDetailList[position].Speaker = item.Speaker;
                        // Redraws the visible rows, so GetView picks the icon that matches the new
                        // IsFollowing value.
                        NotifyDataSetChanged();
                    }
                }
            }
            catch (Exception ex)
            {

                // Unlike the other handlers, this one writes its errors to the console error
                // stream instead of Utility.ExceptionHandler.
                Console.Error.WriteLine("Exception in Add speaker click-->{0}", ex);
            }

        }

        /// <summary>
        /// Builds the sticky header for the group that the given position belongs to. It reuses a
        /// recycled header through its holder Tag in the same way GetView does.
        /// </summary>
        public View GetHeaderView(int position, View convertView, ViewGroup parent)
        {
            ScheduleDetailListHeaderItems item = scheduleDetailList[position];
            view = convertView;
            var holder = default(ScheduleDetailListHeaderHolder);
            try
            {
                if (view != null)
                {
                    holder = view.Tag as ScheduleDetailListHeaderHolder;
                }

                if (holder == null)
                {
                    holder = new ScheduleDetailListHeaderHolder();
                    view = LayoutInflater.From(activity).Inflate(Resource.Layout.lyt_session_header, null);
                    holder.header = view.FindViewById<TextView>(Resource.Id.schedule_header_text);
                    holder.header.SetTypeface(FontFactory.GetGothamMedium(this.activity), TypefaceStyle.Normal);
                    holder.header.SetTextColor(activity.Resources.GetColor(Resource.Color.txt_headerbar));
                    holder.txtViewAll = view.FindViewById<TextView>(Resource.Id.schedule_header_viewall_text);
                    holder.txtViewAll.SetTypeface(FontFactory.GetGothamMedium(this.activity), TypefaceStyle.Normal);
                    holder.txtViewAll.SetTextColor(activity.Resources.GetColor(Resource.Color.txt_header));
                    holder.lytHeader = view.FindViewById<LinearLayout>(Resource.Id.schedule_header);
                    view.Tag = holder;
                }
                // An empty Headerkey hides the header layout, so those rows appear without a
                // visible header.
                if (!string.IsNullOrEmpty(item.Headerkey))
                {
                    holder.lytHeader.Visibility = ViewStates.Visible;

                    // Both branches hide the view-all label, so it stays hidden for every row
                    // type.
                    if (item.ScheduleDetailsType == ScheduleDetailstype.People_are_going)
                    {
                        holder.txtViewAll.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        holder.txtViewAll.Visibility = ViewStates.Gone;
                    }

                    // A Speaker group whose listCount is 1 shows the schedule_label_speaker
                    // string; every other group shows its Headerkey as the header text.
                    if (item.ScheduleDetailsType == ScheduleDetailstype.Speaker && item.listCount == 1)
                    {
                        holder.header.Text = activity.Resources.GetString(Resource.String.schedule_label_speaker);
                    }

                    else
                    {
                        holder.header.Text = item.Headerkey;
                    }
                }
                else
                {
                    // A hidden header also gets a white background.
                    holder.lytHeader.Visibility = ViewStates.Gone;
                    holder.lytHeader.SetBackgroundColor(global::Android.Graphics.Color.White);
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "GetHeaderView", ex);
            }
            return view;

        }

        /// <summary>
        /// The sticky list puts neighbouring rows that return the same Headerkey under one header,
        /// so rows meant to share a header must sit next to each other in the list.
        /// </summary>
        public string GetHeaderId(int position)
        {
            return scheduleDetailList[position].Headerkey;
        }

        #endregion

        #region Holder Class

        /// <summary>
        /// Caches the child views of one detail row. Which properties are set depends on the row
        /// type: Description rows fill only lyt_txt_description, webview and lytDescription;
        /// attendee rows fill the people views but not addpeopleImgView; Speaker rows fill all the
        /// people views.
        /// </summary>
        class ScheduleDetailListHolder : Java.Lang.Object
        {
            #region Declaration
            public ImageView peopleDp
            {
                get;
                set;
            }

            public TextView peopleName
            {
                get;
                set;
            }
            public TextView peopleDesigntation
            {
                get;
                set;
            }
            public TextView peopleLocation
            {
                get;
                set;
            }
            public ImageView addpeopleImgView
            {
                get;
                set;
            }

            public LinearLayout lytProfile
            {
                get;
                set;
            }

            public RelativeLayout lytEmptyImage
            {
                get;
                set;
            }
            public TextView txtEmptyImage
            {
                get;
                set;
            }
            public RelativeLayout lyt_txt_description
            {
                get;
                set;
            }
            public global::Android.Webkit.WebView webview
            {
                get;
                set;
            }
            public LinearLayout lytDescription
            {
                get;
                set;
            }


            #endregion
        }
        /// <summary>
        /// Caches the title, container and view-all label of one sticky header view.
        /// </summary>
        class ScheduleDetailListHeaderHolder : Java.Lang.Object
        {
            #region Declaration
            public TextView header
            {
                get;
                set;
            }

            public LinearLayout lytHeader
            {
                get;
                set;
            }
            public TextView txtViewAll
            {
                get;
                set;
            }
            #endregion
        }

        #endregion
    }

    /// <summary>
    /// One entry of the detail list. ScheduleDetailsType decides which of the other properties
    /// GetView reads: ScheduleDescription for Description rows, Speaker for Speaker rows, and By
    /// for attendee rows.
    /// </summary>
    public class ScheduleDetailListHeaderItems : Java.Lang.Object, ICloneable
    {
        #region intialization
        public ScheduleDetailListHeaderItems()
        {
        }

        #endregion

        #region Declaration

        /// <summary>
        /// A shallow copy: the clone shares the same Speaker and By objects as the original.
        /// </summary>
        object ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public string Headerkey
        {
            get;
            set;
        }

        public Speaker Speaker
        {
            get;
            set;
        }

        public ScheduleDetailstype ScheduleDetailsType
        {
            get;
            set;
        }
        public By By
        {
            get;
            set;
        }

        public string ScheduleDescription
        {
            get;
            set;
        }


        /// <summary>
        /// Read only in GetHeaderView, and only for Speaker rows; a value of 1 switches the header
        /// text from Headerkey to the speaker string resource.
        /// </summary>
        public int listCount
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// Pages through the session schedule one date at a time. Each page gets its own sticky list
    /// with a SessionListViewAdapter, built from the sessions that fall on that page's date.
    /// </summary>
    public class SessionPagerAdapter : global::Android.Support.V4.View.PagerAdapter
    {
        private Activity context;
        List<SessionHeaderItems> items;
        public int Position;
        readonly global::Android.Views.LayoutInflater mlayoutinflator;
        private SessionListViewAdapter scheduleAdapter;
        private global::Android.Support.V4.App.Fragment _mFragment;
        /// <summary>
        /// Holds one entry per page; Count returns its length, and InstantiateItem uses the entry
        /// at the page position to filter sessions.
        /// </summary>
        private readonly List<DateTime> lstCalander;
        private int eventFeatureId;
        public SessionPagerAdapter(Activity context, List<SessionHeaderItems> _items, global::Android.Support.V4.App.Fragment frag, List<DateTime> _lstCalander, int eventFeatureId)
        {
            this.context = context;
            this.items = _items;
            this._mFragment = frag;
            this.lstCalander = _lstCalander;
            this.mlayoutinflator =
          (global::Android.Views.LayoutInflater)context.GetSystemService(global::Android.Content.Context.LayoutInflaterService);
            this.eventFeatureId = eventFeatureId;
        }
        
        /// <summary>
        /// The cast assumes every page object is the LinearLayout that InstantiateItem returns, so
        /// the root of lyt_schedule_list must be a LinearLayout.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object objectValue)
        {
            return view == (LinearLayout)objectValue;
        }

        public override int Count
        {
            get
            {
                return lstCalander.Count;
            }
        }

        View viewFooter;
        /// <summary>
        /// Inflates a page, fills its list with that date's sessions, attaches it to the container
        /// and returns the page view. The returned view is also the object that IsViewFromObject
        /// and DestroyItem receive.
        /// </summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            View itemView = mlayoutinflator.Inflate(Resource.Layout.lyt_schedule_list, container, false);
            try
            {
                StickyListHeadersListView schdeduleListView = itemView.FindViewById<StickyListHeadersListView>(Resource.Id.schedule_list);
                // Sessions are matched by exact equality with the date part of the page's entry,
                // whose time is midnight. A session therefore appears only if its SessionDate
                // carries no time of day. For example, page 1 shows the sessions whose SessionDate
                // equals the second entry's date at midnight.
                var listSessionHeader = items.Where(x => x.SessionItem.SessionDate == this.lstCalander[position].Date).ToList();


                #region
                // A new footer is inflated for each page. The viewFooter field ends up holding
                // only the footer of the most recently built page.
                viewFooter = LayoutInflater.From(context).Inflate(Resource.Layout.lyt_big_footer, null);
                schdeduleListView.AddFooterView(viewFooter);
                #endregion


                // Each page gets its own adapter; this field keeps only the one built last.
                this.scheduleAdapter = new SessionListViewAdapter(context, _mFragment, listSessionHeader, eventFeatureId);
                schdeduleListView.Adapter = scheduleAdapter;

                container.AddView(itemView);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "InstantiateItem", ex);
            }
            return itemView;
        }

        /// <summary>
        /// Detaches a page's view when the pager drops it. The cast requires the object to be the
        /// LinearLayout returned by InstantiateItem.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            try
            {
                container.RemoveView((LinearLayout)objectValue);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "DestroyItem", ex);
            }
        }
    }

    /// <summary>
    /// Shows social-media posts as date-and-message cards, and opens a detail activity for the
    /// tapped post. Row views are reused through the same holder-in-Tag pattern as the detail list.
    /// </summary>
    public class FBFeedsListViewAdapter : BaseAdapter<FBData>
    {
        View view;
        Activity context;
        private SocialMedia objSocialMedia;
        List<FBData> listFB = new List<FBData>();
        /// <summary>
        /// Overwritten with the current row at the start of every GetView call. It holds only the
        /// row being bound, not a selection.
        /// </summary>
        FBData item = new FBData();
        public FBFeedsListViewAdapter(Activity context, List<FBData> listFb, SocialMedia objSocailMedia)
        {
            this.context = context;
            this.listFB = listFb;
            this.objSocialMedia = objSocailMedia;
        }

        public override int Count
        {
            get { return listFB.Count; }
        }

        public override FBData this[int index]
        {
            get
            {
                return listFB == null ? null : listFB[index];
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            item = listFB[position];
            view = convertView;
            try
            {
                var holder = default(FBHolder);
                if (view != null)
                {
                    holder = view.Tag as FBHolder;
                }

                if (holder == null)
                {
                    holder = new FBHolder();
                    view = LayoutInflater.From(context).Inflate(Resource.Layout.lyt_card_social_media_layout, null);
                    holder.txtFBPostDate = view.FindViewById<TextView>(Resource.Id.txt_date);
                    holder.txtFBPostDate.SetTypeface(FontFactory.GetGothamMedium(this.context), TypefaceStyle.Normal);
                    holder.txtFBPostTitle = view.FindViewById<TextView>(Resource.Id.txtPostMessage);
                    holder.txtFBPostTitle.SetTypeface(FontFactory.GetGothamMedium(this.context), TypefaceStyle.Normal);
                    holder.lyt_FBPost = view.FindViewById<LinearLayout>(Resource.Id.lyt_PostMessage);
                    // The click handler is attached once, when the card is inflated; the position
                    // Tag set during binding tells the handler which post was tapped.
                    holder.lyt_FBPost.Click += SocialMediaDetailRowClick;
                    view.Tag = holder;
                }

                // Posts without a message hide the card.
                if (item.message != null)
                {
                    holder.lyt_FBPost.Visibility = ViewStates.Visible;
                    holder.txtFBPostTitle.Text = item.message;

                    try
                    {
                        // The timestamp is parsed with the current culture. The day is shown as
                        // two digits above the short month name, so the 5th of a month reads "05"
                        // on the first line. A bad timestamp only skips the date text; the message
                        // stays shown.
                        holder.txtFBPostDate.Text = string.Format("{0}\n{1}", Convert.ToDateTime(item.created_time).ToString("dd"), Convert.ToDateTime(item.created_time).ToString("MMM"));
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Exception SocialMedia FB ListViewAdapter-->{0}", ex);
                    }
                }
                else
                {
                    holder.lyt_FBPost.Visibility = ViewStates.Gone;
                }
                // The position is written on every bind, including for hidden cards, so a recycled
                // card always points at its current row.
                holder.lyt_FBPost.Tag = position;
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "GetView", ex);
            }
            return view;

        }
        /// <summary>
        /// Passes the tapped post under "list" and the adapter's SocialMedia object under
        /// "objSocial", both serialized as JSON, to the detail activity.
        /// </summary>
        void SocialMediaDetailRowClick(object sender, EventArgs e)
        {
            try
            {
                var position = (int)(sender as LinearLayout).Tag;
                var detail = new Intent(context, typeof(FacebookRssDetailActivity));
                detail.PutExtra("list", JsonConvert.SerializeObject(listFB[position]));
                detail.PutExtra("objSocial", JsonConvert.SerializeObject(objSocialMedia));
                context.StartActivity(detail);
                Utils.EnterAnim(context);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(Class.Name, "SocialMediaDetailRowClick", ex);
            }
        }
        /// <summary>
        /// Holds the views of one post card. GetView fills txtFBPostDate, txtFBPostTitle and
        /// lyt_FBPost when it inflates the card.
        /// </summary>
        class FBHolder : Java.Lang.Object
        {
            public TextView txtFBPostDate
            {
                get;
                set;
            }

            public TextView txtFBPostTitle
            {
                get;
                set;
            }

            public TextView txtFBPostMonth
            {
                get;
                set;
            }

            public LinearLayout lyt_FBPost
            {
                get;
                set;
            }
        }
    }
}
