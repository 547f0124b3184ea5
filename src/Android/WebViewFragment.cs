/*
 * Shows a list of WebViewModel rows for one event feature, backed by a local SQL cache and
 * refreshed from the web API. The feature comes in through the constructor and is also stored as
 * JSON in Arguments, so OnCreateView can restore it after the framework recreates the fragment
 * through the empty constructor. init shows cached rows at once and then refreshes them in the
 * background; with no cache it waits on LoadAPI, or shows the empty view when offline. LoadAPI
 * rereads the cache after a non-null service response, and BindData switches between the list and
 * the empty view. Pull-to-refresh runs through HandleRefresh and StopRefreshing, and its handler
 * is attached only between OnResume and OnPause.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Support.V4.Widget;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
	public class WebViewFragment : global::Android.Support.V4.App.Fragment
	{
		#region Fields

		/// <summary>
		/// Key used to filter cached rows; it is set from eventFeature either in the constructor or
		/// in OnCreateView.
		/// </summary>
		int eventFeatureId;
		List<WebViewModel> webViewLst;
		ListView listviewWebView;
		EventFeature eventFeature;
		SwipeRefreshLayout srlWebview;
		WebViewListViewAdapter webViewAdapter;
		/// <summary>
		/// Set by HandleRefresh and cleared by StopRefreshing; it stops a second pull from starting
		/// while one runs and tells LoadAPI to end the spinner.
		/// </summary>
		bool refreshInProgress;
		LinearLayout lyt_EmptyView,lytLoader;
		TextView txt_EmptyView;
		TextView txt_EmptyViewIcon;

		#endregion

		#region Constructors

		/// <summary>
		/// Used by the framework when it recreates the fragment; state then comes only from
		/// Arguments.
		/// </summary>
		public WebViewFragment ()
		{
		}

		public WebViewFragment (EventFeature _eventFeature)
		{
			eventFeature = _eventFeature;
			eventFeatureId = _eventFeature.Id;
			Arguments = new Bundle ();
			// Arguments survive recreation by the framework while fields do not, so the feature is
			// kept here as JSON.
			Arguments.PutString ("EventFeature", JsonConvert.SerializeObject (_eventFeature));
		}

		#endregion

		#region Override Methods

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				// Null only after recreation through the empty constructor; Arguments must then
				// hold the JSON written by the other constructor.
				if (eventFeature == null)
				{
					eventFeature = JsonConvert.DeserializeObject<EventFeature> (Arguments.GetString ("EventFeature"));
					eventFeatureId = eventFeature.Id;
				}
				var view = inflater.Inflate(Resource.Layout.WebViewLayout, container, false);
				listviewWebView = view.FindViewById<ListView>(Resource.Id.listViewWebViewFragment);
				srlWebview = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
				srlWebview.SetColorSchemeResources(Utils.colorSchemes);
				lyt_EmptyView = view.FindViewById<LinearLayout>(Resource.Id.lyt_EmptyView);

				txt_EmptyView = view.FindViewById<TextView>(Resource.Id.txt_emptyView);
				txt_EmptyViewIcon = view.FindViewById<TextView>(Resource.Id.txt_emptyViewIcon);
				txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);
				txt_EmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
				txt_EmptyView.Text = Resources.GetString (Resource.String.noData);
				txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters (eventFeature.CSSCode);

				lytLoader = view.FindViewById<LinearLayout> (Resource.Id.lytLoader);
				// The loader stays visible until BindData or the offline branch of init hides it.
				lytLoader.Visibility = ViewStates.Visible;
				txt_EmptyView.SetTextColor (Utils.TopNavBackgroundColor);
				txt_EmptyViewIcon.SetTextColor (Utils.TopNavBackgroundColor);
				// Starts empty so BindData can read Count even before any cache read or API
				// result.
				webViewLst = new List<WebViewModel>();
				// init is async void and not awaited, so the view is returned while data is still
				// loading.
				init();
				return view;
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "OnCreateView", ex);
				return null;
			}
		}

		#endregion

		#region Other Initialize Method

		async public void init()
		{
			try
			{
				// Example: with no cached rows for this id and the network up, the loader stays up
				// while LoadAPI is awaited; offline, the empty view shows at once and the list is
				// hidden.
				if((SQLClient<WebViewModel>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).ToList()).Count() == 0)
				{
					if(Utils.IsNetworkAvailable)
					{
						await LoadAPI(false);
					}
					else
					{
						lytLoader.Visibility = ViewStates.Gone;
						lyt_EmptyView.Visibility = ViewStates.Visible;
						listviewWebView.Visibility = ViewStates.Gone;
					}
				}
				else
				{
					webViewLst = (SQLClient<WebViewModel>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId)).ToList ();
					BindData ();
					// Not awaited: the cached rows are already bound, and LoadAPI rebinds when the
					// service returns.
					LoadAPI (true); // update local data from api, if data changed
				}

			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "init", ex);
			}
		}

		/// <summary>
		/// isTimeBasedApi is passed straight to WebViewService.GetAsync; init passes true when a
		/// cache exists, while the first load and pull-to-refresh pass false.
		/// </summary>
		public async Task LoadAPI(bool isTimeBasedApi = false)
		{
			try
			{
				WebViewService objService = new WebViewService ();
					JResponse objResponse = await  objService.GetAsync(eventFeatureId, isTimeBasedApi);
				// A null response keeps the current list but still binds, so the loader is hidden
				// either way.
				if (objResponse != null) 
				{
					webViewLst = (SQLClient<WebViewModel>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId)).ToList ();
					BindData();
				}
				else
					BindData();

				// When a pull is running, LoadAPI ends the spinner itself instead of waiting for
				// the delayed stop.
				if(refreshInProgress)
					StopRefreshing();
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "LoadAPI", ex);
			}
		}

		/// <summary>
		/// A new adapter is built over webViewLst on each call, so the list shows the latest read;
		/// the loader is hidden on both branches and also on failure.
		/// </summary>
		public void BindData()
		{
			try
			{
				if(webViewLst.Count > 0)
				{
					lyt_EmptyView.Visibility = ViewStates.Gone;
					listviewWebView.Visibility = ViewStates.Visible;
					webViewAdapter = new WebViewListViewAdapter(Activity, webViewLst);
					listviewWebView.Adapter = webViewAdapter;
				}
				else
				{
					lyt_EmptyView.Visibility = ViewStates.Visible;
					listviewWebView.Visibility = ViewStates.Gone;
				}
				lytLoader.Visibility = ViewStates.Gone;
			}
			catch(Exception ex)
			{
				lytLoader.Visibility = ViewStates.Gone;
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}


		#endregion

		#region Refresh Methods

		public override void OnResume ()
		{
			base.OnResume ();
			// Attached on resume and removed on pause, so repeated resumes do not stack handlers.
			srlWebview.Refresh += HandleRefresh;
		} 

		public override void OnPause ()
		{
			base.OnPause ();
			srlWebview.Refresh -= HandleRefresh;
		}

		async void HandleRefresh (object sender, EventArgs e)
		{
			try
			{
				if (!refreshInProgress) {

					refreshInProgress = true;
					srlWebview.Refreshing = true;
					// When offline no load happens, but the delayed call below still clears the
					// spinner.
					if (Utils.IsNetworkAvailable) {
						try {
							await LoadAPI (); // refresh webview data from api on pulldown to refresh
						} catch (Exception ex) {
							System.Console.Error.WriteLine ("Exception in HandleRefresh==>{0}", ex);
						}
					}
					Handler h = new Handler ();
					// StopRefreshing runs 5000 ms later in every case, clearing the spinner even
					// if LoadAPI failed or was skipped; if LoadAPI already stopped it, this only
					// resets the same state again.
					h.PostDelayed (StopRefreshing, 5000);
				}
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "HandleRefresh", ex);
			}
		}

		#endregion

		#region Private Method

		/// <summary>
		/// Can run from the delayed Handler callback; it marks the refresh done and clears the
		/// spinner on the UI thread, and skips the UI step when the fragment has no Activity.
		/// </summary>
		void StopRefreshing()
		{
			refreshInProgress = false;
			if(Activity != null)
			{     
				Activity.RunOnUiThread (() => 
					{
						if (srlWebview != null) { 
							srlWebview.Refreshing = false;
						}
					});
			}
		}
		#endregion
	}
}
