// Stands in for the Android support libraries (V4 app/content/view/widget, V7 appcompat/recyclerview, design): fragments, pagers, toolbars, recycler views, refresh and drawer layouts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	/// <summary>A part of a screen with its own lifecycle, placed in a container by a FragmentManager.</summary>
	public class Fragment : Java.Lang.Object
	{
		internal bool created, started, resumed;
		FragmentManager childManager;
		public Fragment () { }
		public FragmentActivity Activity { get; internal set; }
		public Context Context { get { return Activity; } }
		public View View { get; internal set; }
		public Bundle Arguments { get; set; }
		public string Tag { get; internal set; }
		public int Id { get; internal set; }
		public FragmentManager FragmentManager { get; internal set; }
		public Fragment ParentFragment { get; internal set; }
		public FragmentManager ChildFragmentManager { get { return childManager ?? (childManager = new FragmentManager (Activity, this)); } }
		internal FragmentManager ChildManagerIfAny { get { return childManager; } }
		public bool IsAdded { get; internal set; }
		public bool IsResumed { get { return resumed; } }
		public bool IsVisible { get { return IsAdded && View != null && View.IsShown; } }
		public bool IsHidden { get; internal set; }
		public bool HasOptionsMenu { get; set; }
		public bool UserVisibleHint { get; set; } = true;
		public bool RetainInstance { get; set; }
		/// <summary>
		/// Resources comes from a shared instance even while the fragment is detached. The support
		/// library's Fragment throws IllegalStateException when it is not attached to an activity.
		/// </summary>
		public Android.Content.Res.Resources Resources { get { return Android.Content.Res.Resources.Instance; } }
		public LayoutInflater LayoutInflater { get { return LayoutInflater.From (Activity); } }

		public string GetString (int resId) { return Resources.GetString (resId); }
		public void SetHasOptionsMenu (bool hasMenu) { HasOptionsMenu = hasMenu; Activity?.InvalidateOptionsMenu (); }
		public void StartActivity (Intent intent) { Activity.StartActivity (intent); }
		public void StartActivityForResult (Intent intent, int requestCode) { Activity.StartActivityForResult (intent, requestCode); }

		public virtual void OnAttach (Context context) { }
		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnDetach () { }
		public virtual void OnHiddenChanged (bool hidden) { }
		public virtual void OnActivityResult (int requestCode, int resultCode, Intent data) { }
		public virtual void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater) { }
		public virtual void OnPrepareOptionsMenu (IMenu menu) { }
		public virtual bool OnOptionsItemSelected (IMenuItem item) { return false; }
	}

	/// <summary>Places fragments in containers; transactions run on the UI thread after Commit.</summary>
	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity host;
		readonly Fragment parent;
		readonly List<Fragment> added = new List<Fragment> ();
		internal FragmentManager (FragmentActivity host, Fragment parent) { this.host = host; this.parent = parent; }

		public IList<Fragment> Fragments { get { return added.ToList (); } }
		/// <summary>
		/// This is always 0 because AddToBackStack keeps nothing. The support library counts the
		/// entries added by committed AddToBackStack transactions.
		/// </summary>
		public int BackStackEntryCount { get { return 0; } }
		public FragmentTransaction BeginTransaction () { return new FragmentTransaction (this); }
		public Fragment FindFragmentByTag (string tag) { return added.LastOrDefault (f => f.Tag == tag); }
		public Fragment FindFragmentById (int id) { return added.LastOrDefault (f => f.Id == id); }
		/// <summary>
		/// Nothing runs here and false is always returned, so queued commits still wait for their
		/// posted Run. The support library runs the pending transactions at once and returns
		/// whether there were any.
		/// </summary>
		public bool ExecutePendingTransactions () { return false; }

		internal void Enqueue (FragmentTransaction t) { Platform.Post (() => Run (t)); }

		internal void Run (FragmentTransaction t)
		{
			if (host.destroyed) return;
			foreach (var op in t.ops) {
				switch (op.Kind) {
				case "replace":
					foreach (var f in added.Where (f => f.Id == op.ContainerId).ToList ()) Remove (f);
					Add (op.Fragment, op.ContainerId, op.Tag);
					break;
				case "add": Add (op.Fragment, op.ContainerId, op.Tag); break;
				case "remove": Remove (op.Fragment); break;
				case "hide": op.Fragment.IsHidden = true; if (op.Fragment.View != null) op.Fragment.View.Visibility = ViewStates.Gone; op.Fragment.OnHiddenChanged (true); break;
				case "show": op.Fragment.IsHidden = false; if (op.Fragment.View != null) op.Fragment.View.Visibility = ViewStates.Visible; op.Fragment.OnHiddenChanged (false); break;
				}
			}
		}

		ViewGroup Container (int id)
		{
			if (id == 0) return null;
			return (parent != null ? parent.View?.FindViewById (id) : host.FindViewById (id)) as ViewGroup;
		}

		/// <summary>Adds a fragment and brings it up to its host's state.</summary>
		internal void Add (Fragment f, int containerId, string tag, ViewGroup container = null)
		{
			f.Activity = host; f.FragmentManager = this; f.ParentFragment = parent; f.Id = containerId; f.Tag = tag ?? f.Tag; f.IsAdded = true;
			added.Add (f);
			if (!f.created) { f.created = true; f.OnAttach (host); f.OnCreate (null); }
			container = container ?? Container (containerId);
			f.View = f.OnCreateView (LayoutInflater.From (host), container, null);
			if (f.View != null) {
				if (container != null) container.AddView (f.View);
				f.OnViewCreated (f.View, null);
			}
			f.OnActivityCreated (null);
			f.ChildManagerIfAny?.Dispatch ("execute");
			if (host.started) Step (f, "start");
			if (host.resumed) Step (f, "resume");
			if (f.HasOptionsMenu) host.InvalidateOptionsMenu ();
		}

		internal void Remove (Fragment f)
		{
			if (!added.Remove (f)) return;
			Step (f, "pause");
			Step (f, "stop");
			f.ChildManagerIfAny?.Dispatch ("destroy");
			if (f.View != null) {
				f.OnDestroyView ();
				(f.View.Parent as ViewGroup)?.RemoveView (f.View);
				f.View = null;
			}
			f.OnDestroy ();
			f.created = false;
			f.OnDetach ();
			// As on a phone, a detached fragment has no activity.
			f.Activity = null;
			f.IsAdded = false;
			if (f.HasOptionsMenu) host.InvalidateOptionsMenu ();
		}

		static void Step (Fragment f, string step)
		{
			switch (step) {
			case "start": if (!f.started) { f.started = true; f.OnStart (); f.ChildManagerIfAny?.Dispatch (step); } break;
			case "resume": if (!f.resumed) { f.resumed = true; f.OnResume (); f.ChildManagerIfAny?.Dispatch (step); } break;
			case "pause": if (f.resumed) { f.resumed = false; f.ChildManagerIfAny?.Dispatch (step); f.OnPause (); } break;
			case "stop": if (f.started) { f.started = false; f.ChildManagerIfAny?.Dispatch (step); f.OnStop (); } break;
			}
		}

		/// <summary>Follows the host through its lifecycle.</summary>
		internal void Dispatch (string step)
		{
			if (step == "destroy") { foreach (var f in added.ToList ()) Remove (f); return; }
			if (step == "execute") return;
			foreach (var f in added.ToList ()) Step (f, step);
		}

		internal void CreateMenu (IMenu menu, MenuInflater inflater)
		{
			foreach (var f in added.Where (f => f.HasOptionsMenu && !f.IsHidden).ToList ()) { f.OnCreateOptionsMenu (menu, inflater); f.OnPrepareOptionsMenu (menu); f.ChildManagerIfAny?.CreateMenu (menu, inflater); }
		}

		internal bool ItemSelected (IMenuItem item)
		{
			foreach (var f in added.Where (f => f.HasOptionsMenu && !f.IsHidden).ToList ())
				if (f.OnOptionsItemSelected (item) || (f.ChildManagerIfAny?.ItemSelected (item) ?? false)) return true;
			return false;
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		internal sealed class Op { public string Kind; public int ContainerId; public Fragment Fragment; public string Tag; }
		internal readonly List<Op> ops = new List<Op> ();
		readonly FragmentManager manager;
		internal FragmentTransaction (FragmentManager manager) { this.manager = manager; }
		FragmentTransaction With (string kind, int id, Fragment f, string tag) { ops.Add (new Op { Kind = kind, ContainerId = id, Fragment = f, Tag = tag }); return this; }
		public FragmentTransaction Add (int containerViewId, Fragment fragment) { return With ("add", containerViewId, fragment, null); }
		public FragmentTransaction Add (int containerViewId, Fragment fragment, string tag) { return With ("add", containerViewId, fragment, tag); }
		public FragmentTransaction Add (Fragment fragment, string tag) { return With ("add", 0, fragment, tag); }
		public FragmentTransaction Replace (int containerViewId, Fragment fragment) { return With ("replace", containerViewId, fragment, null); }
		public FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag) { return With ("replace", containerViewId, fragment, tag); }
		public FragmentTransaction Remove (Fragment fragment) { return With ("remove", 0, fragment, null); }
		public FragmentTransaction Hide (Fragment fragment) { return With ("hide", 0, fragment, null); }
		public FragmentTransaction Show (Fragment fragment) { return With ("show", 0, fragment, null); }
		/// <summary>No back stack is kept: back finishes the activity.</summary>
		public FragmentTransaction AddToBackStack (string name) { return this; }
		public FragmentTransaction SetCustomAnimations (int enter, int exit) { return this; }
		/// <summary>
		/// There is no saved-state check here and the result is always 0. The support library
		/// throws IllegalStateException after the activity has saved its state, and returns a
		/// negative number when nothing went to the back stack.
		/// </summary>
		public int Commit () { manager.Enqueue (this); return 0; }
		public int CommitAllowingStateLoss () { return Commit (); }
		public void CommitNow () { manager.Run (this); }
	}

	/// <summary>An activity that hosts support fragments.</summary>
	public class FragmentActivity : Activity
	{
		FragmentManager manager;
		public FragmentManager SupportFragmentManager { get { return manager ?? (manager = new FragmentManager (this, null)); } }
		internal override void DispatchFragments (string step) { manager?.Dispatch (step); }
		internal override void FragmentsCreateMenu (IMenu menu) { manager?.CreateMenu (menu, MenuInflater); }
		internal override bool FragmentsItemSelected (IMenuItem item) { return manager?.ItemSelected (item) ?? false; }
		public void SupportInvalidateOptionsMenu () { InvalidateOptionsMenu (); }
	}

	/// <summary>Pages made of fragments: each page's fragment is added to the pager.</summary>
	public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
	{
		readonly FragmentManager manager;
		protected FragmentPagerAdapter (FragmentManager fm) { manager = fm; }
		public abstract Fragment GetItem (int position);
		public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			// GetItem runs for every instantiation, and DestroyItem removes and destroys the
			// fragment. The support library first looks for a fragment with this tag and
			// reattaches it, calls GetItem only when none exists, and merely detaches on
			// DestroyItem.
			var f = GetItem (position);
			manager.Add (f, container.Id, "android:switcher:" + container.Id + ":" + position, container);
			return f;
		}
		public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object objectValue) { manager.Remove ((Fragment)objectValue); }
		public override bool IsViewFromObject (Android.Views.View view, Java.Lang.Object objectValue) { return ((Fragment)objectValue).View == view; }
	}

	public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter
	{
		/// <summary>
		/// No fragment state is saved when a page is destroyed, so a recreated page's fragment gets
		/// a null saved-state bundle in OnCreate. The support library's FragmentStatePagerAdapter
		/// restores the saved state.
		/// </summary>
		protected FragmentStatePagerAdapter (FragmentManager fm) : base (fm) { }
	}

	public static class NotificationCompat
	{
		/// <summary>Builds a Notification with what it is given.</summary>
		public class Builder : Java.Lang.Object
		{
			readonly Notification n = new Notification ();
			public Builder (Context context) { }
			public Builder SetContentTitle (string title) { n.ContentTitle = title; return this; }
			public Builder SetContentText (string text) { n.ContentText = text; return this; }
			public Builder SetTicker (string text) { n.TickerText = text; return this; }
			public Builder SetSmallIcon (int icon) { n.Icon = icon; return this; }
			public Builder SetContentIntent (PendingIntent intent) { n.ContentIntent = intent; return this; }
			public Builder SetAutoCancel (bool autoCancel) { n.AutoCancel = autoCancel; return this; }
			/// <summary>
			/// The flag is dropped here, whereas the support library sets FLAG_ONLY_ALERT_ONCE on
			/// the built notification.
			/// </summary>
			public Builder SetOnlyAlertOnce (bool onlyAlertOnce) { return this; }
			public Builder SetWhen (long when) { n.When = when; return this; }
			public Builder SetPriority (int priority) { n.Priority = priority; return this; }
			public Builder SetDefaults (int defaults) { n.Defaults = (NotificationDefaults)defaults; return this; }
			/// <summary>
			/// Every call returns the same Notification object, so a setter called afterwards
			/// changes a notification that was already built. The support library builds a new one
			/// each time.
			/// </summary>
			public Notification Build () { return n; }
		}
	}

	public class NotificationManagerCompat : Java.Lang.Object
	{
		public static NotificationManagerCompat From (Context context) { return new NotificationManagerCompat (); }
		public void Notify (int id, Notification notification) { NotificationManager.Instance.Notify (id, notification); }
		public void Cancel (int id) { NotificationManager.Instance.Cancel (id); }
	}
}

namespace Android.Support.V4.Content
{
	public static class ContextCompat
	{
		public static Drawable GetDrawable (Context context, int id) { return context.Resources.GetDrawable (id); }
		public static int GetColor (Context context, int id) { return context.Resources.GetColor (id).ToArgb (); }
	}
}

namespace Android.Support.V4.View
{
	/// <summary>Supplies a pager's pages.</summary>
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public const int PositionUnchanged = -1;
		public const int PositionNone = -2;
		internal event Action Changed;
		public abstract int Count { get; }
		public abstract bool IsViewFromObject (Android.Views.View view, Java.Lang.Object objectValue);
		public virtual Java.Lang.Object InstantiateItem (ViewGroup container, int position) { throw new NotSupportedException ("PagerAdapter.InstantiateItem"); }
		public virtual void DestroyItem (ViewGroup container, int position, Java.Lang.Object objectValue) { }
		public virtual int GetItemPosition (Java.Lang.Object objectValue) { return PositionUnchanged; }
		public virtual Java.Lang.ICharSequence GetPageTitleFormatted (int position) { return null; }
		public virtual void StartUpdate (ViewGroup container) { }
		public virtual void FinishUpdate (ViewGroup container) { }
		public virtual void SetPrimaryItem (ViewGroup container, int position, Java.Lang.Object objectValue) { }
		public void NotifyDataSetChanged () { Changed?.Invoke (); }
	}

	/// <summary>Pages side by side: the pages around the current one are made; only the current one shows.</summary>
	public class ViewPager : ViewGroup
	{
		readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object> ();
		readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener> ();
		PagerAdapter adapter;
		int current;
		public ViewPager (Context context) : base (context) { }
		public ViewPager (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public event EventHandler<PageSelectedEventArgs> PageSelected;
		/// <summary>
		/// Values below 1 are kept, so 0 instantiates only the current page. ViewPager clamps the
		/// limit to 1.
		/// </summary>
		public int OffscreenPageLimit { get; set; } = 1;
		public PagerAdapter Adapter {
			get { return adapter; }
			set {
				if (adapter != null) { adapter.Changed -= OnChanged; foreach (var kv in items.ToList ()) adapter.DestroyItem (this, kv.Key, kv.Value); }
				items.Clear ();
				adapter = value;
				current = 0;
				if (adapter != null) { adapter.Changed += OnChanged; Platform.Post (Populate, 0, this); }
			}
		}
		public int CurrentItem { get { return current; } set { SetCurrentItem (value, true); } }
		public void SetCurrentItem (int item, bool smoothScroll)
		{
			if (adapter == null) { current = item; return; }
			item = Math.Max (0, Math.Min (item, adapter.Count - 1));
			bool changed = item != current;
			current = item;
			Populate ();
			if (changed) {
				PageSelected?.Invoke (this, new PageSelectedEventArgs (item));
				// Only OnPageSelected is raised here, and smoothScroll is ignored. OnPageScrolled
				// and OnPageScrollStateChanged never fire, whereas ViewPager reports the scroll as
				// well.
				foreach (var l in listeners.ToList ()) l.OnPageSelected (item);
			}
		}
		public void AddOnPageChangeListener (IOnPageChangeListener l) { listeners.Add (l); }
		/// <summary>
		/// This also drops the listeners given to AddOnPageChangeListener. ViewPager keeps the
		/// listener set here apart from that list.
		/// </summary>
		public void SetOnPageChangeListener (IOnPageChangeListener l) { listeners.Clear (); listeners.Add (l); }

		void OnChanged ()
		{
			foreach (var kv in items.ToList ())
				if (kv.Key >= adapter.Count || adapter.GetItemPosition (kv.Value) == PagerAdapter.PositionNone) { adapter.DestroyItem (this, kv.Key, kv.Value); items.Remove (kv.Key); }
			Populate ();
		}

		void Populate ()
		{
			if (adapter == null) return;
			int n = adapter.Count;
			if (n == 0) return;
			current = Math.Max (0, Math.Min (current, n - 1));
			adapter.StartUpdate (this);
			// Pages that fall outside the limit after a move stay instantiated, whereas ViewPager
			// destroys them. With limit 1, moving from page 0 to page 5 keeps pages 0 and 1
			// alongside 4, 5 and 6.
			for (int i = Math.Max (0, current - OffscreenPageLimit); i <= Math.Min (n - 1, current + OffscreenPageLimit); i++)
				if (!items.ContainsKey (i)) items [i] = adapter.InstantiateItem (this, i);
			adapter.SetPrimaryItem (this, current, items [current]);
			adapter.FinishUpdate (this);
		}

		/// <summary>Only the current page shows.</summary>
		public override IEnumerable<Android.Views.View> ShownChildren {
			get {
				Java.Lang.Object cur;
				if (adapter == null || !items.TryGetValue (current, out cur)) return Enumerable.Empty<Android.Views.View> ();
				return base.ShownChildren.Where (v => adapter.IsViewFromObject (v, cur)).ToList ();
			}
		}

		public interface IOnPageChangeListener : Android.Runtime.IJavaObject
		{
			void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels);
			void OnPageScrollStateChanged (int state);
			void OnPageSelected (int position);
		}
		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs (int position) { Position = position; }
			public int Position { get; }
		}
	}

	public static class MenuItemCompat
	{
		public static Android.Views.View GetActionView (IMenuItem item) { return item.ActionView; }
		public static IMenuItem SetOnActionExpandListener (IMenuItem item, IOnActionExpandListener listener)
		{
			if (item is Android.Views.MenuItem mi) mi.expandListener = new ExpandAdapter (listener);
			return item;
		}
		public interface IOnActionExpandListener : Android.Runtime.IJavaObject
		{
			bool OnMenuItemActionExpand (IMenuItem item);
			bool OnMenuItemActionCollapse (IMenuItem item);
		}
		sealed class ExpandAdapter : IMenuItemOnActionExpandListener
		{
			readonly IOnActionExpandListener l;
			public ExpandAdapter (IOnActionExpandListener l) { this.l = l; }
			public bool OnMenuItemActionExpand (IMenuItem item) { return l.OnMenuItemActionExpand (item); }
			public bool OnMenuItemActionCollapse (IMenuItem item) { return l.OnMenuItemActionCollapse (item); }
		}
	}

	public static class GravityCompat
	{
		public const int Start = 8388611;
		public const int End = 8388613;
	}
}

namespace Android.Support.V4.Widget
{
	using View = Android.Views.View;

	/// <summary>Pull to refresh: the device's refresh sets Refreshing and raises Refresh.</summary>
	public class SwipeRefreshLayout : ViewGroup
	{
		IOnRefreshListener listener;
		public SwipeRefreshLayout (Context context) : base (context) { }
		public SwipeRefreshLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public bool Refreshing { get; set; }
		public event EventHandler Refresh;
		public void SetOnRefreshListener (IOnRefreshListener l) { listener = l; }
		public void SetColorSchemeResources (params int[] colorResIds) { }
		public void SetColorSchemeColors (params int[] colors) { }
		public void SetProgressViewOffset (bool scale, int start, int end) { }
		/// <summary>A pull from the top.</summary>
		public void PullToRefresh ()
		{
			if (!Enabled) return;
			Refreshing = true;
			Refresh?.Invoke (this, EventArgs.Empty);
			listener?.OnRefresh ();
		}
		public interface IOnRefreshListener : Android.Runtime.IJavaObject { void OnRefresh (); }
	}

	/// <summary>A layout with a main child and drawers; a closed drawer does not show.</summary>
	public class DrawerLayout : ViewGroup
	{
		readonly List<IDrawerListener> listeners = new List<IDrawerListener> ();
		bool open;
		public DrawerLayout (Context context) : base (context) { }
		public DrawerLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
		public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
		Android.Views.View Drawer { get { return ChildCount > 1 ? GetChildAt (ChildCount - 1) : null; } }
		/// <summary>
		/// This clears the listeners added with AddDrawerListener too. DrawerLayout removes only
		/// the listener it last set through this method.
		/// </summary>
		public void SetDrawerListener (IDrawerListener l) { listeners.Clear (); if (l != null) listeners.Add (l); }
		public void AddDrawerListener (IDrawerListener l) { listeners.Add (l); }
		/// <summary>
		/// One open flag serves every drawer, so any gravity or view is reported open once a drawer
		/// has opened. DrawerLayout tracks each drawer by its gravity.
		/// </summary>
		public bool IsDrawerOpen (int gravity) { return open; }
		public bool IsDrawerOpen (Android.Views.View drawer) { return open; }
		public void OpenDrawer (int gravity) { SetOpen (true); }
		public void OpenDrawer (Android.Views.View drawer) { SetOpen (true); }
		public void CloseDrawer (int gravity) { SetOpen (false); }
		public void CloseDrawer (Android.Views.View drawer) { SetOpen (false); }
		public void CloseDrawers () { SetOpen (false); }
		public void SetDrawerLockMode (int mode) { }
		void SetOpen (bool value)
		{
			if (open == value) return;
			open = value;
			var d = Drawer;
			// OnDrawerSlide and OnDrawerStateChanged are never raised here, whereas DrawerLayout
			// calls them as the drawer moves.
			foreach (var l in listeners.ToList ()) { if (value) l.OnDrawerOpened (d); else l.OnDrawerClosed (d); }
			if (value) DrawerOpened?.Invoke (this, new DrawerOpenedEventArgs (d)); else DrawerClosed?.Invoke (this, new DrawerClosedEventArgs (d));
		}
		public override IEnumerable<Android.Views.View> ShownChildren { get { return open ? base.ShownChildren : base.ShownChildren.Take (1); } }

		public interface IDrawerListener : Android.Runtime.IJavaObject
		{
			void OnDrawerClosed (Android.Views.View drawerView);
			void OnDrawerOpened (Android.Views.View drawerView);
			void OnDrawerSlide (Android.Views.View drawerView, float slideOffset);
			void OnDrawerStateChanged (int newState);
		}
		public class DrawerOpenedEventArgs : EventArgs { public DrawerOpenedEventArgs (Android.Views.View v) { DrawerView = v; } public Android.Views.View DrawerView { get; } }
		public class DrawerClosedEventArgs : EventArgs { public DrawerClosedEventArgs (Android.Views.View v) { DrawerView = v; } public Android.Views.View DrawerView { get; } }
	}
}

namespace Android.Support.V4.Graphics.Drawable
{
	/// <summary>Nothing of this package is called; the type lets the app's using compile.</summary>
	public static class DrawableMarker { }
}

namespace Android.Support.V4.Util
{
	/// <summary>Nothing of this package is called; the type lets the app's using compile.</summary>
	public static class UtilMarker { }
}

namespace Android.Support.V7.App
{
	using View = Android.Views.View;

	/// <summary>The app bar of an AppCompat activity, shown by its Toolbar.</summary>
	public class ActionBar : Java.Lang.Object
	{
		readonly Android.Support.V7.Widget.Toolbar toolbar;
		internal ActionBar (Android.Support.V7.Widget.Toolbar toolbar) { this.toolbar = toolbar; }
		public string Title { get { return toolbar.Title; } set { toolbar.Title = value; } }
		public string Subtitle { get { return toolbar.Subtitle; } set { toolbar.Subtitle = value; } }
		public bool IsShowing { get { return toolbar.Visibility == ViewStates.Visible; } }
		public bool HomeAsUp { get; private set; }
		public Android.Views.View CustomView { get; private set; }
		public void SetDisplayHomeAsUpEnabled (bool enabled) { HomeAsUp = enabled; }
		public void SetHomeButtonEnabled (bool enabled) { }
		public void SetHomeAsUpIndicator (int resId) { }
		public void SetHomeAsUpIndicator (Drawable d) { }
		/// <summary>
		/// This and the other empty setters have no effect here. The title stays stored in the
		/// toolbar whether or not showing it is enabled.
		/// </summary>
		public void SetDisplayShowTitleEnabled (bool enabled) { }
		public void SetDisplayShowHomeEnabled (bool enabled) { }
		public void SetDisplayShowCustomEnabled (bool enabled) { }
		public void SetCustomView (Android.Views.View view) { CustomView = view; }
		public void SetBackgroundDrawable (Drawable d) { }
		public void Hide () { toolbar.Visibility = ViewStates.Gone; }
		public void Show () { toolbar.Visibility = ViewStates.Visible; }
	}

	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		public ActionBar SupportActionBar { get; private set; }
		public void SetSupportActionBar (Android.Support.V7.Widget.Toolbar toolbar)
		{
			SupportActionBar = toolbar == null ? null : new ActionBar (toolbar);
			if (toolbar != null && toolbar.Title == null) toolbar.Title = Title;
			if (toolbar != null) toolbar.host = this;
		}
		internal override void OnTitleChanged (string value) { if (SupportActionBar != null) SupportActionBar.Title = value; }
	}

	/// <summary>The drawer's home button: a tap on home opens or closes the drawer.</summary>
	public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
	{
		readonly Android.Support.V4.Widget.DrawerLayout drawer;
		public ActionBarDrawerToggle (Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, Android.Support.V7.Widget.Toolbar toolbar, int openRes, int closeRes)
		{
			drawer = drawerLayout;
			// The tap toggles the drawer even when DrawerIndicatorEnabled is false. In that case
			// ActionBarDrawerToggle calls its toolbar navigation click listener instead of
			// toggling.
			if (toolbar != null) toolbar.NavigationClick += (s, e) => Toggle ();
		}
		public ActionBarDrawerToggle (Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openRes, int closeRes) : this (activity, drawerLayout, null, openRes, closeRes) { }
		public bool DrawerIndicatorEnabled { get; set; } = true;
		public void SyncState () { }
		void Toggle () { if (drawer.IsDrawerOpen (Android.Support.V4.View.GravityCompat.Start)) drawer.CloseDrawers (); else drawer.OpenDrawer (Android.Support.V4.View.GravityCompat.Start); }
		public bool OnOptionsItemSelected (IMenuItem item)
		{
			if (item?.ItemId != Android.Resource.Id.Home || !DrawerIndicatorEnabled) return false;
			Toggle ();
			return true;
		}
		public virtual void OnDrawerClosed (Android.Views.View drawerView) { }
		public virtual void OnDrawerOpened (Android.Views.View drawerView) { }
		public virtual void OnDrawerSlide (Android.Views.View drawerView, float slideOffset) { }
		public virtual void OnDrawerStateChanged (int newState) { }
	}
}

namespace Android.Support.V7.View
{
	/// <summary>Nothing of this package is called; the type lets the app's using compile.</summary>
	public static class ViewMarker { }
}

namespace Android.Support.V7.Widget
{
	using View = Android.Views.View;

	/// <summary>A toolbar: its title, and the navigation (home) button.</summary>
	public class Toolbar : ViewGroup
	{
		internal Activity host;
		public Toolbar (Context context) : base (context) { }
		public Toolbar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public Color TitleTextColor { get; private set; }
		public event EventHandler<NavigationClickEventArgs> NavigationClick;
		public void SetTitleTextColor (int color) { TitleTextColor = new Color (color); }
		public void SetTitleTextColor (Color color) { TitleTextColor = color; }
		public void SetNavigationIcon (int resId) { }
		public void SetNavigationIcon (Drawable icon) { }
		/// <summary>A tap on the navigation button: its handlers, else the activity's home item.</summary>
		public bool PerformNavigationClick ()
		{
			if (NavigationClick != null) { NavigationClick (this, new NavigationClickEventArgs ()); return true; }
			return host != null && host.PerformOptionsItemSelected (new MenuItem (host, Android.Resource.Id.Home, "home"));
		}
		public class NavigationClickEventArgs : EventArgs { }
	}

	/// <summary>A search box: its query text raises QueryTextChange; built with the support library's inner views.</summary>
	public class SearchView : LinearLayout
	{
		readonly SearchAutoComplete text;
		public SearchView (Context context) : this (context, null) { }
		public SearchView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			AddView (new ImageView (context) { Id = Android.Content.Res.Resources.IdOf ("Id", "search_mag_icon") });
			text = new SearchAutoComplete (context) { Id = Android.Content.Res.Resources.IdOf ("Id", "search_src_text") };
			text.TextChanged += (s, e) => {
				var args = new QueryTextChangeEventArgs (false, text.Text);
				QueryTextChange?.Invoke (this, args);
			};
			AddView (text);
			AddView (new ImageView (context) { Id = Android.Content.Res.Resources.IdOf ("Id", "search_close_btn") });
		}
		public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
		public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
		public string Query { get { return text.Text; } }
		public string QueryHint { get { return text.Hint; } set { text.Hint = value; } }
		public bool Iconified { get; set; } = true;
		public void SetQuery (string query, bool submit)
		{
			text.Text = query;
			if (submit) QueryTextSubmit?.Invoke (this, new QueryTextSubmitEventArgs (false, query));
		}
		public void SetIconifiedByDefault (bool iconified) { Iconified = iconified; }

		public class SearchAutoComplete : EditText
		{
			public SearchAutoComplete (Context context) : base (context) { }
			public SearchAutoComplete (Context context, IAttributeSet attrs) : base (context, attrs) { }
		}
		public class QueryTextChangeEventArgs : EventArgs
		{
			public QueryTextChangeEventArgs (bool handled, string newText) { Handled = handled; NewText = newText; }
			public bool Handled { get; set; }
			public string NewText { get; }
		}
		public class QueryTextSubmitEventArgs : EventArgs
		{
			public QueryTextSubmitEventArgs (bool handled, string query) { Handled = handled; Query = query; }
			public bool Handled { get; set; }
			public string Query { get; }
		}
	}

	/// <summary>A list whose adapter makes a holder per item: every item is created and bound when the adapter changes; the item views are its children.
	/// A viewport of ten rows is assumed for the visible positions; the device scrolls it to the end.</summary>
	public class RecyclerView : ViewGroup
	{
		public const int Viewport = 10;
		readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener> ();
		readonly List<ItemDecoration> decorations = new List<ItemDecoration> ();
		readonly List<ViewHolder> holders = new List<ViewHolder> ();
		Adapter adapter;
		bool posted;
		internal int firstVisible;
		public RecyclerView (Context context) : base (context) { }
		public RecyclerView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RecyclerView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }

		public Adapter GetAdapter () { return adapter; }
		public void SetAdapter (Adapter value)
		{
			if (adapter != null) adapter.recyclers.Remove (this);
			adapter = value;
			if (adapter != null) adapter.recyclers.Add (this);
			RequestPopulate ();
		}
		public LayoutManager GetLayoutManager () { return layoutManager; }
		LayoutManager layoutManager;
		public void SetLayoutManager (LayoutManager layout) { layoutManager = layout; if (layout != null) layout.recycler = this; }
		public bool HasFixedSize { get; set; }
		public bool NestedScrollingEnabled { get; set; }
		public int ScrollState { get; private set; }
		public void SetHasFixedSize (bool fixedSize) { HasFixedSize = fixedSize; }
		public void AddItemDecoration (ItemDecoration d) { decorations.Add (d); }
		public void AddOnScrollListener (OnScrollListener l) { scrollListeners.Add (l); }
		public void RemoveOnScrollListener (OnScrollListener l) { scrollListeners.Remove (l); }
		public void ClearOnScrollListeners () { scrollListeners.Clear (); }
		public void SetOnScrollListener (OnScrollListener l) { scrollListeners.Clear (); if (l != null) scrollListeners.Add (l); }
		public void ScrollToPosition (int position) { firstVisible = Math.Max (0, position); }
		public void SmoothScrollToPosition (int position) { ScrollToPosition (position); }
		public int ComputeVerticalScrollOffset () { return firstVisible * 100; }
		public int GetChildAdapterPosition (Android.Views.View child) { var h = holders.FirstOrDefault (x => x.ItemView == child); return h?.AdapterPosition ?? -1; }
		public ViewHolder FindViewHolderForAdapterPosition (int position) { return holders.FirstOrDefault (h => h.AdapterPosition == position); }
		public ViewHolder HolderAt (int position) { return FindViewHolderForAdapterPosition (position); }
		public int ItemCount { get { return adapter?.ItemCount ?? 0; } }

		internal void RequestPopulate ()
		{
			if (posted) return;
			posted = true;
			Platform.Post (() => { posted = false; Populate (); }, 0, this);
		}

		void Populate ()
		{
			RemoveAllViews ();
			holders.Clear ();
			int n = adapter?.ItemCount ?? 0;
			for (int i = 0; i < n; i++) {
				int type = adapter.GetItemViewType (i);
				// Every populate builds a new holder for every item with no recycling, so
				// OnCreateViewHolder runs once per item each time. RecyclerView creates holders
				// only for the rows it lays out and reuses them.
				var holder = adapter.OnCreateViewHolder (this, type);
				holder.ItemViewType = type;
				holder.position = i;
				adapter.OnBindViewHolder (holder, i);
				holders.Add (holder);
				if (holder.ItemView.Parent is ViewGroup g) g.RemoveView (holder.ItemView);
				AddView (holder.ItemView);
				// The offsets are requested and then discarded, so decorations change nothing
				// here. RecyclerView insets each item view by them.
				foreach (var d in decorations) d.GetItemOffsets (new Rect (), holder.ItemView, this, new State ());
			}
			firstVisible = Math.Min (firstVisible, Math.Max (0, n - 1));
			foreach (var l in scrollListeners.ToList ()) l.OnScrolled (this, 0, 0);
		}

		/// <summary>A fling to the last item: scroll-state and scrolled callbacks as a finger raises them.</summary>
		public void ScrollToEnd ()
		{
			int n = ItemCount;
			int old = firstVisible;
			firstVisible = Math.Max (0, n - Viewport);
			ScrollState = 1;
			foreach (var l in scrollListeners.ToList ()) l.OnScrollStateChanged (this, 1);
			foreach (var l in scrollListeners.ToList ()) l.OnScrolled (this, 0, Math.Max (1, (firstVisible - old) * 100));
			ScrollState = 0;
			foreach (var l in scrollListeners.ToList ()) l.OnScrollStateChanged (this, 0);
		}

		public abstract class Adapter : Java.Lang.Object
		{
			internal readonly List<RecyclerView> recyclers = new List<RecyclerView> ();
			public abstract int ItemCount { get; }
			public virtual int GetItemViewType (int position) { return 0; }
			public virtual long GetItemId (int position) { return -1; }
			public abstract ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType);
			public abstract void OnBindViewHolder (ViewHolder holder, int position);
			public bool HasStableIds { get; set; }
			/// <summary>
			/// Every Notify call, ranged or not, rebuilds and rebinds all items, so
			/// NotifyItemChanged(3) rebinds every other item too. RecyclerView updates only the
			/// given range.
			/// </summary>
			void Changed () { foreach (var r in recyclers.ToList ()) r.RequestPopulate (); }
			public void NotifyDataSetChanged () { Changed (); }
			public void NotifyItemChanged (int position) { Changed (); }
			public void NotifyItemInserted (int position) { Changed (); }
			public void NotifyItemRemoved (int position) { Changed (); }
			public void NotifyItemMoved (int fromPosition, int toPosition) { Changed (); }
			public void NotifyItemRangeChanged (int positionStart, int itemCount) { Changed (); }
			public void NotifyItemRangeInserted (int positionStart, int itemCount) { Changed (); }
			public void NotifyItemRangeRemoved (int positionStart, int itemCount) { Changed (); }
		}

		public abstract class ViewHolder : Java.Lang.Object
		{
			internal int position = -1;
			protected ViewHolder (Android.Views.View itemView) { ItemView = itemView; }
			public Android.Views.View ItemView { get; }
			public int AdapterPosition { get { return position; } }
			public int LayoutPosition { get { return position; } }
			public int Position { get { return position; } }
			public int ItemViewType { get; internal set; }
			public bool IsRecyclable { get; private set; } = true;
			public void SetIsRecyclable (bool recyclable) { IsRecyclable = recyclable; }
		}

		public abstract class LayoutManager : Java.Lang.Object
		{
			internal RecyclerView recycler;
			public int ItemCount { get { return recycler?.ItemCount ?? 0; } }
			/// <summary>
			/// This is a fixed count, the smaller of 10 and the item count, not the number of
			/// attached views: 25 items give 10 and 4 give 4. RecyclerView's LayoutManager counts
			/// its attached child views.
			/// </summary>
			public int ChildCount { get { return Math.Min (Viewport, ItemCount); } }
			public virtual bool CanScrollVertically () { return true; }
			public virtual bool CanScrollHorizontally () { return false; }
		}

		public abstract class ItemDecoration : Java.Lang.Object
		{
			public virtual void GetItemOffsets (Rect outRect, Android.Views.View view, RecyclerView parent, State state) { }
		}

		public abstract class OnScrollListener : Java.Lang.Object
		{
			public virtual void OnScrolled (RecyclerView recyclerView, int dx, int dy) { }
			public virtual void OnScrollStateChanged (RecyclerView recyclerView, int newState) { }
		}

		public class State : Java.Lang.Object { }
	}

	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;
		public LinearLayoutManager (Context context) { }
		public LinearLayoutManager (Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
		public int Orientation { get; set; } = Vertical;
		public bool ReverseLayout { get; set; }
		public bool StackFromEnd { get; set; }
		int First { get { return recycler == null || ItemCount == 0 ? -1 : recycler.firstVisible; } }
		int Last { get { return ItemCount == 0 ? -1 : Math.Min (ItemCount - 1, First + RecyclerView.Viewport - 1); } }
		public int FindFirstVisibleItemPosition () { return First; }
		public int FindFirstCompletelyVisibleItemPosition () { return First; }
		public int FindLastVisibleItemPosition () { return Last; }
		public int FindLastCompletelyVisibleItemPosition () { return Last; }
		/// <summary>
		/// The offset is ignored here, and the position simply becomes the first visible one.
		/// </summary>
		public void ScrollToPositionWithOffset (int position, int offset) { recycler?.ScrollToPosition (position); }
		public override bool CanScrollHorizontally () { return Orientation == Horizontal; }
		public override bool CanScrollVertically () { return Orientation == Vertical; }
	}

	public class GridLayoutManager : LinearLayoutManager
	{
		/// <summary>
		/// SpanCount and the span lookup are stored but never read. The ten-row viewport counts
		/// items, so with SpanCount 3 and the first visible at 0, FindLastVisibleItemPosition gives
		/// 9 rather than the last item of the tenth row.
		/// </summary>
		public GridLayoutManager (Context context, int spanCount) : base (context) { SpanCount = spanCount; }
		public GridLayoutManager (Context context, int spanCount, int orientation, bool reverseLayout) : base (context, orientation, reverseLayout) { SpanCount = spanCount; }
		public int SpanCount { get; set; }
		public SpanSizeLookup SpanSizeLookupValue { get; private set; }
		public void SetSpanSizeLookup (SpanSizeLookup lookup) { SpanSizeLookupValue = lookup; }
		public abstract class SpanSizeLookup : Java.Lang.Object
		{
			public abstract int GetSpanSize (int position);
		}
	}
}

namespace Android.Support.V7.Widget.Helper
{
	/// <summary>Nothing of this package is called; the type lets the app's using compile.</summary>
	public static class HelperMarker { }
}

namespace Android.Support.Design.Widget
{
	using View = Android.Views.View;

	/// <summary>The app bar: its offset event is raised once at offset 0 when subscribed.</summary>
	public class AppBarLayout : LinearLayout
	{
		public AppBarLayout (Context context) : base (context) { }
		public AppBarLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public int TotalScrollRange { get { return 0; } }
		public event EventHandler<OffsetChangedEventArgs> OffsetChanged;
		/// <summary>
		/// SetExpanded(false) still reports offset 0, and TotalScrollRange here is always 0.
		/// AppBarLayout reports negative offsets while collapsing, down to minus its total scroll
		/// range.
		/// </summary>
		public void SetExpanded (bool expanded) { OffsetChanged?.Invoke (this, new OffsetChangedEventArgs (this, 0)); }
		public class OffsetChangedEventArgs : EventArgs
		{
			public OffsetChangedEventArgs (AppBarLayout layout, int offset) { AppBarLayout = layout; VerticalOffset = offset; }
			public AppBarLayout AppBarLayout { get; }
			public int VerticalOffset { get; }
		}
		public new class LayoutParams : LinearLayout.LayoutParams
		{
			public const int ScrollFlagScroll = 1;
			public const int ScrollFlagExitUntilCollapsed = 2;
			public const int ScrollFlagEnterAlways = 4;
			public const int ScrollFlagEnterAlwaysCollapsed = 8;
			public LayoutParams (int width, int height) : base (width, height) { }
			public int ScrollFlags { get; set; }
		}
		public override ViewGroup.LayoutParams GenerateDefaultLayoutParams () { return new LayoutParams (LayoutParams.MatchParent, LayoutParams.WrapContent); }
	}

	public class CollapsingToolbarLayout : FrameLayout
	{
		public CollapsingToolbarLayout (Context context) : base (context) { }
		public CollapsingToolbarLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public string Title { get; set; }
		public void SetContentScrimColor (Color color) { }
		public void SetStatusBarScrimColor (Color color) { }
		public void SetCollapsedTitleTextColor (Color color) { }
		public void SetExpandedTitleColor (Color color) { }
	}

	public class CoordinatorLayout : FrameLayout
	{
		public CoordinatorLayout (Context context) : base (context) { }
		public CoordinatorLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class FloatingActionButton : ImageButton
	{
		public FloatingActionButton (Context context) : base (context) { }
		public FloatingActionButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }
		public void Hide () { Visibility = ViewStates.Gone; }
		public void Show () { Visibility = ViewStates.Visible; }
	}
}
