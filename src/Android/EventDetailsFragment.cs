/*
 * Shows one event's details: a header (banner image, blurred image or title), welcome text in a
 * WebView, the address, a check-in status bar, a map pinned at the event's coordinates, and a list
 * of notices kept in the local SQLite Notification table. The event comes in through the
 * constructor, which also stores it as JSON in Arguments so OnCreateView can rebuild it when the
 * framework recreates the fragment with the empty constructor. OnCreateView finds and styles the
 * views, starts the MapView, then calls Init to fill the event fields and LoadNotification to show
 * stored notices and fetch newer ones. Click, refresh and scroll handlers are attached in OnResume
 * and detached in OnPause. Notices are filtered by Utility.EventId, not by a field of the shown
 * event.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using CalvaZo.Droid.DataModels;
using CalvaZo.Android;
using Refractored.Controls;
using Android.Net;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Text;
using System.Collections.Generic;
using Android.Text.Method;
using Android.Webkit;
using Android.Preferences;
using Newtonsoft.Json;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Support.V7.Widget;
using Android.Support.V4.Content;

using Android.OS;
using Android.Content.Res;
using Android.Content;
using Android.Provider;
using Android.Text.Format;
using Android.Views.Animations;
using Android.Views;
using Android.Support.V4.Widget;
using  Android.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Implementing IOnMapReadyCallback lets mapView.GetMapAsync(this) hand the loaded map to
	/// OnMapReady.
	/// </summary>
	public class EventDetailsFragment : global::Android.Support.V4.App.Fragment, IOnMapReadyCallback
	{

		global::Android.Support.V7.Widget.Toolbar toolbar;
		/// <summary>
		/// Set by the item constructor or rebuilt from Arguments in OnCreateView; Init and the map
		/// code read it without a null check.
		/// </summary>
		private Event _eventItem;
		/// <summary>
		/// Starts empty, so the first Init shows the empty view; BindNotification replaces it with
		/// the event's notices, newest first.
		/// </summary>
		private List<Notification> _lstNotification = new List<Notification>();
		/// <summary>
		/// Counts PostDelayInitMap attempts; scheduling stops once it reaches 4.
		/// </summary>
		private int initTry;
		private MapView mapView;
		/// <summary>
		/// Null until OnMapReady runs, and UpdateLocations returns early while it is null.
		/// </summary>
		private GoogleMap googleMap;
		/// <summary>
		/// Used when the framework recreates the fragment; _eventItem is then read back from
		/// Arguments in OnCreateView.
		/// </summary>
		public EventDetailsFragment()
		{
		}
		public EventDetailsFragment(Event item)
		{
			_eventItem = item;
			// The Arguments bundle survives fragment recreation, but the _eventItem field does
			// not, hence the JSON copy.
			Arguments = new Bundle();
			Arguments.PutString("Event", JsonConvert.SerializeObject(item));
		}
		public RelativeLayout linLyt_eventStatus,lyt_ImgLogo,lyt_NotificationSlider;
		LinearLayout lyt_eventLocation,lyt_NotificationHeader,lytNotificationLoader,lyt_EmptyView;
		TextView txtView_eventLocationIcon,txtEmptyView,txtNotificationEmptyViewIcon;
		TextView txtView_eventLocation,txtView_eventAddress,txtView_eventDescription,txtView_eventTitle,txtView_aboutView,txtView_eventStatusIcon,txtView_eventStatus,txtView_Location,txtViewNotifiction;
		WebView webviewAbout;
		ImageView imgMessage,imgNotes,imgBookmarks,imgDeleteNotification,imgView_eventLogo,imgNotification;
		ListView listView_notification;
		NotificationListAdapter notificationAdapter;
		ScrollView scrollView;
		SwipeRefreshLayout srlNotification;
		View viewBg;
		LinearLayout lytLoader,lytNoInternet;
		/// <summary>
		/// Set by HandleNotificationRefresh and cleared by ResetRefresh five seconds later, so
		/// overlapping swipe refreshes are ignored.
		/// </summary>
		private bool refreshInProgress;
		public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			try
			{
				// Runs only when the empty constructor was used; the event is then deserialized
				// from the JSON stored under "Event".
				if (_eventItem == null)
				{
					_eventItem = JsonConvert.DeserializeObject<Event>(Arguments.GetString("Event"));
				}
				global::Android.Views.View view = inflater.Inflate(Resource.Layout.EventsDetalisView, null);

				toolbar = view.FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
				toolbar.Visibility = ViewStates.Gone;

				lytNoInternet = view.FindViewById<LinearLayout>(Resource.Id.lytNoInternet);
				lytNoInternet.Visibility = ViewStates.Gone;

				imgView_eventLogo = view.FindViewById<ImageView>(Resource.Id.imgview_eventlogo);
				lyt_NotificationSlider = view.FindViewById<RelativeLayout>(Resource.Id.lyt_NotificationSlider);
				viewBg = view.FindViewById<View>(Resource.Id.img_bg);

				imgNotes = view.FindViewById<ImageView>(Resource.Id.imgNotes);
				imgBookmarks = view.FindViewById<ImageView>(Resource.Id.imgBookmarks);
				imgMessage = view.FindViewById<ImageView>(Resource.Id.imgMessage);

				listView_notification= view.FindViewById<ListView>(Resource.Id.listView_notification);
				lyt_EmptyView  = view.FindViewById<LinearLayout>(Resource.Id.lyt_empty);

				lyt_NotificationHeader= view.FindViewById<LinearLayout>(Resource.Id.lyt_NotificationHeader);
				// A clickable header consumes its touches, so they do not pass through to views
				// underneath it.
				lyt_NotificationHeader.Clickable = true;

				txtViewNotifiction = view.FindViewById<TextView>(Resource.Id.txtViewNotifiction);
				txtViewNotifiction.SetTypeface(FontFactory.GetGothamMedium(Activity), TypefaceStyle.Normal);

				imgDeleteNotification= view.FindViewById<ImageView> (Resource.Id.imgDeleteNotification);

				srlNotification = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlNotification);
				srlNotification.SetColorSchemeResources(Utils.colorSchemes);
				scrollView = view.FindViewById<ScrollView>(Resource.Id.scrollView);

				txtView_eventTitle = view.FindViewById<TextView>(Resource.Id.tv_title);
				txtView_eventTitle.SetTypeface(FontFactory.GetGothamMedium(Activity), TypefaceStyle.Bold);

				txtView_aboutView = view.FindViewById<TextView>(Resource.Id.txtview_aboutview);
				txtView_aboutView.SetTypeface(FontFactory.GetGothamMedium(Activity), TypefaceStyle.Normal);
				txtView_aboutView.SetTextColor(Color.ParseColor(this.Activity.Resources.GetString(Resource.Color.color_tabtext)));
				txtView_aboutView.SetBackgroundColor(Color.ParseColor(this.Activity.Resources.GetString(Resource.Color.colorEvent)));

				txtView_eventDescription= view.FindViewById<TextView>(Resource.Id.txtView_eventDescription);
				txtView_eventDescription.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);

				txtView_Location= view.FindViewById<TextView>(Resource.Id.txtView_Location);
				txtView_Location.SetTypeface(FontFactory.GetGothamMedium(Activity), TypefaceStyle.Normal);
				txtView_Location.SetTextColor(Color.ParseColor(this.Activity.Resources.GetString(Resource.Color.color_tabtext)));
				txtView_Location.SetBackgroundColor(Color.ParseColor(this.Activity.Resources.GetString(Resource.Color.colorEvent)));

				txtNotificationEmptyViewIcon = view.FindViewById<TextView>(Resource.Id.txtNotificationEmptyViewIcon);
				txtNotificationEmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
				txtNotificationEmptyViewIcon.Text = Strings.GetString("Notification");
				txtNotificationEmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);
				imgNotification = view.FindViewById<ImageView>(Resource.Id.imgnotification);
				imgNotification.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
				txtEmptyView= view.FindViewById<TextView>(Resource.Id.txtempty);
				txtEmptyView.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);
				txtEmptyView.Text = this.Activity.Resources.GetString(Resource.String.title_emptynotification);
				txtEmptyView.SetTextColor(Utils.TopNavBackgroundColor);
				lytNotificationLoader = view.FindViewById<LinearLayout>(Resource.Id.lytNotificationLoader);
				// This loader stays visible until BindNotification finishes, LoadNotification
				// finds no network, or an exception hides it.
				lytNotificationLoader.Visibility = ViewStates.Visible;
				webviewAbout = view.FindViewById<WebView>(Resource.Id.webviewAbout);
				lyt_ImgLogo = view.FindViewById<RelativeLayout>(Resource.Id.lyt_ImgLogo);
				lyt_ImgLogo.SetBackgroundColor(Utils.TopNavBackgroundColor);

				txtView_eventAddress= view.FindViewById<TextView>(Resource.Id.txtView_eventAddress);
				txtView_eventAddress.SetTypeface(FontFactory.GetGothamBook(Activity), TypefaceStyle.Normal);

				txtView_eventLocationIcon = view.FindViewById<TextView>(Resource.Id.txtView_eventLocationIcon);
				txtView_eventLocationIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
				txtView_eventLocationIcon.Text = Strings.GetString("Location");
				txtView_eventLocation= view.FindViewById<TextView>(Resource.Id.txtView_eventLocation);
				txtView_eventLocation.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);

				txtView_eventStatusIcon= view.FindViewById<TextView>(Resource.Id.txtView_eventStatusIcon);
				txtView_eventStatusIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
				txtView_eventStatus= view.FindViewById<TextView>(Resource.Id.txtView_eventStatus);
				txtView_eventStatus.SetTypeface(FontFactory.GetGothamMedium(Activity), TypefaceStyle.Normal);
				linLyt_eventStatus= view.FindViewById<RelativeLayout>(Resource.Id.linLyt_eventStatus);
				lyt_eventLocation= view.FindViewById<LinearLayout>(Resource.Id.lyt_eventLocation);
				linLyt_eventStatus.SetBackgroundColor(Utils.TopNavBackgroundColor);

				mapView = view.FindViewById<MapView>(Resource.Id.map);
				// A MapView needs its host's lifecycle calls forwarded; OnCreate is passed here,
				// and OnResume, OnPause and OnDestroy are forwarded below.
				mapView.OnCreate(savedInstanceState);
				mapView.GetMapAsync(this);

				lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lytLoader);
				// Init hides this loader after filling the fields, and also does so in its catch
				// block.
				lytLoader.Visibility = ViewStates.Visible;

				// The banner height is half the width that Utils.getSystemWidth returns, e.g. 1080
				// gives 540.
				var imgLogoParams = lyt_ImgLogo.LayoutParameters;
				imgLogoParams.Height = Utils.getSystemWidth (Activity) / 2;
				// Init must follow the lookups above because it writes to these fields;
				// LoadNotification fills the same list and empty views.
				Init();
				LoadNotification();
				return view;
			}
			catch (System.Exception ex)
			{
				// On any failure the method returns null, so the fragment shows no view.
				Utility.ExceptionHandler(Class.Name,"OnCreateView",ex);
				return null;
			} 
		}

		// Initialization of textview, imageview, listview.
		public void Init ()
		{
			try {
				 
				// The banner type picks the header. Text and any unknown value show the title on
				// black at half alpha with no image. Banner shows only the remote image with the
				// title hidden. BlurredIcon shows the title over a blurred image, or over the
				// background color alone if there is no URL.
				switch (_eventItem.BannerType)
				{
				case (int)BannerType.Text:
					imgView_eventLogo.Visibility = ViewStates.Gone;
					txtView_eventTitle.Text = _eventItem.LocaleName;
					txtView_eventTitle.SetBackgroundColor(Color.Black);
					txtView_eventTitle.SetTextColor(Utils.EventForegroundColor);
					lyt_ImgLogo.SetBackgroundColor(Utils.EventBackgroundColor);		
					txtView_eventTitle.Alpha = 0.5f;
					break;
				case (int)BannerType.Banner:
					txtView_eventTitle.Text = string.Empty;
					txtView_eventTitle.Visibility = ViewStates.Invisible;
					// With an empty URL the Banner case shows only the layout's background,
					// because the title is already invisible.
					if (!string.IsNullOrEmpty(_eventItem.BannerUrl))
					{
						imgView_eventLogo.Visibility = ViewStates.Visible;
						// The width query is appended to the URL as it stands, e.g. ".../a.png"
						// becomes ".../a.png?w=400".
						string mImageUrl = _eventItem.BannerUrl+"?w=400";
						Utils.SetRemoteImage(imgView_eventLogo, mImageUrl, false, false, ContextCompat.GetDrawable(Activity, Resource.Drawable.bleed), Utils.ThumbnailSize.Original, 0, 3);
					}

					break;
				case (int)BannerType.BlurredIcon:
					if (!string.IsNullOrEmpty(_eventItem.BannerUrl))
					{
						Utils.SetBlurImage(Activity, imgView_eventLogo, _eventItem.BannerUrl, 15);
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
					txtView_eventTitle.Alpha = 1;
					txtView_eventTitle.SetTextSize (global::Android.Util.ComplexUnitType.Sp, 18);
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
				if (!string.IsNullOrEmpty(_eventItem.LocaleWelcomeText))
				{
					txtView_aboutView.Visibility = ViewStates.Visible;
					txtView_eventDescription.Visibility = ViewStates.Gone;
					txtView_eventDescription.Text = Html.FromHtml(_eventItem.LocaleWelcomeText).ToString();
					string mimeType = "text/html";  
					string encoding = "UTF-8";  

					string sourceText =
						@"<html>
                                 <head>
                              <link rel=""stylesheet"" href=""default.css"">
                                </head>
                               <body><p align=justify>"+_eventItem.LocaleWelcomeText+"</p></body></html>";
					webviewAbout.Settings.JavaScriptEnabled = false;
					webviewAbout.Settings.DefaultFontSize = 16;
					webviewAbout.LoadDataWithBaseURL("file:///android_asset/", sourceText, mimeType, encoding, "");
				}

				// Each present part is followed by a comma except the country. For example, City
				// "Pune", empty State and Country "India" give "Pune,India", while City "Pune",
				// State "MH" and no country give "Pune,MH,".
				txtView_eventAddress.Text=(!string.IsNullOrEmpty(_eventItem.City) ?_eventItem.City + "," :string.Empty )+(!string.IsNullOrEmpty(_eventItem.State) ? _eventItem.State + ",":string.Empty)+(!string.IsNullOrEmpty(_eventItem.Country) ? _eventItem.Country :string.Empty);
				// With no street address the whole location row is hidden, not just its text.
				if(!string.IsNullOrEmpty(_eventItem.StreetAddress)){
					txtView_eventLocation.Text=_eventItem.StreetAddress;
				}else {
					lyt_eventLocation.Visibility = ViewStates.Gone;
				}
				// A checked-in event shows the check-in status. If only one Event row is stored
				// locally, the status bar is hidden and the scroll view's bottom margin is 0.
				// Otherwise the bar shows and a 50 dp margin keeps content clear of it. Other
				// events show a check-in prompt or an ended notice, and the margin is left as laid
				// out.
				if (_eventItem.IsCheckedin)
				{
					if (SQLClient<Event>.Instance.GetAll().Count==1)
					{
						linLyt_eventStatus.Visibility = ViewStates.Gone;
						RelativeLayout.LayoutParams sve_params  = (RelativeLayout.LayoutParams)scrollView.LayoutParameters;
						sve_params.BottomMargin =Utils.DpToPixels(0);
						scrollView.LayoutParameters = sve_params;
					}
					else {
						linLyt_eventStatus.Visibility = ViewStates.Visible;
						RelativeLayout.LayoutParams sve_params  = (RelativeLayout.LayoutParams)scrollView.LayoutParameters;
						sve_params.BottomMargin =Utils.DpToPixels(50);
						scrollView.LayoutParameters = sve_params;

					}
					txtView_eventStatus.Text = this.Activity.Resources.GetString(Resource.String.title_checkinstatus);
					txtView_eventStatusIcon.Text = Strings.GetString("Exchange");
				}
				else if (_eventItem.CanCheckin)
				{
					txtView_eventStatus.Text = this.Activity.Resources.GetString(Resource.String.title_checkin);
					txtView_eventStatusIcon.Text = Strings.GetString("CheckCircle");
				}
				else
				{
					txtView_eventStatus.Text = this.Activity.Resources.GetString(Resource.String.title_eventended);
					txtView_eventStatusIcon.Text = Strings.GetString("CloseEvent");


				} 

				// On first creation the list is still empty, so this branch shows the empty view
				// until BindNotification runs.
				if (_lstNotification != null && _lstNotification.Count > 0)
				{
					listView_notification.Visibility = ViewStates.Visible;
					lyt_EmptyView.Visibility = ViewStates.Gone;
					notificationAdapter = new NotificationListAdapter(_lstNotification, Activity);
					listView_notification.Adapter = notificationAdapter;
				}
				else 
				{
					listView_notification.Visibility = ViewStates.Gone;
					lyt_EmptyView.Visibility = ViewStates.Visible;

				}

				// The loader is hidden only after every field is filled, and the catch below also
				// hides it so it never stays on screen after an error.
				lytLoader.Visibility = ViewStates.Gone;
				 
			}
			catch (System.Exception ex)
			{
				lytLoader.Visibility = ViewStates.Gone;
				Utility.ExceptionHandler(Class.Name,"init-->",ex);
			}
		}
		/// <summary>
		/// If nothing is stored for Utility.EventId and there is no network, it only hides the
		/// loader and leaves Init's empty view. If the network is up, it awaits the fetch, then
		/// binds. If notices are stored, it binds them at once and starts the fetch without
		/// awaiting it, so cached notices appear first and are replaced when the fetch ends.
		/// </summary>
		public async void LoadNotification(){
			try {

				// All stored notifications are read and filtered in memory, only to test whether
				// any belong to the current event.
				if(SQLClient<Notification>.Instance.GetAll().Where(x=>x.EventId==Utility.EventId).ToList().Count==0){
					if(Utils.IsNetworkAvailable==false){
						lytNotificationLoader.Visibility = ViewStates.Gone;
						return;
					}
					else{
						await LoadNotificationAPI();
					}

				}else{
					BindNotification();
					LoadNotificationAPI();
				}

			} catch (Exception ex) {
				lytNotificationLoader.Visibility = ViewStates.Gone;
				Utility.ExceptionHandler(Class.Name,"LoadNotification", ex);
			}
		}
		/// <summary>
		/// Awaited by LoadNotification and HandleNotificationRefresh. GetAsync's result is not read
		/// here; BindNotification rereads the table, so only notices the service writes to the
		/// local table appear. The continuation resumes on the caller's synchronization context.
		/// </summary>
		async Task LoadNotificationAPI(){
			var notificationService = new NotificationService ();
			// GetAsync runs on a pool thread so the network call does not block the UI thread;
			// the stored notices are bound once it ends.
			await Task.Run (() => notificationService.GetAsync ());
			BindNotification ();
		}
		private void BindNotification(){
			try {

				 
				// Notices are filtered by Utility.EventId and ordered by CreatedDate, newest
				// first. A new adapter is built on every bind instead of updating the old one.
				_lstNotification = SQLClient<Notification>.Instance.GetAll().Where(x=>x.EventId==Utility.EventId).OrderByDescending(x=>x.CreatedDate).ToList();

				if (_lstNotification != null && _lstNotification.Count > 0)
				{
					listView_notification.Visibility = ViewStates.Visible;
					lyt_EmptyView.Visibility = ViewStates.Gone;
					notificationAdapter = new NotificationListAdapter(_lstNotification, Activity);
					listView_notification.Adapter = notificationAdapter;
				}
				else 
				{
					listView_notification.Visibility = ViewStates.Gone;
					lyt_EmptyView.Visibility = ViewStates.Visible;

				}
				// The notification loader is hidden whether or not any notices were found.
				lytNotificationLoader.Visibility = ViewStates.Gone;
			} catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name,"BindNotification", ex);
			}
		}
		// Load event details from backend
		public async void EventStatus(object sender, EventArgs e)
		{


			// Attached to the status bar's click in OnResume. It runs EventService.GetAsync on a
			// pool thread and updates no view itself.
			var eventService = new EventService();

			await Task.Run(() => eventService.GetAsync());
		}
		#region google map complete handler
		/// <summary>
		/// GetMapAsync calls this once the map is ready. It keeps the map, turns off the compass
		/// and map toolbar, turns on the my-location button, then places the event marker.
		/// </summary>
		public void OnMapReady(GoogleMap gmap)
		{
			try
			{
				googleMap = gmap;
				googleMap.UiSettings.CompassEnabled = false;
				googleMap.UiSettings.MapToolbarEnabled = false;
				googleMap.UiSettings.MyLocationButtonEnabled = true;

				UpdateLocations();
			}catch (System.Exception ex) {
				Utility.ExceptionHandler(Class.Name,"OnMapReady-->",ex);
			}
		}
		private void UpdateLocations()
		{
			try {
				if (googleMap == null)
					return;

				// Clearing first removes any earlier marker, so repeated calls leave a single pin.
				googleMap.Clear();

				try {
					// Initialization must succeed before GetMarkerOptionsForAssignment uses
					// BitmapDescriptorFactory; if Play Services is missing, no marker is drawn.
					MapsInitializer.Initialize(Activity);
				} catch (global::Android.Gms.Common.GooglePlayServicesNotAvailableException e) {
					Console.WriteLine ("Google Play Services not available:" + e);

					return;
				}
				var bounds = new LatLngBounds.Builder ();

				// Only NaN coordinates are skipped; a stored 0,0 still passes and is pinned.
				if (!Double.IsNaN (_eventItem.Latitude) && !Double.IsNaN (_eventItem.Longitude)) {
					var markerOptions = GetMarkerOptionsForAssignment (_eventItem.Latitude, _eventItem.Longitude);
					markerOptions.Draggable (true);
					bounds.Include (markerOptions.Position);
					googleMap.CameraPosition.Target = markerOptions.Position;
					var builder = CameraPosition.InvokeBuilder ();
					builder.Target (new global::Android.Gms.Maps.Model.LatLng(_eventItem.Latitude,_eventItem.Longitude));
					// The camera animates to zoom level 15 centered on the event, and the marker
					// is added with the event's name as its title.
					builder.Zoom (15);
					var cameraPosition = builder.Build ();

					googleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition (cameraPosition));
					googleMap.AddMarker (markerOptions);
					var latlongbound = bounds.Build ();
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name,"UpdateLocations-->",ex);
			}
		}
		/// <summary>
		/// The location pin drawable is tinted with the top bar color using Multiply and turned
		/// into a bitmap icon. If this throws, the error is logged and the options are returned
		/// without the steps that had not yet run.
		/// </summary>
		private MarkerOptions GetMarkerOptionsForAssignment(double lat, double longi)
		{
			MarkerOptions markerOptions = new MarkerOptions();
			try{
				var drawable =ContextCompat.GetDrawable(Activity, Resource.Drawable.locationpin);
				drawable.SetColorFilter(Utils.TopNavBackgroundColor,PorterDuff.Mode.Multiply);
				Bitmap bitmap =Utils.drawableToBitmap(drawable);
				BitmapDescriptor descriptor = BitmapDescriptorFactory.FromBitmap(bitmap);
				markerOptions.SetPosition(new global::Android.Gms.Maps.Model.LatLng(lat, longi));
				markerOptions.SetTitle(_eventItem.LocaleName);
				markerOptions.SetIcon(descriptor);
			}catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name,"GetMarkerOptionsForAssignment",ex);
			}
			return markerOptions;
		}
		/// <summary>
		/// Waits for the MapView to get a nonzero width, since camera bounds need a laid-out view.
		/// It checks every 250 ms. initTry is checked before each schedule and raised in each run,
		/// so there are at most four checks, about one second. It then fits the bounds with 100 px
		/// padding.
		/// </summary>
		private void PostDelayInitMap(LatLngBounds bounds)
		{
			try {
				if (initTry == 4)
					return;

				mapView.PostDelayed(() =>
					{
						initTry++;
						if (mapView.Width == 0)
							PostDelayInitMap(bounds);
						else
							googleMap.MoveCamera (CameraUpdateFactory.NewLatLngBounds (bounds, 100));
					}, 250);
			} catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name,"PostDelayInitMap-->",ex);
			}
		}
		#endregion

		#region   lifecycle and event handlers
		/// <summary>
		/// Forwards destruction to the MapView, completing the lifecycle forwarding begun in
		/// OnCreateView.
		/// </summary>
		public override void OnDestroy ()
		{
			base.OnDestroy ();  

			mapView.OnDestroy ();


		}
		/// <summary>
		/// Handlers are attached here and detached in OnPause, so each is subscribed once per
		/// resume and none fires while the fragment is paused.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			mapView.OnResume ();
			linLyt_eventStatus.Click += EventStatus;
			viewBg.Click += img_bg_Click;
			imgNotes.Click += imgNotes_Click;
			imgBookmarks.Click+=imgBookmarks_Click;
			imgMessage.Click+=imgMessage_Click;
			imgDeleteNotification.Click += imgDeleteNotification_Click;
			srlNotification.Refresh +=  HandleNotificationRefresh;
			listView_notification.Scroll+= listView_notification_Scroll;
		}
		public override void OnPause()
		{
			base.OnPause();
			mapView.OnPause ();
			linLyt_eventStatus.Click -= EventStatus;
			viewBg.Click -= img_bg_Click;
			imgNotes.Click -= imgNotes_Click;
			imgBookmarks.Click-=imgBookmarks_Click;
			imgMessage.Click-=imgMessage_Click;
			srlNotification.Refresh -=  HandleNotificationRefresh;
			imgDeleteNotification.Click -= imgDeleteNotification_Click;
			listView_notification.Scroll-= listView_notification_Scroll;
		}
		/// <summary>
		/// Pull-to-refresh is allowed only when the list is at its very top. For example, a first
		/// row scrolled 20 px up has Top -20, which disables refresh, so a downward swipe scrolls
		/// the list instead.
		/// </summary>
		void listView_notification_Scroll(object sender, AbsListView.ScrollEventArgs e)
		{
			var topRowVerticalPosition =
					(listView_notification == null || listView_notification.ChildCount == 0) ?
					0 : listView_notification.GetChildAt(0).Top;
			srlNotification.Enabled = (e.FirstVisibleItem == 0) &&
					(topRowVerticalPosition >= 0);

		}
		/// <summary>
		/// Deletes every stored notice for Utility.EventId through a DELETE statement run with
		/// Query, whose returned list is not used. It then rebinds, which shows the empty view.
		/// </summary>
		void imgDeleteNotification_Click(object sender, EventArgs e)
		{
			try {

				DataBase.Instance.Conn.Query<Notification>("DELETE FROM Notification WHERE EventId = ?", Utility.EventId);

				BindNotification();
			} catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name,"imgDeleteNotification_Click", ex);
			}
		}
		/// <summary>
		/// The refreshInProgress guard drops swipes while a refresh runs. When offline, the fetch
		/// is skipped, but the spinner still stays on until ResetRefresh runs 5000 ms later. The
		/// Handler is created on the UI thread.
		/// </summary>
		async void HandleNotificationRefresh(object sender, EventArgs e)
		{
			try 
			{
				if (refreshInProgress) { return;}
				refreshInProgress=true;
				srlNotification.Refreshing = true;
				try {
					if(Utils.IsNetworkAvailable){
						await LoadNotificationAPI();
					}
				} catch (Exception ex) {
					System.Console.Error.WriteLine("Exception in HandleRefresh==>{0}" , ex);
				}

				new Handler().PostDelayed(ResetRefresh, 5000);
			} catch (Exception ex) {
				System.Console.Error.WriteLine("Handle Notification Refresh -->{0}" , ex);
			}
		}

		/// <summary>
		/// Registered users open the notes screen with the enter animation; everyone else is sent
		/// to sign-up. The bookmarks and message handlers below follow the same pattern.
		/// </summary>
		public void imgNotes_Click(object sender, EventArgs e)
		{
			try {
				if (SharedPreferences.Instance.IsRegisteredUser){
					Intent intent= new Intent(this.Activity,typeof(NotesActivity));
					StartActivity(intent);
					Utils.EnterAnim(Activity);

				}
				else {
					Utils.NavigateToSignUp(Activity);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name, "imgNotes_Click", ex);
			}
		}
		/// <summary>
		/// Opens the bookmarks screen for registered users; others go to sign-up.
		/// </summary>
		public void imgBookmarks_Click(object sender, EventArgs e)
		{
			try {
				if (SharedPreferences.Instance.IsRegisteredUser){
					Intent intent= new Intent(this.Activity,typeof(BookmarksActivity));
					StartActivity(intent);
					Utils.EnterAnim(Activity);
				}
				else {
					Utils.NavigateToSignUp(Activity);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name, "imgBookmarks_Click", ex);
			}
		}
		/// <summary>
		/// Opens the message thread screen for registered users; others go to sign-up.
		/// </summary>
		public void imgMessage_Click(object sender, EventArgs e)
		{
			try {
				if (SharedPreferences.Instance.IsRegisteredUser){
					Intent intent= new Intent(this.Activity,typeof(MessageThreadActivity));
					StartActivity(intent);
					Utils.EnterAnim(Activity);
				}
				else {
					Utils.NavigateToSignUp(Activity);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name, "imgMessage_Click", ex);
			}
		}
		/// <summary>
		/// Toggles the notice slider using the SliderOpened flag kept on Utils. Opening slides it
		/// in from 100 px to the right over 5 ms; closing hides it without animation. The flag is
		/// flipped after either branch.
		/// </summary>
		void img_bg_Click(object sender, EventArgs e)
		{
			try {
				if(!Utils.SliderOpened){
					TranslateAnimation animation = new TranslateAnimation(100.0f, 0.0f, 0.0f, 0.0f);  
					animation.Duration = 5;
					lyt_NotificationSlider.Visibility = ViewStates.Visible;
					lyt_NotificationSlider.StartAnimation(animation);
				}else{
					lyt_NotificationSlider.Visibility = ViewStates.Gone;
				}
				Utils.SliderOpened=!Utils.SliderOpened;

			} catch (Exception ex) {
				Utility.ExceptionHandler(Class.Name,"img_bg_Click", ex);
			}

		}
		#endregion

		/// <summary>
		/// Posted 5000 ms after a refresh starts. It clears the guard first, then stops the spinner
		/// on the UI thread only if the fragment is still attached to an activity.
		/// </summary>
		private  void ResetRefresh()
		{
			refreshInProgress = false;
			if(Activity!=null) {
				Activity.RunOnUiThread(() => 
					{
						if (srlNotification != null) {
							srlNotification.Refreshing = false; 
						}
					});
			}
		}
	}
}
