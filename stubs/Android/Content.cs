// Stands in for Android.Content (Context, Intent, receivers, preferences), Android.Content.PM and Android.Content.Res.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
	/// <summary>The app's environment: resources, system services, starting activities, services and broadcasts.</summary>
	public class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification";
		public const string AlarmService = "alarm";
		public const string TelephonyService = "phone";
		public const string LayoutInflaterService = "layout_inflater";
		public const string InputMethodService = "input_method";
		public const string ConnectivityService = "connectivity";
		public const string WindowService = "window";
		public const string ClipboardService = "clipboard";
		public const string LocationService = "location";
		public const string VibratorService = "vibrator";

		public virtual Android.Content.Res.Resources Resources { get { return Android.Content.Res.Resources.Instance; } }
		public virtual Context ApplicationContext { get { return (Context)Platform.Application ?? this; } }
		public virtual string PackageName { get { return Platform.PackageName; } }
		public virtual Android.Content.PM.PackageManager PackageManager { get { return new Android.Content.PM.PackageManager (); } }
		public virtual ContentResolver ContentResolver { get { return new ContentResolver (); } }
		public virtual Android.Content.Res.AssetManager Assets { get { return new Android.Content.Res.AssetManager (); } }
		public virtual Java.IO.File CacheDir { get { var d = System.IO.Path.Combine (Platform.DataDir, "cache"); System.IO.Directory.CreateDirectory (d); return new Java.IO.File (d); } }
		public virtual Java.IO.File FilesDir { get { var d = System.IO.Path.Combine (Platform.DataDir, "files"); System.IO.Directory.CreateDirectory (d); return new Java.IO.File (d); } }
		/// <summary>
		/// The type argument is ignored and the internal files folder is returned, while Android
		/// gives a folder on external storage.
		/// </summary>
		public virtual Java.IO.File GetExternalFilesDir (string type) { return FilesDir; }
		public virtual bool DeleteFile (string name) { var p = System.IO.Path.Combine (FilesDir.Path, name); bool had = System.IO.File.Exists (p); System.IO.File.Delete (p); return had; }

		public string GetString (int resId) { return Resources.GetString (resId); }
		public string GetString (int resId, params Java.Lang.Object[] args) { return Resources.GetString (resId, args); }

		public virtual Java.Lang.Object GetSystemService (string name)
		{
			switch (name) {
			case NotificationService: return NotificationManager.Instance;
			case AlarmService: return AlarmManager.Instance;
			case TelephonyService: return new Android.Telephony.TelephonyManager ();
			case LayoutInflaterService: return Android.Views.LayoutInflater.From (this);
			case InputMethodService: return new Android.Views.InputMethods.InputMethodManager ();
			case ConnectivityService: return new Android.Net.ConnectivityManager ();
			case WindowService: return new Android.Views.WindowManagerImpl ();
			// Clipboard, location and vibrator names, and any other name, give null in this stub,
			// unlike Android, which returns the matching system manager.
			default: return null;
			}
		}

		public virtual void StartActivity (Intent intent) { Platform.StartActivity (this, intent, -1); }
		public virtual void StartActivity (Type type) { StartActivity (new Intent (this, type)); }
		public virtual ComponentName StartService (Intent intent) { Platform.StartService (this, intent); return intent.Component; }
		public virtual bool StopService (Intent intent) { return Platform.StopService (intent); }
		public virtual void SendBroadcast (Intent intent) { Platform.SendBroadcast (this, intent); }
		public virtual Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter) { Platform.RegisterReceiver (receiver, filter); return null; }
		public virtual void UnregisterReceiver (BroadcastReceiver receiver) { Platform.UnregisterReceiver (receiver); }
		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode) { return SharedPreferencesFile.Open (name); }
	}

	/// <summary>
	/// BaseContext is only stored: calls made on a wrapper run the stub Context members and are not
	/// passed on to the base context as Android does.
	/// </summary>
	public class ContextWrapper : Context
	{
		public ContextWrapper () { }
		public ContextWrapper (Context baseContext) { BaseContext = baseContext; }
		public Context BaseContext { get; private set; }
	}

	public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }

	[Flags]
	public enum ActivityFlags
	{
		NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, ClearTop = 0x04000000,
		ReorderToFront = 0x00020000, NoAnimation = 0x00010000, ClearTask = 0x00008000, FromBackground = 0x00000004,
		GrantReadUriPermission = 0x00000001, ClearWhenTaskReset = 0x00080000
	}

	/// <summary>What to start (an activity, service or receiver type, or an action) and the extras it takes.</summary>
	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionCall = "android.intent.action.CALL";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ActionPick = "android.intent.action.PICK";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";

		Bundle extras = new Bundle ();

		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent (Context packageContext, Type type) { ComponentType = type; }
		public Intent (Intent other)
		{
			// Package is not copied here, unlike Android's copy constructor, which also copies the
			// package.
			Action = other.Action; Data = other.Data; ComponentType = other.ComponentType; Flags = other.Flags; Type = other.Type;
			extras = new Bundle (other.extras);
		}

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		public string Package { get; set; }
		public ActivityFlags Flags { get; set; }
		/// <summary>The class this intent names, if it names one.</summary>
		public Type ComponentType { get; set; }
		public ComponentName Component { get { return ComponentType == null ? null : new ComponentName (Platform.PackageName, ComponentType.FullName); } }
		public Bundle Extras { get { return extras.IsEmpty ? null : extras; } }

		public Intent SetAction (string action) { Action = action; return this; }
		public Intent SetData (Android.Net.Uri data) { Data = data; return this; }
		public Intent SetType (string type) { Type = type; return this; }
		public Intent SetDataAndType (Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
		public Intent SetFlags (ActivityFlags flags) { Flags = flags; return this; }
		public Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetClass (Context context, Type type) { ComponentType = type; return this; }
		/// <summary>
		/// The category is ignored and never stored, while Android adds it to the intent.
		/// </summary>
		public Intent AddCategory (string category) { return this; }
		public Intent SetPackage (string package) { Package = package; return this; }

		public Intent PutExtra (string name, string value) { extras.PutString (name, value); return this; }
		public Intent PutExtra (string name, int value) { extras.PutInt (name, value); return this; }
		public Intent PutExtra (string name, long value) { extras.PutLong (name, value); return this; }
		public Intent PutExtra (string name, bool value) { extras.PutBoolean (name, value); return this; }
		public Intent PutExtra (string name, double value) { extras.PutDouble (name, value); return this; }
		public Intent PutExtra (string name, float value) { extras.PutFloat (name, value); return this; }
		public Intent PutExtra (string name, string[] value) { extras.PutStringArray (name, value); return this; }
		public Intent PutExtra (string name, int[] value) { extras.PutIntArray (name, value); return this; }
		public Intent PutExtra (string name, Bundle value) { extras.PutBundle (name, value); return this; }
		public Intent PutExtras (Bundle values) { extras.PutAll (values); return this; }
		public Intent PutStringArrayListExtra (string name, IList<string> value) { extras.PutStringArrayList (name, value); return this; }

		public bool HasExtra (string name) { return extras.ContainsKey (name); }
		public string GetStringExtra (string name) { return extras.GetString (name); }
		public int GetIntExtra (string name, int defaultValue) { return extras.GetInt (name, defaultValue); }
		public long GetLongExtra (string name, long defaultValue) { return extras.GetLong (name, defaultValue); }
		public bool GetBooleanExtra (string name, bool defaultValue) { return extras.GetBoolean (name, defaultValue); }
		public double GetDoubleExtra (string name, double defaultValue) { return extras.GetDouble (name, defaultValue); }
		public float GetFloatExtra (string name, float defaultValue) { return extras.GetFloat (name, defaultValue); }
		public string[] GetStringArrayExtra (string name) { return extras.GetStringArray (name); }
		public IList<string> GetStringArrayListExtra (string name) { return extras.GetStringArrayList (name); }
		public int[] GetIntArrayExtra (string name) { return extras.GetIntArray (name); }
		public Bundle GetBundleExtra (string name) { return extras.GetBundle (name); }
		public void RemoveExtra (string name) { extras.Remove (name); }

		/// <summary>
		/// The target intent itself comes back here, while Android returns a new chooser intent
		/// that wraps the target.
		/// </summary>
		public static Intent CreateChooser (Intent target, string title) { return target; }

		/// <summary>Android's filterEquals: same action, data, type and class.</summary>
		public bool FilterEquals (Intent other)
		{
			// Package and categories are not compared here, while Android's filterEquals compares
			// them too.
			return other != null && Action == other.Action && Type == other.Type && ComponentType == other.ComponentType
				&& Equals (Data?.ToString (), other.Data?.ToString ());
		}

		public override string ToString ()
		{
			var parts = new List<string> ();
			if (ComponentType != null) parts.Add (ComponentType.Name);
			if (Action != null) parts.Add (Action);
			if (Data != null) parts.Add (Data.ToString ());
			foreach (var k in extras.KeySet ()) parts.Add (k + "=" + extras.GetString (k));
			return string.Join (" ", parts);
		}
	}

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName (string package, string className) { PackageName = package; ClassName = className; }
		public ComponentName (Context context, Type type) : this (Platform.PackageName, type.FullName) { }
		public string PackageName { get; }
		public string ClassName { get; }
	}

	public class IntentFilter : Java.Lang.Object
	{
		internal readonly List<string> actions = new List<string> ();
		public IntentFilter () { }
		public IntentFilter (string action) { actions.Add (action); }
		public void AddAction (string action) { actions.Add (action); }
		public bool HasAction (string action) { return actions.Contains (action); }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Name { get; set; }
		public string Permission { get; set; }
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive (Context context, Intent intent);
		/// <summary>
		/// Always false in this stub, while Android gives true while an ordered broadcast is being
		/// delivered.
		/// </summary>
		public bool IsOrderedBroadcast { get { return false; } }
	}

	public class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException (string message) : base (message) { }
	}

	public interface IDialogInterface : Android.Runtime.IJavaObject
	{
		void Dismiss ();
		void Cancel ();
	}

	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (int which) { Which = which; }
		public int Which { get; }
	}

	public interface ISharedPreferences : Android.Runtime.IJavaObject
	{
		string GetString (string key, string defValue);
		int GetInt (string key, int defValue);
		long GetLong (string key, long defValue);
		bool GetBoolean (string key, bool defValue);
		float GetFloat (string key, float defValue);
		bool Contains (string key);
		IDictionary<string, object> All { get; }
		ISharedPreferencesEditor Edit ();
	}

	public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
	{
		ISharedPreferencesEditor PutString (string key, string value);
		ISharedPreferencesEditor PutInt (string key, int value);
		ISharedPreferencesEditor PutLong (string key, long value);
		ISharedPreferencesEditor PutBoolean (string key, bool value);
		ISharedPreferencesEditor PutFloat (string key, float value);
		ISharedPreferencesEditor Remove (string key);
		ISharedPreferencesEditor Clear ();
		bool Commit ();
		void Apply ();
	}

	/// <summary>Preferences kept as one JSON file per name under the data folder's shared_prefs.</summary>
	public sealed class SharedPreferencesFile : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
	{
		static readonly Dictionary<string, SharedPreferencesFile> open = new Dictionary<string, SharedPreferencesFile> ();
		readonly string path;
		readonly Dictionary<string, object> values;
		readonly Dictionary<string, object> pending = new Dictionary<string, object> ();
		bool clear;
		static readonly object Removed = new object ();

		SharedPreferencesFile (string path)
		{
			this.path = path;
			values = new Dictionary<string, object> ();
			if (System.IO.File.Exists (path)) {
				var doc = System.Text.Json.JsonDocument.Parse (System.IO.File.ReadAllText (path));
				foreach (var p in doc.RootElement.EnumerateObject ()) {
					switch (p.Value.ValueKind) {
					case System.Text.Json.JsonValueKind.String: values [p.Name] = p.Value.GetString (); break;
					case System.Text.Json.JsonValueKind.True: values [p.Name] = true; break;
					case System.Text.Json.JsonValueKind.False: values [p.Name] = false; break;
					case System.Text.Json.JsonValueKind.Number: values [p.Name] = p.Value.GetInt64 (); break;
					}
				}
			}
		}

		public static SharedPreferencesFile Open (string name)
		{
			lock (open) {
				var path = System.IO.Path.Combine (Platform.DataDir, "shared_prefs", name + ".json");
				SharedPreferencesFile f;
				if (!open.TryGetValue (path, out f))
					open [path] = f = new SharedPreferencesFile (path);
				return f;
			}
		}

		object Get (string key) { lock (values) { object v; return values.TryGetValue (key, out v) ? v : null; } }
		public string GetString (string key, string defValue) { return Get (key) as string ?? defValue; }
		/// <summary>
		/// A value of another type gives the default here, where Android throws a class cast
		/// exception. Floats are stored as text, so GetString on a float key returns that text. A
		/// stored long is cut down to int by GetInt.
		/// </summary>
		public int GetInt (string key, int defValue) { var v = Get (key); return v is long l ? (int)l : defValue; }
		public long GetLong (string key, long defValue) { var v = Get (key); return v is long l ? l : defValue; }
		public bool GetBoolean (string key, bool defValue) { var v = Get (key); return v is bool b ? b : defValue; }
		public float GetFloat (string key, float defValue) { var v = Get (key); return v is string s ? float.Parse (s, System.Globalization.CultureInfo.InvariantCulture) : defValue; }
		public bool Contains (string key) { return Get (key) != null; }
		public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object> (values); } }
		/// <summary>
		/// Every Edit returns this same object, so all editors of one file share one pending set,
		/// while Android gives a fresh editor on each call.
		/// </summary>
		public ISharedPreferencesEditor Edit () { return this; }

		ISharedPreferencesEditor Put (string key, object value) { lock (pending) pending [key] = value; return this; }
		public ISharedPreferencesEditor PutString (string key, string value) { return Put (key, (object)value ?? Removed); }
		public ISharedPreferencesEditor PutInt (string key, int value) { return Put (key, (long)value); }
		public ISharedPreferencesEditor PutLong (string key, long value) { return Put (key, value); }
		public ISharedPreferencesEditor PutBoolean (string key, bool value) { return Put (key, value); }
		public ISharedPreferencesEditor PutFloat (string key, float value) { return Put (key, value.ToString (System.Globalization.CultureInfo.InvariantCulture)); }
		public ISharedPreferencesEditor Remove (string key) { return Put (key, Removed); }
		public ISharedPreferencesEditor Clear () { lock (pending) clear = true; return this; }
		/// <summary>
		/// The file is written before Apply returns, while Android writes it in the background.
		/// </summary>
		public void Apply () { Commit (); }
		public bool Commit ()
		{
			lock (values) lock (pending) {
				if (clear) values.Clear ();
				clear = false;
				foreach (var kv in pending) {
					if (kv.Value == Removed) values.Remove (kv.Key); else values [kv.Key] = kv.Value;
				}
				pending.Clear ();
				System.IO.Directory.CreateDirectory (System.IO.Path.GetDirectoryName (path));
				System.IO.File.WriteAllText (path, System.Text.Json.JsonSerializer.Serialize (values));
			}
			return true;
		}
	}

	/// <summary>The content provider client: queries go to the device's media store.</summary>
	public class ContentResolver : Java.Lang.Object
	{
		/// <summary>
		/// Selection, selection arguments and sort order are ignored here, unlike Android, which
		/// passes them to the provider.
		/// </summary>
		public Android.Database.ICursor Query (Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			return Android.Provider.MediaStore.Query (uri, projection);
		}
		/// <summary>
		/// The URI's path is opened as a local file, while Android resolves content URIs through
		/// their provider.
		/// </summary>
		public System.IO.Stream OpenInputStream (Android.Net.Uri uri) { return System.IO.File.OpenRead (uri.Path); }
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7 }

	[Flags]
	public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400, KeyboardHidden = 0x20, Keyboard = 0x10, Locale = 0x4 }

	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

	public class PackageManager : Java.Lang.Object
	{
		/// <summary>
		/// Any package name, even one that is not installed, gets a fixed version here, while
		/// Android throws NameNotFoundException for unknown packages.
		/// </summary>
		public PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags) { return new PackageInfo (); }
	}

	[Flags]
	public enum PackageInfoFlags { Activities = 1, MetaData = 128, Signatures = 64 }

	public class PackageInfo : Java.Lang.Object
	{
		public string VersionName = "1.0";
		public int VersionCode = 1;
		public string PackageName = Platform.PackageName;
	}
}
