// Stands in for the Android system itself: the UI looper, the activity stack, dialogs, toasts, notifications, alarms, services, broadcasts and push.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
	/// <summary>The device side of the stand-in: one static phone that runs one app.</summary>
	public static class Platform
	{
		public static Assembly AppAssembly { get; private set; }
		public static string DataDir { get; private set; }
		public static string PackageName { get; set; } = "com.calvazo.app";
		public static Application Application { get; internal set; }
		/// <summary>Delayed messages due later than this are not waited for by WaitIdle.</summary>
		public static int IdleHorizonMs { get; set; } = 1000;

		public static readonly List<Activity> Activities = new List<Activity> ();
		public static readonly List<Dialog> Dialogs = new List<Dialog> ();
		public static readonly List<string> Toasts = new List<string> ();
		public static readonly Dictionary<int, Notification> Notifications = new Dictionary<int, Notification> ();
		public static readonly List<Alarm> Alarms = new List<Alarm> ();
		/// <summary>Intents no activity of the app handles (a browser, the dialer, mail...): recorded, not run.</summary>
		public static readonly List<Intent> ExternalIntents = new List<Intent> ();
		/// <summary>Exceptions that escaped to the UI thread: on a phone, each would be a crash.</summary>
		public static readonly List<Exception> Errors = new List<Exception> ();
		public static string PushRegistrationId { get; private set; }

		public static Activity Current { get { lock (Activities) return Activities.LastOrDefault (a => !a.destroyed); } }

		// ---- the UI looper ----

		sealed class Msg { public long Due; public long Seq; public Action Action; public object Owner; }
		static readonly object gate = new object ();
		static readonly List<Msg> queue = new List<Msg> ();
		static long seq;
		static bool busy;
		static int asyncOps;
		static int httpOps;
		static Thread uiThread;
		static readonly Stopwatch clock = Stopwatch.StartNew ();
		static UiContext context;

		public static long Now { get { return clock.ElapsedMilliseconds; } }
		public static bool IsUiThread { get { return Thread.CurrentThread == uiThread; } }
		public static SynchronizationContext UiSynchronizationContext { get { return context; } }

		/// <summary>Starts the phone: the data folder (HOME), the resources of the app assembly and the UI thread.</summary>
		public static void Init (Assembly appAssembly, string dataDir)
		{
			AppAssembly = appAssembly;
			DataDir = System.IO.Path.GetFullPath (dataDir);
			System.IO.Directory.CreateDirectory (DataDir);
			System.Environment.SetEnvironmentVariable ("HOME", DataDir);
			// .NET takes SpecialFolder.Personal from here: the app's files go to the data folder.
			System.Environment.SetEnvironmentVariable ("XDG_DOCUMENTS_DIR", DataDir);
			Android.Content.Res.Resources.Load (appAssembly);
			if (uiThread != null) {
				// Another phone in the same process (a test after a test): what the last one showed and had pending is gone.
				lock (gate) queue.Clear ();
				lock (Activities) Activities.Clear ();
				Dialogs.Clear (); Toasts.Clear (); Notifications.Clear (); Alarms.Clear (); ExternalIntents.Clear (); Errors.Clear ();
				return;
			}
			context = new UiContext ();
			HttpWatch.Start ();
			uiThread = new Thread (Loop) { IsBackground = true, Name = "main" };
			uiThread.Start ();
		}

		internal static void Post (Action action, long delayMs, object owner)
		{
			lock (gate) {
				queue.Add (new Msg { Due = Now + Math.Max (0, delayMs), Seq = seq++, Action = action, Owner = owner });
				Monitor.PulseAll (gate);
			}
		}

		internal static void Post (Action action) { Post (action, 0, null); }

		internal static void RemoveCallbacks (object owner, Delegate action = null)
		{
			lock (gate)
				queue.RemoveAll (m => m.Owner == owner && (action == null || m.Action.Equals (action)));
		}

		static void Loop ()
		{
			SynchronizationContext.SetSynchronizationContext (context);
			while (true) {
				Msg next;
				lock (gate) {
					while (true) {
						next = queue.OrderBy (m => m.Due).ThenBy (m => m.Seq).FirstOrDefault ();
						long now = Now;
						if (next != null && next.Due <= now)
							break;
						Monitor.Wait (gate, next == null ? 1000 : (int)Math.Min (1000, next.Due - now));
					}
					queue.Remove (next);
					busy = true;
				}
				try {
					next.Action ();
				} catch (Exception ex) {
					Crash (ex);
				} finally {
					lock (gate) {
						busy = false;
						Monitor.PulseAll (gate);
					}
				}
			}
		}

		public static void Crash (Exception ex)
		{
			lock (Errors) Errors.Add (ex);
			Console.Error.WriteLine ("FATAL EXCEPTION on main: " + ex);
		}

		/// <summary>Runs an action on the UI thread and waits for it; its exception is thrown to the caller.</summary>
		public static void RunOnUi (Action action)
		{
			if (IsUiThread) {
				action ();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim ()) {
				Post (() => { try { action (); } catch (Exception e) { error = e; } finally { done.Set (); } });
				done.Wait ();
			}
			if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (error).Throw ();
		}

		/// <summary>Waits until the UI thread has nothing to do: no queued or soon-due message, no pending
		/// async handler, no HTTP request in flight, no work queued for the thread pool (a Task.Run that
		/// posts back). Returns false on timeout.</summary>
		public static bool WaitIdle (int timeoutMs = 15000)
		{
			var limit = Now + timeoutMs;
			long quietSince = -1;
			while (Now < limit) {
				bool idle;
				lock (gate) {
					long horizon = Now + IdleHorizonMs;
					idle = !busy && !queue.Any (m => m.Due <= horizon) && Volatile.Read (ref asyncOps) <= 0 && Volatile.Read (ref httpOps) <= 0 && ThreadPool.PendingWorkItemCount == 0;
				}
				if (!idle)
					quietSince = -1;
				else if (quietSince < 0)
					quietSince = Now;
				else if (Now - quietSince >= 30)
					return true;
				Thread.Sleep (5);
			}
			return false;
		}

		/// <summary>The UI thread's SynchronizationContext: continuations of async handlers come back here.</summary>
		sealed class UiContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state) { Platform.Post (() => d (state)); }
			public override void Send (SendOrPostCallback d, object state) { RunOnUi (() => d (state)); }
			public override void OperationStarted () { Interlocked.Increment (ref asyncOps); }
			public override void OperationCompleted () { Interlocked.Decrement (ref asyncOps); }
			public override SynchronizationContext CreateCopy () { return this; }
		}

		/// <summary>Counts the HTTP requests in flight through .NET's diagnostic events.</summary>
		sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
		{
			public static void Start () { DiagnosticListener.AllListeners.Subscribe (new HttpWatch ()); }
			public void OnNext (DiagnosticListener listener)
			{
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe (this, (name, a, b) => true);
			}
			public void OnNext (KeyValuePair<string, object> e)
			{
				if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment (ref httpOps);
				else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement (ref httpOps);
			}
			public void OnCompleted () { }
			public void OnError (Exception error) { }
		}

		// ---- the app's declared components ----

		static IEnumerable<Type> AppTypes { get { return AppAssembly == null ? Type.EmptyTypes : AppAssembly.GetTypes (); } }

		/// <summary>Creates the app's [Application] class (or a plain Application) and calls OnCreate.</summary>
		public static Application CreateApplication ()
		{
			RunOnUi (() => {
				var type = AppTypes.FirstOrDefault (t => t.GetCustomAttribute<ApplicationAttribute> () != null && typeof (Application).IsAssignableFrom (t));
				var ctor = type?.GetConstructor (new[] { typeof (IntPtr), typeof (Android.Runtime.JniHandleOwnership) });
				Application = type == null ? new Application ()
					: ctor != null ? (Application)ctor.Invoke (new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer })
					: (Application)Activator.CreateInstance (type);
				Application.OnCreate ();
			});
			return Application;
		}

		public static Type MainLauncher {
			get { return AppTypes.FirstOrDefault (t => t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true); }
		}

		/// <summary>Finds an app type by full or simple name (case-insensitive).</summary>
		public static Type FindAppType (string name)
		{
			return AppTypes.FirstOrDefault (t => string.Equals (t.FullName, name, StringComparison.OrdinalIgnoreCase))
				?? AppTypes.FirstOrDefault (t => string.Equals (t.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		// ---- activities ----

		internal static void StartActivity (Context from, Intent intent, int requestCode)
		{
			var caller = from as Activity;
			Post (() => Launch (intent, requestCode, caller));
		}

		static void Launch (Intent intent, int requestCode, Activity caller)
		{
			var type = intent.ComponentType;
			if (type == null || !typeof (Activity).IsAssignableFrom (type)) {
				lock (ExternalIntents) ExternalIntents.Add (intent);
				return;
			}
			List<Activity> stack;
			lock (Activities) stack = Activities.Where (a => !a.destroyed).ToList ();
			var top = stack.LastOrDefault ();
			if ((intent.Flags & ActivityFlags.ClearTask) != 0 && (intent.Flags & ActivityFlags.NewTask) != 0) {
				top?.PerformPause ();
				for (int i = stack.Count - 1; i >= 0; i--) stack [i].PerformDestroy ();
				top = null;
			} else if ((intent.Flags & ActivityFlags.ClearTop) != 0) {
				int at = stack.FindLastIndex (a => a.GetType () == type);
				if (at >= 0) {
					top?.PerformPause ();
					for (int i = stack.Count - 1; i >= at; i--) stack [i].PerformDestroy ();
					top = null;
				}
			}
			top?.PerformPause ();
			var activity = (Activity)Activator.CreateInstance (type);
			activity.Intent = intent;
			activity.caller = caller;
			activity.requestCode = requestCode;
			lock (Activities) Activities.Add (activity);
			activity.PerformCreate ();
			if (top != null && !top.destroyed && Current != top)
				top.PerformStop ();
		}

		/// <summary>Takes a finished activity off the stack, hands its result to its caller and resumes the one below.</summary>
		internal static void RemoveFinished (Activity activity)
		{
			if (activity.destroyed)
				return;
			bool wasTop = Current == activity;
			activity.PerformPause ();
			activity.PerformDestroy ();
			if (!wasTop)
				return;
			var below = Current;
			if (below == null)
				return;
			if (activity.requestCode >= 0 && activity.caller != null && !activity.caller.destroyed)
				activity.caller.PerformActivityResult (activity.requestCode, activity.resultCode, activity.resultData);
			below.PerformRestart ();
		}

		/// <summary>The back key: closes the top dialog if it may be cancelled, else tells the activity.</summary>
		public static void Back ()
		{
			RunOnUi (() => {
				Dialog dialog;
				lock (Dialogs) dialog = Dialogs.LastOrDefault ();
				if (dialog != null) {
					if (dialog.cancelable) dialog.Cancel ();
					return;
				}
				Current?.OnBackPressed ();
			});
		}

		// ---- services, broadcasts ----

		static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service> ();
		static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>> ();
		static int startId;

		internal static void StartService (Context from, Intent intent)
		{
			Post (() => {
				var type = intent.ComponentType;
				if (type == null) return;
				var service = GetService (type);
				service.OnStartCommand (intent, 0, ++startId);
			});
		}

		static Service GetService (Type type)
		{
			Service service;
			if (!services.TryGetValue (type, out service)) {
				services [type] = service = (Service)Activator.CreateInstance (type);
				service.OnCreate ();
			}
			return service;
		}

		internal static bool StopService (Intent intent)
		{
			Service service;
			if (intent.ComponentType == null || !services.TryGetValue (intent.ComponentType, out service)) return false;
			services.Remove (intent.ComponentType);
			Post (service.OnDestroy);
			return true;
		}

		internal static void RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (receivers) receivers.Add (new KeyValuePair<BroadcastReceiver, IntentFilter> (receiver, filter));
		}

		internal static void UnregisterReceiver (BroadcastReceiver receiver)
		{
			lock (receivers) receivers.RemoveAll (kv => kv.Key == receiver);
		}

		/// <summary>Delivers a broadcast: to the named receiver class, or to every receiver whose filter has the action.</summary>
		internal static void SendBroadcast (Context from, Intent intent)
		{
			Post (() => {
				var context = (Context)Application ?? from;
				if (intent.ComponentType != null) {
					((BroadcastReceiver)Activator.CreateInstance (intent.ComponentType)).OnReceive (context, intent);
					return;
				}
				if (intent.Action == null) return;
				List<BroadcastReceiver> targets;
				lock (receivers) targets = receivers.Where (kv => kv.Value.HasAction (intent.Action)).Select (kv => kv.Key).ToList ();
				foreach (var t in AppTypes.Where (t => typeof (BroadcastReceiver).IsAssignableFrom (t) && !t.IsAbstract && t.GetCustomAttribute<BroadcastReceiverAttribute> () != null
					&& t.GetCustomAttributes<IntentFilterAttribute> ().Any (f => f.Actions.Contains (intent.Action))))
					targets.Add ((BroadcastReceiver)Activator.CreateInstance (t));
				foreach (var r in targets) r.OnReceive (context, intent);
			});
		}

		// ---- alarms, notifications, toasts ----

		public sealed class Alarm
		{
			public AlarmType Type;
			public long TriggerAtMillis;
			public long IntervalMillis;
			public PendingIntent Operation;
			public override string ToString ()
			{
				var at = DateTimeOffset.FromUnixTimeMilliseconds (TriggerAtMillis).LocalDateTime;
				return at.ToString ("yyyy-MM-dd HH:mm:ss") + (IntervalMillis > 0 ? " every " + IntervalMillis / 1000 + "s" : "") + " -> " + Operation;
			}
		}

		/// <summary>Fires an alarm now: its PendingIntent is sent, and a one-shot alarm is removed.</summary>
		public static void FireAlarm (Alarm alarm)
		{
			lock (Alarms) if (alarm.IntervalMillis <= 0) Alarms.Remove (alarm);
			alarm.Operation.Send ();
		}

		// ---- push ----

		/// <summary>Registers with the push service stand-in: the app's push handler service gets a registration id.</summary>
		internal static void RegisterPush (Context context)
		{
			if (PushRegistrationId == null)
				PushRegistrationId = "device-" + Guid.NewGuid ().ToString ("N");
			var id = PushRegistrationId;
			Post (() => {
				foreach (var s in PushServices ()) s.DeliverRegistered (context ?? Application, id);
			});
		}

		internal static void UnregisterPush (Context context)
		{
			var id = PushRegistrationId;
			PushRegistrationId = null;
			if (id == null) return;
			Post (() => {
				foreach (var s in PushServices ()) s.DeliverUnregistered (context ?? Application, id);
			});
		}

		static IEnumerable<PushSharp.Client.PushHandlerServiceBase> PushServices ()
		{
			return AppTypes.Where (t => typeof (PushSharp.Client.PushHandlerServiceBase).IsAssignableFrom (t) && !t.IsAbstract)
				.Select (t => (PushSharp.Client.PushHandlerServiceBase)GetService (t)).ToList ();
		}

		/// <summary>Delivers a push message: the extras go to the app's push handler service as a RECEIVE intent.</summary>
		public static void DeliverPush (IDictionary<string, string> extras)
		{
			Post (() => {
				var intent = new Intent ("com.google.android.c2dm.intent.RECEIVE");
				foreach (var kv in extras) intent.PutExtra (kv.Key, kv.Value);
				foreach (var s in PushServices ()) s.DeliverMessage (Application, intent);
			});
		}

		// ---- names of resource ids ----

		public static string IdName (int id) { return Android.Content.Res.Resources.NameOf ("Id", id); }
	}
}
