/*
 * Shows an event feature's sponsors in a list grouped by sponsor level under sticky headers, with
 * swipe-to-refresh and a company-name search. The fragment reads sponsors from local storage,
 * keeping only rows for its feature id and the current event id, and refreshes them through
 * SponsorsService. After any load, ReloadData rereads storage and BindData rebuilds the adapter.
 * The adapter draws each row and its level header, opens a sponsor's detail screen, and toggles
 * following. OnResume attaches the refresh and scroll handlers and OnPause detaches them, so the
 * two calls must stay paired.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Newtonsoft.Json;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V4.Content;
using Android.Graphics.Drawables;
using com.refractored.components.stickylistheaders;

namespace CalvaZo.Android
{
	/// <summary>
	/// Fragment holding the sponsor list state; sponsorsList is the current, possibly
	/// search-filtered, set that BindData turns into adapter rows.
	/// </summary>
	public class SponsorsFragment : global::Android.Support.V4.App.Fragment
	{
		private int eventFeatureId;
		private EventFeature eventFeature;
		/// <summary>
		/// Null until the first read from storage, which is why OnPrepareOptionsMenu checks it for
		/// null.
		/// </summary>
		public List<Sponsor> sponsorsList;
		/// <summary>
		/// Set when a pull-to-refresh starts and cleared by ResetRefreshing, so overlapping pulls
		/// are ignored.
		/// </summary>
		private bool refreshInProgress;
		#region Controls
		private SwipeRefreshLayout srlSponsors;

		/// <summary>
		/// Level name to that level's sponsors, rebuilt on each BindData.
		/// </summary>
		private Dictionary<string, List<Sponsor>> _dicSponsors = new Dictionary<string, List<Sponsor>>();
		private List<SponsorHeaderItems> _sponsorHeaderItems;

		private SponsorsListviewAdpater sponsorsAdapter;
		private StickyListHeadersListView stickySponsorsListView;
		private TextView txt_EmptyView;
		private TextView txt_EmptyViewIcon;
		private LinearLayout lyt_EmptyView;
		private LinearLayout lytLoader;
		#endregion
		/// <summary>
		/// Used when the fragment is recreated without arguments in code; eventFeature then stays
		/// null until OnCreateView restores it from Arguments.
		/// </summary>
		public SponsorsFragment()
		{
		}
		public SponsorsFragment(EventFeature _eventFeature)
		{
			eventFeature = _eventFeature;
			eventFeatureId = _eventFeature.Id;
			Arguments = new Bundle();
			// Stores the feature as JSON so that a fragment built through the parameterless
			// constructor can rebuild it in OnCreateView.
			Arguments.PutString("EventFeature", JsonConvert.SerializeObject(_eventFeature));
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				// Only a fragment built without the feature constructor reaches this branch, and
				// it needs the "EventFeature" argument to be present.
				if (eventFeature == null)
				{
					eventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
					eventFeatureId = eventFeature.Id;
				}
				View view = inflater.Inflate(Resource.Layout.SponsorsFragment, container, false);
				stickySponsorsListView = view.FindViewById<StickyListHeadersListView>(Resource.Id.Sponsor_StickyListView);

				srlSponsors = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlSponsors);
				srlSponsors.SetColorSchemeResources(Utils.colorSchemes);

				lyt_EmptyView = view.FindViewById<LinearLayout>(Resource.Id.lyt_EmptyView);
				txt_EmptyView = view.FindViewById<TextView>(Resource.Id.txt_EmptyView);
				txt_EmptyViewIcon = view.FindViewById<TextView>(Resource.Id.txt_EmptyViewIcon);
				//--- set fonts ---
				txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);
				txt_EmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
				txt_EmptyView.Text = Activity.Resources.GetString(Resource.String.msg_no_sponsors);
				txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);
				//--- set colors ---
				txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters(eventFeature.CSSCode);
				txt_EmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);
				//---- control baseLoader ----
				lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lytLoader);
				// The loader stays visible until BindData, or the offline branch of init, hides
				// it.
				lytLoader.Visibility = ViewStates.Visible;

				init();
				// Asks the activity to rerun OnPrepareOptionsMenu, so the filter item matches
				// whether sponsors exist.
				Activity.InvalidateOptionsMenu();
				return view;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "OnCreateView", ex);
				// On failure no view is returned to the host.
				return null;
			}
		}

		/// <summary>
		/// With an empty cache it fetches and waits; offline it goes straight to the empty view.
		/// With cached rows it shows them at once and then calls LoadAPI(true) without awaiting, so
		/// the list is bound a second time once that call ends.
		/// </summary>
		public async void init()
		{
			try
			{
				// The cache check filters by feature and event id, as the load below does, so rows
				// of another event with this feature id do not count as cached.
				if (SQLClient<Sponsor>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId && x.EventId == Utility.EventId).ToList().Count == 0)
				{
					if (Utils.IsNetworkAvailable)
					{
						await LoadAPI();
					}
					else
					{
						lytLoader.Visibility = ViewStates.Gone;
						lyt_EmptyView.Visibility = ViewStates.Visible;
						stickySponsorsListView.Visibility = ViewStates.Gone;
					}
				}
				else
				{
					sponsorsList = SQLClient<Sponsor>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId && x.EventId == Utility.EventId).ToList();
					BindData();
					LoadAPI(true);
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "init", ex);
			}
		}

		/// <summary>
		/// Both branches end in ReloadData, so the list is always rebound from storage whatever the
		/// service returns. Errors thrown by GetSponsors are not caught here; HandleRefresh and
		/// init catch them.
		/// </summary>
		public async System.Threading.Tasks.Task LoadAPI(bool isTimeBasedApi = false)
		{
			using (SponsorsService sponsorsService = new SponsorsService())
			{
				JResponse response = await sponsorsService.GetSponsors(eventFeatureId, isTimeBasedApi);
				if (response != null && response.IsSuccess)
				{
					// Rereads storage, so a first load with no cached rows shows what was fetched.
					ReloadData();
				}
				else
					// No answer binds the cache as it is, which hides the loader.
					ReloadData();
			}
		}

		/// <summary>
		/// Sorts by Rank, then flattens the level groups so each group's rows sit next to each
		/// other, which lets equal header ids share one sticky header. For example A (Gold, rank
		/// 1), B (Silver, rank 2), C (Gold, rank 3) group as Gold: A, C and Silver: B, giving rows
		/// A, C, B with headers Gold, Gold, Silver.
		/// </summary>
		public void BindData()
		{
			try
			{
				//--- sponsors list  ---
				sponsorsList = sponsorsList.OrderBy(x => x.Rank).ToList();

				//----- Sponsor level GroupBy for group header -----
				// A sponsor without a level goes under an empty key, whose header is hidden.
				_dicSponsors = sponsorsList.GroupBy(x => x.LocaleLevelName ?? string.Empty).ToDictionary(t => t.Key, t => t.ToList());

				if (sponsorsList.Count > 0)
				{
					// A new list and a new adapter are made on every bind rather than updating the
					// existing adapter.
					_sponsorHeaderItems = new List<SponsorHeaderItems>();
					foreach (KeyValuePair<string, List<Sponsor>> level in _dicSponsors)
					{
						for (int i = 0; i < level.Value.Count; i++)
						{
							SponsorHeaderItems headerItem = new SponsorHeaderItems();
							headerItem.SponsorItem = level.Value[i];
							headerItem.Headerkey = level.Key;
							_sponsorHeaderItems.Add(headerItem);
						}
					}

					if (sponsorsList != null && sponsorsList.Count > 0)
					{
						stickySponsorsListView.Visibility = ViewStates.Visible;
						lyt_EmptyView.Visibility = ViewStates.Gone;
						sponsorsAdapter = new SponsorsListviewAdpater(Activity, this, _sponsorHeaderItems);
						stickySponsorsListView.Adapter = sponsorsAdapter;
					}
				}
				else
				{
					stickySponsorsListView.Visibility = ViewStates.Gone;
					lyt_EmptyView.Visibility = ViewStates.Visible;
				}
				// Every path through BindData, including the catch, hides the loader.
				lytLoader.Visibility = ViewStates.Gone;
			}
			catch (Exception ex)
			{
				lytLoader.Visibility = ViewStates.Gone;
				Utility.ExceptionHandler(Class.Name, "BindData", ex);
			}
		}

		/// <summary>
		/// Rereads the stored rows for this feature and event and rebinds; the adapter's follow
		/// button and the search box also call it.
		/// </summary>
		public void ReloadData()
		{
			try
			{
				sponsorsList = SQLClient<Sponsor>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId && x.EventId == Utility.EventId).ToList();
				BindData();
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "ReloadData", ex);
			}
		}

		/// <summary>
		/// Pull-to-refresh handler. A load failure is only logged, and offline no load is tried,
		/// yet the spinner and the guard are still released 5000 ms after the handler finishes.
		/// That makes refreshes at least five seconds apart.
		/// </summary>
		async void HandleRefresh(object sender, EventArgs e)
		{
			try
			{
				if (!refreshInProgress)
				{
					refreshInProgress = true;
					srlSponsors.Refreshing = true;

					global::Android.OS.Handler handler = null;
					try
					{
						if (Utils.IsNetworkAvailable)
						{
							await LoadAPI();
						}
					}
					catch (Exception ex)
					{
						Utility.ExceptionHandler(Class.Name, "HandleRefresh-->LoadAPI", ex);
					}
					//--- 5 seconds ---
					handler = new global::Android.OS.Handler();
					handler.PostDelayed(ResetRefreshing, 5000);
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "HandleRefresh", ex);
			}
		}

		public override void OnPrepareOptionsMenu(IMenu menu)
		{
			IMenuItem filterSponsors = menu.FindItem(Resource.Id.action_Filter);

			if (filterSponsors != null)
			{
				// The filter item is shown only when the current list, possibly a search result,
				// has rows.
				if (sponsorsList != null && sponsorsList.Count > 0)
				{
					filterSponsors.SetVisible(true);
				}
				else
				{
					filterSponsors.SetVisible(false);
				}
			}

			base.OnPrepareOptionsMenu(menu);
		}
		public override void OnResume()
		{
			base.OnResume();
			// Subscribed here and removed in OnPause, so a fragment resumed many times never holds
			// more than one handler of each.
			srlSponsors.Refresh += HandleRefresh;
			stickySponsorsListView.Scroll += ScrollListView;

		}

		public override void OnPause()
		{
			base.OnPause();
			srlSponsors.Refresh -= HandleRefresh;
			stickySponsorsListView.Scroll -= ScrollListView;
		}

		/// <summary>
		/// Enables pull-to-refresh only when the list sits at its very top. For example, when the
		/// first row is visible but scrolled 10 px up, its Top is -10 and refresh is disabled, so a
		/// downward swipe scrolls the list instead.
		/// </summary>
		void ScrollListView(object sender, AbsListView.ScrollEventArgs e)
		{
			int topRowVerticalPosition =
				(stickySponsorsListView == null || stickySponsorsListView.ChildCount == 0) ?
				0 : stickySponsorsListView.GetChildAt(0).Top;
			srlSponsors.Enabled = (e.FirstVisibleItem == 0) && (topRowVerticalPosition >= 0);
		}

		public void TextQueryChange(object sender, global::Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
		{
			try
			{
				Console.Error.WriteLine("sponser search text-->{0}", e.NewText);
				if (!string.IsNullOrEmpty(e.NewText) && e.NewText != string.Empty)
				{
					// Filters the stored rows, so deleting letters widens the result again; deleting
					// back to empty rereads storage through ReloadData. Matching is a
					// case-insensitive substring of Company.
					sponsorsList = SQLClient<Sponsor>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId && x.EventId == Utility.EventId).Where(x => x.Company.ToLower().Contains(e.NewText.ToString().ToLower())).ToList();
					if (sponsorsList.Count > 0)
					{
						stickySponsorsListView.Visibility = ViewStates.Visible;
					}
					else
					{
						// The list is already empty here; BindData then shows the empty view.
						sponsorsList.Clear();
					}
					BindData();
				}
				else
				{
					ReloadData();
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "TextQueryChange", ex);
			}
		}

		/// <summary>
		/// Runs from the delayed Handler post. Activity is checked because the fragment may be
		/// detached five seconds after the refresh started.
		/// </summary>
		void ResetRefreshing()
		{
			refreshInProgress = false;
			if (Activity != null)
			{
				Activity.RunOnUiThread(() =>
				{
					if (srlSponsors != null)
					{
						srlSponsors.Refreshing = false;
					}
				});
			}
		}
	}

	/// <summary>
	/// Adapter for the sticky list. Each row is a SponsorHeaderItems entry, and GetHeaderId groups
	/// rows by Headerkey.
	/// </summary>
	public class SponsorsListviewAdpater : BaseAdapter<SponsorHeaderItems>, IStickyListHeadersAdapter, IFilterable
	{

		/// <summary>
		/// Shared by GetView and GetHeaderView; each call overwrites it before returning it.
		/// </summary>
		private View view;

		global::Android.App.Activity activity;
		global::Android.Support.V4.App.Fragment sponsorFragment;
		public List<SponsorHeaderItems> _HeaderItems;
		public List<SponsorHeaderItems> _sponsorItems;
		/// <summary>
		/// The sponsor last tapped, looked up from the row's position tag.
		/// </summary>
		private Sponsor _currentSponsor = new Sponsor();

		/// <summary>
		/// Caches a row's child views in the row's Tag so recycled views skip FindViewById.
		/// </summary>
		class SponsorsListHolder : Java.Lang.Object
		{
			public ImageView companyLogo { get; set; }
			public TextView companyName { get; set; }
			public TextView txtDesc { get; set; }
			public ImageView ImgViewAddUser { get; set; }
			public LinearLayout lytSponsor { get; set; }
			public RelativeLayout lyt_EmptyImage { get; set; }
			public TextView txt_EmptyText { get; set; }
		}

		class SponsorsSecTxtHolder : Java.Lang.Object
		{
			public TextView TxtViewSecHeader { get; set; }
			public LinearLayout lytHeader { get; set; }
		}

		public SponsorsListviewAdpater(Activity _activity, global::Android.Support.V4.App.Fragment _fragment, List<SponsorHeaderItems> _items)
		{
			activity = _activity;
			_HeaderItems = _items;
			sponsorFragment = _fragment;
			// The filter gets the adapter itself.
			Filter = new SponsorFilter(this);
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override int Count
		{
			get { return _HeaderItems.Count; }
		}

		public override SponsorHeaderItems this[int index]
		{
			get { return _HeaderItems == null ? null : _HeaderItems[index]; }
		}

		/// <summary>
		/// Reuses convertView when its Tag is a row holder. Click handlers are attached only when a
		/// view is inflated, so a recycled view never gets them twice. The row position is written
		/// into the Tags on every call, so the handlers always resolve the item the view now shows.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			Sponsor item = _HeaderItems[position].SponsorItem;

			view = convertView;
			SponsorsListHolder holder = null;

			try
			{
				#region layout manage
				if (view != null)
				{
					holder = view.Tag as SponsorsListHolder;
				}

				if (holder == null)
				{
					holder = new SponsorsListHolder();

					// A header view passed in as convertView has a SponsorsSecTxtHolder tag, so
					// the cast gives null and a fresh row is inflated.
					view = LayoutInflater.From(activity).Inflate(Resource.Layout.SponsorsListItem, null);

					holder.companyLogo = view.FindViewById<ImageView>(Resource.Id.sponsorImgLogo);

					holder.companyName = view.FindViewById<TextView>(Resource.Id.sponsorsTxtViewCompanyName);
					holder.companyName.SetTypeface(FontFactory.GetGothamMedium(activity), TypefaceStyle.Normal);
					holder.companyName.SetTextColor(activity.Resources.GetColor(Resource.Color.Gray));

					holder.txtDesc = view.FindViewById<TextView>(Resource.Id.sponsorstxtViewDesc);
					holder.txtDesc.SetTypeface(FontFactory.GetGothamLight(activity), TypefaceStyle.Normal);
					holder.txtDesc.SetTextColor(activity.Resources.GetColor(Resource.Color.LightGray));

					holder.lyt_EmptyImage = view.FindViewById<RelativeLayout>(Resource.Id.sponsorlyt_EmptyImage);
					holder.txt_EmptyText = view.FindViewById<TextView>(Resource.Id.sponsortxt_EmptyText);
					holder.txt_EmptyText.SetTypeface(FontFactory.GetGothamLight(activity), TypefaceStyle.Normal);
					holder.txt_EmptyText.SetTextColor(Utils.TopNavBackgroundColor);

					holder.ImgViewAddUser = view.FindViewById<ImageView>(Resource.Id.sponsorImgAddUser);
					holder.ImgViewAddUser.Click += AddUserItemClick;

					holder.lytSponsor = view.FindViewById<LinearLayout>(Resource.Id.lyt_Sponsor);
					holder.lytSponsor.Click += LytSponsorClick;
					view.Tag = holder;
				}
				#endregion
				// ---- set sponsors logo ---
				if (!string.IsNullOrEmpty(item.Logo))
				{
					holder.lyt_EmptyImage.Visibility = ViewStates.Gone;
					holder.companyLogo.Visibility = ViewStates.Visible;
					Utils.SetRemoteImage(holder.companyLogo, item.Logo, false, false, ContextCompat.GetDrawable(activity, Resource.Drawable.icon_brokenImage));
				}
				else
				{
					holder.lyt_EmptyImage.Visibility = ViewStates.Visible;
					holder.companyLogo.Visibility = ViewStates.Gone;
					// With no logo, the first letter of the company name is drawn over the
					// placeholder background, tinted with the nav color at alpha 100 of 255.
					holder.txt_EmptyText.Text = item.Company.Substring(0, 1);
					Drawable drawable = holder.lyt_EmptyImage.Background;
					drawable.Alpha = 100;
					drawable.ClearColorFilter();
					drawable.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
				}

				//---assign name of comapny ---- 

				if (!string.IsNullOrEmpty(item.Company))
				{
					holder.companyName.Text = item.Company;
				}
				//---add icon---
				holder.ImgViewAddUser.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcIn);
				// The follow icon follows the stored IsFollowing flag, which ReloadData refreshes
				// after a toggle.
				if (item.IsFollowing)
				{
					// follow the user 
					Utils.SetLocalImage(activity, Resource.Drawable.icon_refreshAdd, holder.ImgViewAddUser);
				}
				else
				{
					// not following
					Utils.SetLocalImage(activity, Resource.Drawable.icon_refreshAddBlk, holder.ImgViewAddUser);
				}

				//---- set sponsor profile ----
				if (!string.IsNullOrEmpty(item.Profile))
				{
					holder.txtDesc.Text = item.Profile;
					holder.txtDesc.Visibility = ViewStates.Visible;
				}
				else
				{
					holder.txtDesc.Visibility = ViewStates.Gone;
				}
				holder.lytSponsor.Tag = position;
				holder.ImgViewAddUser.Tag = position;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "GetView", ex);
			}
			return view;
		}

		public void LytSponsorClick(object sender, EventArgs e)
		{
			try
			{
				// The row's position was stored in its Tag by GetView.
				var position = (int)((LinearLayout)sender).Tag;
				_currentSponsor = _HeaderItems[position].SponsorItem;

				Intent intent = new Intent(activity, typeof(SponsorsDetailActivity));
				intent.PutExtra("SponsorId", _currentSponsor.Id);
				activity.StartActivity(intent);
				Utils.EnterAnim(activity);
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "LytSponsorClick", ex);
			}
		}

		/// <summary>
		/// Unregistered users are sent to sign-up. Registered users go nowhere when offline or when
		/// the sponsor has no AspNetUserId, and nothing is shown for either case.
		/// </summary>
		public async void AddUserItemClick(object sender, EventArgs e)
		{
			if (SharedPreferences.Instance.IsRegisteredUser)
			{
				try
				{
					if (!Utils.IsNetworkAvailable)
						return;
					var position = (int)((ImageView)sender).Tag;
					_currentSponsor = _HeaderItems[position].SponsorItem;

					if (string.IsNullOrEmpty(_currentSponsor.AspNetUserId))
						return;
					using (SponsorsService _SponsorsService = new SponsorsService())
					{
						// Awaited, so ReloadData below rereads the follow state the server answered.
						await _SponsorsService.FollowUnFollow(_currentSponsor.AspNetUserId);
						// Only a SponsorsFragment host is reloaded; any other fragment leaves the
						// icon as it was until the next bind.
						SponsorsFragment _Fragment = sponsorFragment as SponsorsFragment;
						if (_Fragment != null)
						{
							_Fragment.ReloadData();
						}
					}
				}
				catch (Exception ex)
				{
					Utility.ExceptionHandler(Class.Name, "AddUserItemClick", ex);
				}
			}
			else
			{
				Utils.NavigateToSignUp(activity);
			}
		}

		/// <summary>
		/// Swaps in a new row list and redraws without rebuilding the adapter.
		/// </summary>
		public void UpdateItem(List<SponsorHeaderItems> Items)
		{
			_HeaderItems = Items;
			NotifyDataSetChanged();
		}


		/// <summary>
		/// Same view-recycling scheme as GetView, using the header holder and the Header_Text
		/// layout.
		/// </summary>
		public View GetHeaderView(int position, View convertView, ViewGroup parent)
		{

			SponsorHeaderItems headerItem = _HeaderItems[position];

			view = convertView;
			SponsorsSecTxtHolder holder = null;
			try
			{
				#region Header layout manage
				if (view != null)
				{
					holder = view.Tag as SponsorsSecTxtHolder;
				}
				if (holder == null)
				{
					holder = new SponsorsSecTxtHolder();

					view = LayoutInflater.From(activity).Inflate(Resource.Layout.Header_Text, null);

					holder.TxtViewSecHeader = view.FindViewById<TextView>(Resource.Id.TxtViewSecHeader);
					holder.TxtViewSecHeader.SetTypeface(FontFactory.GetGothamMedium(activity), TypefaceStyle.Normal);
					holder.TxtViewSecHeader.SetTextColor(activity.Resources.GetColor(Resource.Color.White));
					holder.TxtViewSecHeader.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.GrayE0));

					holder.lytHeader = view.FindViewById<LinearLayout>(Resource.Id.lyt_SecHeader);
					view.Tag = holder;
				}
				#endregion

				if (string.IsNullOrEmpty(headerItem.Headerkey.ToString()))
				{
					holder.lytHeader.Visibility = ViewStates.Gone;
				}
				else
				{
					holder.lytHeader.Visibility = ViewStates.Visible;
					// The header shows the level name in upper case.
					holder.TxtViewSecHeader.Text = headerItem.Headerkey.ToString().ToUpper();
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "SponsorSecTxtHolder", ex);
			}
			return view;
		}

		/// <summary>
		/// Rows returning equal ids share one header, which is why BindData keeps each level's rows
		/// together.
		/// </summary>
		public string GetHeaderId(int position)
		{
			return _HeaderItems[position].Headerkey;
		}
		public Filter Filter { get; set; }
	}

	/// <summary>
	/// One list row: a sponsor paired with the level key it is grouped under.
	/// </summary>
	public class SponsorHeaderItems : Java.Lang.Object, ICloneable
	{
		public SponsorHeaderItems() { }

		/// <summary>
		/// MemberwiseClone is shallow, so a clone shares the same Sponsor instance.
		/// </summary>
		object ICloneable.Clone()
		{
			return this.MemberwiseClone();
		}

		public string Headerkey { get; set; }
		public Sponsor SponsorItem { get; set; }
	}
}
