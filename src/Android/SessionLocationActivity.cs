using System;

using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
	/// <summary>
	/// Shows a place on the map: the "location" extra is a place text (a session's location or a
	/// tweet's place), which is geocoded through APIClient.GetResultOfCurrentLocation and marked.
	/// A text the geocoder does not know gives the "location not available" message.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SessionLocationActivity : BaseActivity, IOnMapReadyCallback
	{
		Toolbar toolbar;
		MapView mapView;
		GoogleMap googleMap;
		TextView txtLocation, txtLocationIcon;
		string location;
		// The geocoding answer and the map can arrive in either order; the marker is placed once
		// both are there.
		GoogleAPIResult locationResult;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.session_location);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				txtLocation = FindViewById<TextView> (Resource.Id.txtSessionLocation);
				txtLocation.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtLocationIcon = FindViewById<TextView> (Resource.Id.txtSessionLocationIcon);
				txtLocationIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtLocationIcon.SetTextColor (Utils.TopNavBackgroundColor);
				txtLocationIcon.Text = Strings.GetString ("Location");

				SetUpActionBar ();

				location = Intent.GetStringExtra ("location");
				txtLocation.Text = location;

				// The MapView gets the activity's lifecycle calls itself, as in EventDetailActivity.
				mapView = FindViewById<MapView> (Resource.Id.mapSessionLocation);
				mapView.OnCreate (savedInstanceState);
				mapView.GetMapAsync (this);

				LoadLocation ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		async void LoadLocation ()
		{
			try {
				// The call never returns null: an unknown place, or no answer at all, comes back
				// as an empty result without geometry.
				GoogleAPIResult result = await APIClient.Instance.GetResultOfCurrentLocation (location);
				if (result == null || result.geometry == null || result.geometry.location == null) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.loc_not_available));
					return;
				}
				locationResult = result;
				if (!string.IsNullOrEmpty (result.formatted_address))
					txtLocation.Text = result.formatted_address;
				UpdateLocation ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LoadLocation", ex);
			}
		}

		public void OnMapReady (GoogleMap map)
		{
			try {
				googleMap = map;
				googleMap.UiSettings.CompassEnabled = false;
				googleMap.UiSettings.MapToolbarEnabled = false;
				UpdateLocation ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnMapReady", ex);
			}
		}

		void UpdateLocation ()
		{
			try {
				if (googleMap == null || locationResult == null)
					return;

				var position = new LatLng (locationResult.geometry.location.lat, locationResult.geometry.location.lng);
				googleMap.Clear ();

				MarkerOptions markerOptions = new MarkerOptions ();
				markerOptions.SetPosition (position);
				markerOptions.SetTitle (location);
				googleMap.AddMarker (markerOptions);

				CameraPosition.Builder builder = CameraPosition.InvokeBuilder ();
				builder.Target (position);
				builder.Zoom (15);
				googleMap.AnimateCamera (CameraUpdateFactory.NewCameraPosition (builder.Build ()));
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "UpdateLocation", ex);
			}
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = Resources.GetString (Resource.String.location_title);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_Arrow);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			mapView.OnResume ();
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			mapView.OnPause ();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			mapView.OnDestroy ();
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			OnBackPressed ();
			return true;
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Finish ();
			Utils.ExitAnim (this);
		}
	}
}
