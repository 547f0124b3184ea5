using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.Widget;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
	/// <summary>
	/// Albums of an image gallery feature. Like the other feature fragments, cached albums are
	/// shown first and then refreshed from the server; the empty state shows the feature's icon.
	/// </summary>
	public class GalleryFragment : global::Android.Support.V4.App.Fragment
	{
		#region Fields

		int eventFeatureId;
		EventFeature eventFeature;
		List<ImageGallery> albumLst;
		ListView galleryListView;
		SwipeRefreshLayout srlGallery;
		ImageGalleryAdapter galleryAdapter;
		bool refreshInProgress;
		LinearLayout lyt_EmptyView, lytLoader;
		TextView txt_EmptyView;
		TextView txt_EmptyViewIcon;

		#endregion

		#region Constructors

		public GalleryFragment ()
		{
		}

		public GalleryFragment (EventFeature _eventFeature)
		{
			eventFeature = _eventFeature;
			eventFeatureId = _eventFeature.Id;
			Arguments = new Bundle ();
			Arguments.PutString ("EventFeature", JsonConvert.SerializeObject (_eventFeature));
		}

		#endregion

		#region Override Methods

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try {
				if (eventFeature == null) {
					eventFeature = JsonConvert.DeserializeObject<EventFeature> (Arguments.GetString ("EventFeature"));
					eventFeatureId = eventFeature.Id;
				}
				var view = inflater.Inflate (Resource.Layout.gallery_fragment, container, false);
				galleryListView = view.FindViewById<ListView> (Resource.Id.galleryListView);
				srlGallery = view.FindViewById<SwipeRefreshLayout> (Resource.Id.srlGallery);
				srlGallery.SetColorSchemeResources (Utils.colorSchemes);
				lyt_EmptyView = view.FindViewById<LinearLayout> (Resource.Id.lytGalleryEmpty);

				txt_EmptyView = view.FindViewById<TextView> (Resource.Id.txtGalleryEmpty);
				txt_EmptyViewIcon = view.FindViewById<TextView> (Resource.Id.txtGalleryEmptyIcon);
				txt_EmptyView.SetTypeface (FontFactory.GetGothamLight (Activity), TypefaceStyle.Normal);
				txt_EmptyViewIcon.SetTypeface (FontFactory.GetFontAwesome (Activity), TypefaceStyle.Normal);
				txt_EmptyView.Text = Resources.GetString (Resource.String.no_gallery_images);
				txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters (eventFeature.CSSCode);
				txt_EmptyView.SetTextColor (Utils.TopNavBackgroundColor);
				txt_EmptyViewIcon.SetTextColor (Utils.TopNavBackgroundColor);

				lytLoader = view.FindViewById<LinearLayout> (Resource.Id.lytGalleryLoader);
				lytLoader.Visibility = ViewStates.Visible;
				albumLst = new List<ImageGallery> ();
				init ();
				return view;
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreateView", ex);
				return null;
			}
		}

		public override void OnResume ()
		{
			base.OnResume ();
			srlGallery.Refresh += HandleRefresh;
			galleryListView.Scroll += ScrollListView;
		}

		public override void OnPause ()
		{
			base.OnPause ();
			srlGallery.Refresh -= HandleRefresh;
			galleryListView.Scroll -= ScrollListView;
		}

		#endregion

		#region Loading

		/// <summary>
		/// With nothing cached it waits for the server (or shows the empty state offline); with a
		/// cache it shows that and refreshes in the background.
		/// </summary>
		async void init ()
		{
			try {
				if (SQLClient<ImageGallery>.Instance.GetAll ().Where (x => x.EventFeatureId == eventFeatureId).ToList ().Count == 0) {
					if (Utils.IsNetworkAvailable) {
						await LoadAPI ();
					} else {
						lytLoader.Visibility = ViewStates.Gone;
						lyt_EmptyView.Visibility = ViewStates.Visible;
						galleryListView.Visibility = ViewStates.Gone;
					}
				} else {
					BindData ();
					// Not awaited, so the cached albums stay on screen while the server answers.
					LoadAPI (true);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "init", ex);
			}
		}

		public async Task LoadAPI (bool isTimeBasedApi = false)
		{
			try {
				using (var service = new ImageGalleryService ()) {
					await service.GetAsync (eventFeatureId, isTimeBasedApi);
				}
				// The service stores the albums, so the list is read back from SQLite; a failed
				// call still ends the loader with whatever is cached.
				BindData ();
				if (refreshInProgress)
					StopRefreshing ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LoadAPI", ex);
			}
		}

		void BindData ()
		{
			try {
				albumLst = SQLClient<ImageGallery>.Instance.GetAll ().Where (x => x.EventFeatureId == eventFeatureId).ToList ();
				if (albumLst.Count > 0) {
					lyt_EmptyView.Visibility = ViewStates.Gone;
					galleryListView.Visibility = ViewStates.Visible;
					galleryAdapter = new ImageGalleryAdapter (Activity, albumLst);
					galleryListView.Adapter = galleryAdapter;
				} else {
					lyt_EmptyView.Visibility = ViewStates.Visible;
					galleryListView.Visibility = ViewStates.Gone;
				}
				lytLoader.Visibility = ViewStates.Gone;
			} catch (Exception ex) {
				lytLoader.Visibility = ViewStates.Gone;
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}

		#endregion

		#region Refresh

		async void HandleRefresh (object sender, EventArgs e)
		{
			try {
				// Pulls are ignored while one is running; the spinner stops when the load ends or,
				// at the latest, five seconds later.
				if (!refreshInProgress) {
					refreshInProgress = true;
					srlGallery.Refreshing = true;
					if (Utils.IsNetworkAvailable) {
						await LoadAPI ();
					}
					var handler = new Handler ();
					handler.PostDelayed (StopRefreshing, 5000);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "HandleRefresh", ex);
			}
		}

		void StopRefreshing ()
		{
			refreshInProgress = false;
			if (Activity != null) {
				Activity.RunOnUiThread (() => {
					if (srlGallery != null) {
						srlGallery.Refreshing = false;
					}
				});
			}
		}

		void ScrollListView (object sender, AbsListView.ScrollEventArgs e)
		{
			// Pull-to-refresh only while the first album is fully at the top.
			int topRowVerticalPosition = (galleryListView == null || galleryListView.ChildCount == 0) ?
				0 : galleryListView.GetChildAt (0).Top;
			srlGallery.Enabled = (e.FirstVisibleItem == 0) && (topRowVerticalPosition >= 0);
		}

		#endregion
	}
}
