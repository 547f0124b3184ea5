// Stands in for Google Play services maps (Android.Gms.Maps, .Model, Android.Gms.Common): a map records its markers and camera.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace Android.Gms.Maps
{
	public interface IOnMapReadyCallback : Android.Runtime.IJavaObject
	{
		void OnMapReady (GoogleMap googleMap);
	}

	/// <summary>A map view: hands out its GoogleMap on the UI thread; lifecycle calls are forwarded by the app.</summary>
	public class MapView : Android.Widget.FrameLayout
	{
		public MapView (Context context) : base (context) { }
		public MapView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public GoogleMap Map { get; } = new GoogleMap ();
		public void GetMapAsync (IOnMapReadyCallback callback) { Platform.Post (() => callback.OnMapReady (Map)); }
		/// <summary>
		/// The lifecycle calls are empty here, so nothing follows from forwarding them. The real
		/// MapView needs each of them forwarded to work.
		/// </summary>
		public void OnCreate (Bundle savedInstanceState) { }
		public void OnResume () { }
		public void OnPause () { }
		public void OnDestroy () { }
		public void OnLowMemory () { }
	}

	public class GoogleMap : Java.Lang.Object
	{
		public List<Android.Gms.Maps.Model.Marker> Markers { get; } = new List<Android.Gms.Maps.Model.Marker> ();
		public Android.Gms.Maps.Model.CameraPosition CameraPosition { get; private set; } = new Android.Gms.Maps.Model.CameraPosition ();
		public UiSettings UiSettings { get; } = new UiSettings ();
		public bool MyLocationEnabled { get; set; }
		public int MapType { get; set; }
		public Android.Gms.Maps.Model.Marker AddMarker (Android.Gms.Maps.Model.MarkerOptions options)
		{
			var m = new Android.Gms.Maps.Model.Marker (options);
			Markers.Add (m);
			return m;
		}
		public void Clear () { Markers.Clear (); }
		public void MoveCamera (CameraUpdate update) { CameraPosition = update.Apply (CameraPosition); }
		/// <summary>
		/// The camera jumps straight to the new position, as MoveCamera does. The real map animates
		/// over time.
		/// </summary>
		public void AnimateCamera (CameraUpdate update) { MoveCamera (update); }
	}

	public class UiSettings : Java.Lang.Object
	{
		public bool ZoomControlsEnabled { get; set; }
		public bool ScrollGesturesEnabled { get; set; } = true;
		public bool ZoomGesturesEnabled { get; set; } = true;
		public bool MyLocationButtonEnabled { get; set; }
		public bool MapToolbarEnabled { get; set; }
		public bool RotateGesturesEnabled { get; set; } = true;
		public bool TiltGesturesEnabled { get; set; } = true;
		public bool CompassEnabled { get; set; }
	}

	public class CameraUpdate : Java.Lang.Object
	{
		readonly Func<Android.Gms.Maps.Model.CameraPosition, Android.Gms.Maps.Model.CameraPosition> apply;
		internal CameraUpdate (Func<Android.Gms.Maps.Model.CameraPosition, Android.Gms.Maps.Model.CameraPosition> apply) { this.apply = apply; }
		internal Android.Gms.Maps.Model.CameraPosition Apply (Android.Gms.Maps.Model.CameraPosition current) { return apply (current); }
	}

	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewCameraPosition (Android.Gms.Maps.Model.CameraPosition position) { return new CameraUpdate (c => position); }
		/// <summary>
		/// The zoom is kept from the current position and the padding is ignored. The camera is
		/// only centred on the bounds. The real map picks the zoom that fits the bounds inside the
		/// padding. The overload below also ignores the width and height.
		/// </summary>
		public static CameraUpdate NewLatLngBounds (Android.Gms.Maps.Model.LatLngBounds bounds, int padding) { return new CameraUpdate (c => new Android.Gms.Maps.Model.CameraPosition { Target = bounds.Center, Zoom = c.Zoom }); }
		public static CameraUpdate NewLatLngBounds (Android.Gms.Maps.Model.LatLngBounds bounds, int width, int height, int padding) { return NewLatLngBounds (bounds, padding); }
		public static CameraUpdate NewLatLngZoom (Android.Gms.Maps.Model.LatLng latLng, float zoom) { return new CameraUpdate (c => new Android.Gms.Maps.Model.CameraPosition { Target = latLng, Zoom = zoom }); }
	}

	public static class MapsInitializer
	{
		public static int Initialize (Context context) { return 0; }
	}
}

namespace Android.Gms.Maps.Model
{
	public class LatLng : Java.Lang.Object
	{
		public LatLng (double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
		public double Latitude { get; }
		public double Longitude { get; }
		public override string ToString () { return Latitude.ToString (System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString (System.Globalization.CultureInfo.InvariantCulture); }
	}

	public class LatLngBounds : Java.Lang.Object
	{
		LatLngBounds (LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
		public LatLng Southwest { get; }
		public LatLng Northeast { get; }
		/// <summary>
		/// This is a plain average of the corners. The real LatLngBounds gives a different centre
		/// when the bounds cross the 180° meridian.
		/// </summary>
		public LatLng Center { get { return new LatLng ((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2); } }

		public class Builder : Java.Lang.Object
		{
			double s = double.MaxValue, w = double.MaxValue, n = double.MinValue, e = double.MinValue;
			public Builder Include (LatLng p)
			{
				s = Math.Min (s, p.Latitude); n = Math.Max (n, p.Latitude); w = Math.Min (w, p.Longitude); e = Math.Max (e, p.Longitude);
				return this;
			}
			public LatLngBounds Build ()
			{
				if (s > n) throw new Java.Lang.RuntimeException ("no included points");
				return new LatLngBounds (new LatLng (s, w), new LatLng (n, e));
			}
		}
	}

	/// <summary>Where the camera looks (its Target may be set in place, as the app does).</summary>
	public class CameraPosition : Java.Lang.Object
	{
		public LatLng Target { get; set; } = new LatLng (0, 0);
		public float Zoom { get; set; }
		public static Builder InvokeBuilder () { return new Builder (); }
		public override string ToString () { return Target + " zoom " + Zoom; }

		public class Builder : Java.Lang.Object
		{
			readonly CameraPosition p = new CameraPosition ();
			public Builder Target (LatLng target) { p.Target = target; return this; }
			public Builder Zoom (float zoom) { p.Zoom = zoom; return this; }
			public CameraPosition Build () { return new CameraPosition { Target = p.Target, Zoom = p.Zoom }; }
		}
	}

	public class BitmapDescriptor : Java.Lang.Object { }

	public static class BitmapDescriptorFactory
	{
		public static BitmapDescriptor FromBitmap (Android.Graphics.Bitmap image) { return new BitmapDescriptor (); }
	}

	public class MarkerOptions : Java.Lang.Object
	{
		public LatLng Position { get; private set; }
		public string Title { get; private set; }
		public bool IsDraggable { get; private set; }
		public MarkerOptions SetPosition (LatLng position) { Position = position; return this; }
		public MarkerOptions SetTitle (string title) { Title = title; return this; }
		public MarkerOptions SetIcon (BitmapDescriptor icon) { return this; }
		public MarkerOptions Draggable (bool draggable) { IsDraggable = draggable; return this; }
	}

	public class Marker : Java.Lang.Object
	{
		internal Marker (MarkerOptions o) { Position = o.Position; Title = o.Title; }
		public LatLng Position { get; set; }
		public string Title { get; set; }
		public override string ToString () { return Title + " @" + Position; }
	}
}

namespace Android.Gms.Common
{
	public class GooglePlayServicesNotAvailableException : Java.Lang.Exception { }
}
