/*
 * Shows the details of one event, passed in as JSON under the "EventData" intent extra. The screen
 * has a banner area, welcome text, an address, a map pin and a status bar whose meaning depends on
 * the check-in state. OnCreate binds the views and fonts, sets up the toolbar, starts the MapView
 * and then calls init, which fills the views from the event. The map is drawn later, when the map
 * is ready, through OnMapReady and UpdateLocations. The "IsFromMenu" extra, cast to
 * EventDetailsScreenOpenFrom, picks both the toolbar's up icon and the screen that
 * closeEventDetails reopens. The activity's own lifecycle calls are forwarded to the MapView.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using Newtonsoft.Json;
using Android.Webkit;
using Android.Content.PM;
using Android.Text;
using CalvaZo.Android.Utilities;
using static Android.Views.ViewGroup;
using CalvaZo.Android.Library;
using Android.Graphics;

namespace CalvaZo.Android
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EventDetailActivity : BaseActivity, IOnMapReadyCallback
    {
        /// <summary>
        /// The event being shown. It is deserialized once in OnCreate and read by every other
        /// method, so it must be set before SetUpActionBar and init run.
        /// </summary>
        Event _eventItem;
        /// <summary>
        /// Counts the delayed checks made by PostDelayInitMap; no new check is posted once it
        /// reaches 4.
        /// </summary>
        int initTry;
        global::Android.Support.V7.Widget.Toolbar toolbar;
        private MapView mapView;
        private GoogleMap googleMap;
        /// <summary>
        /// The screen that opened this one, read from the "IsFromMenu" int extra; a missing extra
        /// gives 0 cast to the enum.
        /// </summary>
        EventDetailsScreenOpenFrom openedFrom;

        private const string MAP_FRAGMENT_TAG = "MAP_FRAGMENT";

        ImageView imgView_eventLogo;
        RelativeLayout linLyt_eventStatus, lyt_ImgLogo;
        LinearLayout lyt_eventLocation;
        TextView txtView_eventLocationIcon, txtView_eventLocation, txtView_eventAddress,
            txtView_eventDescription, txtView_eventTitle, txtView_aboutView,
            txtView_eventStatusIcon, txtView_eventStatus, txtView_Location;
        WebView webviewAbout;
        ScrollView scrollView;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Any exception during setup goes to Utility.ExceptionHandler, so a failure part way
            // through leaves the later views unbound and init not called.
            try
            {
                SetContentView(Resource.Layout.EventDetails_Layout);
                toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                // The event must be parsed before SetUpActionBar, which uses its LocaleName as the
                // toolbar title.
                _eventItem = JsonConvert.DeserializeObject<Event>(Intent.GetStringExtra("EventData"));
                openedFrom = (EventDetailsScreenOpenFrom)Intent.GetIntExtra("IsFromMenu",0);
                SetUpActionBar();
                imgView_eventLogo = FindViewById<ImageView>(Resource.Id.imgView_eventLogo);

                txtView_eventTitle = FindViewById<TextView>(Resource.Id.txtView_eventTitle);
                txtView_eventTitle.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Bold);

                webviewAbout = FindViewById<WebView>(Resource.Id.webviewAbout);
                scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);

                txtView_aboutView = FindViewById<TextView>(Resource.Id.txtView_aboutView);
                txtView_aboutView.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                txtView_aboutView.SetTextColor(Resources.GetColor(Resource.Color.gray_text));
                txtView_aboutView.SetBackgroundColor(Resources.GetColor(Resource.Color.Lightgray_color));

                txtView_eventDescription = FindViewById<TextView>(Resource.Id.txtView_eventDescription);
                txtView_eventDescription.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);

                lyt_ImgLogo = FindViewById<RelativeLayout>(Resource.Id.lyt_ImgLogo);
                lyt_ImgLogo.SetBackgroundColor(Utils.TopNavBackgroundColor);

                txtView_eventAddress = FindViewById<TextView>(Resource.Id.txtView_eventAddress);
                txtView_eventAddress.SetTypeface(FontFactory.GetGothamBook(this), TypefaceStyle.Normal);

                txtView_eventLocationIcon = FindViewById<TextView>(Resource.Id.txtView_eventLocationIcon);
                txtView_eventLocationIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
                txtView_eventLocationIcon.Text = Strings.GetString("Location");

                txtView_Location = FindViewById<TextView>(Resource.Id.txtView_Location);
                txtView_Location.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
                txtView_Location.SetTextColor(Resources.GetColor(Resource.Color.gray_text));
                txtView_Location.SetBackgroundColor(Resources.GetColor(Resource.Color.Lightgray_color));

                txtView_eventLocation = FindViewById<TextView>(Resource.Id.txtView_eventLocation);
                txtView_eventLocation.SetTypeface(FontFactory.GetGothamBook(this), TypefaceStyle.Normal);


                txtView_eventStatusIcon = FindViewById<TextView>(Resource.Id.txtView_eventStatusIcon);
                txtView_eventStatusIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);

                txtView_eventStatus = FindViewById<TextView>(Resource.Id.txtView_eventStatus);
                txtView_eventStatus.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);

                linLyt_eventStatus = FindViewById<RelativeLayout>(Resource.Id.linLyt_eventStatus);
                lyt_eventLocation = FindViewById<LinearLayout>(Resource.Id.lyt_eventLocation);
                linLyt_eventStatus.SetBackgroundColor(Utils.TopNavBackgroundColor);
                mapView = FindViewById<MapView>(Resource.Id.mapView);
                // The MapView needs the saved state forwarded to its OnCreate before use.
                // GetMapAsync then calls OnMapReady on this activity asynchronously, so the map
                // may not exist yet when init runs.
                mapView.OnCreate(savedInstanceState);
                mapView.GetMapAsync(this);
                // Sets the banner container's height to half the screen width; for example, a 1080
                // px wide screen gives a 540 px banner.
                ViewGroup.LayoutParams Lparams = lyt_ImgLogo.LayoutParameters;
                Lparams.Height = Utils.getSystemWidth(this) / 2;
                // init runs last because it writes into every view bound above.
                init();
                

            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnCreate-->", ex);


            }
        }

        /// <summary>
        /// Fills the views from _eventItem in three independent sections: the banner style, the
        /// welcome text with the address, and the status bar. An exception in one section skips all
        /// the sections after it.
        /// </summary>
        public void init()
        {
            try
            {
                // BannerType is stored as an int, so each case casts the enum. An unknown value
                // falls to default, which repeats the Text styling.
                switch (_eventItem.BannerType)
                {
                    // Text banner: no image, and the title sits on a half-transparent black strip
                    // (alpha 0.5) over the event background colour.
                    case (int)BannerType.Text:
                        imgView_eventLogo.Visibility = ViewStates.Gone;
                        txtView_eventTitle.Text = _eventItem.LocaleName;
                        txtView_eventTitle.SetBackgroundColor(Color.Black);
                        txtView_eventTitle.SetTextColor(Utils.EventForegroundColor);
                        lyt_ImgLogo.SetBackgroundColor(Utils.EventBackgroundColor);
                        txtView_eventTitle.Alpha = 0.5f;
                        break;
                    // Image banner: the title is emptied and set Invisible, which still keeps its
                    // layout space, and the image is shown only when a URL exists.
                    case (int)BannerType.Banner:
                        txtView_eventTitle.Text = string.Empty;
                        txtView_eventTitle.Visibility = ViewStates.Invisible;
                        if (!string.IsNullOrEmpty(_eventItem.BannerUrl))
                        {
                            imgView_eventLogo.Visibility = ViewStates.Visible;
                            // The URL gets "?w=400" appended as a query parameter, and the loading
                            // icon drawable is passed along with it to Utils.SetRemoteImage.
                            Utils.SetRemoteImage(imgView_eventLogo, _eventItem.BannerUrl + "?w=400", false, false, ContextCompat.GetDrawable(this, Resource.Drawable.loading_icon), Utils.ThumbnailSize.Custom, Scale_Type: 3);
                        }
                        else
                        {
                            imgView_eventLogo.Visibility = ViewStates.Gone;
                        }
                        break;
                    // Blurred banner: the image is blurred through Utils.SetBlurImage with a value
                    // of 15. The title is then shown fully opaque at 18 sp on a transparent
                    // background, in the nav bar foreground colour.
                    case (int)BannerType.BlurredIcon:
                        if (!string.IsNullOrEmpty(_eventItem.BannerUrl))
                        {
                            Utils.SetBlurImage(this, imgView_eventLogo, _eventItem.BannerUrl, 15);
                            imgView_eventLogo.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            imgView_eventLogo.Visibility = ViewStates.Gone;
                        }
                        txtView_eventTitle.Visibility = ViewStates.Visible;
                        txtView_eventTitle.Text = _eventItem.LocaleName;
                        txtView_eventTitle.SetBackgroundColor(Color.Transparent);
                        txtView_eventTitle.Visibility = ViewStates.Visible;
                        txtView_eventTitle.Alpha = 1.0f;
                        txtView_eventTitle.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 18);
                        txtView_eventTitle.SetTextColor(Utils.TopNavBarForegroundColor);
                        lyt_ImgLogo.SetBackgroundColor(Utils.EventBackgroundColor);
                        break;
                    default:
                        imgView_eventLogo.Visibility = ViewStates.Gone;
                        txtView_eventTitle.Text = _eventItem.LocaleName;
                        txtView_eventTitle.SetBackgroundColor(Color.Black);
                        txtView_eventTitle.SetTextColor(Utils.EventForegroundColor);
                        lyt_ImgLogo.SetBackgroundColor(Utils.EventBackgroundColor);
                        txtView_eventTitle.Alpha = 0.5f;
                        break;
                }

                // The welcome text is shown through the web view. The description TextView is
                // hidden but still receives a plain-text version made by
                // Html.FromHtml(...).ToString().
                if (!string.IsNullOrEmpty(_eventItem.LocaleWelcomeText))
                {
                    txtView_aboutView.Visibility = ViewStates.Visible;
                    txtView_eventDescription.Visibility = ViewStates.Gone;
                    txtView_eventDescription.Text = Html.FromHtml("<html><body><p align=justify>" + _eventItem.LocaleWelcomeText + "</p> </body></html>").ToString();
                    webviewAbout.Visibility = ViewStates.Visible;
                    string mimeType = "text/html";
                    string encoding = "UTF-8";
                    // The welcome text is inserted into the markup as is, inside a justified
                    // paragraph; the relative link to default.css is resolved against the base URL
                    // below.
                    string html = @"<html>
                                 <head>
                              <link rel=""stylesheet"" href=""default.css"">
                                </head>
                               <body><p align=justify>" + _eventItem.LocaleWelcomeText + "</p></body></html>";
                    webviewAbout.Settings.JavaScriptEnabled = true;
                    webviewAbout.Settings.DefaultFontSize = 14;
                    webviewAbout.LoadDataWithBaseURL("file:///android_asset/", html,mimeType, encoding, string.Empty);
                }
                else
                {
                    txtView_aboutView.Visibility = ViewStates.Gone;
                    webviewAbout.Visibility = ViewStates.Gone;
                }
                // Joins the non-empty parts with commas. For example, City "A", State "B" and
                // Country "C" build "A," then " B," then " C", giving "A, B, C".
                txtView_eventAddress.Text = (!string.IsNullOrEmpty(_eventItem.City) ? _eventItem.City + ","
                    : string.Empty) + (!string.IsNullOrEmpty(_eventItem.State) ? " " + _eventItem.State + ","
                    : string.Empty) + (!string.IsNullOrEmpty(_eventItem.Country) ? " " + _eventItem.Country
                    : string.Empty);
                // Without a street address the whole location row is hidden.
                if (!string.IsNullOrEmpty(_eventItem.StreetAddress))
                {
                    txtView_eventLocation.Text = _eventItem.StreetAddress;
                }
                else
                {
                    lyt_eventLocation.Visibility = ViewStates.Gone;
                }

                // The status bar has three states: checked in (change region), can check in
                // (locate region), or not available. Each icon is looked up by name through
                // Strings.GetString.
                if (_eventItem.IsCheckedin)
                {
                    // When the local Event table holds exactly one event, the bar is hidden and
                    // the scroll view's bottom margin drops to 0. Otherwise the bar shows and the
                    // margin becomes 50 dp.
                    if (SQLClient<Event>.Instance.GetAll().Count == 1)
                    {
                        linLyt_eventStatus.Visibility = ViewStates.Gone;
                        // The cast requires scrollView's parent to be a RelativeLayout. The params
                        // are assigned back so the margin change is applied.
                        RelativeLayout.LayoutParams layout = (global::Android.Widget.RelativeLayout.LayoutParams)scrollView.LayoutParameters;
                        layout.BottomMargin = Utils.DpToPixels(0);
                        scrollView.LayoutParameters = layout;
                    }
                    else
                    {
                        linLyt_eventStatus.Visibility = ViewStates.Visible;
                        RelativeLayout.LayoutParams layout = (global::Android.Widget.RelativeLayout.LayoutParams)scrollView.LayoutParameters;
                        layout.BottomMargin = Utils.DpToPixels(50);
                        scrollView.LayoutParameters = layout;
                    }

                    txtView_eventStatus.Text = Resources.GetString(Resource.String.EventStatusChangeRegion);
                    txtView_eventStatusIcon.Text = Strings.GetString("Exchange");
                }
                else if (_eventItem.CanCheckin)
                {
                    txtView_eventStatus.Text = Resources.GetString(Resource.String.EventStatusLocateRegion);
                    txtView_eventStatusIcon.Text = Strings.GetString("CheckCircle");
                }
                else
                {
                    txtView_eventStatus.Text = Resources.GetString(Resource.String.EventStatusNotAvailable);
                    txtView_eventStatusIcon.Text = Strings.GetString("CloseEvent");
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "init-->", ex);

            }
        }

        /// <summary>
        /// Click handler for the status bar. When the event is checked in, it first asks the server
        /// to check out. Utils.GetScreenActivity then takes over in every case except a refused
        /// checkout. Being async void, it has its own try/catch to handle exceptions, including
        /// those thrown after the await.
        /// </summary>
        async public void EventStatus(object sender, System.EventArgs e)
        {
            try
            {
                if (_eventItem.IsCheckedin)
                {
                    //Checkout 
                    EventService eventService = new EventService();
                    JResponse jResponse = await eventService.EventCheckOut(_eventItem.Id);
                    // A refused checkout keeps the details open with the server's message.
                    if (!jResponse.IsSuccess)
                    {
                        Utils.CustomToast(this, jResponse.ErrorMessage);
                        return;
                    }
                }
                Utils.GetScreenActivity(this);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "EventStatus", ex);
            }
        }

        /// <summary>
        /// Called by GetMapAsync once the map exists. It keeps the map, turns off the compass and
        /// map toolbar, enables the my-location button, then draws the event pin.
        /// </summary>
        public void OnMapReady(GoogleMap Gmap)
        {
            try
            {
                googleMap = Gmap;

                googleMap.UiSettings.CompassEnabled = false;
                googleMap.UiSettings.MapToolbarEnabled = false;
                googleMap.UiSettings.MyLocationButtonEnabled = true;
                UpdateLocations();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnMapReady-->", ex);

            }
        }

        /// <summary>
        /// Returns early until OnMapReady has stored the map. It clears earlier markers so that
        /// repeated calls leave a single pin.
        /// </summary>
        private void UpdateLocations()
        {
            try
            {
                if (googleMap == null)
                {
                    return;
                }

                googleMap.Clear();

                try
                {
                    // If Google Play Services is unavailable, the message goes to the console and
                    // no pin or camera move happens.
                    MapsInitializer.Initialize(this);
                }
                catch (global::Android.Gms.Common.GooglePlayServicesNotAvailableException e)
                {
                    Console.WriteLine("Google Play Services not available:" + e);
                    return;
                }

                LatLngBounds.Builder builder = new LatLngBounds.Builder();



                // A NaN latitude or longitude skips the pin and leaves the camera where it is.
                if (!Double.IsNaN(_eventItem.Latitude) && !Double.IsNaN(_eventItem.Longitude))
                {
                    var markerOpt = this.GetMarkerOptionsForAssignment(_eventItem.Latitude, _eventItem.Longitude);
                    builder.Include(markerOpt.Position);

                    markerOpt.Draggable(true);
                    googleMap.CameraPosition.Target = markerOpt.Position;

                    // Animates the camera to the event's coordinates at zoom level 15, the same
                    // point where the marker is placed.
                    CameraPosition.Builder camerabuilder = CameraPosition.InvokeBuilder();
                    camerabuilder.Target(new LatLng(_eventItem.Latitude, _eventItem.Longitude));
                    camerabuilder.Zoom(15);
                    CameraPosition cameraPosition = camerabuilder.Build();

                    googleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));

                    googleMap.AddMarker(markerOpt);

                    LatLngBounds bounds = builder.Build();
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "UpdateLocations-->", ex);

            }
        }

        /// <summary>
        /// Builds a marker at the given point, titled with the event name. Its pin drawable is
        /// tinted with the nav background colour using Multiply, then turned into a bitmap icon. If
        /// any step throws, the options object is still returned, possibly without a position or
        /// icon.
        /// </summary>
        private MarkerOptions GetMarkerOptionsForAssignment(double lat, double longi)
        {
            MarkerOptions markerOpt = new MarkerOptions();
            try
            {
                global::Android.Graphics.Drawables.Drawable drawable = ContextCompat.GetDrawable(this, Resource.Drawable.new_pin_flag_icon);

                drawable.SetColorFilter(Utils.TopNavBackgroundColor, global::Android.Graphics.PorterDuff.Mode.Multiply);
                Bitmap bitmap = Utils.drawableToBitmap(drawable);
                
                var icon = BitmapDescriptorFactory.FromBitmap(bitmap);

                markerOpt.SetPosition(new LatLng(lat, longi));
                markerOpt.SetTitle(_eventItem.LocaleName);
                markerOpt.SetIcon(icon);

            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "GetMarkerOptionsForAssignment", ex);

            }
            return markerOpt;
        }


        /// <summary>
        /// Waits for the MapView to have a non-zero width before fitting the camera to the bounds
        /// with 100 px padding, checking every 250 ms. The guard allows at most 4 checks: after the
        /// fourth callback (about 1 s) still sees width 0, the next call returns at once.
        /// </summary>
        private void PostDelayInitMap(LatLngBounds bounds)
        {
            try
            {
                if (initTry == 4) return;

                mapView.PostDelayed(() =>
                {
                    initTry++;
                    if (mapView.Width == 0)
                    {
                        this.PostDelayInitMap(bounds);
                    }
                    else
                    {
                        googleMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 100));
                    }
                },
               250);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "PostDelayInitMap-->", ex);

            }
        }

        /// <summary>
        /// Applies the nav colours and installs the toolbar as the support action bar, with the
        /// event name as title and an up button. When opened from EventActivity it uses the back
        /// icon, otherwise the revert menu icon. It needs _eventItem and openedFrom set first, and
        /// its exceptions only go to the error console.
        /// </summary>
        private void SetUpActionBar()
        {
            try
            {
                toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
                toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
                SetSupportActionBar(toolbar);
                SupportActionBar.Title = _eventItem.LocaleName;
                SupportActionBar.SetHomeButtonEnabled(true);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                if (openedFrom == EventDetailsScreenOpenFrom.EventActivity)
                {
                    SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back_Icon);
                }
                else
                {
                    SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.revert_menu_icon);
                }

                Utils.EditToolbar(toolbar, this);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("SetupActionBar --->" + e);
            }

        }

        /// <summary>
        /// The MapView only works correctly when the activity forwards its lifecycle calls, as here
        /// and in OnResume and OnPause.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mapView.OnDestroy();

        }

        protected override void OnResume()
        {
            base.OnResume();
            mapView.OnResume();
            // Added on every resume and removed on every pause, so the handler is attached once
            // while the screen is visible.
            linLyt_eventStatus.Click += EventStatus; ;
        }

        protected override void OnPause()
        {
            base.OnPause();
            mapView.OnPause();
            linLyt_eventStatus.Click -= EventStatus;
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// The home (up) item leaves through closeEventDetails; all other items go to the base
        /// class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                switch (item.ItemId)
                {
                    case global::Android.Resource.Id.Home:
                        closeEventDetails();
                        return true;
                }
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnOptionsItemSelected", ex);
                return base.OnOptionsItemSelected(item);
            }

        }

        /// <summary>
        /// Base back handling runs first, then closeEventDetails starts the screen that matches
        /// openedFrom.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            closeEventDetails();
        }

        /// <summary>
        /// Reopens the source screen. From the splash screen it starts MainActivity with "open" 0,
        /// from MainActivity it starts MainActivity with "open" 1, and from EventActivity it starts
        /// EventsActivity. Any other value starts nothing. In every case this activity finishes and
        /// plays the exit animation.
        /// </summary>
        public void closeEventDetails()
        {

            try
            {
                switch (openedFrom)
                {
                    case EventDetailsScreenOpenFrom.SplashScreen:
                        Intent mainActivityIntent = new Intent(this, typeof(MainActivity));
                        mainActivityIntent.PutExtra("open", 0);
                        StartActivity(mainActivityIntent);
                        break;

                    case EventDetailsScreenOpenFrom.MainActivity:
                        Intent feedIntent = new Intent(this, typeof(MainActivity));
                        feedIntent.PutExtra("open", 1);
                        StartActivity(feedIntent);
                        break;

                    case EventDetailsScreenOpenFrom.EventActivity:
                        Intent eventsIntent = new Intent(this, typeof(EventsActivity));
                        StartActivity(eventsIntent);
                        break;
                }

                this.Finish();
                Utils.ExitAnim(this);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "closeEventDetails", ex);

            }
        }
    }
}
