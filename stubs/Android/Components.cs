// Stands in for the component libraries the app uses: Picasso, Refractored controls, StickyListHeaders, AndroidHUD, HorizontalListView, Scissors, PushSharp.Client, Xamarin.Insights, System.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Square.Picasso
{
	public interface ITransformation : Android.Runtime.IJavaObject
	{
		string Key ();
		Bitmap Transform (Bitmap source);
	}

	public interface ICallback : Android.Runtime.IJavaObject
	{
		void OnSuccess ();
		void OnError ();
	}

	/// <summary>Image loading: the URL, file or resource asked for is recorded on the target ImageView (nothing is fetched).</summary>
	public class Picasso : Java.Lang.Object
	{
		protected Picasso () { }
		static readonly Picasso instance = new Picasso ();
		public static Picasso With (Context context) { return instance; }
		public RequestCreator Load (string path) { return new RequestCreator (path, 0); }
		public RequestCreator Load (Android.Net.Uri uri) { return new RequestCreator (uri?.ToString (), 0); }
		public RequestCreator Load (Java.IO.File file) { return new RequestCreator (file == null ? null : "file://" + file.AbsolutePath, 0); }
		public RequestCreator Load (int resourceId) { return new RequestCreator (null, resourceId); }
	}

	public class RequestCreator : Java.Lang.Object
	{
		readonly string url;
		readonly int resourceId;
		int placeholder, error;
		Android.Graphics.Drawables.Drawable placeholderDrawable;
		internal RequestCreator (string url, int resourceId) { this.url = url; this.resourceId = resourceId; }
		public RequestCreator Placeholder (int resId) { placeholder = resId; return this; }
		public RequestCreator Error (int resId) { error = resId; return this; }
		public RequestCreator Placeholder (Android.Graphics.Drawables.Drawable drawable) { placeholderDrawable = drawable; return this; }
		/// <summary>
		/// The error drawable is ignored here, and the error resource set by Error(int) is never
		/// shown, while Picasso shows either one when a load fails.
		/// </summary>
		public RequestCreator Error (Android.Graphics.Drawables.Drawable drawable) { return this; }
		/// <summary>
		/// Resize, CenterCrop, CenterInside, Fit, NoFade and Transform only return this and change
		/// nothing, while Picasso applies them to the loaded bitmap.
		/// </summary>
		public RequestCreator Resize (int width, int height) { return this; }
		public RequestCreator CenterCrop () { return this; }
		public RequestCreator CenterInside () { return this; }
		public RequestCreator Fit () { return this; }
		public RequestCreator NoFade () { return this; }
		public RequestCreator Transform (ITransformation t) { return this; }
		public void Into (ImageView target) { Into (target, null); }
		/// <summary>
		/// The callback runs before Into returns, while Picasso usually calls it later, once the
		/// load finishes.
		/// </summary>
		public void Into (ImageView target, ICallback callback)
		{
			if (string.IsNullOrEmpty (url) && resourceId == 0) {
				if (placeholder != 0) target.SetImageResource (placeholder);
				else if (placeholderDrawable != null) target.SetImageDrawable (placeholderDrawable);
				callback?.OnError ();
				return;
			}
			if (resourceId != 0) target.SetImageResource (resourceId);
			else target.SetImageDrawable (new Android.Graphics.Drawables.Drawable { Url = url });
			callback?.OnSuccess ();
		}
	}
}

namespace Refractored.Controls
{
	public class CircleImageView : ImageView
	{
		public CircleImageView (Context context) : base (context) { }
		public CircleImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		/// <summary>
		/// Both border properties are only stored and nothing draws them, while the Refractored
		/// control paints a border ring of this width and colour.
		/// </summary>
		public int BorderWidth { get; set; }
		public Color BorderColor { get; set; }
	}
}

namespace com.refractored.components.stickylistheaders
{
	public interface IStickyListHeadersAdapter : IListAdapter
	{
		View GetHeaderView (int position, View convertView, ViewGroup parent);
		string GetHeaderId (int position);
	}

	/// <summary>A list whose rows fall under section headers: a header is asked for wherever the header id changes.</summary>
	public class StickyListHeadersListView : ListView
	{
		public StickyListHeadersListView (Context context) : base (context) { }
		public StickyListHeadersListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		/// <summary>
		/// This flag is only stored: headers here always scroll with their rows, because GetRow
		/// places each header inside its row.
		/// </summary>
		public bool AreHeadersSticky { get; set; } = true;

		protected override View GetRow (int position)
		{
			var row = base.GetRow (position);
			if (!(Adapter is IStickyListHeadersAdapter sticky)) return row;
			var id = sticky.GetHeaderId (position);
			if (position > 0 && sticky.GetHeaderId (position - 1) == id) return row;
			var header = sticky.GetHeaderView (position, null, this);
			if (header == null) return row;
			var wrapper = new StickyRow (Context);
			wrapper.AddView (header);
			wrapper.AddView (row);
			return wrapper;
		}
	}

	/// <summary>A row with its section header above it.</summary>
	public class StickyRow : LinearLayout
	{
		public StickyRow (Context context) : base (context) { Orientation = Orientation.Vertical; }
	}
}

namespace AndroidHUD
{
	public enum MaskType { None = 1, Clear, Black }

	/// <summary>A progress overlay, shown as a dialog that the back key does not close.</summary>
	public class AndHUD
	{
		public static AndHUD Shared { get; } = new AndHUD ();
		ProgressDialog current;
		/// <summary>
		/// Only status is used; progress, maskType, timeout, centered and both callbacks are
		/// ignored, so the dialog never closes by itself and never reports a click.
		/// </summary>
		public void Show (Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null)
		{
			Platform.RunOnUi (() => {
				current?.Dismiss ();
				current = new ProgressDialog (context);
				current.SetMessage (status);
				current.SetCancelable (false);
				current.Show ();
			});
		}
		public void Dismiss (Context context = null) { Platform.RunOnUi (() => { current?.Dismiss (); current = null; }); }
	}
}

namespace Cheesebaron.HorizontalListView
{
	/// <summary>A horizontal list of adapter rows, scrolled by x offset.</summary>
	public class HorizontalListView : AdapterView
	{
		public HorizontalListView (Context context) : base (context) { }
		public HorizontalListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public IListAdapter Adapter { get { return (IListAdapter)RawAdapter; } set { RawAdapter = value; } }
		public int CurrentX { get; private set; }
		public void ScrollTo (int x) { CurrentX = Math.Max (0, x); }
	}
}

namespace ScissorsLibrary
{
	/// <summary>A crop view: an ImageView with a viewport; a crop writes an image file.</summary>
	public class CropView : ImageView
	{
		public CropView (Context context) : base (context) { }
		public CropView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public CropViewConfig Config { get; } = new CropViewConfig ();
		public CropViewExtensions ExtensionsMethod () { return new CropViewExtensions (this); }
	}

	public class CropViewConfig
	{
		public float ViewportHeightRatio { get; set; } = 1;
	}

	public class CropViewExtensions
	{
		readonly CropView view;
		internal CropViewExtensions (CropView view) { this.view = view; }
		public void load (Java.Lang.Object source) { view.ImageUrl = source?.ToString (); }
		public CropRequest crop () { return new CropRequest (view); }
	}

	public class CropRequest
	{
		readonly CropView view;
		Bitmap.CompressFormat format = Bitmap.CompressFormat.Jpeg;
		internal CropRequest (CropView view) { this.view = view; }
		/// <summary>
		/// The quality argument is ignored; into always compresses at 100.
		/// </summary>
		public CropRequest Quality (int quality) { return this; }
		public CropRequest Format (Bitmap.CompressFormat format) { this.format = format; return this; }
		/// <summary>Writes the cropped image (a placeholder of the asked format) to the file.</summary>
		public Task into (Java.IO.File file)
		{
			return Task.Run (() => {
				System.IO.Directory.CreateDirectory (System.IO.Path.GetDirectoryName (file.AbsolutePath));
				using (var s = System.IO.File.Create (file.AbsolutePath)) new Bitmap (1, 1, Bitmap.Config.Argb8888).Compress (format, 100, s);
			});
		}
	}
}

namespace PushSharp.Client
{
	/// <summary>The push client: registration hands the app's push service a registration id.</summary>
	public static class PushClient
	{
		/// <summary>
		/// CheckDevice and CheckManifest have empty bodies and never throw here, while PushSharp
		/// throws when the device or manifest cannot take push messages.
		/// </summary>
		public static void CheckDevice (Context context) { }
		public static void CheckManifest (Context context) { }
		public static void Register (Context context, params string[] senderIds) { Platform.RegisterPush (context); }
		public static void UnRegister (Context context) { Platform.UnregisterPush (context); }
		public static string GetRegistrationId (Context context) { return Platform.PushRegistrationId ?? ""; }
		public static bool IsRegistered (Context context) { return Platform.PushRegistrationId != null; }
	}

	/// <summary>Receives the push service's broadcasts and hands them to the service class.</summary>
	public abstract class PushHandlerBroadcastReceiverBase<TService> : BroadcastReceiver where TService : PushHandlerServiceBase
	{
		public override void OnReceive (Context context, Intent intent)
		{
			var i = new Intent (intent);
			i.ComponentType = typeof (TService);
			context.StartService (i);
		}
	}

	/// <summary>The app's push handler: told of registrations and messages.</summary>
	public abstract class PushHandlerServiceBase : Service
	{
		protected PushHandlerServiceBase (params string[] senderIds) { SenderIds = senderIds; }
		public string[] SenderIds { get; }
		protected abstract void OnRegistered (Context context, string registrationId);
		protected abstract void OnUnRegistered (Context context, string registrationId);
		protected abstract void OnMessage (Context context, Intent intent);
		protected abstract void OnError (Context context, string errorId);
		protected virtual bool OnRecoverableError (Context context, string errorId) { return true; }
		public override IBinder OnBind (Intent intent) { return null; }
		public override StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId)
		{
			// Only RECEIVE intents reach the handler here, and OnRecoverableError is never called;
			// registration results come through DeliverRegistered and DeliverUnregistered instead
			// of the registration broadcast.
			if (intent?.Action == "com.google.android.c2dm.intent.RECEIVE") OnMessage (this, intent);
			return StartCommandResult.NotSticky;
		}
		internal void DeliverRegistered (Context context, string id) { OnRegistered (context, id); }
		internal void DeliverUnregistered (Context context, string id) { OnUnRegistered (context, id); }
		internal void DeliverMessage (Context context, Intent intent) { OnMessage (context, intent); }
	}
}

namespace Xamarin
{
	/// <summary>Crash reporting: reports go to standard error.</summary>
	public static class Insights
	{
		public static void Report (Exception exception) { Console.Error.WriteLine ("Insights: " + exception); }
	}
}

namespace System.Json
{
	/// <summary>Nothing of this namespace is called; the type lets the app's using compile.</summary>
	public static class JsonMarker { }
}
