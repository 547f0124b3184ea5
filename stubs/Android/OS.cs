// Stands in for Android.OS: Bundle, Handler and Looper on the stand-in's UI thread, Build, IBinder, SystemClock.
using System;
using System.Collections.Generic;
using Android.App;

namespace Android.OS
{
	/// <summary>A map of values by key, as extras and saved state carry them.</summary>
	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object> ();
		public Bundle () { }
		public Bundle (Bundle other) { if (other != null) foreach (var kv in other.values) values [kv.Key] = kv.Value; }
		public ICollection<string> KeySet () { return values.Keys; }
		public bool ContainsKey (string key) { return values.ContainsKey (key); }
		public bool IsEmpty { get { return values.Count == 0; } }
		public int Size () { return values.Count; }
		public void Remove (string key) { values.Remove (key); }
		public void Clear () { values.Clear (); }
		public object Get (string key) { object v; return values.TryGetValue (key, out v) ? v : null; }
		public void PutString (string key, string value) { values [key] = value; }
		public void PutInt (string key, int value) { values [key] = value; }
		public void PutLong (string key, long value) { values [key] = value; }
		public void PutBoolean (string key, bool value) { values [key] = value; }
		public void PutDouble (string key, double value) { values [key] = value; }
		public void PutFloat (string key, float value) { values [key] = value; }
		public void PutStringArray (string key, string[] value) { values [key] = value; }
		public void PutStringArrayList (string key, IList<string> value) { values [key] = value; }
		public void PutIntArray (string key, int[] value) { values [key] = value; }
		public void PutBundle (string key, Bundle value) { values [key] = value; }
		public void PutAll (Bundle other) { foreach (var kv in other.values) values [kv.Key] = kv.Value; }
		/// <summary>
		/// Any stored value is converted to text, and the typed getters below convert too, where
		/// Android's Bundle gives null or the default for a value of another type.
		/// </summary>
		public string GetString (string key) { object v = Get (key); return v == null ? null : Convert.ToString (v, System.Globalization.CultureInfo.InvariantCulture); }
		public string GetString (string key, string defaultValue) { return GetString (key) ?? defaultValue; }
		public int GetInt (string key, int defaultValue = 0) { return Num (key, defaultValue, Convert.ToInt32); }
		public long GetLong (string key, long defaultValue = 0) { return Num (key, defaultValue, Convert.ToInt64); }
		public double GetDouble (string key, double defaultValue = 0) { return Num (key, defaultValue, Convert.ToDouble); }
		public float GetFloat (string key, float defaultValue = 0) { return Num (key, defaultValue, Convert.ToSingle); }
		public bool GetBoolean (string key, bool defaultValue = false) { return Num (key, defaultValue, Convert.ToBoolean); }
		public string[] GetStringArray (string key) { return Get (key) as string[]; }
		public IList<string> GetStringArrayList (string key) { return Get (key) as IList<string>; }
		public int[] GetIntArray (string key) { return Get (key) as int[]; }
		public Bundle GetBundle (string key) { return Get (key) as Bundle; }
		T Num<T> (string key, T defaultValue, Func<object, IFormatProvider, T> convert)
		{
			object v = Get (key);
			if (v == null) return defaultValue;
			try { return convert (v, System.Globalization.CultureInfo.InvariantCulture); } catch (FormatException) { return defaultValue; }
		}
	}

	/// <summary>Posts work to the UI thread's queue (the only looper here).</summary>
	public class Handler : Java.Lang.Object
	{
		public Handler () { }
		/// <summary>
		/// The looper is ignored: every handler posts to the one UI queue.
		/// </summary>
		public Handler (Looper looper) { }
		public Handler (Action<Message> handleMessage) { this.handleMessage = handleMessage; }
		readonly Action<Message> handleMessage;
		public bool Post (Action action) { Platform.Post (action, 0, this); return true; }
		public bool Post (Java.Lang.IRunnable runnable) { Platform.Post (runnable.Run, 0, this); return true; }
		public bool PostDelayed (Action action, long delayMillis) { Platform.Post (action, delayMillis, this); return true; }
		public bool PostDelayed (Java.Lang.IRunnable runnable, long delayMillis) { Platform.Post (runnable.Run, delayMillis, this); return true; }
		public void RemoveCallbacks (Action action) { Platform.RemoveCallbacks (this, action); }
		public void RemoveCallbacks (Java.Lang.IRunnable runnable) { Platform.RemoveCallbacks (this, (Action)runnable.Run); }
		/// <summary>
		/// The token is ignored and all of this handler's posts are removed, whereas Android
		/// removes only those matching a non-null token.
		/// </summary>
		public void RemoveCallbacksAndMessages (Java.Lang.Object token) { Platform.RemoveCallbacks (this); }
		public bool SendMessage (Message msg) { Platform.Post (() => HandleMessage (msg), 0, this); return true; }
		public bool SendEmptyMessage (int what) { return SendMessage (new Message { What = what }); }
		public virtual void HandleMessage (Message msg) { handleMessage?.Invoke (msg); }
	}

	public class Message : Java.Lang.Object
	{
		public int What;
		public int Arg1;
		public int Arg2;
		public Java.Lang.Object Obj;
	}

	public class Looper : Java.Lang.Object
	{
		static readonly Looper main = new Looper ();
		public static Looper MainLooper { get { return main; } }
		public static Looper MyLooper () { return Platform.IsUiThread ? main : null; }
	}

	public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, M = 23, N = 24 }

	public static class Build
	{
		public static string Manufacturer { get { return "Stand-in"; } }
		public static string Model { get { return "Console Device"; } }
		public static class VERSION
		{
			public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.M; } }
			public static string Release { get { return "6.0"; } }
		}
	}

	public interface IBinder : Android.Runtime.IJavaObject { }

	public class Binder : Java.Lang.Object, IBinder { }

	public static class SystemClock
	{
		/// <summary>
		/// Both clocks read the same value here, whereas on Android elapsed realtime also counts
		/// deep sleep.
		/// </summary>
		public static long UptimeMillis () { return Platform.Now; }
		public static long ElapsedRealtime () { return Platform.Now; }
	}
}
