/*
 * Shows an information feature's description and featured images in a two-column grid. It reads
 * them from the local database and refreshes them through a server call. The constructor that
 * takes arguments also serialises them into Arguments, so that a fragment recreated through the
 * empty constructor can restore them in OnCreateView. OnCreateView sets up the views and shows the
 * loader, binds local data at once if information was supplied, and then starts LoadAPI. Depending
 * on the result, LoadAPI either rebinds from the database or shows the no-internet panel.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
	public class InformationDetailFragment : global::Android.Support.V4.App.Fragment
	{
		RecyclerView recyclerView;
		InformationDetailGalleryAdapter adapter;
		List<Image> _lstImage = new List<Image>();
		GridLayoutManager gridmanager;
        LinearLayout lyt_EmptyView, lytLoader, lytNoInternet;
        TextView txt_EmptyView;
        TextView txt_EmptyViewIcon;
        TextView txtTitle;
        private global::Android.Support.V7.Widget.Toolbar toolbar;
        private Information objInformation;
        private EventFeature objEventFeature;
        private bool isTimeBasedApi;

        /// <summary>
        /// Android recreates fragments through this constructor. State then comes only from
        /// Arguments.
        /// </summary>
        public InformationDetailFragment()
        {
        }

        public InformationDetailFragment(Information information , EventFeature objEventFeature)
        {
            this.objInformation = information;
            this.objEventFeature = objEventFeature;
            Arguments = new Bundle();
            Arguments.PutString("Information", JsonConvert.SerializeObject(information));
            Arguments.PutString("EventFeature", JsonConvert.SerializeObject(objEventFeature));
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try {
                // A null feature means the fragment was recreated, so both objects are
                // deserialised from Arguments.
                if (objEventFeature == null)
                {
                    objInformation = JsonConvert.DeserializeObject<Information>(Arguments.GetString("Information"));
                    objEventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
                }
                View view = inflater.Inflate(Resource.Layout.fragment_informationdetail, null);
                toolbar = view.FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

                lytNoInternet = view.FindViewById<LinearLayout>(Resource.Id.lyt_NoInternet);

				recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
				lyt_EmptyView = view.FindViewById<LinearLayout>(Resource.Id.lyt_empty);
				txtTitle = view.FindViewById<TextView>(Resource.Id.txtTitle);
				txtTitle.Visibility = ViewStates.Gone;
				txt_EmptyView = view.FindViewById<TextView>(Resource.Id.txt_empty);
				txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(Activity), TypefaceStyle.Normal);
				txt_EmptyView.Text = Resources.GetString(Resource.String.empty_description);
				txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);
				txt_EmptyViewIcon = view.FindViewById<TextView>(Resource.Id.txt_emptyview);
				txt_EmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), TypefaceStyle.Normal);
				txt_EmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);
				lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lytLoader);
				lytLoader.Visibility = ViewStates.Visible;

                if (view.FindViewById<AnimatedGifImageView>(Resource.Id.imgGif) != null)
                {
                    view.FindViewById<AnimatedGifImageView>(Resource.Id.imgGif).setAnimatedGif(Activity, Resource.Drawable.loader, AnimatedGifImageView.ScaleType.FIT_CENTER);
                }
               
                if (objEventFeature != null)
                {
                    // The feature's CSS code is decoded into the icon-font character shown on the
                    // empty view.
                    txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters(objEventFeature.CSSCode);
                }
				gridmanager = RecyclerViewUI(recyclerView);
				toolbar.Visibility = ViewStates.Gone;
                lytNoInternet.Visibility = ViewStates.Gone;
				recyclerView.SetLayoutManager(gridmanager);
				// True when local data is already on screen. This becomes LoadAPI's isTimeBasedApi
				// flag, which decides whether a failed call shows the no-internet panel.
				bool isDataAvailable = false;
				if (objInformation != null)
				{
					LoadData();
					isDataAvailable = true;
				}
				LoadAPI(isDataAvailable);
				return view;
			}
			catch (Exception ex) {
				Utility.ExceptionHandler(this.Class.Name, "Information Detail Fragment ->OnCreateView", ex);
			}
			// Reached only when setup throws. The base view is returned in place of the inflated
			// layout.
			return base.OnCreateView(inflater, container, savedInstanceState);
		}

		/// <summary>
		/// If the call succeeds, the data is rebound from the database. If it fails and nothing is
		/// shown yet, the loader is replaced by the no-internet panel. If it fails after local data
		/// was shown, the data is rebound from the database. The flag is passed to the service
		/// unchanged.
		/// </summary>
		async void LoadAPI(bool isTimeBasedApi)
		{
			using (InformationsService _informationService = new InformationsService())
			{

                JResponse objResponse = await _informationService.GetDetailAsync(objEventFeature.FeatureId, isTimeBasedApi);

				// The fragment may have been detached while the request ran; Activity is then null.
				if (Activity == null)
					return;
				if (objResponse != null && objResponse.IsSuccess)
				{
					// View changes are posted to the UI thread because they follow an awaited
					// network call.
					Activity.RunOnUiThread(() =>
					{
						LoadData();
					});
				}
				else if (!isTimeBasedApi)
				{
					Activity.RunOnUiThread(() =>
					{
						lytLoader.Visibility = ViewStates.Gone;
						lytNoInternet.Visibility = ViewStates.Visible;
					});

				}
				else
				{
					Activity.RunOnUiThread(() =>
					{
						LoadData();
					});

				}
			}
		}

		/// <summary>
		/// Re-reads the first stored Information for this feature, replacing objInformation. The
		/// empty view is shown only when no record exists. A record with an empty description is
		/// still bound, and the visibility is left as it was.
		/// </summary>
		void LoadData()
		{
			objInformation = SQLClient<Information>.Instance.GetAll().Where(x => x.EventFeatureId == objEventFeature.FeatureId).FirstOrDefault();
			if (objInformation != null)
			{
				if (!string.IsNullOrEmpty(objInformation.LocaleDescription))
				{
					lyt_EmptyView.Visibility = ViewStates.Gone;
					recyclerView.Visibility = ViewStates.Visible;
				}
                
				BindData(objInformation.LocaleDescription, objInformation.FeaturedImages);
			}
			else
			{
				lyt_EmptyView.Visibility = ViewStates.Visible;
				recyclerView.Visibility = ViewStates.Gone;
			}
		}

        /// <summary>
        /// Builds a new adapter on each call. The loader is hidden only here, so it stays visible
        /// until a bind succeeds.
        /// </summary>
        void BindData(string description, List<Image> lstImg)
		{
			try
			{

                adapter = new InformationDetailGalleryAdapter(Activity, description, lstImg);

                // bind it to the recyclerview
                recyclerView.SetAdapter (adapter);

                lytLoader.Visibility = ViewStates.Gone;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "BindData", ex);
			}
		}

		/// <summary>
		/// Sets up a two-span grid with spacing and with the span lookup built from the manager. If
		/// that fails, it returns a plain two-column manager without the decoration.
		/// </summary>
		public GridLayoutManager RecyclerViewUI(RecyclerView recyclerView)
		{
			try
			{
				GridLayoutManager manager = new GridLayoutManager(Activity, 2);
				recyclerView.AddItemDecoration(new GridSpacingItemDecoration());
				manager.SetSpanSizeLookup(new HeaderSpanLookUp(manager));
				recyclerView.SetLayoutManager(manager);
				return manager;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler("Helper", "RecyclerViewUI", ex);
			}
			return new GridLayoutManager(Activity, 2);

		}




	}
}
