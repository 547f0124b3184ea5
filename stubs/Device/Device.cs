// Stands in for the phone: starts the app on the Android stand-in, performs taps and typing, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

/// <summary>One phone running the app. Every action waits for the UI thread to be idle before it returns.</summary>
public class Device
{
	int toastsSeen, errorsSeen, externalSeen;
	readonly HashSet<string> notificationsSeen = new HashSet<string> ();

	/// <summary>Starts the phone with the app's data in dataDir (a fresh folder is a fresh install) and creates the app's Application.</summary>
	public Device (string dataDir, Assembly app = null)
	{
		Platform.Init (app ?? Assembly.Load ("CalvaZo"), dataDir);
		Platform.CreateApplication ();
		Idle ();
	}

	public int IdleTimeoutMs { get; set; } = 15000;
	public Activity Current { get { return Platform.Current; } }
	public void Idle () { Platform.WaitIdle (IdleTimeoutMs); }

	/// <summary>Starts the activity marked MainLauncher; false if the app has none.</summary>
	public bool Launch ()
	{
		var main = Platform.MainLauncher;
		if (main == null) return false;
		Start (main);
		return true;
	}

	/// <summary>Starts an activity as `am start` does, with the given intent's extras.</summary>
	public void Start (Type activity, Intent extras = null)
	{
		var intent = extras == null ? new Intent () : new Intent (extras);
		intent.ComponentType = activity;
		intent.AddFlags (ActivityFlags.NewTask);
		Act (() => Platform.Application.StartActivity (intent));
	}

	/// <summary>Starts an activity by (simple or full) class name with key=value extras.</summary>
	public void Start (string activity, params string[] keyValues)
	{
		var type = Platform.FindAppType (activity) ?? throw new UsageException ("no activity " + activity);
		var intent = new Intent ();
		foreach (var kv in keyValues) {
			int eq = kv.IndexOf ('=');
			if (eq > 0) intent.PutExtra (kv.Substring (0, eq), kv.Substring (eq + 1));
		}
		Start (type, intent);
	}

	// ---- finding views ----

	/// <summary>The root of what the user sees: the top dialog, else the top activity's window.</summary>
	public View Root {
		get {
			lock (Platform.Dialogs) { var d = Platform.Dialogs.LastOrDefault (); if (d != null) return d.Window.DecorView; }
			return Current?.Window.DecorView;
		}
	}

	static IEnumerable<View> Shown (View v)
	{
		if (v == null || v.Visibility != ViewStates.Visible) yield break;
		yield return v;
		if (v is ViewGroup g) foreach (var c in g.ShownChildren.ToList ()) foreach (var d in Shown (c)) yield return d;
	}

	static string Text (View v) { return (v as TextView)?.Text; }

	/// <summary>Action views of the shown options menu (a search box in the toolbar).</summary>
	IEnumerable<View> ActionViews {
		get {
			bool dialog;
			lock (Platform.Dialogs) dialog = Platform.Dialogs.Count > 0;
			if (dialog || !(Current?.OptionsMenu is Android.Views.Menu m)) return Enumerable.Empty<View> ();
			return m.Items.Where (i => i.IsVisible && i.ActionView != null).SelectMany (i => Shown (i.ActionView));
		}
	}

	/// <summary>A shown view by id name, or by its text when written in quotes (exact, else contained).</summary>
	public View Find (string target)
	{
		var views = Shown (Root).Concat (ActionViews).ToList ();
		if (target.Length > 1 && target.StartsWith ("\"") && target.EndsWith ("\"")) {
			var t = target.Substring (1, target.Length - 2);
			return views.FirstOrDefault (v => Text (v) == t) ?? views.FirstOrDefault (v => Text (v)?.Contains (t) == true);
		}
		return views.FirstOrDefault (v => v.Id != 0 && Platform.IdName (v.Id) == target);
	}

	View Require (string target) { return Find (target) ?? throw new UsageException ("nothing shown as " + target); }

	// ---- actions ----

	/// <summary>A mistake in a device command (no such view, row, item...).</summary>
	public class UsageException : Exception { public UsageException (string message) : base (message) { } }

	/// <summary>Runs an action on the UI thread; an app exception there is a crash, recorded as on a phone.</summary>
	void Act (Action a)
	{
		try { Platform.RunOnUi (a); } catch (UsageException) { throw; } catch (Exception e) { Platform.Crash (e); }
		Idle ();
	}

	/// <summary>A finger on a view: the nearest view up the tree that handles clicks, or the list the row is in.</summary>
	public void Tap (string target) { var v = Require (target); Act (() => Touch (v, false)); }
	public void LongTap (string target) { var v = Require (target); Act (() => Touch (v, true)); }

	static bool Touch (View v, bool longPress)
	{
		for (View cur = v; cur != null; cur = cur.Parent as View) {
			if (longPress ? cur.HasLongClickHandler : (cur.HasClickHandler || cur is CompoundButton)) {
				if (longPress) cur.PerformLongClick (); else cur.PerformClick ();
				return true;
			}
			if (cur.Parent is AdapterView list && list.PositionOfRow (cur) >= 0 && (longPress ? list.HasItemLongClickHandler : list.HasItemClickHandler)) {
				int p = list.PositionOfRow (cur);
				if (longPress) list.PerformItemLongClick (cur, p, p); else list.PerformItemClick (cur, p, p);
				return true;
			}
			if (!longPress && cur is TextView tv && cur is EditText) { tv.RequestFocus (); return true; }
		}
		return false;
	}

	/// <summary>Row N of a list (ListView, GridView, sticky list, RecyclerView, horizontal list).</summary>
	public void Item (string list, int n, bool longPress = false)
	{
		var v = Require (list);
		Act (() => {
			View row = v is AdapterView a ? a.RowAt (n) : (v as Android.Support.V7.Widget.RecyclerView)?.HolderAt (n)?.ItemView;
			if (row == null) throw new UsageException (list + " has no row " + n);
			// A row whose own container takes the tap (the row's root does not): the finger lands on that container.
			if (!Touch (row, longPress))
				Touch (Shown (row).FirstOrDefault (c => longPress ? c.HasLongClickHandler : c.HasClickHandler) ?? row, longPress);
		});
	}

	public void Type (string target, string text)
	{
		var v = Require (target);
		Act (() => {
			if (v is Android.Support.V7.Widget.SearchView sv) { sv.SetQuery (text, false); return; }
			var tv = v as TextView ?? throw new UsageException (target + " takes no text");
			tv.RequestFocus ();
			tv.Text = text;
		});
	}

	public void Back () { Platform.Back (); Idle (); }

	/// <summary>Lets time pass (a splash screen's delayed start, a timer), then waits for idle.</summary>
	public void Wait (int milliseconds) { System.Threading.Thread.Sleep (milliseconds); Idle (); }

	/// <summary>An options-menu item by id name or title; "home" is the toolbar's navigation (up/drawer) button.</summary>
	public void Menu (string item)
	{
		Act (() => {
			var a = Current ?? throw new UsageException ("no activity");
			if (item == "home") {
				var bar = Shown (a.Window.DecorView).OfType<Android.Support.V7.Widget.Toolbar> ().FirstOrDefault ();
				if (bar == null || !bar.PerformNavigationClick ()) a.PerformOptionsItemSelected (new MenuItem (a, Android.Resource.Id.Home, "home"));
				return;
			}
			var mi = a.OptionsMenu is Android.Views.Menu m ? m.Items.FirstOrDefault (i => Platform.IdName (i.ItemId) == item || i.Title == item) : null;
			if (mi == null) throw new UsageException ("no menu item " + item);
			if (!a.PerformOptionsItemSelected (mi) && mi.ActionView != null) mi.ExpandActionView ();
		});
	}

	/// <summary>A pull-to-refresh on the refresh layout holding the view (or the layout itself).</summary>
	public void Refresh (string target)
	{
		var v = Require (target);
		Act (() => {
			for (View cur = v; cur != null; cur = cur.Parent as View)
				if (cur is Android.Support.V4.Widget.SwipeRefreshLayout s) { s.PullToRefresh (); return; }
			throw new UsageException (target + " is in no refresh layout");
		});
	}

	/// <summary>A fling to the end of a list.</summary>
	public void Scroll (string target)
	{
		var v = Require (target);
		Act (() => {
			if (v is AbsListView l) l.ScrollToEnd ();
			else if (v is Android.Support.V7.Widget.RecyclerView r) r.ScrollToEnd ();
			else throw new UsageException (target + " does not scroll");
		});
	}

	/// <summary>A finger swiping a pager one page on: left to the next page, right to the one before.</summary>
	public void Swipe (string target, string direction)
	{
		var p = Require (target) as Android.Support.V4.View.ViewPager ?? throw new UsageException (target + " does not page");
		int step = direction == "left" ? 1 : direction == "right" ? -1 : throw new UsageException ("swipe left or right");
		Act (() => p.SetCurrentItem (p.CurrentItem + step, true));
	}

	/// <summary>Two quick taps as touch events at the middle of a view, laid out over the screen.</summary>
	public void DoubleTap (string target)
	{
		var v = Require (target);
		Act (() => {
			var m = Android.Content.Res.Resources.Instance.DisplayMetrics;
			v.Layout (0, 0, m.WidthPixels, m.HeightPixels);
			foreach (var a in new[] { MotionEventActions.Down, MotionEventActions.Up, MotionEventActions.Down, MotionEventActions.Up })
				v.DispatchTouchEvent (new MotionEvent (a, v.Width / 2f, v.Height / 2f));
		});
	}

	/// <summary>A push message: the JSON object's members become the intent's extras.</summary>
	public void Push (string json)
	{
		var extras = new Dictionary<string, string> ();
		foreach (var p in System.Text.Json.JsonDocument.Parse (json).RootElement.EnumerateObject ())
			extras [p.Name] = p.Value.ValueKind == System.Text.Json.JsonValueKind.String ? p.Value.GetString () : p.Value.GetRawText ();
		Platform.DeliverPush (extras);
		Idle ();
	}

	public string Alarms ()
	{
		lock (Platform.Alarms) return string.Join ("\n", Platform.Alarms.Select ((a, i) => "alarm " + i + ": " + a));
	}

	public void Fire (int n)
	{
		Platform.Alarm alarm;
		lock (Platform.Alarms) alarm = Platform.Alarms [n];
		Act (() => Platform.FireAlarm (alarm));
	}

	/// <summary>A tap on a notification: its PendingIntent is sent (and it goes if it cancels itself).</summary>
	public void Notification (int id)
	{
		Notification n;
		lock (Platform.Notifications) n = Platform.Notifications [id];
		Act (() => {
			if (n.AutoCancel) lock (Platform.Notifications) Platform.Notifications.Remove (id);
			n.ContentIntent?.Send ();
		});
	}

	// ---- the screen ----

	/// <summary>The screen as text: activity and title, shown views with their id and text, list rows, menu, dialog, new toasts, notifications and crashes.</summary>
	public string Screen ()
	{
		var sb = new StringBuilder ();
		Platform.RunOnUi (() => {
			var a = Current;
			if (a == null) sb.AppendLine ("== (no activity: the app is closed)");
			else {
				var title = (a as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar?.Title ?? a.Title;
				sb.AppendLine ("== " + a.GetType ().Name + (string.IsNullOrEmpty (title) ? "" : " \"" + title + "\""));
				Print (a.Window.DecorView, sb, "  ");
				if (a.OptionsMenu is Android.Views.Menu m && m.Items.Any (i => i.IsVisible))
					sb.AppendLine ("  menu: " + string.Join (" ", m.Items.Where (i => i.IsVisible).Select (i => "[" + (Platform.IdName (i.ItemId) ?? "?") + (string.IsNullOrEmpty (i.Title) ? "" : " \"" + i.Title + "\"") + "]")));
			}
			List<Dialog> dialogs;
			lock (Platform.Dialogs) dialogs = Platform.Dialogs.ToList ();
			foreach (var d in dialogs) {
				sb.AppendLine ("-- dialog" + (string.IsNullOrEmpty (d.Title) ? "" : " \"" + d.Title + "\""));
				Print (d.Window.DecorView, sb, "  ");
			}
		});
		lock (Platform.Toasts) { foreach (var t in Platform.Toasts.Skip (toastsSeen)) sb.AppendLine ("toast: \"" + t + "\""); toastsSeen = Platform.Toasts.Count; }
		lock (Platform.Notifications)
			foreach (var kv in Platform.Notifications) {
				var line = "notification " + kv.Key + ": \"" + kv.Value.ContentTitle + "\" \"" + kv.Value.ContentText + "\"";
				if (notificationsSeen.Add (line)) sb.AppendLine (line);
			}
		lock (Platform.ExternalIntents) { foreach (var i in Platform.ExternalIntents.Skip (externalSeen)) sb.AppendLine ("opened outside the app: " + i); externalSeen = Platform.ExternalIntents.Count; }
		lock (Platform.Errors) { foreach (var e in Platform.Errors.Skip (errorsSeen)) sb.AppendLine ("!! crash: " + e.GetType ().Name + ": " + e.Message); errorsSeen = Platform.Errors.Count; }
		return sb.ToString ();
	}

	static string Name (View v) { return (v.Id != 0 ? Platform.IdName (v.Id) : null) ?? v.GetType ().Name; }

	/// <summary>What a single view shows, or null.</summary>
	static string Shows (View v)
	{
		switch (v) {
		case CompoundButton c: return (c.Checked ? "[x] " : "[ ] ") + Quote (c.Text);
		case EditText e: return Quote (e.Text) + (string.IsNullOrEmpty (e.Text) && !string.IsNullOrEmpty (e.Hint) ? " (hint \"" + e.Hint + "\")" : "");
		case TextView t: return string.IsNullOrEmpty (t.Text) ? null : Quote (t.Text);
		case Android.Support.V7.Widget.Toolbar bar: return string.IsNullOrEmpty (bar.Title) ? null : "title " + Quote (bar.Title);
		case ImageView i:
			if (i.ImageUrl != null) return "<" + i.ImageUrl + ">" + (i.ImageMatrix != null ? FormattableString.Invariant ($" scale {i.ImageMatrix.ScaleX:0.##}") : "");
			var name = i.ImageResource != 0 ? Android.Content.Res.Resources.DrawableName (i.ImageResource) : null;
			return name != null ? "@" + name : null;
		case Android.Webkit.WebView w: return w.LoadedData != null ? "html " + Quote (Android.Text.Html.FromHtml (w.LoadedData).ToString ()) : w.Url != null ? "<" + w.Url + ">" : null;
		case Android.Gms.Maps.MapView map: return "map at " + map.Map.CameraPosition + (map.Map.Markers.Count > 0 ? ", markers: " + string.Join ("; ", map.Map.Markers) : "");
		case ProgressBar p: return p.Indeterminate ? "(busy)" : null;
		case Android.Support.V4.View.ViewPager p: return p.Adapter == null ? null : "page " + (p.CurrentItem + 1) + " of " + p.Adapter.Count;
		default: return null;
		}
	}

	static string Quote (string s) { return "\"" + (s ?? "").Replace ("\n", "\\n") + "\""; }

	static void Print (View v, StringBuilder sb, string indent)
	{
		if (v == null || v.Visibility != ViewStates.Visible) return;
		var shows = Shows (v);
		if (shows != null) sb.AppendLine (indent + Name (v) + " " + shows);
		if (v is Android.Support.V4.Widget.SwipeRefreshLayout s && s.Refreshing) sb.AppendLine (indent + Name (v) + " (refreshing)");
		if (v is AdapterView || v is Android.Support.V7.Widget.RecyclerView) {
			var g = (ViewGroup)v;
			sb.AppendLine (indent + Name (v) + ": " + RowCount (v) + " rows");
			int n = 0;
			foreach (var row in g.ShownChildren.ToList ()) {
				var line = string.Join (" | ", Shown (row).Select (x => Shows (x) == null ? null : Name (x) + " " + Shows (x)).Where (x => x != null));
				int pos = v is AdapterView a ? a.PositionOfRow (row) : n;
				sb.AppendLine (indent + "  " + (pos >= 0 ? "[" + pos + "] " : "") + line);
				n++;
			}
			return;
		}
		if (v is ViewGroup group)
			foreach (var c in group.ShownChildren.ToList ()) Print (c, sb, indent);
	}

	static int RowCount (View v) { return v is AdapterView a ? a.Count : ((Android.Support.V7.Widget.RecyclerView)v).ItemCount; }

	// ---- the console ----

	/// <summary>Runs one command line; returns what the phone shows after it.</summary>
	public string Run (string line)
	{
		var words = Split (line);
		if (words.Count == 0) return "";
		string Arg (int i) => i < words.Count ? words [i] : throw new UsageException ("missing argument");
		switch (words [0]) {
		case "tap": Tap (Arg (1)); break;
		case "longtap": LongTap (Arg (1)); break;
		case "type": Type (Arg (1), string.Join (" ", words.Skip (2))); break;
		case "item": Item (Arg (1), int.Parse (Arg (2))); break;
		case "back": Back (); break;
		case "menu": Menu (Arg (1)); break;
		case "refresh": Refresh (Arg (1)); break;
		case "scroll": Scroll (Arg (1)); break;
		case "swipe": Swipe (Arg (1), Arg (2)); break;
		case "doubletap": DoubleTap (Arg (1)); break;
		case "push": Push (line.Substring (line.IndexOf ('{'))); break;
		case "alarms": return Alarms () + "\n";
		case "fire": Fire (int.Parse (Arg (1))); break;
		case "notification": Notification (int.Parse (Arg (1))); break;
		case "start": Start (Arg (1), words.Skip (2).ToArray ()); break;
		case "wait": Wait (int.Parse (Arg (1))); break;
		case "screen": break;
		default: throw new UsageException ("unknown command " + words [0]);
		}
		return Screen ();
	}

	/// <summary>Words split on spaces; a quoted word keeps its spaces and its quotes.</summary>
	static List<string> Split (string line)
	{
		var words = new List<string> ();
		var cur = new StringBuilder ();
		bool quoted = false;
		foreach (var ch in line.Trim ()) {
			if (ch == '"') quoted = !quoted;
			if (ch == ' ' && !quoted) { if (cur.Length > 0) words.Add (cur.ToString ()); cur.Clear (); } else cur.Append (ch);
		}
		if (cur.Length > 0) words.Add (cur.ToString ());
		return words;
	}

	public static int Main (string[] args)
	{
		string data = null, start = null;
		for (int i = 0; i < args.Length - 1; i++) {
			if (args [i] == "--data") data = args [i + 1];
			if (args [i] == "--start") start = args [i + 1];
		}
		var device = new Device (data ?? System.IO.Path.Combine (System.IO.Path.GetTempPath (), "calvazo-device"));
		if (start != null) device.Start (start);
		else if (!device.Launch ()) Console.WriteLine ("(the app declares no MainLauncher activity: use start ACTIVITY)");
		Console.Write (device.Screen ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			if (line.Trim () == "quit") break;
			try {
				Console.Write (device.Run (line));
			} catch (Exception e) when (e is UsageException || e is FormatException || e is System.Text.Json.JsonException || e is KeyNotFoundException || e is ArgumentOutOfRangeException) {
				Console.WriteLine ("?? " + e.Message);
			}
		}
		return 0;
	}
}
