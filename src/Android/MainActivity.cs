/*
 * Hosts the app's main screen: a left navigation drawer listing the current event's features and a
 * container that shows one fragment at a time. OnCreate finds and styles the views, picks the
 * first fragment from the "open" and "Activity" intent extras, and fills the drawer from locally
 * stored EventFeature rows, or from the API when none are stored. A drawer tap stores the chosen
 * feature in eventFeatures and calls SetupContainer, which swaps the fragment and invalidates the
 * menu. OnPrepareOptionsMenu then rebuilds the menu from eventFeatures.FeatureName and wires any
 * search box to the current fragment. OnResume subscribes the click handlers and starts a
 * time-based feature load, OnPause removes the handlers, and the notification slider's open state
 * lives in the shared Utils.SliderOpened flag.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Widget;
using Android.Content;
using Newtonsoft.Json;
using Android.Views;
using Android.Views.Animations;
using Android.Graphics;
using Android.App;
using Android.Graphics.Drawables;
using Android.Text;
using CalvaZo.Android.Models;
using CalvaZo.Android.Dapper;
using Android.Support.V7.App;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Util;
using Android.Runtime;
using CalvaZo.Android.Interface;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// The empty label leaves the toolbar title to be set at runtime by SetupContainer and
	/// CurrentEventClicked.
	/// </summary>
	[Activity(Label = "", Theme = "@style/AppTheme", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]	
	public class MainActivity : BaseActivity,DrawerLayout.IDrawerListener
	{
		/// <summary>
		/// Rebuilt on every BindData call; drawerLeft_ItemClick passes the tapped row position to
		/// it.
		/// </summary>
		LeftNavAdapter adapter;
		/// <summary>
		/// The fragment last placed in child_fragment_container; OnPrepareOptionsMenu,
		/// OnDrawerOpened, OnOptionsItemSelected and OnBackPressed branch on its runtime type.
		/// </summary>
		global::Android.Support.V4.App.Fragment currentFragment;
		/// <summary>
		/// Also used as the tag of the fragment transaction in SetupContainer and
		/// CurrentEventClicked.
		/// </summary>
		string title;
		/// <summary>
		/// Raised only through MenusVisible with an item count; OnCreate adds the one handler,
		/// which shows searchIMenuItem only when the count is above zero.
		/// </summary>
		private event Action<int> DataLoaded;
		public global::Android.Support.V7.Widget.Toolbar toolbar;
		/// <summary>
		/// Taken from the "open" extra, default 1: a value of 1 opens the Activity fragment, and
		/// any other value opens the event details.
		/// </summary>
		public int selectedSec;
		/// <summary>
		/// Starts 100 pixels to the right of the view's laid-out place and slides back to it;
		/// OnCreate sets its duration to 5 ms.
		/// </summary>
		TranslateAnimation animOpen = new TranslateAnimation(100, 0, 0, 0);
		TranslateAnimation animClose = new TranslateAnimation(0, 0, 0, 0);
		Event currentEvent;
		ListView drawerLeft;
		Profile currentUserAccount;
		private DrawerLayout _drawerLayout;
		/// <summary>
		/// The feature currently selected; set by drawer taps and CurrentEventClicked, defaulted in
		/// OnPrepareOptionsMenu, and passed to most fragment constructors in SetupContainer.
		/// </summary>
		EventFeature eventFeatures;
		private ActionBarDrawerToggle drawerToggle;
		/// <summary>
		/// Its indexes match the adapter rows, so drawerLeft_ItemClick indexes it directly by
		/// e.Position; when the activity feed is enabled, index 0 is the Activity entry inserted in
		/// code.
		/// </summary>
		List<EventFeature> drawerEventList;
		LinearLayout edtProfileLyt;
		LinearLayout currentEventLyt;
		LinearLayout lytDrawer;
		LinearLayout lytNavDrawerFooter;
		private bool refreshInProgress;
		private bool isApiInProgress;
		ImageView imgBtnSettings;
		ImageView imgViewEvent;
		ImageView imgViewUserPic;
		TextView txtViewEventName;
		TextView txtViewEventIcon;
		TextView txtViewUserDesignation;
		TextView txtViewUserName;
		TextView txtImgEmpty;
		TextView txtViewNavFooter;
		TextView txtViewSettings;
		Event objEvent;
		/// <summary>
		/// The search item of the last menu built with a search box; it is kept as a field so the
		/// DataLoaded handler can toggle it after the menu exists, and it is null until such a menu
		/// is inflated.
		/// </summary>
		global::Android.Views.IMenuItem searchIMenuItem;
		RelativeLayout rltEmpty;
		RelativeLayout rltDrawerHeader;
		/// <summary>
		/// Holds the last tapped drawer row.
		/// </summary>
		int Position;
		/// <summary>
		/// The whole setup runs in one try, so an exception at any step leaves the later steps
		/// undone and is only logged.
		/// </summary>
		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			try
			{
				SetContentView(Resource.Layout.NavDrawer);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
				toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
				// Without the extra, GetIntExtra returns the default of 1, which selects the
				// Activity fragment.
				this.selectedSec = Intent.GetIntExtra("open", 1);
				// Loaded from the local database by Utility.EventId; this may be null, which
				// SetUserAccount checks before using it.
				currentEvent = SQLClient<Event>.Instance.GetById(Utility.EventId.ToString());
				currentUserAccount = SharedPreferences.Instance.Account;

				// Both durations are 5 ms, so the slider's open animation is close to instant.
				animOpen.Duration = 5;
				animClose.Duration = 5;

				_drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawerLayout);
				imgViewUserPic = FindViewById<ImageView>(Resource.Id.imgViewUserPic);
				imgBtnSettings = FindViewById<ImageView>(Resource.Id.imgBtnSettings);

				edtProfileLyt = FindViewById<LinearLayout>(Resource.Id.edtProfileLyt);
				currentEventLyt = FindViewById<LinearLayout>(Resource.Id.currentEventLyt);
				lytDrawer = FindViewById<LinearLayout>(Resource.Id.lytDrawer);
				rltEmpty = FindViewById<RelativeLayout>(Resource.Id.rltEmpty);
				rltDrawerHeader = FindViewById<RelativeLayout>(Resource.Id.rltDrawerHeader);

				rltDrawerHeader.SetBackgroundColor(Utils.ProfileBackgroundColor);

				txtImgEmpty = FindViewById<TextView>(Resource.Id.txtImgEmpty);
				txtImgEmpty.SetTextColor(Utils.TopNavBarForegroundColor);
				txtImgEmpty.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);

				txtViewSettings = FindViewById<TextView>(Resource.Id.txtViewSettings);
				txtViewSettings.SetTextColor(Utils.ProfileForegroundColor);
				txtViewSettings.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
				txtViewSettings.Text = Strings.GetString("Settings");

				imgViewEvent = FindViewById<ImageView>(Resource.Id.imgViewEvent);
				txtViewEventName = FindViewById<TextView>(Resource.Id.txtViewEventName);

				txtViewUserName = FindViewById<TextView>(Resource.Id.txtViewUserName);
				txtViewUserDesignation = FindViewById<TextView>(Resource.Id.txtViewUserDesignation);

				txtViewUserDesignation.SetTypeface(FontFactory.GetGothamBook(this), TypefaceStyle.Normal);
				txtViewUserName.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);

				txtViewEventIcon = FindViewById<TextView>(Resource.Id.txtViewEventIcon);
				lytNavDrawerFooter = FindViewById<LinearLayout>(Resource.Id.lytNavDrawerFooter);

				// The event name, dropdown arrow and footer text all take the drawer_divider color
				// from resources, not the theme colors in Utils.
				txtViewEventName.SetTextColor(this.Resources.GetColor(Resource.Color.drawer_divider));
				txtViewEventName.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);
				txtViewEventIcon.SetTextColor(this.Resources.GetColor(Resource.Color.drawer_divider));

				txtViewNavFooter = FindViewById<TextView>(Resource.Id.txtViewNavFooter);
				txtViewNavFooter.SetTextColor(this.Resources.GetColor(Resource.Color.drawer_divider));
				txtViewEventIcon.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
				txtViewEventIcon.Text = Strings.GetString("DropDownArrow");

				txtViewUserName.SetTextColor(Utils.ProfileForegroundColor);
				txtViewUserDesignation.SetTextColor(Utils.ProfileForegroundColorAlpha);

				imgBtnSettings.SetColorFilter(Utils.ProfileForegroundColor, PorterDuff.Mode.SrcAtop);
                // This must come before SetUpActionBarDrawerToggle, which calls members of
                // SupportActionBar.
                SetSupportActionBar(toolbar);
				
				SetUpActionBarDrawerToggle();
				// For example, "open" = 1 gives ActivityFragment titled "Activity", while "open" =
				// 2 gives EventDetailsFragment titled with the event's LocaleName.
				if (selectedSec == 1)
				{
					SetupContainer(selectedSec, "Activity", "Activity");
				}
				else
				{
					SetupContainer(selectedSec, "EventDetails", string.Empty);
				}
				// SetUpNavDrawer is async void and returns at its first await, so when no features
				// are stored, SetUserAccount and SetNavFooter run before the drawer list is bound.
				SetUpNavDrawer();
				SetUserAccount();
				SetNavFooter();
				// The "Activity" extra replaces whatever fragment the first SetupContainer call
				// placed with ActivityFragment; the position 0 is only logged.
				if(Intent.HasExtra("Activity"))
				{
					SetupContainer(0, "Activity", "Activity");
				}

				DataLoaded += dataCount =>
				{
					if (searchIMenuItem != null)
					{
						if (dataCount > 0)
						{
							searchIMenuItem.SetVisible(true);
						}
						else
						{
							searchIMenuItem.SetVisible(false);
						}
					}
				};

				// Only events not marked Hidden are counted; with exactly one, the dropdown arrow
				// that opens EventsActivity is hidden and the name takes weight 0.7, otherwise the
				// name takes 0.62 and the arrow shows.
				var eventList = SQLClient<Event>.Instance.GetAll().Where(x => x.Visibility != (int)eEventVisibility.Hidden).ToList();
				if (eventList.Count == 1)
				{
					txtViewEventIcon.Visibility = ViewStates.Gone;
					LinearLayout.LayoutParams txtViewEventNameLytParm = (LinearLayout.LayoutParams)txtViewEventName.LayoutParameters;
					txtViewEventNameLytParm.Weight = 0.7f;
					txtViewEventName.LayoutParameters = txtViewEventNameLytParm;
				}
				else
				{
					LinearLayout.LayoutParams txtViewEventNameLytParm = (LinearLayout.LayoutParams)txtViewEventName.LayoutParameters;
					txtViewEventNameLytParm.Weight = 0.62f;
					txtViewEventName.LayoutParameters = txtViewEventNameLytParm;
					txtViewEventIcon.Visibility = ViewStates.Visible;
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "OnCreate-->", ex);
			}
		}

		/// <summary>
		/// Builds the footer as two strings joined together: the first in Gotham Book, and the
		/// second, after a leading space, in Gotham Bold. The bold span starts at index 1 so that
		/// the space keeps the default typeface; for a last part "X", navFooterPart is " X" and the
		/// span covers 1 to 2.
		/// </summary>
		void SetNavFooter()
		{
			try
			{
				var navFooter = this.Resources.GetString(Resource.String.drawer_footer_first);
				var navFooterPart = " " + this.Resources.GetString(Resource.String.drawer_footer_last);
				SpannableStringBuilder sb = new SpannableStringBuilder(navFooter);
				SpannableStringBuilder sbPart = new SpannableStringBuilder(navFooterPart);
				sb.SetSpan(new CustomTypeFaceSpan(string.Empty, FontFactory.GetGothamBook(this)), 0, navFooter.Length, SpanTypes.ExclusiveInclusive);
				sbPart.SetSpan(new CustomTypeFaceSpan(string.Empty, FontFactory.GetGothamBold(this)), 1, navFooterPart.Length, SpanTypes.ExclusiveInclusive);
				sb.Append(sbPart);
				txtViewNavFooter.TextFormatted = sb;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "SetSpan", ex);
			}
		}

		/// <summary>
		/// Public entry point that only forwards to MenusVisible.
		/// </summary>
		public void HideShowMenus(int count)
		{
			MenusVisible(count);
		}

		protected void MenusVisible(int count)
		{
			try
			{
				// DataLoaded is null until OnCreate adds its handler, so an earlier call does
				// nothing.
				if (DataLoaded != null)
				{
					DataLoaded(count);
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "MenusVisible", ex);
			}
		}
		/// <summary>
		/// A registered user's name is the first name plus " " and the last name, and the last name
		/// is used only when a first name exists. First "Ana" with no last name gives "Ana", while
		/// a last name with no first name gives an empty name. Guests get the local user icon, the
		/// guest title and a hidden designation.
		/// </summary>
		public void SetUserAccount()
		{
			try
			{
				if (SharedPreferences.Instance.IsRegisteredUser)
				{
					if (currentUserAccount != null)
					{
						string name = string.Empty;
						if (!string.IsNullOrEmpty(currentUserAccount.LocaleFirstName))
						{
							name = currentUserAccount.LocaleFirstName;
							if (!string.IsNullOrEmpty(currentUserAccount.LocaleLastName))
							{
								name = name + " " + currentUserAccount.LocaleLastName;
							}
						}
						txtViewUserName.Text = name;
						// With an empty position, the designation view keeps whatever text it had
						// before.
						if (!string.IsNullOrEmpty(currentUserAccount.LocalePosition))
						{
							txtViewUserDesignation.Text = currentUserAccount.LocalePosition;
						}
						// rltEmpty is hidden only when a remote picture path exists; otherwise
						// Utils.SetPlaceHolder fills the image view.
						if (!string.IsNullOrEmpty(currentUserAccount.ImagePath))
						{
							rltEmpty.Visibility = ViewStates.Gone;
							imgViewUserPic.Visibility = ViewStates.Visible;
							Utils.SetRemoteImage(imgViewUserPic, currentUserAccount.ImagePath,placeHolder: ContextCompat.GetDrawable(this, Resource.Drawable.TansparentImage));
                        }
						else
						{
							Utils.SetPlaceHolder(this, imgViewUserPic);
						}
					}
				}
				else
				{
					Utils.SetLocalImage(this, Resource.Drawable.user_icon, imgViewUserPic);
					txtViewUserName.Text = Resources.GetString(Resource.String.guest_user_title);
					txtViewUserDesignation.Visibility = ViewStates.Gone;
				}

				if (currentEvent != null)
				{
					// Only a null LogoUrl falls back to the transparent local image; an empty
					// string still goes to the remote loader.
					if (currentEvent.LogoUrl != null)
					{
						Utils.SetRemoteImage(imgViewEvent, currentEvent.LogoUrl, false, false,placeHolder: ContextCompat.GetDrawable(this, Resource.Drawable.TansparentImage));
                    }
					else
					{
						Utils.SetLocalImage(this, Resource.Drawable.TansparentImage, imgViewEvent);
					}
					txtViewEventName.Text = currentEvent.LocaleName;
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "SetUserAccount-->", ex);
			}
		}
		/// <summary>
		/// With no stored features for the current event, LoadAPI fetches them and binds the drawer
		/// on success. Otherwise the list is built here, but BindData rebuilds it from the database
		/// itself, so this list is replaced. The method is async void, so its own try is the only
		/// place that catches errors after the await.
		/// </summary>
		public async void SetUpNavDrawer()
		{
			try
			{
				// drawerLeft is assigned before the first await, so OnResume can subscribe to its
				// ItemClick event.
				drawerLeft = FindViewById<ListView>(Resource.Id.drawerLeft);
				drawerEventList = new List<EventFeature>();
				if (SQLClient<EventFeature>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).ToList().Count <= 0)
				{
					await LoadAPI();
				}
				else
				{
					drawerEventList = SQLClient<EventFeature>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).OrderBy(x => x.Sequence).ToList();
					if (Utility.App.EnableActivityFeed)
					{
						drawerEventList.Insert(0, new EventFeature()
						{
							Name = "Activity",
							FeatureName = "Activity",
							CSSCode = Strings.GetString("Comments")
						});
					}
					BindData();
				}
			}
			catch (Exception e)
			{
				Utility.ExceptionHandler(this.Class.Name, "SetUpNavDrawer-->", e);
			}
		}
		
		/// <summary>
		/// Rereads the current event's features ordered by Sequence, puts the Activity entry first
		/// when the feed is enabled, and attaches a new adapter each time, so drawerEventList and
		/// the rows always line up.
		/// </summary>
		void BindData()
		{
			try
			{
				drawerEventList = SQLClient<EventFeature>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).OrderBy(x => x.Sequence).ToList();
				if (Utility.App.EnableActivityFeed)
				{
					drawerEventList.Insert(0, new EventFeature()
					{
						Name = "Activity",
						FeatureName = "Activity",
						CSSCode = Strings.GetString("Comments")
					});
				}
				drawerLeft.SetBackgroundColor(Utils.TabBarBackgroundColor);

				adapter = new LeftNavAdapter(this, drawerEventList);
				drawerLeft.Adapter = adapter;
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "BindData", ex);
			}
		}
		/// <summary>
		/// Fetches the event features, passing isTimeBasedApi through to the service. On the first
		/// load only, it also fetches sessions for the Schedule feature, and then it rebinds the
		/// drawer.
		/// </summary>
		public async Task LoadAPI(bool isTimeBasedApi = false)
		{
			try
			{
				EventFeatureService eventFeatureService = new EventFeatureService();
				JResponse response;
				// OnResume checks this flag and skips starting another load while it is set; it is
				// set before the first call and cleared in finally, also after an exception.
				this.isApiInProgress = true;
				// This is computed before the fetch, because afterwards the features may already
				// be stored and the Schedule sessions would never be requested.
				bool noFeaturesStored = SQLClient<EventFeature>.Instance.GetAll().Where(x => x.EventId == Utility.EventId).ToList().Count <= 0;
				response = await eventFeatureService.GetAsync(isTimeBasedApi);
				if (response != null)
				{
					if (response.IsSuccess)
					{
						SessionService sessionService = new SessionService();
						if (noFeaturesStored)
						{
							// Uses the FeatureId of the first feature named "Schedule". The
							// session response overwrites response but is not checked, so BindData
							// runs whether or not that call succeeds.
							if (eventFeatureService.EventFeatures.Where(x => x.FeatureName == "Schedule").ToList().Count > 0)
							{
								response = await sessionService.GetAsync(
																			eventFeatureService.EventFeatures.Where(x => x.FeatureName == "Schedule")
																												.Select(x => x.FeatureId)
																												.FirstOrDefault());
							}
						}
						BindData();
					}
				}
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "BindData-->", ex);
			}
			finally
			{
				this.isApiInProgress = false;
			}
		}
		/// <summary>
		/// pos is only logged. The title is name, or the schedule_title string when name is empty,
		/// and EventDetails overrides it with the event's LocaleName. A null name is not equal to
		/// string.Empty, so it is used as is. Most fragments receive the eventFeatures field, so
		/// callers set it first, as drawerLeft_ItemClick does.
		/// </summary>
		void SetupContainer(int pos, string featureName, string name)
		{
			try
			{
				Console.Error.WriteLine("pos-->{0}", pos);
				currentFragment = null;
				title = name != string.Empty ? name : GetString(Resource.String.schedule_title);
				switch (featureName)
				{
					case "EventDetails":
						// If GetById returns null, reading LocaleName throws, the outer catch logs
						// it, and no fragment is placed.
						objEvent = SQLClient<Event>.Instance.GetById(Utility.EventId.ToString());
						title = objEvent.LocaleName;
						currentFragment = new EventDetailsFragment(objEvent);
						break;
					case "Activity":
						currentFragment = new ActivityFragment();
						break;
					case "Exhibitor":
						currentFragment = new ExhibitorFragment(eventFeatures);
						break;
					case "Schedule":
						currentFragment = new ScheduleFragment(eventFeatures);
						break;
					case "Speaker":
						currentFragment = new SpeakersFragment(eventFeatures);
						break;
					case "Sponsor":
						currentFragment = new SponsorsFragment(eventFeatures);
						break;
					case "WebView":
						currentFragment = new WebViewFragment(eventFeatures);
						break;
					case "Informations":
						currentFragment = new InformationFragment(eventFeatures);
						break;
					case "SocialMedias":
						currentFragment = new SocialMediaFragment(eventFeatures);
						break;
					case "ImageGallery":
						currentFragment = new GalleryFragment(eventFeatures);
						break;
					case "InfoDetailView":
						// Picks the first Information row whose EventFeatureId equals the current
						// feature's Id, or null when there is none. A failing constructor is
						// logged here and leaves currentFragment null.
						Information information = null;
						if (SQLClient<Information>.Instance.GetAll().Count > 0)
						{
							if (SQLClient<Information>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatures.Id).Any())
							{
								information = SQLClient<Information>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatures.Id).First();
							}
						}
						try
						{
							currentFragment = new InformationDetailFragment(information,eventFeatures);
						}
						catch (Exception e)
						{
							Utility.ExceptionHandler(this.Class.Name, "Info detail view", e);
						}
						break;
					case "Dialogues":
						currentFragment = new DialogueFragment(eventFeatures);
						break;
					case "Testimonials":
						currentFragment = new TestimonialFragment(eventFeatures);
						break;
					case "About":
						currentFragment = new AboutFragment(eventFeatures);
						break;
					case "Participants":
						currentFragment = new ParticipantFragment(eventFeatures);
						break;
					default:
						break;
				}
				// An unknown or empty feature name leaves currentFragment null. In that case the current
				// fragment, title and menu are all left as they were.
				if (currentFragment == null)
					return;
				SupportActionBar.Title = title;
				Utils.EditToolbar(toolbar, this);
				// Invalidating the menu after the swap makes OnPrepareOptionsMenu rebuild it for
				// the new eventFeatures.
				SupportFragmentManager.BeginTransaction().Replace(Resource.Id.child_fragment_container, currentFragment, title).Commit();
				SupportInvalidateOptionsMenu();
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "SetupContainer-->", ex);
			}
		}

		/// <summary>
		/// Opens the settings screen with a slide-in-from-right transition.
		/// </summary>
		public void SettingsClick(object sender, EventArgs e)
		{
			try
			{
				Intent i = new Intent(this, typeof(SettingsActivity));
				StartActivity(i);
				this.OverridePendingTransition(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "SettingsClick-->", ex);
			}
		}

		/// <summary>
		/// Registered users get the profile screen, with the stored account serialized to JSON in
		/// the "Profile" extra and "MainActivity" as screenType; guests are sent to sign-up.
		/// </summary>
		public void EditUserProfile(Object sender, EventArgs e)
		{
			try
			{
				if (SharedPreferences.Instance.IsRegisteredUser)
				{
					Intent intent = new Intent(this, typeof(UserProfileActivity));
					intent.PutExtra("screenType", "MainActivity");
					intent.PutExtra("Profile", JsonConvert.SerializeObject(SharedPreferences.Instance.Account));
					StartActivity(intent);
					this.OverridePendingTransition(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
				}
				else
				{
					Utils.NavigateToSignUp(this);
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "editUserProfile-->", ex);
			}
		}

		/// <summary>
		/// Closes the drawer and shows the current event's details. With the feed disabled,
		/// eventFeatures is set to a placeholder whose FeatureName is "Activity", so the menu shows
		/// the refresh icon. The local objEvent hides the field of the same name.
		/// </summary>
		public void CurrentEventClicked(object sender, EventArgs e)
		{
			try
			{
				Event objEvent = SQLClient<Event>.Instance.GetById(Utility.EventId.ToString());
				_drawerLayout.CloseDrawer((int)GravityFlags.Left);
				if (!Utility.App.EnableActivityFeed)
				{
					eventFeatures = new EventFeature()
					{
						Name = "EventDetails",
						FeatureName = "Activity",
						CSSCode = "@" + Strings.GetString("Comments")
					};
					SetupContainer(1, "EventDetails", string.Empty);
				}
				else
				{
					// With the feed enabled, the details fragment is shown directly and
					// eventFeatures is cleared, so the options menu falls back to the Activity
					// items (the refresh icon) instead of the last feature's search.
					eventFeatures = null;
					currentFragment = new EventDetailsFragment(objEvent);
					SupportActionBar.Title = objEvent.LocaleName;
					Utils.EditToolbar(toolbar, this);
					// The transaction is tagged with the previous title field, while the action
					// bar shows the event name.
					SupportFragmentManager.BeginTransaction().Replace(Resource.Id.child_fragment_container, currentFragment, title).Commit();
					SupportInvalidateOptionsMenu();
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "currentEventClicked-->", ex);
			}
		}

		/// <summary>
		/// Whenever the drawer opens while the Activity or EventDetails fragment shows an open
		/// notification slider, the slider slides right by its own width over 300 ms, is hidden,
		/// and the shared flag is reset.
		/// </summary>
		public void OnDrawerOpened(View drawerView)
		{
			try
			{
				if (this.currentFragment is ActivityFragment)
				{
					if (Utils.SliderOpened)
					{
						ActivityFragment fragment = this.currentFragment as ActivityFragment;
						TranslateAnimation anim = new TranslateAnimation(
							0,
							fragment.lyt_NotificationSlider.Width,
							0,
							0);
						anim.Duration = 300;
						fragment.lyt_NotificationSlider.StartAnimation(anim);
						fragment.lyt_NotificationSlider.Visibility = ViewStates.Gone;
						Utils.SliderOpened = false;
					}
				}
				else if (this.currentFragment is EventDetailsFragment && Utils.SliderOpened)
				{
					EventDetailsFragment fragment = this.currentFragment as EventDetailsFragment;
					TranslateAnimation anim = new TranslateAnimation(
						0,
						fragment.lyt_NotificationSlider.Width,
						0,
						0);
					anim.Duration = 300;
					fragment.lyt_NotificationSlider.StartAnimation(anim);
					fragment.lyt_NotificationSlider.Visibility = ViewStates.Gone;
					Utils.SliderOpened = false;
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "OnDrawerOpened", ex);
			}
		}
		/// <summary>
		/// Inflates activity_main and tints its icons, but OnPrepareOptionsMenu clears the menu
		/// every time, so the items shown come from there.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			try
			{
				MenuInflater.Inflate(Resource.Menu.activity_main, menu);
				for (int i = 0; i < menu.Size(); i++)
				{
					Drawable drawable = menu.GetItem(i).Icon;
					if (drawable != null)
					{
						// Mutate gives this item its own drawable state, so the tint does not
						// change other users of the same icon.
						drawable.Mutate();
						drawable.SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);
                    }
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "OnCreateOptionsMenu-->", ex);
			}
			return base.OnCreateOptionsMenu(menu);
		}
		/// <summary>
		/// Clears the menu and rebuilds it for the selected feature. A null eventFeatures becomes
		/// an Activity placeholder, so afterwards it is never null. Features without a case, such
		/// as Schedule or WebView, get an empty menu. Each search case subscribes the current
		/// fragment's TextQueryChange to the new search view.
		/// </summary>
		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			try
			{
				menu.Clear();
				global::Android.Support.V7.Widget.SearchView search = null;

				if(eventFeatures == null)
				{
					eventFeatures = new EventFeature()
					{
						Name = "Activity",
						FeatureName = "Activity",
						CSSCode = Strings.GetString("Comments")
					};
				}

				switch (eventFeatures.FeatureName)
				{
					case "Activity":
						MenuInflater.Inflate(Resource.Menu.refresh_icon, menu);
						break;
					case "Exhibitor":
						MenuInflater.Inflate(Resource.Menu.exhibitor_search_icon, menu);
						searchIMenuItem = menu.FindItem(Resource.Id.search);
						View exhibitorActionView = MenuItemCompat.GetActionView(searchIMenuItem);
						search = exhibitorActionView.JavaCast<global::Android.Support.V7.Widget.SearchView>();
						// The cast relies on currentFragment having been created for the same feature by
						// SetupContainer. Any other fragment type makes the cast null and the
						// subscription throws, which the catch logs.
						search.QueryTextChange += (currentFragment as ExhibitorFragment).TextQueryChange;
						break;
					case "Summit Aggenda":
						MenuInflater.Inflate(Resource.Menu.schedule_menu, menu);
						break;
					case "Speaker":
						MenuInflater.Inflate(Resource.Menu.speaker_search_icon, menu);
						searchIMenuItem = menu.FindItem(Resource.Id.speakers_search);
						View speakerActionView = MenuItemCompat.GetActionView(searchIMenuItem);
						search = speakerActionView.JavaCast<global::Android.Support.V7.Widget.SearchView>();
						search.QueryTextChange += (currentFragment as SpeakersFragment).TextQueryChange;
						break;
					case "Sponsor":
						MenuInflater.Inflate(Resource.Menu.sponsor_search_icon, menu);
						searchIMenuItem = menu.FindItem(Resource.Id.sponsors_search);
						View sponsorActionView = MenuItemCompat.GetActionView(searchIMenuItem);
						search = sponsorActionView.JavaCast<global::Android.Support.V7.Widget.SearchView>();
						search.QueryTextChange += (currentFragment as SponsorsFragment).TextQueryChange;
						break;
				}
				// Only the search cases produce a SearchView, so the other menus skip the theming.
				if (currentFragment != null && search != null)
				{
					
					search.SetIconifiedByDefault(true);
					SetSearchViewTheme(search);
				}
				for (int i = 0; i < menu.Size(); i++)
				{
					Drawable drawable = menu.GetItem(i).Icon;
					if (drawable != null)
					{
						drawable.Mutate();
						drawable.SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);
					}
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "PrepareOptionsMenu-->", ex);
			}
			return base.OnPrepareOptionsMenu(menu);
		}
		/// <summary>
		/// Tints the magnifier icon, query text and hint with the top bar foreground color and
		/// swaps in a tinted close icon. The hint text is the fixed English "Search".
		/// </summary>
		void SetSearchViewTheme(global::Android.Support.V7.Widget.SearchView searchView)
		{
			try
			{
				int searchPlateId = searchView.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
				searchView.QueryHint = "Search";
				var searchIcon = searchView.FindViewById(Resource.Id.search_mag_icon);
				((ImageView)searchIcon).SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);
				global::Android.Support.V7.Widget.SearchView.SearchAutoComplete autoComlatTextView = (global::Android.Support.V7.Widget.SearchView.SearchAutoComplete)searchView.FindViewById(Resource.Id.search_src_text);
				autoComlatTextView.SetTextColor(Utils.TopNavBarForegroundColor);
				autoComlatTextView.SetHintTextColor(Utils.TopNavBarForegroundColor);
				ImageView closeButton = searchView.FindViewById<ImageView>(Resource.Id.search_close_btn);
				Drawable closeIcon = ContextCompat.GetDrawable(this, Resource.Drawable.SearchViewIconClose);
				closeIcon.SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);
				closeButton.SetImageDrawable(closeIcon);

			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "SetSearchViewTheme-->", ex);
			}
		}

		/// <summary>
		/// Links the drawer to the toolbar and replaces the home indicator with the menu icon
		/// tinted in the top bar color. The activity, not the toggle, is set as the drawer
		/// listener, so drawer events reach OnDrawerOpened. SyncState runs after the action bar
		/// setup.
		/// </summary>
		protected void SetUpActionBarDrawerToggle()
		{
			try 
			{
				Console.Error.WriteLine("toolbar.ChildCount-->{0}", toolbar.ChildCount);
				var drawable = ContextCompat.GetDrawable(this, Resource.Drawable.ic_menu_white_36dp);
				drawable.ClearColorFilter();
				drawable.SetColorFilter(Utils.TopNavBarForegroundColor, PorterDuff.Mode.SrcAtop);
				drawerToggle = new ActionBarDrawerToggle(
					this,
					_drawerLayout,
					toolbar,
					Resource.String.drawer_open,
					Resource.String.drawer_close);
				_drawerLayout.SetDrawerListener(this);
				SupportActionBar.SetDisplayHomeAsUpEnabled(true);
				SupportActionBar.SetHomeButtonEnabled(true);
				SupportActionBar.SetHomeAsUpIndicator(drawable);
					drawerToggle.SyncState();
				Utils.EditToolbar(toolbar, this);

			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "SetupActionBarDrawerToggle-->", ex);
			}
		}
		/// <summary>
		/// Reloads the account from preferences, so changes made on the profile screen show in the
		/// drawer header. Then it subscribes the click handlers that OnPause removes, so each
		/// resume and pause pair leaves one subscription each. Last, it starts a time-based load
		/// unless one is already running.
		/// </summary>
		protected async override void OnResume()
		{
			try
			{
				base.OnResume();
				currentUserAccount = SharedPreferences.Instance.Account;
				SetUserAccount();

				txtViewSettings.Click += SettingsClick;
				edtProfileLyt.Click += EditUserProfile;
				currentEventLyt.Click += CurrentEventClicked;
				lytNavDrawerFooter.Click += lytNavDrawerFooter_Click;
				txtViewEventIcon.Click += txtViewEventIcon_Click;
				drawerLeft.ItemClick += drawerLeft_ItemClick;
				if (!this.isApiInProgress)
				{
					await LoadAPI(true);
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "OnResume-->", ex);
			}
		}
		/// <summary>
		/// Removes exactly the handlers OnResume added, so they do not pile up across resumes.
		/// </summary>
		protected override void OnPause()
		{
			base.OnPause();
			txtViewSettings.Click -= SettingsClick;
			edtProfileLyt.Click -= EditUserProfile;
			currentEventLyt.Click -= CurrentEventClicked;
			txtViewEventIcon.Click -= txtViewEventIcon_Click;
			lytNavDrawerFooter.Click -= lytNavDrawerFooter_Click;
			drawerLeft.ItemClick -= drawerLeft_ItemClick;
		}

		/// <summary>
		/// Stores the tapped feature, marks the row in the adapter, and shows that feature's
		/// fragment under its LocaleName.
		/// </summary>
		void drawerLeft_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				_drawerLayout.CloseDrawer((int)GravityFlags.Left);
				eventFeatures = drawerEventList[e.Position];
				
				adapter.setSelection(e.Position);
				Position = e.Position;
				SetupContainer(Position, eventFeatures.FeatureName, eventFeatures.LocaleName);
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "drawerLeft_ItemClick", ex);
			}
		}
		/// <summary>
		/// Opens WebViewActivity with a fixed path, a title and "MainActivity" as the From extra.
		/// </summary>
		private void lytNavDrawerFooter_Click(object sender, EventArgs e)
		{
			try
			{
				Intent intent = new Intent(this, typeof(WebViewActivity));
				intent.PutExtra("Path", "http://www.platform-vendor.example");
				intent.PutExtra("Title", "Platform Vendor");
				intent.PutExtra("From", "MainActivity");
				StartActivity(intent);
				Utils.EnterAnim(this);
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "lytNavFooter_Click", ex);
			}
		}
		/// <summary>
		/// Home returns true without acting here. Refresh toggles the notification slider of the
		/// Activity or EventDetails fragment, and other items go to the base class.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			try
			{
				switch (item.ItemId)
				{
					case global::Android.Resource.Id.Home: /* If you need to perform an action when the action bar button is tapped in your activity,
                 * override onOptionsItemSelected() and check the ID of the item that was tapped.
                 * The home icon ID is always android.R.id.home*/
						return true;
					case Resource.Id.refresh:
						if (this.currentFragment is ActivityFragment)
						{
							ActivityFragment fragment = this.currentFragment as ActivityFragment;
							// On ActivityFragment, opening uses the shared animOpen field, while
							// closing slides the slider right by its width over 300 ms before
							// hiding it.
							if (!Utils.SliderOpened)
							{
								fragment.lyt_NotificationSlider.Visibility = ViewStates.Visible;
								fragment.lyt_NotificationSlider.StartAnimation(animOpen);
							}
							else
							{
								TranslateAnimation anim = new TranslateAnimation(
									0,
									fragment.lyt_NotificationSlider.Width,
									0,
									0);
								anim.Duration = 300;
								fragment.lyt_NotificationSlider.StartAnimation(anim);
								fragment.lyt_NotificationSlider.Visibility = ViewStates.Gone;
							}
						}
						else if (this.currentFragment is EventDetailsFragment)
						{
							EventDetailsFragment fragment = this.currentFragment as EventDetailsFragment;
							// On EventDetailsFragment, a local 5 ms animation opens the slider,
							// and closing hides it with no animation.
							if (!Utils.SliderOpened)
							{
								TranslateAnimation animOpen = new TranslateAnimation(100, 0, 0, 0);
								animOpen.Duration = 5;
								fragment.lyt_NotificationSlider.Visibility = ViewStates.Visible;
								fragment.lyt_NotificationSlider.StartAnimation(animOpen);
							}
							else
							{
								fragment.lyt_NotificationSlider.Visibility = ViewStates.Gone;
							}
						}
						// The shared flag flips on every refresh tap, even when currentFragment is neither
						// fragment type.
						Utils.SliderOpened = !Utils.SliderOpened;
						return true;
					default:
						return base.OnOptionsItemSelected(item);

				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "OnOptionsItemSelected-->", ex);
				return base.OnOptionsItemSelected(item);
			}
		}
		/// <summary>
		/// Back never calls the base class. With the drawer closed it opens the drawer. With the
		/// drawer open on the Activity or details fragment it asks for confirmation, and elsewhere
		/// it closes the drawer.
		/// </summary>
		public override void OnBackPressed()
		{
			try
			{
                if (_drawerLayout.IsDrawerOpen((int)GravityFlags.Left))
				{
					if (currentFragment is ActivityFragment || currentFragment is EventDetailsFragment)
					{
						global::Android.App.AlertDialog.Builder builder = new global::Android.App.AlertDialog.Builder(this);
						builder.SetTitle("Are you sure want to exit the app?");
						builder.SetPositiveButton("Yes", (senderAlert, args) =>
						 {
							 // FinishAffinity finishes this activity and those below it in the
							 // same task, which leaves the app.
							 this.FinishAffinity();
						 });
						builder.SetNegativeButton("No", (senderAlert, args) =>
						{
						});
						builder.Show();
					}
					else
					{
						_drawerLayout.CloseDrawers();
					}
				}
				else
				{
					_drawerLayout.OpenDrawer((int)GravityFlags.Left);
				}
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "OnBackPressed", ex);
			}
		}


		/// <summary>
		/// Opens the event list screen, reached through the dropdown arrow that OnCreate hides when
		/// only one event is visible.
		/// </summary>
		private void txtViewEventIcon_Click(object sender, EventArgs e)
		{
			try
			{
				Intent i = new Intent(this, typeof(EventsActivity));
				StartActivity(i);
				Utils.EnterAnim(this);
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "txtViewEventIcon_Click", ex);
			}
		}

		#region DrawerLayout.IDrawerListener implementation

		/// <summary>
		/// These listener members are empty; only OnDrawerOpened reacts to drawer changes.
		/// </summary>
		public void OnDrawerClosed(View drawerView)
		{}

		public void OnDrawerSlide(View drawerView, float slideOffset)
		{}

		public void OnDrawerStateChanged(int newState)
		{}

		#endregion
	}


}
