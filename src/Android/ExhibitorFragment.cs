/*
 * Shows the exhibitors of one event feature in a sticky-header list, sorted by company, using the
 * local SQL store as the source. RetriveData shows cached rows at once and refreshes from
 * ExhibitorService in the background, or loads from the service first when the store is empty.
 * LoadAPI then calls ReloadData, which re-queries the store and rebuilds the adapter through
 * BindData. The feature is also kept as JSON in Arguments, so a fragment recreated through the
 * parameterless constructor can restore it in OnCreateView. Event handlers are attached in
 * OnResume and removed in OnPause.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.OS;
using Java.Util;
using System.Linq;
using Android.Runtime;
using Android.App;
using Android.Widget;
using Android.Views;
using com.refractored.components.stickylistheaders;
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using Android.Net;
using Android.Text;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Newtonsoft.Json;
namespace CalvaZo.Android
{
	public class ExhibitorFragment :  global::Android.Support.V4.App.Fragment
	{

		/// <summary>
		/// Filters every store query in this fragment to the exhibitors of one feature.
		/// </summary>
		private int eventFeatureId;

		private StickyListHeadersListView exhibitorListView;
		/// <summary>
		/// This is the list behind the adapter, and PeopleItemClicked indexes it by row position,
		/// so it must match what BindData last bound.
		/// </summary>
		public List<Exhibitor> exhibtiorList;
		private ExhibitorListViewAdapter peopleAdapter;
		private EventFeature _eventFeature;
		private SwipeRefreshLayout srlPeople;
		/// <summary>
		/// Guards HandleRefresh so repeated pull gestures within the 5-second window do not start
		/// overlapping loads.
		/// </summary>
		private bool refreshInProgress = false;
		LinearLayout  lyt_EmptyView;
		LinearLayout lytLoader;
		TextView txt_EmptyView;
		TextView txt_EmptyViewIcon;
		public ExhibitorFragment()
		{
		}
		public ExhibitorFragment(EventFeature eventFeature)
		{
			_eventFeature = eventFeature;
			eventFeatureId = eventFeature.Id;
			Arguments = new Bundle();
			// The serialized copy survives fragment recreation, whereas the fields set above do
			// not.
			Arguments.PutString("EventFeature", JsonConvert.SerializeObject(eventFeature));
		}
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			HasOptionsMenu = true;
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try{
			// The field is null when the fragment was recreated, so the feature is read back from
			// Arguments.
			if (_eventFeature == null)
			{
				_eventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
				eventFeatureId = _eventFeature.Id;
			}
			View view = inflater.Inflate(Resource.Layout.PeopleFragmentLayout, container, false);
			exhibitorListView = view.FindViewById<StickyListHeadersListView>(Resource.Id.peopleList);
			srlPeople = view.FindViewById<SwipeRefreshLayout> (Resource.Id.srlPeople);
			srlPeople.SetColorSchemeResources (Utils.colorSchemes);
			exhibtiorList = new List<Exhibitor>();
				lyt_EmptyView = view.FindViewById<LinearLayout> (Resource.Id.lyt_EmptyView);
			txt_EmptyView = view.FindViewById<TextView> (Resource.Id.txt_EmptyView);
			txt_EmptyView.SetTypeface (FontFactory.GetGothamLight (this.Activity), TypefaceStyle.Normal);
			txt_EmptyView.Text = this.Resources.GetString (Resource.String.exhibitor_not_available);
			txt_EmptyView.SetTextColor (Utils.TopNavBackgroundColor);
			txt_EmptyViewIcon = view.FindViewById<TextView> (Resource.Id.txt_EmptyViewIcon);
			// The feature's icon code is decoded into the glyph shown by the FontAwesome typeface
			// set below.
			txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters (_eventFeature.CSSCode);
			txt_EmptyViewIcon.SetTypeface (FontFactory.GetFontAwesome (this.Activity), TypefaceStyle.Normal);
			txt_EmptyViewIcon.SetTextColor (Utils.TopNavBackgroundColor);
				lytLoader = view.FindViewById<LinearLayout> (Resource.Id.lytLoader);
				lytLoader.Visibility = ViewStates.Visible;

			RetriveData ();
			// This triggers OnPrepareOptionsMenu, which shows or hides actionItem2 based on the
			// list.
			Activity.InvalidateOptionsMenu();
			return view;
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "OnCreateView", ex);
				return null;
			}
		}
		public async Task LoadAPI(bool isTimeBasedApi=false)
		{
			ExhibitorService service = new ExhibitorService();
			// The service result is not used here; ReloadData reads whatever the service left in
			// the store.
			await service.GetAsync(eventFeatureId, isTimeBasedApi);
			ReloadData ();
		}
		/// <summary>
		/// Rebuilds the adapter from exhibtiorList, or shows the empty view when the list is null
		/// or empty. In both cases the loader is hidden, including when binding throws.
		/// </summary>
		public void BindData()
		{
			try{
			if(exhibtiorList != null && exhibtiorList.Count > 0)
				{
					lyt_EmptyView.Visibility = ViewStates.Gone;
					exhibitorListView.Visibility = ViewStates.Visible;
				peopleAdapter = new ExhibitorListViewAdapter (this.Activity, this, exhibtiorList);
				exhibitorListView.Adapter = peopleAdapter;
			}
			else
				{
					lyt_EmptyView.Visibility = ViewStates.Visible;
					exhibitorListView.Visibility = ViewStates.Gone;
			}
				lytLoader.Visibility = ViewStates.Gone;
			}catch(Exception ex){
				lytLoader.Visibility = ViewStates.Gone;
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}
		public async void RetriveData()
		{
			try{
			// Checks whether the store holds any exhibitor at all, not only those for this
			// feature.
			if (!SQLClient<Exhibitor>.Instance.GetAll ().Any ()) {
				if (Utils.IsNetworkAvailable) {
					await LoadAPI ();
				} else {
					lytLoader.Visibility = ViewStates.Gone;
					lyt_EmptyView.Visibility = ViewStates.Visible;
					exhibitorListView.Visibility = ViewStates.Gone;
				}
			}else {
				exhibtiorList =	SQLClient<Exhibitor>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).OrderBy(x => x.Company).ToList();
				              
				  BindData ();
				// Not awaited: cached rows are already on screen, and ReloadData rebinds when the
				// time-based call finishes.
				LoadAPI (true);

				}
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "RetriveData", ex);
			}
		}
		public void ReloadData ()
		{
			try{
			exhibtiorList = SQLClient<Exhibitor>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).OrderBy(x => x.Company).ToList();
			BindData ();
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "ReloadData", ex);
			}
		}
		public void PeopleItemClicked(Object sender, global::Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			Intent intent = new Intent(this.Activity, typeof(ExhibitorDetailActivity));
			// The id is passed under the "PeopleId" key, which the detail activity reads.
			intent.PutExtra("PeopleId", exhibtiorList[e.Position].Id);
			this.Activity.StartActivity(intent);
			Utils.EnterAnim (this.Activity);
		}
		public override void OnResume()
		{
			base.OnResume ();
			// These handlers are paired with the removals in OnPause, so a resume after a pause
			// does not subscribe them twice.
			exhibitorListView.ItemClick += PeopleItemClicked;
			srlPeople.Refresh += HandleRefresh;
			exhibitorListView.Scroll += ScrollListView;

		}
		public override void OnPause()
		{
			base.OnPause ();
			exhibitorListView.ItemClick -= PeopleItemClicked;
			srlPeople.Refresh -= HandleRefresh;
			exhibitorListView.Scroll -= ScrollListView;
		}
		/// <summary>
		/// Pull-to-refresh is allowed only when the first row is at the very top. Once the list is
		/// scrolled, for example with the top row at -12 px, a downward drag scrolls the list
		/// instead of refreshing.
		/// </summary>
		private void ScrollListView(object sender, global::Android.Widget.AbsListView.ScrollEventArgs e) {
			try{
			var topRowVerticalPosition = exhibitorListView == null || exhibitorListView.ChildCount == 0
				? 0 : exhibitorListView.GetChildAt(0).Top;

			srlPeople.Enabled = e.FirstVisibleItem == 0 && !(topRowVerticalPosition < 0);
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "ScrollListView", ex);
			}	
		}

		public override void OnPrepareOptionsMenu(IMenu menu)
		{
			base.OnPrepareOptionsMenu(menu);
			try{
			IMenuItem item = menu.FindItem(Resource.Id.actionItem2);

			if(item != null)
			{
				if(exhibtiorList != null && exhibtiorList.Count > 0)
					item.SetVisible(true);
				else
					item.SetVisible(false);
			}
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "OnPrepareOptionsMenu", ex);
			}
		}

		private void HandleRefresh (object sender, EventArgs e) {
			try{

			// The spinner is cleared after a fixed 5000 ms, not when RetriveData finishes, because
			// RetriveData is not awaited.
			if(!refreshInProgress)
			{
				refreshInProgress = true;
				srlPeople.Refreshing = true;
				try{
				if (Utils.IsNetworkAvailable) {
					RetriveData ();
				}
				}catch(Exception ex) {
					Utility.ExceptionHandler(this.Class.Name,"Update->HandleRefresh",ex);
				}
				Handler mainHandler = new Handler();
				mainHandler.PostDelayed(() =>
					{
						refreshInProgress = false;
						if (this.Activity != null)
						{
							// The delayed callback checks that the fragment is still attached to
							// an activity before touching the view.
							this.Activity.RunOnUiThread(() =>
								{
									if (srlPeople != null)
									{
										srlPeople.Refreshing = false; 
									}
								});
						}
					}, 5000);

			}


			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "HandleRefresh", ex);
			}
		}
		public void TextQueryChange(object sender, global::Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
		{
			try{
			Console.Error.WriteLine ("Exhibitor search text-->{0}", e.NewText);
			if(!string.IsNullOrWhiteSpace(e.NewText) && e.NewText != string.Empty)
			{
				// Case-insensitive substring match on Company within this feature, so "acme"
				// matches "ACME Corp".
				this.exhibtiorList = SQLClient<Exhibitor>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).OrderBy(x => x.Company).Where(x => 
					x.Company.ToLower().Contains(e.NewText.ToString().ToLower())
				).ToList();
					if (exhibtiorList.Count > 0) {
						exhibitorListView.Visibility = ViewStates.Visible;
					} else {
						exhibtiorList.Clear ();
					}
					BindData();
			}
			else
				this.ReloadData();
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "TextQueryChange", ex);
			}

		}
	}
}
