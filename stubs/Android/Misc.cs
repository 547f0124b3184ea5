// Stands in for the smaller Android packages the app names: Media, Net, Webkit, Provider, Telephony, Database, Locations, Preferences, Nfc.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;

namespace Android.Media
{
	public enum MediaPlayerState { Idle, Initialized, Prepared, Started, Paused, Stopped, Completed, End }

	/// <summary>A player: keeps its data source and state; playback takes no time.</summary>
	public class MediaPlayer : Java.Lang.Object
	{
		public string DataSource { get; private set; }
		public MediaPlayerState State { get; private set; } = MediaPlayerState.Idle;
		public bool IsPlaying { get { return State == MediaPlayerState.Started; } }
		/// <summary>
		/// Fixed at 30 seconds whatever the data source, whereas Android reports the loaded media's
		/// length.
		/// </summary>
		public int Duration { get { return 30000; } }
		public int CurrentPosition { get; private set; }
		public event EventHandler Prepared;
		public event EventHandler Completion;
		public void SetDataSource (string path) { DataSource = path; State = MediaPlayerState.Initialized; }
		public void SetDataSource (Context context, Android.Net.Uri uri) { SetDataSource (uri.ToString ()); }
		/// <summary>As on a phone, the prepared event comes through the looper, after Prepare returns.</summary>
		public void Prepare () { State = MediaPlayerState.Prepared; Android.App.Platform.Post (() => Prepared?.Invoke (this, EventArgs.Empty)); }
		public void PrepareAsync () { Android.App.Platform.Post (Prepare); }
		/// <summary>
		/// Only the state changes. The position never advances, and Completion fires only through
		/// PlayToEnd, whereas on Android playback runs on and completion comes by itself.
		/// </summary>
		public void Start () { State = MediaPlayerState.Started; }
		public void Pause () { State = MediaPlayerState.Paused; }
		public void Stop () { State = MediaPlayerState.Stopped; }
		public void Reset () { State = MediaPlayerState.Idle; DataSource = null; CurrentPosition = 0; }
		public void Release () { State = MediaPlayerState.End; }
		public void SeekTo (int msec) { CurrentPosition = msec; }
		/// <summary>Plays to the end: the completion event is raised.</summary>
		public void PlayToEnd () { CurrentPosition = Duration; State = MediaPlayerState.Completed; Completion?.Invoke (this, EventArgs.Empty); }

		public class ErrorEventArgs : EventArgs
		{
			public bool Handled { get; set; }
		}
	}
}

namespace Android.Widget
{
	/// <summary>A video view: keeps its video's URI and whether it plays; it is prepared as soon as it is given one.</summary>
	public class VideoView : Android.Views.View
	{
		public VideoView (Context context) : base (context) { }
		public VideoView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Android.Net.Uri VideoUri { get; private set; }
		public bool IsPlaying { get; private set; }
		public event EventHandler Prepared;
		public event EventHandler<Android.Media.MediaPlayer.ErrorEventArgs> Error;
		/// <summary>
		/// Prepared is posted as soon as any URI is set, and Error is never raised, whereas
		/// Android's VideoView opens the media first and can report a failure.
		/// </summary>
		public void SetVideoURI (Android.Net.Uri uri) { VideoUri = uri; Android.App.Platform.Post (() => Prepared?.Invoke (this, EventArgs.Empty)); }
		public void Start () { IsPlaying = VideoUri != null; }
		public void Pause () { IsPlaying = false; }
		public void StopPlayback () { IsPlaying = false; }
	}
}

namespace Android.Net
{
	/// <summary>A URI as a string with its parts.</summary>
	public class Uri : Java.Lang.Object
	{
		readonly string value;
		Uri (string value) { this.value = value; }
		public static Uri Parse (string s) { return new Uri (s); }
		public static Uri FromFile (Java.IO.File file) { return new Uri ("file://" + file.AbsolutePath); }
		public static Uri WithAppendedPath (Uri baseUri, string pathSegment) { return new Uri (baseUri.value.TrimEnd ('/') + "/" + Uri.EscapeDataString (pathSegment)); }
		static string EscapeDataString (string s) { return System.Uri.EscapeDataString (s); }
		public string Scheme { get { int i = value.IndexOf (':'); return i > 0 ? value.Substring (0, i) : null; } }
		public string Path { get { return System.Uri.TryCreate (value, UriKind.Absolute, out var u) ? System.Uri.UnescapeDataString (u.AbsolutePath) : value; } }
		public string LastPathSegment { get { return Path.Split ('/').LastOrDefault (); } }
		public override string ToString () { return value; }
		public override bool Equals (object obj) { return obj is Uri u && u.value == value; }
		public override int GetHashCode () { return value.GetHashCode (); }
	}

	/// <summary>The network: always connected (the app's server runs on this machine).</summary>
	public class ConnectivityManager : Java.Lang.Object
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
		/// <summary>
		/// Always a connected NetworkInfo here; on Android this is null when no network is active.
		/// </summary>
		public NetworkInfo ActiveNetworkInfo { get { return new NetworkInfo (); } }
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected { get { return true; } }
		public bool IsConnectedOrConnecting { get { return true; } }
		public bool IsAvailable { get { return true; } }
	}
}

namespace Android.Webkit
{
	/// <summary>A web view: keeps the URL or HTML it was asked to load.</summary>
	public class WebView : Android.Widget.FrameLayout
	{
		public WebView (Context context) : base (context) { }
		public WebView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public string Url { get; private set; }
		public string LoadedData { get; private set; }
		public WebSettings Settings { get; } = new WebSettings ();
		public WebViewClient Client { get; private set; }
		/// <summary>
		/// Both client callbacks run at once inside LoadUrl and nothing is fetched, whereas
		/// Android's WebView loads asynchronously and calls them later.
		/// </summary>
		public void LoadUrl (string url)
		{
			Url = url;
			LoadedData = null;
			Client?.OnPageStarted (this, url, null);
			Client?.OnPageFinished (this, url);
		}
		public void LoadData (string data, string mimeType, string encoding) { LoadDataWithBaseURL (null, data, mimeType, encoding, null); }
		public void LoadDataWithBaseURL (string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			Url = baseUrl;
			LoadedData = data;
			Client?.OnPageFinished (this, baseUrl);
		}
		public void SetWebViewClient (WebViewClient client) { Client = client; }
		/// <summary>
		/// The chrome client is ignored, and the history calls below do nothing, so CanGoBack is
		/// always false.
		/// </summary>
		public void SetWebChromeClient (WebChromeClient client) { }
		public bool CanGoBack () { return false; }
		public void GoBack () { }
		public void StopLoading () { }
	}

	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		public int DefaultFontSize { get; set; } = 16;
		public bool BuiltInZoomControls { get; set; }
		public bool LoadWithOverviewMode { get; set; }
		public bool UseWideViewPort { get; set; }
		public bool DomStorageEnabled { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading (WebView view, string url) { return false; }
		public virtual void OnPageStarted (WebView view, string url, Android.Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished (WebView view, string url) { }
	}

	public class WebChromeClient : Java.Lang.Object { }
}

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged () { }
		public virtual void OnInvalidated () { }
	}

	public interface ICursor : Android.Runtime.IJavaObject
	{
		int Count { get; }
		bool MoveToFirst ();
		bool MoveToNext ();
		int GetColumnIndex (string columnName);
		int GetColumnIndexOrThrow (string columnName);
		string GetString (int columnIndex);
		int GetInt (int columnIndex);
		long GetLong (int columnIndex);
		void Close ();
	}

	/// <summary>Rows in memory, as a content provider's query returns them.</summary>
	public class ListCursor : Java.Lang.Object, ICursor
	{
		readonly string[] columns;
		readonly List<string[]> rows;
		int position = -1;
		public ListCursor (string[] columns, List<string[]> rows) { this.columns = columns ?? new string[0]; this.rows = rows; }
		public int Count { get { return rows.Count; } }
		public bool MoveToFirst () { position = 0; return rows.Count > 0; }
		public bool MoveToNext () { position++; return position < rows.Count; }
		public int GetColumnIndex (string columnName) { return Array.IndexOf (columns, columnName); }
		public int GetColumnIndexOrThrow (string columnName) { int i = GetColumnIndex (columnName); if (i < 0) throw new ArgumentException ("column '" + columnName + "' does not exist"); return i; }
		public string GetString (int columnIndex) { return rows [position] [columnIndex]; }
		public int GetInt (int columnIndex) { int v; int.TryParse (GetString (columnIndex), out v); return v; }
		public long GetLong (int columnIndex) { long v; long.TryParse (GetString (columnIndex), out v); return v; }
		public void Close () { }
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		/// <summary>The phone's secure settings: android_id is made once per data folder.</summary>
		public static class Secure
		{
			public const string AndroidId = "android_id";

			/// <summary>
			/// In this stub the resolver is ignored and any name reads a file in the data folder,
			/// created on first use with 16 random hex characters; Android returns null for a
			/// setting that is not set.
			/// </summary>
			public static string GetString (Android.Content.ContentResolver resolver, string name)
			{
				var path = System.IO.Path.Combine (Android.App.Platform.DataDir, name);
				if (!System.IO.File.Exists (path))
					System.IO.File.WriteAllText (path, System.Guid.NewGuid ().ToString ("N").Substring (0, 16));
				return System.IO.File.ReadAllText (path);
			}
		}
	}

	public enum VideoThumbnailKind { MiniKind = 1, FullScreenKind = 2, MicroKind = 3 }

	/// <summary>The phone's media: image and video files under DATA/sdcard/DCIM, numbered in name order.</summary>
	public static class MediaStore
	{
		public static class Images
		{
			public static class Media
			{
				public static Android.Net.Uri ExternalContentUri { get { return Android.Net.Uri.Parse ("content://media/external/images/media"); } }
				public static class InterfaceConsts { public const string Id = "_id"; public const string Data = "_data"; }
			}
		}

		public static class Video
		{
			public static class Media
			{
				public static Android.Net.Uri ExternalContentUri { get { return Android.Net.Uri.Parse ("content://media/external/video/media"); } }
				public static class InterfaceConsts { public const string Id = "_id"; public const string Data = "_data"; public const string MiniThumbMagic = "mini_thumb_magic"; }
			}
			public static class Thumbnails
			{
				public const string Data = "_data";
				public static Android.Net.Uri ExternalContentUri { get { return Android.Net.Uri.Parse ("content://media/external/video/thumbnails"); } }
				public static class InterfaceConsts { public const string Data = "_data"; public const string VideoId = "video_id"; }
				/// <summary>
				/// Always null in this stub; Android builds a thumbnail of the video.
				/// </summary>
				public static Android.Graphics.Bitmap GetThumbnail (ContentResolver cr, long origId, VideoThumbnailKind kind, object options) { return null; }
			}
		}

		internal static Android.Database.ICursor Query (Android.Net.Uri uri, string[] projection)
		{
			var dir = System.IO.Path.Combine (Android.App.Platform.DataDir, "sdcard", "DCIM");
			string[] kinds = uri.ToString ().Contains ("/video/") ? new[] { ".mp4", ".3gp", ".mov" } : new[] { ".jpg", ".jpeg", ".png", ".gif" };
			var files = System.IO.Directory.Exists (dir) ? System.IO.Directory.GetFiles (dir).Where (f => kinds.Contains (System.IO.Path.GetExtension (f).ToLowerInvariant ())).OrderBy (f => f).ToList () : new List<string> ();
			var rows = new List<string[]> ();
			// A thumbnails URI gives no rows, and ids follow file-name order, so they shift when
			// files are added.
			if (!uri.ToString ().Contains ("/thumbnails"))
				for (int i = 0; i < files.Count; i++)
					rows.Add (projection.Select (c => c == "_id" ? (i + 1).ToString () : c == "_data" ? files [i] : null).ToArray ());
			return new Android.Database.ListCursor (projection, rows);
		}
	}
}

namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
		/// <summary>
		/// Both values are fixed strings here, not read from a SIM or modem.
		/// </summary>
		public string SimOperatorName { get { return "Stand-in Mobile"; } }
		public string DeviceId { get { return "000000000000000"; } }
	}
}

namespace Android.Locations
{
	/// <summary>Nothing of this package is called; the type lets the app's using compile.</summary>
	public static class LocationsMarker { }
}

namespace Android.Preferences
{
	/// <summary>Nothing of this package is called; the type lets the app's using compile.</summary>
	public static class PreferencesMarker { }
}

namespace Android.Nfc
{
	/// <summary>Nothing of this package is called; the type lets the app's using compile.</summary>
	public static class NfcMarker { }
}
