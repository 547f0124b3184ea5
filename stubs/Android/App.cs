// Stands in for Android.App: Application, Activity and its lifecycle, Service, dialogs, notifications, PendingIntent, AlarmManager and the manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public string Name { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
		public Android.Content.PM.LaunchMode LaunchMode { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool Debuggable { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public string Name { get; set; }
		public bool Exported { get; set; }
		public bool Enabled { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string[] actions) { Actions = actions; }
		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public string DataHost { get; set; }
		public int Priority { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute (string name) { Name = name; }
		public string Name { get; }
		public string Value { get; set; }
		public string Resource { get; set; }
	}

	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

	/// <summary>The app object: one per run, its OnCreate called before any activity.</summary>
	public class Application : ContextWrapper
	{
		public Application () { }
		public Application (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
		public static Context Context { get { return Platform.Application; } }
		public static System.Threading.SynchronizationContext SynchronizationContext { get { return Platform.UiSynchronizationContext; } }
		public virtual void OnCreate () { }
		public virtual void OnTerminate () { }
		public override Context ApplicationContext { get { return this; } }
	}

	/// <summary>A screen: its lifecycle is driven by Platform as the stack changes.</summary>
	public class Activity : ContextThemeWrapper
	{
		internal Activity caller;
		internal int requestCode = -1;
		internal Result resultCode = Result.Canceled;
		internal Intent resultData;
		internal bool started, resumed, destroyed, finishing, menuDirty = true;
		string title;
		Window window;

		public Activity () { }
		public Activity (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

		public Intent Intent { get; set; }
		public Application Application { get { return Platform.Application; } }
		public Window Window { get { return window ?? (window = new Window (this)); } }
		public IWindowManager WindowManager { get { return new WindowManagerImpl (); } }
		public LayoutInflater LayoutInflater { get { return LayoutInflater.From (this); } }
		public virtual MenuInflater MenuInflater { get { return new MenuInflater (this); } }
		public bool IsFinishing { get { return finishing; } }
		public bool IsDestroyed { get { return destroyed; } }
		public View CurrentFocus { get { return Window.DecorView.FindFocus (); } }
		/// <summary>The options menu as last built (null before the first).</summary>
		public IMenu OptionsMenu { get; internal set; }

		public string Title {
			get { return title ?? GetType ().GetCustomAttribute<ActivityAttribute> ()?.Label ?? ""; }
			set { title = value; OnTitleChanged (value); }
		}
		public Java.Lang.ICharSequence TitleFormatted { get { return new Java.Lang.String (Title); } set { Title = value?.ToString (); } }
		public void SetTitle (int resId) { Title = GetString (resId); }
		internal virtual void OnTitleChanged (string value) { }

		public virtual void SetContentView (int layoutResId)
		{
			Window.Content.RemoveAllViews ();
			LayoutInflater.Inflate (layoutResId, Window.Content, true);
		}
		public virtual void SetContentView (View view)
		{
			Window.Content.RemoveAllViews ();
			Window.Content.AddView (view);
		}
		public virtual void SetContentView (View view, ViewGroup.LayoutParams lp) { view.LayoutParameters = lp; SetContentView (view); }
		public View FindViewById (int id) { return Window.DecorView.FindViewById (id); }
		public T FindViewById<T> (int id) where T : View { return (T)Window.DecorView.FindViewById (id); }

		public void RunOnUiThread (Action action) { if (Platform.IsUiThread) action (); else Platform.Post (action); }
		public void RunOnUiThread (Java.Lang.IRunnable runnable) { RunOnUiThread (runnable.Run); }
		/// <summary>
		/// This stub always returns true and changes nothing. Android applies the feature to the
		/// window and throws if content was already added.
		/// </summary>
		public bool RequestWindowFeature (WindowFeatures feature) { return true; }
		/// <summary>
		/// Empty in this stub, so no transition is recorded. Android uses the two animations for
		/// the pending activity switch.
		/// </summary>
		public void OverridePendingTransition (int enterAnim, int exitAnim) { }
		public void InvalidateOptionsMenu () { menuDirty = true; if (resumed) Platform.Post (BuildOptionsMenu); }

		public void StartActivityForResult (Intent intent, int requestCode) { Platform.StartActivity (this, intent, requestCode); }
		public void StartActivityForResult (Type type, int requestCode) { StartActivityForResult (new Intent (this, type), requestCode); }
		public void SetResult (Result resultCode) { this.resultCode = resultCode; resultData = null; }
		public void SetResult (Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }
		public virtual void Finish ()
		{
			if (finishing) return;
			finishing = true;
			Platform.Post (() => Platform.RemoveFinished (this));
		}
		public void FinishAffinity ()
		{
			List<Activity> all;
			lock (Platform.Activities) all = Platform.Activities.ToList ();
			foreach (var a in all) a.Finish ();
		}

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnPostCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnRestart () { }
		protected virtual void OnResume () { }
		protected virtual void OnPostResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnStop () { }
		protected virtual void OnDestroy () { }
		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual bool OnCreateOptionsMenu (IMenu menu) { return true; }
		public virtual bool OnPrepareOptionsMenu (IMenu menu) { return true; }
		public virtual bool OnOptionsItemSelected (IMenuItem item) { return false; }
		public virtual void OnBackPressed () { Finish (); }

		// Hooks for the support-library activity (fragments follow their host).
		internal virtual void DispatchFragments (string step) { }
		internal virtual void FragmentsCreateMenu (IMenu menu) { }
		internal virtual bool FragmentsItemSelected (IMenuItem item) { return false; }

		internal void PerformCreate ()
		{
			// savedInstanceState is always null in this stub, unlike Android, which passes the
			// saved Bundle when an activity is recreated.
			OnCreate (null);
			if (finishing) return;
			DispatchFragments ("execute");
			OnPostCreate (null);
			PerformStart ();
			PerformResume ();
		}

		internal void PerformStart ()
		{
			if (started || destroyed) return;
			started = true;
			OnStart ();
			DispatchFragments ("start");
		}

		internal void PerformResume ()
		{
			if (resumed || destroyed || finishing) return;
			resumed = true;
			OnResume ();
			DispatchFragments ("resume");
			OnPostResume ();
			if (menuDirty) Platform.Post (BuildOptionsMenu);
		}

		internal void PerformRestart ()
		{
			if (!started) { OnRestart (); PerformStart (); }
			PerformResume ();
		}

		internal void PerformPause ()
		{
			if (!resumed) return;
			resumed = false;
			DispatchFragments ("pause");
			OnPause ();
		}

		internal void PerformStop ()
		{
			if (!started) return;
			started = false;
			DispatchFragments ("stop");
			OnStop ();
		}

		internal void PerformDestroy ()
		{
			if (destroyed) return;
			PerformPause ();
			PerformStop ();
			finishing = true;
			destroyed = true;
			DispatchFragments ("destroy");
			lock (Platform.Dialogs) foreach (var d in Platform.Dialogs.Where (d => d.Context == this).ToList ()) Platform.Dialogs.Remove (d);
			OnDestroy ();
			lock (Platform.Activities) Platform.Activities.Remove (this);
		}

		internal void PerformActivityResult (int requestCode, Result resultCode, Intent data) { OnActivityResult (requestCode, resultCode, data); }

		/// <summary>Builds the options menu: the activity's, then its fragments' items, then prepare.</summary>
		internal void BuildOptionsMenu ()
		{
			if (destroyed || !menuDirty) return;
			menuDirty = false;
			var menu = new Menu (this);
			bool show = OnCreateOptionsMenu (menu);
			FragmentsCreateMenu (menu);
			OnPrepareOptionsMenu (menu);
			OptionsMenu = show ? menu : null;
		}

		/// <summary>A tap on an options-menu item (or the home button): the activity first, then its fragments.</summary>
		public bool PerformOptionsItemSelected (IMenuItem item)
		{
			return OnOptionsItemSelected (item) || FragmentsItemSelected (item);
		}
	}

	public enum StartCommandResult { NotSticky = 2, Sticky = 1, RedeliverIntent = 3, StickyCompatibility = 0 }

	[Flags]
	public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

	/// <summary>A background component started by intent; one instance per class.</summary>
	public abstract class Service : ContextWrapper
	{
		public virtual void OnCreate () { }
		public virtual StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId) { return StartCommandResult.Sticky; }
		public abstract IBinder OnBind (Intent intent);
		public virtual void OnDestroy () { }
		public void StopSelf () { StopService (new Intent (this, GetType ())); }
	}

	// ---- dialogs ----

	/// <summary>A window over the screen; while shown it is in Platform.Dialogs.</summary>
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		internal bool cancelable = true;
		Window window;
		public Dialog (Context context) { Context = context; }
		/// <summary>
		/// The theme id is ignored in this stub; Android builds the dialog with that theme.
		/// </summary>
		public Dialog (Context context, int themeResId) { Context = context; }
		public Context Context { get; }
		public Window Window { get { return window ?? (window = new Window (Context)); } }
		public string Title { get; protected set; }
		public bool IsShowing { get { lock (Platform.Dialogs) return Platform.Dialogs.Contains (this); } }
		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;
		public event EventHandler ShowEvent;

		public void SetTitle (string title) { Title = title; }
		public void SetTitle (int resId) { Title = Context.GetString (resId); }
		public void SetCancelable (bool flag) { cancelable = flag; }
		/// <summary>
		/// Empty in this stub, so an outside touch never cancels. In Android, true makes such a
		/// touch cancel the dialog.
		/// </summary>
		public void SetCanceledOnTouchOutside (bool cancel) { }
		public bool RequestWindowFeature (int featureId) { return true; }
		public void SetContentView (int layoutResId) { Window.Content.RemoveAllViews (); LayoutInflater.From (Context).Inflate (layoutResId, Window.Content, true); }
		public void SetContentView (View view) { Window.Content.RemoveAllViews (); Window.Content.AddView (view); }
		public View FindViewById (int id) { return Window.DecorView.FindViewById (id); }
		public T FindViewById<T> (int id) where T : View { return (T)FindViewById (id); }

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		bool created;
		public virtual void Show ()
		{
			if (!created) { created = true; OnCreate (null); }
			lock (Platform.Dialogs) { if (Platform.Dialogs.Contains (this)) return; Platform.Dialogs.Add (this); }
			ShowEvent?.Invoke (this, EventArgs.Empty);
		}
		public virtual void Dismiss ()
		{
			bool was;
			lock (Platform.Dialogs) was = Platform.Dialogs.Remove (this);
			if (was) DismissEvent?.Invoke (this, EventArgs.Empty);
		}
		public void Hide () { lock (Platform.Dialogs) Platform.Dialogs.Remove (this); }
		public virtual void Cancel () { CancelEvent?.Invoke (this, EventArgs.Empty); Dismiss (); }
	}

	/// <summary>A dialog with a title, a message or items or a custom view, and up to three buttons.</summary>
	public class AlertDialog : Dialog
	{
		readonly Dictionary<DialogButtonType, Button> buttons = new Dictionary<DialogButtonType, Button> ();
		readonly LinearLayout panel;
		readonly TextView messageView;
		readonly LinearLayout itemsView;
		readonly FrameLayout customView;
		readonly LinearLayout buttonsView;

		public AlertDialog (Context context) : base (context)
		{
			panel = new LinearLayout (context) { Orientation = Orientation.Vertical };
			messageView = new TextView (context) { Visibility = ViewStates.Gone };
			itemsView = new LinearLayout (context) { Orientation = Orientation.Vertical };
			customView = new FrameLayout (context);
			buttonsView = new LinearLayout (context);
			panel.AddView (messageView);
			panel.AddView (itemsView);
			panel.AddView (customView);
			panel.AddView (buttonsView);
			Window.Content.AddView (panel);
		}

		public void SetMessage (string message) { messageView.Text = message; messageView.Visibility = string.IsNullOrEmpty (message) ? ViewStates.Gone : ViewStates.Visible; }
		public void SetView (View view) { customView.RemoveAllViews (); if (view != null) customView.AddView (view); }
		public void SetButton (int whichButton, string text, EventHandler<DialogClickEventArgs> handler) { AddButton ((DialogButtonType)whichButton, text, handler); }
		public Button GetButton (int whichButton) { Button b; return buttons.TryGetValue ((DialogButtonType)whichButton, out b) ? b : null; }

		internal void AddButton (DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
		{
			Button b;
			if (!buttons.TryGetValue (which, out b)) {
				buttons [which] = b = new Button (Context);
				buttonsView.AddView (b);
			}
			b.Text = text;
			// Each call adds another Click handler, so a button set twice in this stub runs both
			// handlers. Android replaces the button's listener.
			b.Click += (s, e) => { handler?.Invoke (this, new DialogClickEventArgs ((int)which)); Dismiss (); };
		}

		internal void SetItems (string[] items, EventHandler<DialogClickEventArgs> handler)
		{
			itemsView.RemoveAllViews ();
			for (int i = 0; i < items.Length; i++) {
				int which = i;
				var item = new TextView (Context) { Text = items [i] };
				item.Click += (s, e) => { handler?.Invoke (this, new DialogClickEventArgs (which)); Dismiss (); };
				itemsView.AddView (item);
			}
		}

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			string title, message;
			View view;
			bool cancelable = true;
			string[] items;
			EventHandler<DialogClickEventArgs> itemsHandler;
			readonly List<Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>>> buttons = new List<Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>>> ();

			public Builder (Context context) { this.context = context; }
			public Builder (Context context, int themeResId) { this.context = context; }
			public Builder SetTitle (string title) { this.title = title; return this; }
			public Builder SetTitle (int resId) { title = context.GetString (resId); return this; }
			public Builder SetMessage (string message) { this.message = message; return this; }
			public Builder SetMessage (int resId) { message = context.GetString (resId); return this; }
			public Builder SetView (View view) { this.view = view; return this; }
			public Builder SetView (int layoutResId) { view = LayoutInflater.From (context).Inflate (layoutResId, null); return this; }
			public Builder SetCancelable (bool cancelable) { this.cancelable = cancelable; return this; }
			/// <summary>
			/// This stub ignores the icon; Android shows it beside the title.
			/// </summary>
			public Builder SetIcon (int resId) { return this; }
			public Builder SetItems (string[] items, EventHandler<DialogClickEventArgs> handler) { this.items = items; itemsHandler = handler; return this; }
			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add (Tuple.Create (DialogButtonType.Positive, text, handler)); return this; }
			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add (Tuple.Create (DialogButtonType.Negative, text, handler)); return this; }
			public Builder SetNeutralButton (string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add (Tuple.Create (DialogButtonType.Neutral, text, handler)); return this; }
			public Builder SetPositiveButton (int resId, EventHandler<DialogClickEventArgs> handler) { return SetPositiveButton (context.GetString (resId), handler); }
			public Builder SetNegativeButton (int resId, EventHandler<DialogClickEventArgs> handler) { return SetNegativeButton (context.GetString (resId), handler); }

			public AlertDialog Create ()
			{
				var d = new AlertDialog (context);
				d.SetTitle (title);
				d.SetMessage (message);
				d.SetView (view);
				d.SetCancelable (cancelable);
				if (items != null) d.SetItems (items, itemsHandler);
				foreach (var b in buttons) d.AddButton (b.Item1, b.Item2, b.Item3);
				return d;
			}

			public AlertDialog Show () { var d = Create (); d.Show (); return d; }
		}
	}

	/// <summary>A dialog showing a message while work goes on.</summary>
	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog (Context context) : base (context) { }
		public bool Indeterminate { get; set; }
		public int Max { get; set; }
		public int Progress { get; set; }
		/// <summary>
		/// Empty in this stub, so nothing changes. Android switches between a spinner and a
		/// horizontal bar.
		/// </summary>
		public void SetProgressStyle (ProgressDialogStyle style) { }
		public static ProgressDialog Show (Context context, string title, string message) { return Show (context, title, message, true, false); }
		/// <summary>
		/// indeterminate is ignored in this stub. Android's Show passes it to the dialog's
		/// indeterminate setting.
		/// </summary>
		public static ProgressDialog Show (Context context, string title, string message, bool indeterminate, bool cancelable)
		{
			var d = new ProgressDialog (context);
			d.SetTitle (title);
			d.SetMessage (message);
			d.SetCancelable (cancelable);
			d.Show ();
			return d;
		}
	}

	public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

	// ---- notifications ----

	[Flags]
	public enum NotificationDefaults { All = -1, Sound = 1, Vibrate = 2, Lights = 4 }

	public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }

	/// <summary>A built notification: what it says and what a tap on it sends.</summary>
	public class Notification : Java.Lang.Object
	{
		public string ContentTitle;
		public string ContentText;
		public string TickerText;
		public PendingIntent ContentIntent;
		public NotificationDefaults Defaults;
		public int Icon;
		public long When;
		public bool AutoCancel;
		public int Priority;
		public int Color;
		public override string ToString () { return ContentTitle + ": " + ContentText; }
	}

	/// <summary>Posted notifications by id, kept in Platform.Notifications.</summary>
	public class NotificationManager : Java.Lang.Object
	{
		internal static readonly NotificationManager Instance = new NotificationManager ();
		public void Notify (int id, Notification notification) { lock (Platform.Notifications) Platform.Notifications [id] = notification; }
		public void Cancel (int id) { lock (Platform.Notifications) Platform.Notifications.Remove (id); }
		public void CancelAll () { lock (Platform.Notifications) Platform.Notifications.Clear (); }
	}

	[Flags]
	public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

	/// <summary>An intent to be sent later by someone else (an alarm, a notification tap).</summary>
	public class PendingIntent : Java.Lang.Object
	{
		enum Kind { Activity, Broadcast, Service }
		static readonly List<PendingIntent> live = new List<PendingIntent> ();
		readonly Kind kind;
		readonly int requestCode;
		readonly Context context;
		public Intent Intent { get; private set; }

		PendingIntent (Kind kind, Context context, int requestCode, Intent intent) { this.kind = kind; this.context = context; this.requestCode = requestCode; Intent = intent; }

		static PendingIntent Get (Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			lock (live) {
				var found = live.FirstOrDefault (p => p.kind == kind && p.requestCode == requestCode && p.Intent.FilterEquals (intent));
				if (found != null && (flags & PendingIntentFlags.CancelCurrent) != 0) { live.Remove (found); found = null; }
				if (found != null) {
					if ((flags & PendingIntentFlags.UpdateCurrent) != 0) found.Intent = new Intent (intent);
					return found;
				}
				if ((flags & PendingIntentFlags.NoCreate) != 0) return null;
				var p = new PendingIntent (kind, context, requestCode, new Intent (intent));
				live.Add (p);
				return p;
			}
		}

		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get (Kind.Activity, context, requestCode, intent, flags); }
		public static PendingIntent GetBroadcast (Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get (Kind.Broadcast, context, requestCode, intent, flags); }
		public static PendingIntent GetService (Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get (Kind.Service, context, requestCode, intent, flags); }

		public void Cancel () { lock (live) live.Remove (this); }

		/// <summary>
		/// This stub sends even after Cancel, and sends again with OneShot. Android throws
		/// PendingIntent.CanceledException for a canceled intent, and a OneShot intent can be sent
		/// only once.
		/// </summary>
		public void Send ()
		{
			var from = (Context)Platform.Application ?? context;
			switch (kind) {
			case Kind.Activity: Platform.StartActivity (from, new Intent (Intent), -1); break;
			case Kind.Broadcast: Platform.SendBroadcast (from, Intent); break;
			case Kind.Service: Platform.StartService (from, Intent); break;
			}
		}

		public override string ToString () { return kind.ToString ().ToLowerInvariant () + " #" + requestCode + " " + Intent; }
	}

	public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

	/// <summary>Alarms are kept in Platform.Alarms; the device fires them on request.</summary>
	public class AlarmManager : Java.Lang.Object
	{
		internal static readonly AlarmManager Instance = new AlarmManager ();
		public const long IntervalDay = 86400000L;
		public const long IntervalHour = 3600000L;

		void Add (AlarmType type, long triggerAtMillis, long interval, PendingIntent operation)
		{
			lock (Platform.Alarms) {
				Platform.Alarms.RemoveAll (a => a.Operation == operation);
				Platform.Alarms.Add (new Platform.Alarm { Type = type, TriggerAtMillis = triggerAtMillis, IntervalMillis = interval, Operation = operation });
			}
		}
		public void Set (AlarmType type, long triggerAtMillis, PendingIntent operation) { Add (type, triggerAtMillis, 0, operation); }
		public void SetExact (AlarmType type, long triggerAtMillis, PendingIntent operation) { Add (type, triggerAtMillis, 0, operation); }
		public void SetRepeating (AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) { Add (type, triggerAtMillis, intervalMillis, operation); }
		public void SetInexactRepeating (AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) { Add (type, triggerAtMillis, intervalMillis, operation); }
		public void Cancel (PendingIntent operation) { lock (Platform.Alarms) Platform.Alarms.RemoveAll (a => a.Operation == operation); }
	}
}
