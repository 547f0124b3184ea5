/*
 * Shows one conference session on an Android screen: its title, start and end times, location,
 * rating link and yes/no/maybe attendance answer, with a sticky-header list below for description,
 * speakers and attendees. OnCreate inflates and styles a header view, adds it to the list, and
 * calls init; OnResume attaches the click handlers and calls init again, and OnPause detaches
 * them. init reads the session from the local SQL store, fills the header, restores the answer
 * highlight from the stored option, and may fetch attendees before BindData flattens the sections
 * into adapter rows. Answer taps repaint the three buttons at once and send the choice through
 * SessionService; only a successful save writes the option back to the local session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using com.refractored.components.stickylistheaders;
using CalvaZo.Lib.Service;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class ScheduleDetailsActivity : BaseActivity
    {
        /// <summary>
        /// Session key taken from the "id" intent extra; init looks the session up with it and the
        /// edit menu item passes it on unchanged.
        /// </summary>
        string sessionId;
        Toolbar toolbar;
        Session session;
        RelativeLayout venuLoc, lytRating, lytGoing;
        LinearLayout lytSchedule, lytLoader;
        /// <summary>
        /// Which attendance answer is currently highlighted. init sets these from the stored
        /// option. Each click handler sets its own flag and clears the other two, so at most one is
        /// true after any handler finishes.
        /// </summary>
        bool yes = false, no = false, maybe = false;
        /// <summary>
        /// Attendees returned by the service, cut to the first four. It stays null until LoadAPI
        /// succeeds, and it keeps its previous value when a later call fails.
        /// </summary>
        List<By> lstSesstionAttendee;
        /// <summary>
        /// Section lists keyed by section type. The dictionary lives as long as the activity, so
        /// each BindData run replaces a section by key instead of adding a second entry for it.
        /// </summary>
        Dictionary<ScheduleDetailstype, List<ScheduleDetailListHeaderItems>> dicSessionDetails = new Dictionary<ScheduleDetailstype, List<ScheduleDetailListHeaderItems>>();
        SessionDetailListViewAdapter summitAdapter;
        StickyListHeadersListView summitListVew;
        /// <summary>
        /// Flat row list handed to the adapter. It holds one row per item in every section, in the
        /// dictionary's enumeration order.
        /// </summary>
        List<ScheduleDetailListHeaderItems> _scheduleDetailListHeaderItems;
        List<ScheduleDetailListHeaderItems> ScheduleDetailDescriptionItems;
        List<ScheduleDetailListHeaderItems> ScheduleDetailSpeakerItems;
        List<ScheduleDetailListHeaderItems> ScheduleDetailAttendenceItems;
        TextView summitType, summitName, startTime, startTimeIcon, endTime, endTimeIcon, txtIcon, txtLocation,locationIcon, rating, ratingIcon, locationTxt, locationTxtIcon, txtGoing, yesTxt, noTxt, mayBeTxt;
        View summitHeaderView;
        ImageView imgStartTime, imgEndTime, imgRating, imgLocation;
        /// <summary>
        /// Scratch references reused by each recolouring step. Every step overwrites them before
        /// use, so they carry no meaning between calls.
        /// </summary>
        LayerDrawable bgDrawable;
        GradientDrawable bgShape;
        LinearLayout lnlLocation;
        /// <summary>
        /// Current event, looked up in OnCreate after init has been started. BindData reads this
        /// field to decide whether the attendee section is shown, while init does its own separate
        /// lookup.
        /// </summary>
        Event objEvent;
        /// <summary>
        /// Only used in OnResume, where a dialog still held here is cancelled before the screen is
        /// refreshed.
        /// </summary>
        global::Android.App.Dialog dialog;

        // ----------------------------------------------------------------------------------------------------------------

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // The base call and the layout must come before any FindViewById, because the
                // lookups below search the inflated content view.
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.ScheduleDetailsLayout);
                toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                SetUpActionBar();
                // The session id arrives as the "id" string extra. A missing extra leaves it null,
                // and init then finds no session.
                sessionId = Intent.GetStringExtra("id");
                System.Console.Error.WriteLine("session id-->{0}", sessionId);
                // The header is inflated with no parent, so its views are reached through
                // summitHeaderView rather than the activity. It only appears on screen once
                // AddHeaderView attaches it to the list.
                summitHeaderView = LayoutInflater.Inflate(Resource.Layout.ScheduleDetailHeader, null);
                lytGoing = summitHeaderView.FindViewById<RelativeLayout>(Resource.Id.lytGoing);
                lytSchedule = summitHeaderView.FindViewById<LinearLayout>(Resource.Id.lytSchedule);
                lytSchedule.SetBackgroundColor(Utils.TopNavBackgroundColor);
                lnlLocation = summitHeaderView.FindViewById<LinearLayout>(Resource.Id.lnlLocation);
                summitListVew = FindViewById<StickyListHeadersListView>(Resource.Id.summitListVew);
                summitType = summitHeaderView.FindViewById<TextView>(Resource.Id.summitType);
                summitType.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
                summitType.SetTextColor(Utils.TopNavBarForegroundColor);
                lytLoader = FindViewById<LinearLayout>(Resource.Id.lytLoader);
                // The loader covers the screen until BindData finishes and hides it. If no session
                // is found or an exception stops the work first, it stays visible.
                lytLoader.Visibility = ViewStates.Visible;
                lytLoader.SetBackgroundColor(Color.White);
                // The loader view is looked up and checked before use, so a layout without it
                // still works. The animated GIF is only attached when the view exists.
                if (FindViewById<AnimatedGifImageView>(Resource.Id.loader) != null)
                {
                    FindViewById<AnimatedGifImageView>(Resource.Id.loader).setAnimatedGif(this, Resource.Drawable.CarouselGif, AnimatedGifImageView.ScaleType.FIT_CENTER);
                }
                imgStartTime = summitHeaderView.FindViewById<ImageView>(Resource.Id.imgStartTime);
                imgStartTime.SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);
                txtIcon = summitHeaderView.FindViewById<TextView>(Resource.Id.txtIcon);
                txtIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                txtIcon.Text = Strings.GetString("FilledCircle");
                txtIcon.SetTextColor(Color.Orange);
                imgEndTime = summitHeaderView.FindViewById<ImageView>(Resource.Id.imgEndTime);
                imgEndTime.SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);
                imgLocation = summitHeaderView.FindViewById<ImageView>(Resource.Id.imgLocation);
                imgLocation.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                imgRating = summitHeaderView.FindViewById<ImageView>(Resource.Id.imgRating);
                imgRating.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                summitName = summitHeaderView.FindViewById<TextView>(Resource.Id.summitName);
                summitName.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                summitName.SetTextColor(Utils.TopNavBarForegroundColor);
                startTime = summitHeaderView.FindViewById<TextView>(Resource.Id.startTime);
                startTime.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
                startTime.SetTextColor(Utils.TopNavBarForegroundColor);
                startTimeIcon = summitHeaderView.FindViewById<TextView>(Resource.Id.startTimeIcon);
                startTimeIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                startTimeIcon.Text = Strings.GetString("Clock");
                startTimeIcon.SetTextColor(Utils.TopNavBarForegroundColor);
                endTime = summitHeaderView.FindViewById<TextView>(Resource.Id.endTime);
                endTime.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
                endTime.SetTextColor(Utils.TopNavBarForegroundColor);
                endTimeIcon = summitHeaderView.FindViewById<TextView>(Resource.Id.endTimeIcon);
                endTimeIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                endTimeIcon.Text = Strings.GetString("EndTime");
                endTimeIcon.SetTextColor(Utils.TopNavBarForegroundColor);
                txtLocation = summitHeaderView.FindViewById<TextView>(Resource.Id.txtLocation);
                txtLocation.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
                txtLocation.SetTextColor(Utils.TopNavBarForegroundColor);
                locationTxtIcon = summitHeaderView.FindViewById<TextView>(Resource.Id.locationTxtIcon);
                locationTxtIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                locationTxtIcon.Text = Strings.GetString("Location");
                locationTxtIcon.SetTextColor(Utils.TopNavBackgroundColor);
                locationIcon = summitHeaderView.FindViewById<TextView>(Resource.Id.locationIcon);
                locationIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                locationIcon.Text = Strings.GetString("Location");
                locationIcon.SetTextColor(Utils.TopNavBarForegroundColor);
                locationIcon.Visibility = ViewStates.Gone;
                txtGoing = summitHeaderView.FindViewById<TextView>(Resource.Id.txtGoing);
                txtGoing.SetTypeface(FontFactory.GetGothamBook(this), TypefaceStyle.Normal);
                txtGoing.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                rating = summitHeaderView.FindViewById<TextView>(Resource.Id.rating);
                rating.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                rating.SetTextColor(Utils.TopNavBackgroundColor);
                ratingIcon = summitHeaderView.FindViewById<TextView>(Resource.Id.ratingIcon);
                ratingIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                ratingIcon.Text = Strings.GetString("FilledStar");
                ratingIcon.SetTextColor(Utils.TopNavBackgroundColor);
                locationTxt = summitHeaderView.FindViewById<TextView>(Resource.Id.locationTxt);
                locationTxt.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                locationTxt.SetTextColor(Utils.TopNavBackgroundColor);
                yesTxt = summitHeaderView.FindViewById<TextView>(Resource.Id.yesTxt);
                noTxt = summitHeaderView.FindViewById<TextView>(Resource.Id.noTxt);
                mayBeTxt = summitHeaderView.FindViewById<TextView>(Resource.Id.mayBeTxt);
                yesTxt.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                noTxt.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                mayBeTxt.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                venuLoc = summitHeaderView.FindViewById<RelativeLayout>(Resource.Id.venuLoc);
                lytRating = summitHeaderView.FindViewById<RelativeLayout>(Resource.Id.lytRating);
                // Passing false makes the header row unselectable, so taps on it are handled only
                // by its own child views.
                summitListVew.AddHeaderView(summitHeaderView, null, false);
                summitListVew.Background = null;

                 // Each answer's background is a layer list holding a shape under its own layer
                 // id: shape_id for yes, shape_id2 for no, shape_id3 for maybe. Any colour filter
                 // is cleared here. A background that is not a LayerDrawable makes the cast throw,
                 // and the catch below handles it.
                 LayerDrawable backgroundYesText = (LayerDrawable)yesTxt.Background;
                GradientDrawable itemYes = (GradientDrawable)backgroundYesText.FindDrawableByLayerId(Resource.Id.shape_id);
                itemYes.ClearColorFilter();
                LayerDrawable backgroundNoText = (LayerDrawable)noTxt.Background;
                GradientDrawable itemNo = (GradientDrawable)backgroundNoText.FindDrawableByLayerId(Resource.Id.shape_id2);
                itemNo.ClearColorFilter();
                LayerDrawable backgroundMayBeText = (LayerDrawable)mayBeTxt.Background;
                GradientDrawable itemMb = (GradientDrawable)backgroundMayBeText.FindDrawableByLayerId(Resource.Id.shape_id3);
                itemMb.ClearColorFilter();

                // init is async void, so OnCreate does not wait for it. The event lookup and
                // visibility change below run while init may still be awaiting the attendee
                // request.
                init();

                // Reads every stored event and keeps the one whose Id matches Utility.EventId.
                // When no event matches, objEvent is null and the attendance row is hidden.
                objEvent = SQLClient<Event>.Instance.GetAll().ToList().Where(x => x.Id == Utility.EventId).FirstOrDefault();
                if (objEvent != null && objEvent.EnableParticipant)
                {
                    lytGoing.Visibility = ViewStates.Visible;

                }
                else
                {
                    lytGoing.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the rest of OnCreate and is only reported through
                // ExceptionHandler. The activity stays open with whatever was set up before the
                // failure.
                Utility.ExceptionHandler(this.Class.Name, "OnCreate", ex);
            }
        }

        /// <summary>
        /// Refreshes the whole screen from local data and runs again on every resume. On a fresh
        /// start, OnCreate and then OnResume each call it, so it runs twice.
        /// </summary>
        public async void init()
        {
            try
            {
                // When no session has this id, nothing below runs: the header keeps its layout
                // text and the loader stays up, because only BindData hides it.
                session = SQLClient<Session>.Instance.GetById(sessionId);

                if (session != null)
                {
                    summitName.Text = session.LocaleTitle;
                    // The time of day is stored as a span added to the session's date. For
                    // example, a date at midnight plus a StartTime of 13:45 gives 01:45 PM with an
                    // English culture.
                    startTime.Text = session.SessionDate.AddTicks(session.StartTime.Ticks).ToString("hh:mm tt");
                    endTime.Text = session.SessionDate.AddTicks(session.EndTime.Ticks).ToString("hh:mm tt");
                    if (!string.IsNullOrEmpty(session.Location))
                    {
                        // The location icon glyph is placed first in the text so that SetSpan can
                        // give the first character the icon font and the rest the text font.
                        txtLocation.Text = string.Format("{0} \0 {1}", Strings.GetString("Location"), session.Location);
                        SetSpan();
                        lnlLocation.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        lnlLocation.Visibility = ViewStates.Gone;
                    }
                    // The three answers are cleared first, flags, text colours and shapes, so a
                    // stale answer does not survive when init runs again from OnResume.
                    yes = no = maybe = false;
                    // Each tuple pairs an answer view with the layer id of its shape, matching the
                    // ids used in OnCreate and in the click handlers.
                    foreach (var (answer, layer) in new[] { (yesTxt, Resource.Id.shape_id), (noTxt, Resource.Id.shape_id2), (mayBeTxt, Resource.Id.shape_id3) })
                    {
                        answer.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                        ((GradientDrawable)((LayerDrawable)answer.Background).FindDrawableByLayerId(layer)).ClearColorFilter();
                    }
                    // session.Option holds the last answer saved through SaveResponse. An option
                    // value outside these three cases leaves all answers in the cleared state set
                    // above.
                    switch (session.Option)
                    {
                        case (int)AttendeesOptions.No:
                            // no. change
                            bgDrawable = (LayerDrawable)noTxt.Background;
                            bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id2);
                            bgShape.ClearColorFilter();
                            bgShape.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                            no = true;
                            noTxt.SetTextColor(Utils.TopNavBarForegroundColor);
                            break;
                        case (int)AttendeesOptions.Yes:
                            // yes. change
                            bgDrawable = (LayerDrawable)yesTxt.Background;
                            bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id);
                            bgShape.ClearColorFilter();
                            bgShape.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                            yes = true;
                            yesTxt.SetTextColor(Utils.TopNavBarForegroundColor);
                            break;
                        case (int)AttendeesOptions.MayBe:
                            // may be. change
                            bgDrawable = (LayerDrawable)mayBeTxt.Background;
                            bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id3);
                            bgShape.ClearColorFilter();
                            bgShape.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                            maybe = true;
                            mayBeTxt.SetTextColor(Utils.TopNavBarForegroundColor);
                            break;
                    }
                    //check for enable participant
                    Event objEvent = SQLClient<Event>.Instance.GetById(Utility.EventId.ToString());                  

                    if (objEvent.EnableParticipant)
                    {
                        // Attendees are fetched only when the event allows participants. BindData
                        // runs after the request completes, and LoadAPI handles its own failures,
                        // so BindData still runs when the request fails.
                        await LoadAPI();
                    }                    
                    BindData();
                    
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "init", ex);
            }
        }

        /// <summary>
        /// Gives the first character of the location text the icon font and the remainder the light
        /// text font. For a 20-character text, the icon span covers [0,1) and the text span covers
        /// [1,20).
        /// </summary>
        private void SetSpan()
        {
            try
            {
                int locLen = txtLocation.Text.Length;

                // Empty text is skipped, because the first span needs at least one character to
                // cover.
                if (locLen > 0)
                {
                    global::Android.Text.SpannableStringBuilder SB = new global::Android.Text.SpannableStringBuilder(txtLocation.Text + "");
                    SB.SetSpan(new CustomTypeFaceSpan("", FontFactory.GetFontAwesome(this)), 0, 1, global::Android.Text.SpanTypes.ExclusiveInclusive);
                    SB.SetSpan(new CustomTypeFaceSpan("", FontFactory.GetGothamLight(this)), 1, locLen, global::Android.Text.SpanTypes.ExclusiveInclusive);
                    // TextFormatted replaces the plain text with the spanned copy, so the two
                    // fonts show together in one view.
                    txtLocation.TextFormatted = SB;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "SetSpan", ex);
            }
        }

        // ----------------------------------------------------------------------------------------------------------------------

        async Task LoadAPI()
        {
            SessionService _SessionService;
            JResponse objJResponse;
            try
            {               
                _SessionService = new SessionService();
                // Asks the service for this session's attendee list, using the session that init
                // has already loaded.
                objJResponse = await _SessionService.GetSessionAttendees(session.Id.ToString());
                if (objJResponse != null)
                {
                    if (objJResponse.Status == Constants.SUCCESS_CODE)
                    {
                        // Only the first four attendees from the deserialised result are kept, and
                        // listCount and the header text count only those.
                        lstSesstionAttendee = Utility.Deserialise<By>(objJResponse.Result.ToString()).Take(4).ToList();                        
                    }
                    else
                    {
                        // A non-success status is only logged. The attendee list keeps its
                        // previous value, so BindData may show an earlier result or no attendee
                        // section.
                        System.Console.Error.WriteLine("api error--->"+ objJResponse.ErrorMessage);
                    }
                }
                else
                {
                    // A null response means the call returned nothing, so the user gets the
                    // generic API error alert.
                    Utility.SimpleDialog(this, this.Resources.GetString(Resource.String.alert), this.Resources.GetString(Resource.String.api_error));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so that init can go on to BindData.
                System.Console.Error.WriteLine(ex.ToString());
            }
        }

        // ----------------------------------------------------------------------------------------------------------------------

        private void BindData()
        {
            try
            {
                // The description section always holds a single row carrying the localised
                // description. It is built only when that description is non-empty.
                if (!string.IsNullOrEmpty(session.LocaleDescription))
                {
                    ScheduleDetailDescriptionItems = new List<ScheduleDetailListHeaderItems>();
                    ScheduleDetailDescriptionItems.Add(new ScheduleDetailListHeaderItems()
                    {
                        ScheduleDescription = session.LocaleDescription,
                    });
                    if (ScheduleDetailDescriptionItems.Count > 0 && ScheduleDetailDescriptionItems != null)
                    {
                        // Replacing by key keeps exactly one entry per section, however many times
                        // init runs.
                        if (dicSessionDetails.ContainsKey(ScheduleDetailstype.Description))
                        {
                            dicSessionDetails[ScheduleDetailstype.Description] = ScheduleDetailDescriptionItems;
                        }
                        else
                        {
                            dicSessionDetails.Add(ScheduleDetailstype.Description, ScheduleDetailDescriptionItems);
                        }
                    }
                }

                // One row is made per speaker, in the order of session.Speaker.
                if ((session.Speaker != null) && (session.Speaker.Count > 0))
                {
                    ScheduleDetailSpeakerItems = new List<ScheduleDetailListHeaderItems>();
                    for (int i = 0; i < session.Speaker.Count; i++)
                    {
                        ScheduleDetailSpeakerItems.Add(new ScheduleDetailListHeaderItems()
                        {
                            Speaker = session.Speaker[i],
                        });
                    }

                    if (ScheduleDetailSpeakerItems.Count > 0 && ScheduleDetailSpeakerItems != null)
                    {
                        if (dicSessionDetails.ContainsKey(ScheduleDetailstype.Speaker))
                        {
                            dicSessionDetails[ScheduleDetailstype.Speaker] = ScheduleDetailSpeakerItems;
                        }
                        else
                        {
                            dicSessionDetails.Add(ScheduleDetailstype.Speaker, ScheduleDetailSpeakerItems);
                        }
                    }
                }
                // The attendee section needs a non-empty fetched list and the event field from
                // OnCreate with participants enabled. During the first init call, that field may
                // still be unset.
                if ((lstSesstionAttendee != null) && (lstSesstionAttendee.Count > 0) && objEvent != null && objEvent.EnableParticipant)
                {
                    ScheduleDetailAttendenceItems = new List<ScheduleDetailListHeaderItems>();
                    for (int i = 0; i < lstSesstionAttendee.Count; i++)
                    {
                        ScheduleDetailAttendenceItems.Add(new ScheduleDetailListHeaderItems()
                        {
                            By = lstSesstionAttendee[i],
                        });
                    }

                    if (ScheduleDetailAttendenceItems != null && ScheduleDetailAttendenceItems.Count > 0)
                    {
                        if (dicSessionDetails.ContainsKey(ScheduleDetailstype.People_are_going))
                        {
                            dicSessionDetails[ScheduleDetailstype.People_are_going] = ScheduleDetailAttendenceItems;
                        }
                        else
                        {
                            dicSessionDetails.Add(ScheduleDetailstype.People_are_going, ScheduleDetailAttendenceItems);
                        }
                    }
                }

                // Rows are flattened into new items. Each copy carries its section's heading in
                // Headerkey, the section type, and listCount, so rows in the same section share
                // identical header data.
                if (dicSessionDetails.Count > 0)
                {
                    _scheduleDetailListHeaderItems = new List<ScheduleDetailListHeaderItems>();
                    foreach (KeyValuePair<ScheduleDetailstype, List<ScheduleDetailListHeaderItems>> keyvalue in dicSessionDetails)
                    {

                        for (int i = 0; i < keyvalue.Value.Count; i++)
                        {
                            ScheduleDetailListHeaderItems items = new ScheduleDetailListHeaderItems();
                            switch (keyvalue.Key)
                            {
                                case ScheduleDetailstype.Description:
                                    items.ScheduleDescription = keyvalue.Value[i].ScheduleDescription;
                                    items.Headerkey = Resources.GetString(Resource.String.description);
                                    items.ScheduleDetailsType = keyvalue.Key;
                                    // The description section reports a count of 0, while the
                                    // other sections report how many rows they hold.
                                    items.listCount = 0;
                                    break;

                                case ScheduleDetailstype.Speaker:
                                    items.Speaker = keyvalue.Value[i].Speaker;
                                    items.Headerkey = Resources.GetString(Resource.String.speakers);
                                    items.ScheduleDetailsType = keyvalue.Key;
                                    // Uses the speaker list built in this run, so its count equals
                                    // the number of speaker rows added here.
                                    items.listCount = ScheduleDetailSpeakerItems.Count;
                                    break;

                                case ScheduleDetailstype.People_are_going:
                                    items.By = keyvalue.Value[i].By;
                                    // Picks the singular or plural heading. With 1 attendee the
                                    // heading is "1 " followed by person_is_going; with 3 it is "3
                                    // " followed by people_are_going.
                                    if (lstSesstionAttendee.Count == 1)
                                    {
                                        items.Headerkey = string.Format("{0} "+Resources.GetString(Resource.String.person_is_going), lstSesstionAttendee.Count);
                                    }
                                    else
                                    {
                                        items.Headerkey = string.Format("{0} "+Resources.GetString(Resource.String.people_are_going), lstSesstionAttendee.Count);
                                    }                                    
                                    items.ScheduleDetailsType = keyvalue.Key;
                                    items.listCount = lstSesstionAttendee.Count;
                                    break;
                            }

                            _scheduleDetailListHeaderItems.Add(items);
                        }
                    }

                    // The adapter is rebuilt from scratch on each run and replaces the one set by
                    // any earlier run.
                    if (_scheduleDetailListHeaderItems != null && _scheduleDetailListHeaderItems.Count > 0)
                    {
                        summitAdapter = new SessionDetailListViewAdapter(this, _scheduleDetailListHeaderItems);
                        summitListVew.Adapter = summitAdapter;
                    }
                }
                else
                {
                    // With no sections at all, one blank row is still given to the adapter, so the
                    // list shows an empty row rather than staying without an adapter.
                    _scheduleDetailListHeaderItems = new List<ScheduleDetailListHeaderItems>();
                    _scheduleDetailListHeaderItems.Add(new ScheduleDetailListHeaderItems());
                    summitAdapter = new SessionDetailListViewAdapter(this, _scheduleDetailListHeaderItems);
                    summitListVew.Adapter = summitAdapter;
                    summitListVew.Background = null;
                }
                // The loader is hidden only here, after the adapter is set. An exception earlier
                // in this method leaves it visible.
                lytLoader.Visibility = ViewStates.Gone;
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "BindData", ex);
            }
        }

        void venuLoc_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the location screen with the location text as the "location" extra. An
                // empty location shows a toast instead.
                if (!string.IsNullOrEmpty(session.Location)) 
                {
                    Intent i = new Intent(this, typeof(SessionLocationActivity));
                    i.PutExtra("location", session.Location);
                    this.StartActivity(i);
                    Utils.EnterAnim(this);
                }
                else
                {
                    Utils.CustomToast(this, Resources.GetString(Resource.String.loc_not_available));
                }

            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "venuLoc_Click", ex);
            }
        }

        void lytRating_Click(object sender, EventArgs e)
        {
            try
            {
                // Unregistered users are sent to sign-up and the rating screen is not opened.
                if (!SharedPreferences.Instance.IsRegisteredUser)
                {
                    Utils.NavigateToSignUp(this);
                    return;
                }
                Intent intent = new Intent(this, typeof(SessionRatingActivity));
                // The rating screen receives session.Id under "SessionId", so a session must
                // already be loaded by init.
                intent.PutExtra("SessionId", session.Id);
                this.StartActivity(intent);
                Utils.EnterAnim(this);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "lytRating_Click", ex);
            }
        }

        void yesTxt_Click(object sender, EventArgs e)
        {
            try
            {

                // Attendance answers need a registered user. Anyone else goes to sign-up, and no
                // flag or colour changes.
                if (!SharedPreferences.Instance.IsRegisteredUser)
                {
                    Utils.NavigateToSignUp(this);
                    return;
                }
                // A request is sent only when yes is not already the chosen answer. Tapping it
                // again only repaints, with no second save.
                if (!yes)
                {
                    // SaveResponse is async void and is not awaited, so the buttons below repaint
                    // before the server answers. If the save fails, the stored option is unchanged
                    // and the next init restores the earlier highlight.
                    SaveResponse((int)AttendeesOptions.Yes);
                    yes = true;
                    #region "Yes. Change"
                    bgDrawable = (LayerDrawable)yesTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                    yesTxt.SetTextColor(Utils.TopNavBarForegroundColor);
                    // un check other textviews and its color
                    no = false; maybe = false;
                    // no
                    bgDrawable = (LayerDrawable)noTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id2);
                    bgShape.ClearColorFilter();
                    // Unselected answers get a fixed light grey filter (242, 242, 242) here. init,
                    // by contrast, clears the filter and shows the shape's own colour.
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    noTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    // may be
                    bgDrawable = (LayerDrawable)mayBeTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id3);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    mayBeTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    #endregion
                }
                else
                {
                    // The answer is already yes, so the same repaint runs again without contacting
                    // the server.
                    yes = true;
                    // uncheck other textviews and its color
                    no = false; maybe = false;
                    #region "Yes. Change"
                    bgDrawable = (LayerDrawable)yesTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                    yesTxt.SetTextColor(Utils.TopNavBarForegroundColor);
                    // no
                    bgDrawable = (LayerDrawable)noTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id2);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    noTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    // may be
                    bgDrawable = (LayerDrawable)mayBeTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id3);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    mayBeTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "yesTxt_Click", ex);
            }
        }

        void noTxt_Click(object sender, EventArgs e)
        {
            try
            {
                if (!SharedPreferences.Instance.IsRegisteredUser)
                {
                    Utils.NavigateToSignUp(this);
                    return;
                }
                // Same flow as the yes handler: a request is sent only when no is not already
                // chosen, then no is highlighted and the other two are greyed.
                if (!no)
                {
                    SaveResponse((int)AttendeesOptions.No);
                    no = true;
                    #region "No.Change"
                    bgDrawable = (LayerDrawable)noTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id2);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                    noTxt.SetTextColor(Utils.TopNavBarForegroundColor);
                    // uncheck other textviews and its color
                    yes = false; maybe = false;
                    // yes
                    yesTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    bgDrawable = (LayerDrawable)yesTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    // may be
                    bgDrawable = (LayerDrawable)mayBeTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id3);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    mayBeTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    #endregion
                }
                else
                {
                    // No is already chosen, so the view is only repainted and nothing is sent.
                    no = true;
                    // uncheck other textviews and its color
                    #region "No.Change"
                    bgDrawable = (LayerDrawable)noTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id2);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                    noTxt.SetTextColor(Utils.TopNavBarForegroundColor);
                    yes = false; maybe = false;
                    // yes
                    yesTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    bgDrawable = (LayerDrawable)yesTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    // may be
                    mayBeTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    bgDrawable = (LayerDrawable)mayBeTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id3);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "noText_Click", ex);
            }
        }

        void mayBeTxt_Click(object sender, EventArgs e)
        {
            try
            {
                if (!SharedPreferences.Instance.IsRegisteredUser)
                {
                    Utils.NavigateToSignUp(this);
                    return;
                }
                // Same flow as the other answers: the save is sent only on a change to maybe, and
                // the repaint happens immediately.
                if (!maybe)
                {
                    SaveResponse((int)AttendeesOptions.MayBe);
                    maybe = true;
                    #region "Be.Change"
                    bgDrawable = (LayerDrawable)mayBeTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id3);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                    mayBeTxt.SetTextColor(Utils.TopNavBarForegroundColor);
                    // uncheck other textviews and its color
                    no = false; yes = false;
                    // no
                    bgDrawable = (LayerDrawable)noTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id2);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    noTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    //yes
                    yesTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    bgDrawable = (LayerDrawable)yesTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    #endregion
                }
                else
                {
                    // Maybe is already chosen, so the handler only repaints without a request.
                    maybe = true;
                    // uncheck other textviews and its color
                    #region "Be.Change"
                    mayBeTxt.SetTextColor(Utils.TopNavBarForegroundColor);
                    bgDrawable = (LayerDrawable)mayBeTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id3);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                    // no
                    no = false; yes = false;
                    bgDrawable = (LayerDrawable)noTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id2);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    noTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    //yes
                    yesTxt.SetTextColor(Resources.GetColor(Resource.Color.mpPrimaryFontColor));
                    bgDrawable = (LayerDrawable)yesTxt.Background;
                    bgShape = (GradientDrawable)bgDrawable.FindDrawableByLayerId(Resource.Id.shape_id);
                    bgShape.ClearColorFilter();
                    bgShape.SetColorFilter(Color.Rgb(242, 242, 242), PorterDuff.Mode.SrcAtop);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "mayBeText_Click", ex);
            }
        }

        //-----------------------------------------------------------------------------------------
        // Api Call
        async void SaveResponse(int option)
        {
            SessionService _SessionService;
            JResponse objJResponse;
            try
            {
                _SessionService = new SessionService();
                // Sends the chosen option for this session. The option is one of the
                // AttendeesOptions values cast to int by the click handlers.
                objJResponse = await _SessionService.SaveSessionAttendees(session.Id.ToString(), option);
                if (objJResponse != null)
                {
                    if(objJResponse.Status==Constants.SUCCESS_CODE)
                    {
                        // The stored session keeps the answer, so init shows it again on resume.
                        session.Option = option;
                        SQLClient<Session>.Instance.InsertOrReplace(session);
                    }
                    else
                    {
                        // On a non-success status, the server's error message is shown and the
                        // local option stays as it was.
                        Utility.SimpleDialog(this, this.Resources.GetString(Resource.String.alert), objJResponse.ErrorMessage);
                    }
                }
                else
                {
                    Utility.SimpleDialog(this, this.Resources.GetString(Resource.String.alert), this.Resources.GetString(Resource.String.api_error));
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "SaveResponse", ex);
            }
        }
        /// <summary>
        /// Needs the toolbar field from OnCreate. It must run before any use of SupportActionBar,
        /// because SetSupportActionBar is what makes that property refer to this toolbar.
        /// </summary>
        private void SetUpActionBar()
        {
            try
            {
                toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
                toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
                SetSupportActionBar(toolbar);
                // The home arrow is enabled here and handled as Back in OnOptionsItemSelected.
                SupportActionBar.Title = this.Resources.GetString(Resource.String.schedule_details);
                SupportActionBar.SetHomeButtonEnabled(true);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back_Arrow);
                Utils.EditToolbar(toolbar, this);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "SetUpActionBar", ex);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
                // The edit item's icon is tinted to the nav bar foreground colour so it matches
                // the toolbar text.
                MenuInflater.Inflate(Resource.Menu.menu_detailsview, menu);

                var item = menu.FindItem(Resource.Id.action_edit);
                var icon = item.Icon;
                icon.SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);
                return base.OnCreateOptionsMenu(menu);
            }
            catch (Exception ex)
            {
                // On failure the menu is still passed to the base class, so the activity keeps a
                // menu.
                Utility.ExceptionHandler(this.Class.Name, "SetUpActionBar", ex);
                return base.OnCreateOptionsMenu(menu);
            }
        }



        // lyfcycle
        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached on every resume and detached in OnPause. Keeping these pairs
            // matched ensures each tap runs a handler once and not once per earlier resume.
            venuLoc.Click += venuLoc_Click;
            lytRating.Click += lytRating_Click;
            yesTxt.Click += yesTxt_Click;
            noTxt.Click += noTxt_Click;
            mayBeTxt.Click += mayBeTxt_Click;
            if (dialog != null)
            {
                dialog.Cancel();
            }
            // Runs init again so that changes made on screens opened from here, such as rating or
            // editing, show up when the user returns.
            init();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Detaching here balances each attach in OnResume, so handlers do not pile up across
            // pause and resume cycles.
            venuLoc.Click -= venuLoc_Click;
            lytRating.Click -= lytRating_Click;
            yesTxt.Click -= yesTxt_Click;
            noTxt.Click -= noTxt_Click;
            mayBeTxt.Click -= mayBeTxt_Click;

        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {

                // The toolbar's home arrow behaves like the Back key.
                case global::Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                case Resource.Id.action_edit:
                    // Opens the edit screen, passing the session id string from the intent as
                    // "SessionId".
                    Intent intent = new Intent(this, typeof(SessionDetailsActivity));
                    intent.PutExtra("SessionId", sessionId);
                    this.StartActivity(intent);
                    return true;

            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Finish is called after the base back handling, and then the exit animation is played
            // for the transition.
            base.OnBackPressed();
            this.Finish();
            Utils.ExitAnim(this);
        }
    }
}
