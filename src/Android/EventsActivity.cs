/*
 * Shows a list of events grouped into sticky-header sections for previous, current and upcoming
 * events, under a banner sized to half the screen width. OnCreate wires the views, loads the
 * banner image, styles the header and then calls RetriveData. RetriveData binds from the local
 * SQLite cache and refreshes it through EventService, rebinding when the call returns. BindData
 * turns cached Event rows into HeaderItems for EventsListViewAdapter, and search text,
 * pull-to-refresh and the first load all lead to it. Hidden events are listed only once checked
 * in; otherwise they are reached by typing their code into the join dialog, which opens
 * EventDetailActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.Content;
using Android.Support.Design.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Support.V4.View;

using SQLite;
using com.refractored.components.stickylistheaders;
using System.Reactive.Linq;
using Newtonsoft.Json;
using System.Net;
using System.IO;

namespace CalvaZo.Android
{
	/// <summary>
	/// The screen is locked to portrait orientation.
	/// </summary>
	[Activity (Theme = "@style/AppTheme",  ScreenOrientation = ScreenOrientation.Portrait)]
	public class EventsActivity : BaseActivity,MenuItemCompat.IOnActionExpandListener
	{
		global::Android.Support.V7.Widget.Toolbar toolbar;
		/// <summary>
		/// Static, so the filtered list outlives this activity instance and is reachable through
		/// the class; BindData and TextQueryChange both replace it.
		/// </summary>
		public static List<Event> eventsList = new List<Event>();
		ImageView eventLogo;
		global::Android.Support.V4.Widget.SwipeRefreshLayout srlEvents;
		/// <summary>
		/// Guards HandleRefresh: set when a refresh starts and cleared only by ResetRefresh.
		/// </summary>
		Boolean refreshInProgress;
		public ListView eventsListView;
		TextView txtLock,txtJoinEvent;
		/// <summary>
		/// Flat list with one entry per shown event, each tagged with its section title; the
		/// adapter receives it in this order.
		/// </summary>
		List<HeaderItems> _headerItems;
		RelativeLayout lytJoinPrivateEvent;
		public EventsListViewAdapter eventAdapter;
		public StickyListHeadersListView stickyEventsListView;
		private LinearLayout lyt_EmptyView,lytImage;
		private TextView txt_EmptyView,txt_EmptyViewIcon,txtEventName;
		View view;
		RelativeLayout lyt_EventHeader;




		/// <summary>
		/// Declared async void, so everything after the first await runs after OnCreate has
		/// returned to Android, and any exception along the way ends in the catch below.
		/// </summary>
		protected async override void OnCreate (Bundle savedInstanceState)
		{
			// Create your application here
			try
			{
				base.OnCreate(savedInstanceState);
				SetContentView (Resource.Layout.EventsActivity);
				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);

				SetUpActionBar ();

				lytJoinPrivateEvent = FindViewById<RelativeLayout> (Resource.Id.lytJoinPrivateEvent);
				lytJoinPrivateEvent.SetBackgroundColor (Utils.TopNavBackgroundColor);
				txtLock = FindViewById<TextView> (Resource.Id.txtLock);

				txtLock.Text = Resources.GetString(Resource.String.fa_lock);
				txtLock.SetTextColor (Utils.TopNavBarForegroundColor);
				txtLock.SetTypeface (FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
				txtJoinEvent = FindViewById<TextView> (Resource.Id.txtJoinEvent);
				txtJoinEvent.SetTextColor (Utils.TopNavBarForegroundColor);

				lyt_EmptyView =  FindViewById<LinearLayout> (Resource.Id.lyt_EmptyView); 

				txt_EmptyView = FindViewById<TextView> (Resource.Id.txt_EmptyView);
				txt_EmptyViewIcon = FindViewById<TextView> (Resource.Id.txt_EmptyViewIcon);
				txt_EmptyView.SetTypeface (FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
				txt_EmptyViewIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txt_EmptyView.Text = Resources.GetString (Resource.String.txt_no_event);

				stickyEventsListView = FindViewById<StickyListHeadersListView> (Resource.Id.stickyEventsListView);
				srlEvents = FindViewById<global::Android.Support.V4.Widget.SwipeRefreshLayout> (Resource.Id.srlEvents);
				srlEvents.SetColorSchemeResources (Utils.colorSchemes);

				view = LayoutInflater.Inflate (Resource.Layout.HeaderView, null);
				txtEventName = view.FindViewById<TextView> (Resource.Id.txtEventName);
				txtEventName.SetTypeface (FontFactory.GetGothamMedium(this), TypefaceStyle.Bold);
				lyt_EventHeader = view.FindViewById<RelativeLayout> (Resource.Id.lyt_EventHeader);
				eventLogo = view.FindViewById<ImageView> (Resource.Id.eventLogo);

				var eventlp = lyt_EventHeader.LayoutParameters;
		
				// The header height is half the reported width, so a width of 1080 gives a header
				// 540 tall.
				eventlp.Height =  Utils.getSystemWidth (this) / 2;
				lyt_EventHeader.LayoutParameters = eventlp;

				// Added as a non-selectable list header, so the banner scrolls with the events;
				// this happens before BindData sets any adapter.
				stickyEventsListView.AddHeaderView (view, null, false);
				// Awaited so the logo has been handled before setHeader decides the banner's
				// content and visibility.
				await RetriveHeaderLogo ();


								setHeader ();

								// Not awaited, so the data load may still be running when OnCreate
								// finishes.
								RetriveData ();

					} catch (Exception ex)
					{
						Utility.ExceptionHandler(this.Class.Name, "OnCreate-->",ex);

					}


		}
		/// <summary>
		/// True only while a first-time load with an empty cache is in progress.
		/// </summary>
		private bool IsApiLoading;

		
		/// <summary>
		/// With an empty cache the screen waits on the network: it loads through LoadAPI when
		/// online, or shows the empty view and hides the list and join bar when offline. With
		/// cached events it binds them at once and then starts a time-based API load.
		/// </summary>
		public async void RetriveData()
		{
			try
			{
				if (SQLClient<Event>.Instance.GetAll().Count == 0)
				{
					
				
					IsApiLoading = true;
					if (Utils.IsNetworkAvailable)
					{
						await LoadAPI();

					} else
					{
						lyt_EmptyView.Visibility = ViewStates.Visible;
						stickyEventsListView.Visibility = ViewStates.Gone;
						lytJoinPrivateEvent.Visibility = ViewStates.Gone;
					}
					IsApiLoading = false;

				} else {
					BindData ();
					// Not awaited: the cached list stays on screen while the update runs, and
					// LoadAPI's own BindData replaces it when the call completes.
					LoadAPI(true);
				}
			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "RetriveData-->", ex);
			}
		}

		/// <summary>
		/// Fetches events through EventService, passing isTimeBasedApi on, then rebinds from the
		/// database unless ErrorMessage equals the authentication-failure text exactly. Any other
		/// error message still rebinds from whatever the cache holds. Exceptions from GetAsync are
		/// not caught here, so they reach the caller's try block.
		/// </summary>
		public async Task LoadAPI(bool isTimeBasedApi = false)
		{
			EventService eventService= new EventService ();
			var response=await eventService.GetAsync (isTimeBasedApi);
			Console.WriteLine ("check for errors---" + response.ErrorMessage);
			if (response.ErrorMessage!="Invalid authentication and Api Key") {
				BindData ();
			}
		}



		/// <summary>
		/// Maps a section title to its events; cleared and refilled by each BindData call.
		/// </summary>
		private Dictionary<string, List<Event>> dicEvents = new Dictionary<string, List<Event>> ();

		/// <summary>
		/// Rebuilds from the Event table: visible events plus checked-in hidden ones, optionally
		/// narrowed by a case-insensitive substring match of query against LocaleName, then split
		/// by date. For example, the query "Fest" matches an event named "Summer festival", because
		/// both sides are lowercased before comparing.
		/// </summary>
		public void BindData(string query = null)
		{
			try
			{
				eventsList = SQLClient<Event>.Instance.GetAll().Where(x => x.Visibility != (int)eEventVisibility.Hidden).ToList();
				List<Event> lstPrivateEvents = SQLClient<Event>.Instance.GetAll ().Where (x => x.Visibility == (int)eEventVisibility.Hidden).ToList ();
				foreach (Event events in lstPrivateEvents) {
					if (events.IsCheckedin) {
						eventsList.Add (events);
					}
				}
				if (!string.IsNullOrWhiteSpace (query))
					eventsList = eventsList.Where (x => x.LocaleName.ToLower ().Contains (query.ToLower ())).ToList ();

				dicEvents.Clear ();
				// Each filter reads DateTime.Now separately. An event that ended yesterday is
				// previous, one that started an hour ago and ends tomorrow is current, and one
				// starting next week is upcoming.
				List<Event> lstPreviousEventsList = eventsList.Where (x => x.EndDate < DateTime.Now).ToList ();
				List<Event> lstCurrentEventsList = eventsList.Where (x => x.StartDate < DateTime.Now && x.EndDate > DateTime.Now).ToList ();
				List<Event> lstUpcomingEventsList = eventsList.Where (x => x.StartDate > DateTime.Now).ToList ();

				// Empty sections are skipped, so no header appears without rows; sections are
				// added in the order previous, current, upcoming.
				if (lstPreviousEventsList.Count > 0)
					dicEvents.Add (Resources.GetString (Resource.String.txt_previous_event), lstPreviousEventsList);

				if (lstCurrentEventsList.Count > 0)
					dicEvents.Add (Resources.GetString (Resource.String.txt_current_events), lstCurrentEventsList);

				if (lstUpcomingEventsList.Count > 0)
					dicEvents.Add (Resources.GetString (Resource.String.txt_upcoming_event), lstUpcomingEventsList);

                //If private events are avaliable then
                //display Join Event layout
                int totalPrivateEvents = SQLClient<Event>.Instance.GetAll().Where(x => x.Visibility == (int)eEventVisibility.Hidden && !x.IsCheckedin).ToList().Count;
				// Counts hidden events the user hasn't checked into, over the whole table. The
				// join bar shows while at least one exists, whatever the search query leaves in
				// the list.
				if(totalPrivateEvents > 0)
                {
                    lytJoinPrivateEvent.Visibility = ViewStates.Visible;
                }else
                {
                    lytJoinPrivateEvent.Visibility = ViewStates.Gone;
                }

                

					// A fresh list on each bind, so the adapter built below never sees entries
					// from an earlier bind.
					_headerItems = new List<HeaderItems> ();

					foreach (KeyValuePair<string, List<Event>> entry in dicEvents) {
						for(int i=0;i<entry.Value.Count;i++){
							HeaderItems hederitems = new HeaderItems ();
							hederitems.EventItem = entry.Value [i];
							hederitems.Headerkey = entry.Key;
							_headerItems.Add (hederitems);

						}
					}
				
				
						// A new adapter replaces the previous one on every bind, rather than the
						// old one being told of changes.
						if ((eventsList != null) && (eventsList.Count > 0)) {
							lyt_EmptyView.Visibility = ViewStates.Gone;
							stickyEventsListView.Visibility = ViewStates.Visible;
							eventAdapter = new EventsListViewAdapter (this, _headerItems);
							stickyEventsListView.Adapter = eventAdapter;
						} else {
							lyt_EmptyView.Visibility = ViewStates.Visible;
							stickyEventsListView.Visibility = ViewStates.Gone;
						}
			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "BindData-->", ex);

			}
			
		}


	
		/// <summary>
		/// Retrives the logo.
		/// </summary>
		public async Task RetriveHeaderLogo()
		{
			// Acts only when the network is available. If the stored settings already hold a
			// SplashImageUrl, that value is handed to SetLocalImage. Otherwise the image is
			// downloaded from Utility.App.SplashImageUrl, written to BannerImage.png in the
			// personal folder, recorded as BannerImagePath and shown. A failed download logs and
			// returns, leaving the logo untouched.
			try {
                Console.Error.WriteLine("logo url--{0}",Utility.App.SplashImageUrl);

                if (Utils.IsNetworkAvailable)
				{
					if (SQLClient<ApplicationSettings>.Instance.Get ().SplashImageUrl != null) {
						string LocalPath = SQLClient<ApplicationSettings>.Instance.Get ().SplashImageUrl;
						Utils.SetLocalImage (this, 0, eventLogo, LocalPath);
					} else {
						var client = new WebClient ();
						byte[] imageBytes = null;

						try
						{
							imageBytes = await client.DownloadDataTaskAsync (Utility.App.SplashImageUrl);
						} catch (TaskCanceledException httpRequestException)
						{
							Console.Error.WriteLine("TaskCanceledException loading App Image {0}",httpRequestException.Message);
							return;
						} catch (Exception httpRequestException)
						{
							Console.Error.WriteLine("Exception in loading App Image-> {0}",httpRequestException.Message);
							return;
						}

						// The bytes are written through combined, while filename is the path
						// stored in settings and shown.
						var filepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
						string[] paths = { filepath, "BannerImage.png" };
						var filename = System.IO.Path.Combine(filepath, "BannerImage.png");
						var combined = string.Join("/", paths);

						//Save the file
						var stream = new FileStream(combined, FileMode.OpenOrCreate);
						// Writes the whole downloaded array in one call.
						await stream.WriteAsync(imageBytes, 0, imageBytes.Length);

						if (filename != null)
						{
							// InsertOrReplace stores the path in ApplicationSettings so later runs
							// can find it.
							Utility.App.BannerImagePath = filename;
							SQLClient<ApplicationSettings>.Instance.InsertOrReplace(Utility.App);
							Utils.SetLocalImage(this, 0, eventLogo, filename);
						}
						else
						{
							Utils.SetLocalImage(this, Resource.Drawable.missing_bg, eventLogo, null);
						}

						// The stream is closed only after the image has been set from the file.
						stream.Close();
					}
				}
			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "RetriveHeaderLogo-->",ex);
			}

		}


		/// <summary>
		/// Fills the header according to Utility.App.BannerType. Text and any unlisted value look
		/// alike: logo hidden, app name on a half-transparent black strip. Banner shows only the
		/// remote image, while BlurredIcon shows a blurred image with the app name over a
		/// transparent background. In both image cases the logo is hidden when SplashImageUrl is
		/// empty.
		/// </summary>
		private void setHeader()
		{
			try
            {
                switch (Utility.App.BannerType)
				{
				case (int)BannerType.Text:
					eventLogo.Visibility = ViewStates.Gone;
                        txtEventName.Text = Utility.App.ApplicationName;
					txtEventName.SetBackgroundColor (Color.Black);
					txtEventName.SetTextColor (Utils.EventForegroundColor);
					lyt_EventHeader.SetBackgroundColor (Utils.EventBackgroundColor);
					txtEventName.Alpha = 0.5f;
					break;
				case (int)BannerType.Banner:
					txtEventName.Text = string.Empty;
					txtEventName.Visibility = ViewStates.Invisible;    
                        if (!string.IsNullOrEmpty(Utility.App.SplashImageUrl))
					{
						eventLogo.Visibility = ViewStates.Visible;
                            // The image URL gets "?w=400" appended, and missing_bg is passed as
                            // the placeholder drawable.
                            Utils.SetRemoteImage(eventLogo, Utility.App.SplashImageUrl + "?w=400",placeHolder: ContextCompat.GetDrawable(this,Resource.Drawable.missing_bg));
					} else {
						eventLogo.Visibility = ViewStates.Gone;
					}

					break;
				case (int)BannerType.BlurredIcon:
                        if (!string.IsNullOrEmpty(Utility.App.SplashImageUrl))
					{
						
							// The value 15 is passed to SetBlurImage as it stands.
							Utils.SetBlurImage(this,eventLogo,Utility.App.SplashImageUrl,15);

						eventLogo.Visibility = ViewStates.Visible;
					} else {
						eventLogo.Visibility = ViewStates.Gone;
					}

                        txtEventName.Text = Utility.App.ApplicationName;
					txtEventName.SetBackgroundColor (Color.Transparent);
					txtEventName.Visibility=ViewStates.Visible;
					txtEventName.SetTextSize(global::Android.Util.ComplexUnitType.Sp,18);
					txtEventName.Alpha = 1f;
					txtEventName.SetTextColor (Utils.TopNavBarForegroundColor);
					lyt_EventHeader.SetBackgroundColor (Utils.EventBackgroundColor);
					break;
				default:
					eventLogo.Visibility = ViewStates.Gone;
                        txtEventName.Text = Utility.App.ApplicationName;
					txtEventName.SetBackgroundColor (Color.Black);
					txtEventName.SetTextColor (Utils.EventForegroundColor);
					lyt_EventHeader.SetBackgroundColor (Utils.EventBackgroundColor);
					txtEventName.Alpha = 0.5f;
					break;
				}
			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "RetriveHeaderLogo",ex);
			}
		}

		/// <summary>
		/// Inflates the code-entry popup into an AlertDialog whose OK button runs OkClicked and
		/// whose header strip takes the top bar color.
		/// </summary>
		public void JoinPrivateEvent(object sender,EventArgs e)
		{
			try
			{
				View view = LayoutInflater.Inflate (Resource.Layout.JoinInvitationPopup,null);


				AlertDialog.Builder alert = new AlertDialog.Builder (this);

				View viewheader = view.FindViewById<View> (Resource.Id.viewheader);
				TextView txtheader = view.FindViewById<TextView> (Resource.Id.txtheader);
				txtheader.Text = Resources.GetString (Resource.String.txtviewHolder_EventCode_title);
				TextView edtCode = view.FindViewById<TextView> (Resource.Id.edtCode);
				edtCode.Hint = Resources.GetString (Resource.String.txt_eventPrivacyCode);

				viewheader.SetBackgroundColor (Utils.TopNavBackgroundColor);
				alert.SetView (view);
				alert.SetPositiveButton (Resource.String.txt_OK, OkClicked);
				alert.SetNegativeButton (Resource.String.txt_Cancel, CancelClicked);
				var dialog = alert.Create ();

				dialog.Show ();


			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, " Change App", ex);
			}
		}

		/// <summary>
		/// sender is the dialog, so edtCode is found through it. An empty code shows a toast, and a
		/// code equal to a hidden event's EventCode opens that event's details and finishes this
		/// screen. Any other code shows an alert. The comparison is exact and case-sensitive, and
		/// only the first matching event is used.
		/// </summary>
		public void OkClicked (object sender, EventArgs e)
		{
			try
			{
				var dialog = (AlertDialog)sender;
				var eventCodeEdtTxt = (EditText)dialog.FindViewById(Resource.Id.edtCode);

				if (string.IsNullOrEmpty (eventCodeEdtTxt.Text)) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.txt_enter_event_cod));
				} else {
					
					if (SQLClient<Event>.Instance.GetAll ().Where (x => x.Visibility==(int)eEventVisibility.Hidden && x.EventCode == eventCodeEdtTxt.Text).Count () > 0) {
						Event eventObject = SQLClient<Event>.Instance.GetAll ().Where (x =>x.Visibility==(int)eEventVisibility.Hidden && x.EventCode == eventCodeEdtTxt.Text).FirstOrDefault ();
						Intent i = new Intent (this, typeof(EventDetailActivity));
						i.PutExtra ("IsFromMenu",(int)EventDetailsScreenOpenFrom.EventActivity);
						// The event is handed to the detail screen as JSON; IsFromMenu tells
						// that screen how it was reached.
						i.PutExtra ("EventData", JsonConvert.SerializeObject (eventObject));
						StartActivity (i);
						Utils.EnterAnim (this);
						this.Finish ();
					}else
					{
						Utils.ShowAlert (this, string.Empty, Resources.GetString (Resource.String.txt_OK), string.Empty, null, Resources.GetString (Resource.String.txt_no));

					}
				}
			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "OkClicked",ex);
			}
		}

		/// <summary>
		/// Empty; pressing Cancel just dismisses the dialog, as AlertDialog buttons do by default.
		/// </summary>
		public void CancelClicked (object sender, EventArgs e)
		{
			
		}



		/// <summary>
		/// Colors the toolbar and makes it the support action bar. Its title is the app name from
		/// settings, or the app_name resource when that is empty, and up navigation is turned off.
		/// </summary>
		private void SetUpActionBar ()
		{
            try
            {
			toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
			toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
			SetSupportActionBar (toolbar);
                if (!string.IsNullOrEmpty(Utility.App.ApplicationName))
                {
                    SupportActionBar.Title = Utility.App.ApplicationName;
                }
                else
                {
                    SupportActionBar.Title = Resources.GetString(Resource.String.app_name);
                }
			SupportActionBar.SetHomeButtonEnabled (false);
				SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            } catch (Exception ex)
            {
                Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar-->",ex);
            }

		}

		/// <summary>
		/// Hooks search text changes to TextQueryChange and tints the search icon with the top bar
		/// foreground color. The base result is returned even when this setup throws.
		/// </summary>
		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			try
			{
			this.MenuInflater.Inflate (Resource.Menu.menu_main, menu);
			IMenuItem item = menu.FindItem (Resource.Id.searchEvent);
			View v = MenuItemCompat.GetActionView (item);
			var searchView = v.JavaCast<global::Android.Support.V7.Widget.SearchView> ();

			Drawable icon = item.Icon;
			icon.SetColorFilter (Utils.TopNavBarForegroundColor,PorterDuff.Mode.SrcAtop);
			searchView.QueryTextChange += TextQueryChange;



			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "OnCreateOptionsMenu-->",ex);
			}
			return base.OnCreateOptionsMenu (menu);

		}

		/// <summary>
		/// Non-empty text rebinds through BindData with the text as query; BindData rebuilds
		/// eventsList from the database before filtering. Clearing the text calls RetriveData to
		/// restore the full list.
		/// </summary>
		private void TextQueryChange (object sender, global::Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
		{
				try
				{
					if (!string.IsNullOrWhiteSpace (e.NewText)) {
						eventsList = eventsList.Where (x => x.LocaleName.ToLower ().Contains (e.NewText.ToLower ())).ToList ();
						if (eventsList.Count > 0) {
							stickyEventsListView.Visibility = ViewStates.Visible;
						}
						BindData (e.NewText);
					} else {
					RetriveData ();
					}
				} catch (Exception ex)
				{
					Utility.ExceptionHandler (this.Class.Name, "TextQueryChange-->",ex);
				}
			
		}



		/// <summary>
		/// Handlers are attached here and detached in OnPause, so each is attached once while the
		/// screen is in front and none fire while it is paused.
		/// </summary>
		protected override void OnResume ()
		{
			base.OnResume ();

			srlEvents.Refresh += HandleRefresh;
			lytJoinPrivateEvent.Click += JoinPrivateEvent;
			stickyEventsListView.Scroll += ListScrollListener;



		}

		protected override void OnPause ()
		{
			base.OnPause ();
			srlEvents.Refresh -= HandleRefresh;
			lytJoinPrivateEvent.Click -= JoinPrivateEvent;
			stickyEventsListView.Scroll -= ListScrollListener;

		}

		/// <summary>
		/// An exception from LoadAPI is caught by the inner block, so the reset below is still
		/// scheduled.
		/// </summary>
		private async void HandleRefresh(object sender, EventArgs e)
		{

			try {
				// The flag makes further pull gestures do nothing until ResetRefresh clears it, so refreshes
				// never overlap.
				if (!refreshInProgress) {
					refreshInProgress = true;
					srlEvents.Refreshing = true;


					try
					{
						if(Utils.IsNetworkAvailable)
						await this.LoadAPI();

					} catch (Exception ex) {
						Utility.ExceptionHandler (this.Class.Name, "Update->HandleRefresh",ex);
					}

					//finally stopping refreshing
					Handler mHandler = new Handler();
					// The spinner and flag are reset 5000 ms after the load returns rather than at
					// once; a pull while offline also waits the full delay.
					mHandler.PostDelayed(ResetRefresh, 5000);
				}



			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "HandleRefresh",ex);
			}
		}



		/// <summary>
		/// Home goes back. The search item subscribes TextQueryChange and registers this activity
		/// as its expand listener, and other items go to the base class.
		/// </summary>
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			try {
			switch (item.ItemId)
				{
				case global::Android.Resource.Id.Home:
					this.OnBackPressed ();
					return true;

				case Resource.Id.searchEvent:
					View v = MenuItemCompat.GetActionView (item);
					var searchView = v.JavaCast<global::Android.Support.V7.Widget.SearchView> ();

					searchView.QueryTextChange += TextQueryChange;
					break;
				default:
					return base.OnOptionsItemSelected (item);
				}
				MenuItemCompat.SetOnActionExpandListener (item, this);

			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "OnOptionsItemSelected",ex);
			}
			return base.OnOptionsItemSelected (item);
		}


		/// <summary>
		/// After the base back handling, runs the exit animation and finishes the activity.
		/// </summary>
		public override void OnBackPressed()
		{
			base.OnBackPressed ();
			Utils.ExitAnim (this);
			this.Finish ();
		}

		/// <summary>
		/// Pull-to-refresh is enabled only at the very top of the list: the first visible item is
		/// position 0 and its top edge hasn't moved above the list. For example, FirstVisibleItem 0
		/// with a child top of -20 disables it, so a downward drag scrolls the list instead.
		/// </summary>
		private void ListScrollListener(object sender, AbsListView.ScrollEventArgs e)
		{
			try
			{
				var topRowVerticalPosition = (stickyEventsListView == null || stickyEventsListView.ChildCount == 0) ? 0 : stickyEventsListView.GetChildAt (0).Top;
				srlEvents.Enabled = (e.FirstVisibleItem == 0) && (topRowVerticalPosition >= 0);
			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "ListScrollListener",ex);
			}

		}

		#region IOnActionExpandListener implementation

		/// <summary>
		/// Restores the banner and logo when the search view closes; returning true lets the
		/// collapse go ahead.
		/// </summary>
		public bool OnMenuItemActionCollapse(IMenuItem item)
		{
			try
			{
				if (lyt_EventHeader != null && stickyEventsListView != null)
				{
					lyt_EventHeader.Visibility = ViewStates.Visible;
					eventLogo.Visibility=ViewStates.Visible;
				}
			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "OnMenuItemActionCollapse",ex);
			}
			return true;
		}

		/// <summary>
		/// Hides the banner and logo while the search view is open; returning true lets the expand
		/// go ahead.
		/// </summary>
		public bool OnMenuItemActionExpand(IMenuItem item)
		{

			try
			{
				if (lyt_EventHeader != null && stickyEventsListView != null)
				{
					lyt_EventHeader.Visibility = ViewStates.Gone;
					eventLogo.Visibility=ViewStates.Gone;
				}
			} catch (Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "OnMenuItemActionExpand",ex);
			}
			return true;
		}


		#endregion

		/// <summary>
		/// Posted from HandleRefresh. It clears the flag at once, so the next pull can start a
		/// refresh, and stops the spinner on the UI thread.
		/// </summary>
		void ResetRefresh(){
			refreshInProgress = false;
			// Due to service not ending
			if (this != null)
			{
				RunOnUiThread(() =>
					{
						if (srlEvents != null)
						{
							srlEvents.Refreshing = false;

						}
					});
			}
		}
	}
}
