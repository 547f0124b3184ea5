// Stands in for Android.Views (View, ViewGroup, Window, menus, LayoutInflater, touch), Android.Views.Animations and Android.Views.InputMethods.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	[Flags]
	public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613 }

	[Flags]
	public enum SoftInput { StateUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, AdjustResize = 16, AdjustPan = 32 }

	public enum WindowFeatures { NoTitle = 1 }

	[Flags]
	public enum WindowManagerFlags { Fullscreen = 1024, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = -2147483648, KeepScreenOn = 128 }

	public class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper () { }
		public virtual void SetTheme (int resId) { }
	}

	public interface IViewParent : Android.Runtime.IJavaObject
	{
		IViewParent Parent { get; }
		void RequestDisallowInterceptTouchEvent (bool disallow);
	}

	/// <summary>A view: keeps what it is given (id, visibility, state, tag, layout params, colors) and raises the events the device fires.</summary>
	public class View : Java.Lang.Object
	{
		readonly Dictionary<int, Java.Lang.Object> keyedTags = new Dictionary<int, Java.Lang.Object> ();
		IOnClickListener clickListener;
		IOnLongClickListener longClickListener;
		IOnTouchListener touchListener;
		bool focused;

		public View (Context context) { Context = context; }
		public View (Context context, IAttributeSet attrs) : this (context) { }
		public View (Context context, IAttributeSet attrs, int defStyleAttr) : this (context) { }
		public View (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

		public Context Context { get; private set; }
		public int Id { get; set; }
		public virtual ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public bool Clickable { get; set; }
		public bool LongClickable { get; set; }
		public bool Focusable { get; set; }
		public bool FocusableInTouchMode { get; set; }
		public bool Selected { get; set; }
		public bool Activated { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public Drawable Background { get; set; }
		public Color BackgroundColor { get; private set; }
		public float Alpha { get; set; } = 1f;
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public float ScaleX { get; set; } = 1f;
		public float ScaleY { get; set; } = 1f;
		public float Rotation { get; set; }
		public float Elevation { get; set; }
		/// <summary>The size given by the last Layout.</summary>
		public virtual int Width { get; private set; }
		public virtual int Height { get; private set; }
		/// <summary>
		/// Both minimums are fixed at zero in this stub, and SetMinimumWidth and SetMinimumHeight
		/// do nothing.
		/// </summary>
		protected int SuggestedMinimumWidth { get { return 0; } }
		protected int SuggestedMinimumHeight { get { return 0; } }
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		/// <summary>
		/// The edges are always zero, even after Layout, unlike Android, where Layout sets them to
		/// the view's position in its parent.
		/// </summary>
		public int Left { get { return 0; } }
		public int Top { get { return 0; } }
		public int Bottom { get { return 0; } }
		public int Right { get { return 0; } }
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		public int ScrollX { get; private set; }
		public int ScrollY { get; private set; }
		public Animation RunningAnimation { get; private set; }
		/// <summary>
		/// A visible view with no parent counts as shown here, while Android gives false for a view
		/// that is not attached to a window.
		/// </summary>
		public bool IsShown { get { for (View v = this; v != null; v = v.Parent as View) if (v.Visibility != ViewStates.Visible) return false; return true; } }
		public bool HasFocus { get { return focused; } }
		public bool IsFocused { get { return focused; } }
		public IViewParent Parent { get; internal set; }
		public View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }
		/// <summary>A drawable resource set through SetBackgroundResource.</summary>
		public int BackgroundResource { get; private set; }

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<KeyEventArgs> KeyPress;

		public bool HasClickHandler { get { return Click != null || clickListener != null; } }
		public bool HasLongClickHandler { get { return LongClick != null || longClickListener != null; } }

		public void SetOnClickListener (IOnClickListener l) { clickListener = l; Clickable = true; }
		public void SetOnLongClickListener (IOnLongClickListener l) { longClickListener = l; LongClickable = true; }
		public void SetOnTouchListener (IOnTouchListener l) { touchListener = l; }

		/// <summary>A tap: the click event and listener, as a finger would raise them.</summary>
		public virtual bool PerformClick ()
		{
			// The Enabled check happens here, unlike Android, whose PerformClick calls the
			// listener even on a disabled view.
			if (!Enabled) return false;
			bool handled = false;
			if (Click != null) { Click (this, EventArgs.Empty); handled = true; }
			if (clickListener != null) { clickListener.OnClick (this); handled = true; }
			return handled;
		}

		public virtual bool PerformLongClick ()
		{
			if (!Enabled) return false;
			bool handled = false;
			if (LongClick != null) { var e = new LongClickEventArgs (true); LongClick (this, e); handled = e.Handled; }
			if (longClickListener != null) handled |= longClickListener.OnLongClick (this);
			return handled;
		}

		public virtual bool DispatchTouchEvent (MotionEvent e)
		{
			if (Touch != null) { var args = new TouchEventArgs (true, e); Touch (this, args); if (args.Handled) return true; }
			if (touchListener != null && touchListener.OnTouch (this, e)) return true;
			return OnTouchEvent (e);
		}
		/// <summary>
		/// This always returns false, so a touch is never turned into a click or long click as it
		/// is on Android for clickable views.
		/// </summary>
		public virtual bool OnTouchEvent (MotionEvent e) { return false; }

		public View FindViewById (int id) { return FindViewTraversal (id); }
		public T FindViewById<T> (int id) where T : View { return (T)FindViewTraversal (id); }
		public View FindViewWithTag (Java.Lang.Object tag) { return Find (v => Equals (v.Tag, tag)); }
		internal virtual View FindViewTraversal (int id) { return Id == id ? this : null; }
		internal virtual View Find (Func<View, bool> match) { return match (this) ? this : null; }
		internal View FindFocus () { return Find (v => v.focused); }

		public void SetTag (int key, Java.Lang.Object tag) { keyedTags [key] = tag; }
		public Java.Lang.Object GetTag (int key) { Java.Lang.Object t; return keyedTags.TryGetValue (key, out t) ? t : null; }

		public virtual void SetBackgroundColor (Color color) { BackgroundColor = color; Background = new ColorDrawable (color); }
		public virtual void SetBackgroundResource (int resId) { BackgroundResource = resId; Background = new Drawable { ResourceId = resId }; }
		public void SetBackgroundDrawable (Drawable d) { Background = d; }
		public void SetPadding (int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
		public void SetMinimumHeight (int h) { }
		public void SetMinimumWidth (int w) { }
		public void SetLayerType (LayerType type, Paint paint) { }
		/// <summary>
		/// Focus is always granted and true returned, even for a view that is not focusable,
		/// enabled or visible, unlike Android.
		/// </summary>
		public virtual bool RequestFocus () { var old = RootView.FindFocus (); if (old != null && old != this) { old.focused = false; old.FocusChange?.Invoke (old, new FocusChangeEventArgs (false)); } focused = true; FocusChange?.Invoke (this, new FocusChangeEventArgs (true)); return true; }
		public void ClearFocus () { if (focused) { focused = false; FocusChange?.Invoke (this, new FocusChangeEventArgs (false)); } }
		public void Invalidate () { }
		public void PostInvalidate () { }
		public void RequestLayout () { }
		public void BringToFront () { }
		public void Measure (int widthMeasureSpec, int heightMeasureSpec) { OnMeasure (widthMeasureSpec, heightMeasureSpec); }
		/// <summary>
		/// Android passes true for changed when the bounds move, but this stub always passes false,
		/// and Left and Top are not set.
		/// </summary>
		public void Layout (int l, int t, int r, int b) { Width = r - l; Height = b - t; OnLayout (false, l, t, r, b); }
		protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec) { SetMeasuredDimension (MeasureSpec.GetSize (widthMeasureSpec), MeasureSpec.GetSize (heightMeasureSpec)); }
		protected virtual void OnLayout (bool changed, int left, int top, int right, int bottom) { }
		protected void SetMeasuredDimension (int w, int h) { MeasuredWidth = w; MeasuredHeight = h; }
		public virtual void Draw (Canvas canvas) { OnDraw (canvas); }
		protected virtual void OnDraw (Canvas canvas) { }
		public virtual void ScrollTo (int x, int y) { ScrollX = x; ScrollY = y; }
		public void ScrollBy (int x, int y) { ScrollTo (ScrollX + x, ScrollY + y); }
		/// <summary>
		/// The animation does not change any of the view's properties, and its duration is never
		/// waited for.
		/// </summary>
		public void StartAnimation (Animation a) { RunningAnimation = a; a?.Run (); }
		public void ClearAnimation () { RunningAnimation = null; }
		/// <summary>
		/// Each call to the animator sets the property at once, SetDuration is ignored and Start
		/// does nothing, while Android animates over time.
		/// </summary>
		public ViewPropertyAnimator Animate () { return new ViewPropertyAnimator (this); }
		public bool Post (Action action) { Platform.Post (action, 0, this); return true; }
		public bool PostDelayed (Action action, long delayMillis) { Platform.Post (action, delayMillis, this); return true; }
		public bool RemoveCallbacks (Action action) { Platform.RemoveCallbacks (this, action); return true; }
		/// <summary>
		/// A new Binder comes back on every read, while Android gives the window's one token, or
		/// null when the view is detached.
		/// </summary>
		public IBinder WindowToken { get { return new Binder (); } }
		/// <summary>
		/// A new observer comes back on every read.
		/// </summary>
		public ViewTreeObserver ViewTreeObserver { get { return new ViewTreeObserver (this); } }

		public interface IOnClickListener : Android.Runtime.IJavaObject { void OnClick (View v); }
		public interface IOnLongClickListener : Android.Runtime.IJavaObject { bool OnLongClick (View v); }
		public interface IOnTouchListener : Android.Runtime.IJavaObject { bool OnTouch (View v, MotionEvent e); }

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs (bool handled) { Handled = handled; }
			public bool Handled { get; set; }
		}
		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs (bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}
		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs (bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; }
		}
		public class KeyEventArgs : EventArgs
		{
			public bool Handled { get; set; }
			public Keycode KeyCode { get; set; }
			public KeyEvent Event { get; set; }
		}
		public static class MeasureSpec
		{
			public static int GetSize (int spec) { return spec & 0x3fffffff; }
			public static MeasureSpecMode GetMode (int spec) { return (MeasureSpecMode)(spec & unchecked((int)0xc0000000)); }
			public static int MakeMeasureSpec (int size, MeasureSpecMode mode) { return (size & 0x3fffffff) | (int)mode; }
		}
	}

	public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }
	public enum LayerType { None = 0, Software = 1, Hardware = 2 }
	public enum Keycode { Back = 4, Enter = 66 }

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEventActions Action { get; set; }
	}
	public enum KeyEventActions { Down = 0, Up = 1 }

	public class ViewTreeObserver : Java.Lang.Object
	{
		readonly View view;
		internal ViewTreeObserver (View view) { this.view = view; }
		/// <summary>
		/// A handler runs once, through a single post, and removing it does nothing, unlike
		/// Android, where it runs on every layout pass until it is removed.
		/// </summary>
		public event EventHandler GlobalLayout { add { Platform.Post (() => value (view, EventArgs.Empty)); } remove { } }
	}

	public class ViewPropertyAnimator : Java.Lang.Object
	{
		readonly View view;
		internal ViewPropertyAnimator (View view) { this.view = view; }
		public ViewPropertyAnimator Alpha (float v) { view.Alpha = v; return this; }
		public ViewPropertyAnimator TranslationY (float v) { view.TranslationY = v; return this; }
		public ViewPropertyAnimator TranslationX (float v) { view.TranslationX = v; return this; }
		public ViewPropertyAnimator SetDuration (long ms) { return this; }
		public void Start () { }
	}

	/// <summary>A view that holds children, in order.</summary>
	public class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View> ();
		public ViewGroup (Context context) : base (context) { }
		public ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ViewGroup (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		public ViewGroup (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public int ChildCount { get { return children.Count; } }
		public View GetChildAt (int index) { return index >= 0 && index < children.Count ? children [index] : null; }
		public int IndexOfChild (View child) { return children.IndexOf (child); }
		/// <summary>The children the device shows (a pager shows only its current page).</summary>
		public virtual IEnumerable<View> ShownChildren { get { return children; } }
		IViewParent IViewParent.Parent { get { return Parent; } }
		public virtual void RequestDisallowInterceptTouchEvent (bool disallow) { }

		public virtual void AddView (View child) { AddView (child, -1); }
		public virtual void AddView (View child, int index)
		{
			if (child.Parent != null) throw new Java.Lang.RuntimeException ("The specified child already has a parent. You must call removeView() on the child's parent first.");
			if (child.LayoutParameters == null) child.LayoutParameters = GenerateDefaultLayoutParams ();
			child.Parent = this;
			// An index past the end appends the child here, while Android throws
			// IndexOutOfBoundsException.
			if (index < 0 || index > children.Count) children.Add (child); else children.Insert (index, child);
		}
		public void AddView (View child, LayoutParams lp) { child.LayoutParameters = lp; AddView (child); }
		public void AddView (View child, int width, int height) { child.LayoutParameters = new LayoutParams (width, height); AddView (child); }
		public void AddView (View child, int index, LayoutParams lp) { child.LayoutParameters = lp; AddView (child, index); }
		public virtual void RemoveView (View child) { if (children.Remove (child)) child.Parent = null; }
		public void RemoveViewAt (int index) { RemoveView (children [index]); }
		public virtual void RemoveAllViews () { foreach (var c in children) c.Parent = null; children.Clear (); }
		public void RemoveAllViewsInLayout () { RemoveAllViews (); }

		/// <summary>The layout params a child of this group gets when none are given.</summary>
		public virtual LayoutParams GenerateDefaultLayoutParams () { return new MarginLayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent); }

		internal override View FindViewTraversal (int id)
		{
			if (Id == id) return this;
			foreach (var c in children.ToList ()) { var v = c.FindViewTraversal (id); if (v != null) return v; }
			return null;
		}
		internal override View Find (Func<View, bool> match)
		{
			if (match (this)) return this;
			foreach (var c in children.ToList ()) { var v = c.Find (match); if (v != null) return v; }
			return null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int FillParent = -1;
			public const int WrapContent = -2;
			public int Width;
			public int Height;
			public LayoutParams (int width, int height) { Width = width; Height = height; }
			public LayoutParams (LayoutParams source) { Width = source.Width; Height = source.Height; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public int LeftMargin, TopMargin, RightMargin, BottomMargin;
			public MarginLayoutParams (int width, int height) : base (width, height) { }
			public MarginLayoutParams (LayoutParams source) : base (source) { }
			public void SetMargins (int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}
	}

	/// <summary>A screen's or dialog's window: a decor view holding the content frame.</summary>
	public class Window : Java.Lang.Object
	{
		public const int FeatureNoTitle = 1;
		public Window (Context context)
		{
			Context = context;
			DecorView = new Android.Widget.FrameLayout (context);
			Content = new Android.Widget.FrameLayout (context) { Id = Android.Resource.Id.Content };
			DecorView.AddView (Content);
		}
		public Context Context { get; }
		public Android.Widget.FrameLayout DecorView { get; }
		public Android.Widget.FrameLayout Content { get; }
		public WindowManagerFlags Flags { get; private set; }
		public Color StatusBarColor { get; private set; }
		public SoftInput SoftInputMode { get; private set; }
		public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams ();
		public void AddFlags (WindowManagerFlags flags) { Flags |= flags; }
		public void ClearFlags (WindowManagerFlags flags) { Flags &= ~flags; }
		public void SetFlags (WindowManagerFlags flags, WindowManagerFlags mask) { Flags = (Flags & ~mask) | (flags & mask); }
		public void SetStatusBarColor (Color color) { StatusBarColor = color; }
		public void SetBackgroundDrawable (Drawable drawable) { DecorView.Background = drawable; }
		public void SetBackgroundDrawableResource (int resId) { DecorView.SetBackgroundResource (resId); }
		public void SetSoftInputMode (SoftInput mode) { SoftInputMode = mode; }
		public void SetLayout (int width, int height) { }
		public void SetGravity (GravityFlags gravity) { }
		/// <summary>
		/// Every feature request succeeds in this stub, and SetLayout and SetGravity are ignored.
		/// </summary>
		public bool RequestFeature (WindowFeatures feature) { return true; }
	}

	public class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams () : base (MatchParent, MatchParent) { }
		public GravityFlags Gravity;
		public float DimAmount;
	}

	public interface IWindowManager : Android.Runtime.IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	public class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get { return new Display (); } }
	}

	public class Display : Java.Lang.Object
	{
		public void GetMetrics (DisplayMetrics outMetrics)
		{
			var m = Android.Content.Res.Resources.Instance.DisplayMetrics;
			outMetrics.WidthPixels = m.WidthPixels; outMetrics.HeightPixels = m.HeightPixels; outMetrics.Density = m.Density; outMetrics.ScaledDensity = m.ScaledDensity; outMetrics.DensityDpi = m.DensityDpi;
		}
		public void GetSize (Point outSize) { var m = Android.Content.Res.Resources.Instance.DisplayMetrics; outSize.X = m.WidthPixels; outSize.Y = m.HeightPixels; }
		public int Width { get { return Android.Content.Res.Resources.Instance.DisplayMetrics.WidthPixels; } }
		public int Height { get { return Android.Content.Res.Resources.Instance.DisplayMetrics.HeightPixels; } }
	}

	/// <summary>Inflates the app's layout XML (see Android.Content.Res.LayoutXml).</summary>
	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;
		LayoutInflater (Context context) { this.context = context; }
		public Context Context { get { return context; } }
		public static LayoutInflater From (Context context) { return new LayoutInflater (context); }
		public View Inflate (int resource, ViewGroup root) { return Inflate (resource, root, root != null); }
		public View Inflate (int resource, ViewGroup root, bool attachToRoot) { return Android.Content.Res.LayoutXml.Inflate (context, resource, root, attachToRoot); }
	}

	// ---- menus ----

	public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

	public interface IMenu : Android.Runtime.IJavaObject
	{
		IMenuItem Add (string title);
		IMenuItem Add (int groupId, int itemId, int order, string title);
		IMenuItem FindItem (int id);
		IMenuItem GetItem (int index);
		int Size ();
		void Clear ();
		void RemoveItem (int id);
	}

	public interface IMenuItem : Android.Runtime.IJavaObject
	{
		int ItemId { get; }
		string Title { get; }
		Java.Lang.ICharSequence TitleFormatted { get; }
		bool IsVisible { get; }
		bool IsChecked { get; }
		View ActionView { get; }
		Drawable Icon { get; }
		IMenuItem SetTitle (string title);
		IMenuItem SetVisible (bool visible);
		IMenuItem SetEnabled (bool enabled);
		IMenuItem SetChecked (bool isChecked);
		IMenuItem SetIcon (int iconRes);
		IMenuItem SetIcon (Drawable icon);
		IMenuItem SetActionView (View view);
		IMenuItem SetActionView (int resId);
		void SetShowAsAction (ShowAsAction action);
		bool ExpandActionView ();
		bool CollapseActionView ();
	}

	/// <summary>An options menu: items in order.</summary>
	public class Menu : Java.Lang.Object, IMenu
	{
		readonly Context context;
		internal readonly List<MenuItem> items = new List<MenuItem> ();
		public Menu (Context context) { this.context = context; }
		public IEnumerable<IMenuItem> Items { get { return items; } }
		public IMenuItem Add (string title) { return Add (0, 0, 0, title); }
		/// <summary>
		/// The group and order are dropped, so items stay in the order they are added, unlike
		/// Android, which sorts them by order.
		/// </summary>
		public IMenuItem Add (int groupId, int itemId, int order, string title) { var i = new MenuItem (context, itemId, title); items.Add (i); return i; }
		public IMenuItem FindItem (int id) { return items.FirstOrDefault (i => i.ItemId == id); }
		public IMenuItem GetItem (int index) { return items [index]; }
		public int Size () { return items.Count; }
		public void Clear () { items.Clear (); }
		public void RemoveItem (int id) { items.RemoveAll (i => i.ItemId == id); }
	}

	public class MenuItem : Java.Lang.Object, IMenuItem
	{
		readonly Context context;
		public MenuItem (Context context, int id, string title) { this.context = context; ItemId = id; Title = title; }
		public int ItemId { get; }
		public string Title { get; private set; }
		public Java.Lang.ICharSequence TitleFormatted { get { return new Java.Lang.String (Title); } }
		public bool IsVisible { get; private set; } = true;
		public bool IsEnabled { get; private set; } = true;
		public bool IsChecked { get; private set; }
		public int IconResource { get; private set; }
		public View ActionView { get; private set; }
		public bool IsActionViewExpanded { get; private set; }
		internal IMenuItemOnActionExpandListener expandListener;
		public IMenuItem SetTitle (string title) { Title = title; return this; }
		public IMenuItem SetVisible (bool visible) { IsVisible = visible; return this; }
		public IMenuItem SetEnabled (bool enabled) { IsEnabled = enabled; return this; }
		public IMenuItem SetChecked (bool isChecked) { IsChecked = isChecked; return this; }
		public IMenuItem SetIcon (int iconRes) { IconResource = iconRes; Icon = Android.Content.Res.Resources.Instance.GetDrawable (iconRes); return this; }
		public Drawable Icon { get; private set; }
		public IMenuItem SetIcon (Drawable icon) { Icon = icon; return this; }
		public IMenuItem SetActionView (View view) { ActionView = view; return this; }
		public IMenuItem SetActionView (int resId) { ActionView = LayoutInflater.From (context).Inflate (resId, null); return this; }
		/// <summary>
		/// The show-as-action setting is ignored and not stored.
		/// </summary>
		public void SetShowAsAction (ShowAsAction action) { }
		/// <summary>
		/// The listener's return value is ignored and true is always returned, unlike Android,
		/// where a listener returning false stops the expand or collapse.
		/// </summary>
		public bool ExpandActionView () { if (!IsActionViewExpanded) { IsActionViewExpanded = true; expandListener?.OnMenuItemActionExpand (this); } return true; }
		public bool CollapseActionView () { if (IsActionViewExpanded) { IsActionViewExpanded = false; expandListener?.OnMenuItemActionCollapse (this); } return true; }
	}

	public interface IMenuItemOnActionExpandListener
	{
		bool OnMenuItemActionExpand (IMenuItem item);
		bool OnMenuItemActionCollapse (IMenuItem item);
	}

	/// <summary>Reads the app's menu XML (Resources/menu/NAME.xml) into a menu.</summary>
	public class MenuInflater : Java.Lang.Object
	{
		readonly Context context;
		public MenuInflater (Context context) { this.context = context; }
		public void Inflate (int menuRes, IMenu menu) { Android.Content.Res.LayoutXml.InflateMenu (context, menuRes, menu); }
	}

	// ---- touch ----

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

	public class MotionEvent : Java.Lang.Object
	{
		public MotionEvent (MotionEventActions action, float x, float y) { Action = action; X = x; Y = y; }
		public MotionEventActions Action { get; }
		public MotionEventActions ActionMasked { get { return Action; } }
		public float X { get; }
		public float Y { get; }
		/// <summary>
		/// The raw coordinates equal the view-relative ones here, while Android gives screen
		/// coordinates.
		/// </summary>
		public float RawX { get { return X; } }
		public float RawY { get { return Y; } }
		public float GetX () { return X; }
		public float GetY () { return Y; }
		public int PointerCount { get { return 1; } }
	}

	public class GestureDetector : Java.Lang.Object
	{
		readonly IOnGestureListener listener;
		long lastUp;
		bool secondTap;
		public GestureDetector (Context context, IOnGestureListener listener) { this.listener = listener; }
		public GestureDetector (IOnGestureListener listener) { this.listener = listener; }
		/// <summary>A down within 300 ms of a first tap's up is a double tap.</summary>
		public bool OnTouchEvent (MotionEvent e)
		{
			if (e.Action == MotionEventActions.Up) lastUp = Environment.TickCount64;
			if (e.Action != MotionEventActions.Down) return false;
			secondTap = !secondTap && Environment.TickCount64 - lastUp < 300;
			bool handled = secondTap && listener is SimpleOnGestureListener s && s.OnDoubleTap (e);
			return listener.OnDown (e) | handled;
		}

		public interface IOnGestureListener : Android.Runtime.IJavaObject
		{
			bool OnDown (MotionEvent e);
		}

		public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
		{
			public virtual bool OnDown (MotionEvent e) { return false; }
			public virtual bool OnDoubleTap (MotionEvent e) { return false; }
			public virtual bool OnSingleTapConfirmed (MotionEvent e) { return false; }
		}
	}
}

namespace Android.Views.Animations
{
	/// <summary>An animation: nothing moves; listeners hear it start and end at once.</summary>
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
		public long StartOffset { get; set; }
		public bool FillAfter { get; set; }
		public IInterpolator Interpolator { get; set; }
		public int RepeatCount { get; set; }
		public int ResourceId { get; internal set; }
		public event EventHandler<AnimationStartEventArgs> AnimationStart;
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;
		public void SetAnimationListener (IAnimationListener l) { listener = l; }
		IAnimationListener listener;
		internal void Run ()
		{
			AnimationStart?.Invoke (this, new AnimationStartEventArgs (this));
			listener?.OnAnimationStart (this);
			Platform.Post (() => { AnimationEnd?.Invoke (this, new AnimationEndEventArgs (this)); listener?.OnAnimationEnd (this); });
		}

		public interface IAnimationListener : Android.Runtime.IJavaObject
		{
			void OnAnimationStart (Animation animation);
			void OnAnimationEnd (Animation animation);
			void OnAnimationRepeat (Animation animation);
		}
		public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs (Animation a) { Animation = a; } public Animation Animation { get; } }
		public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs (Animation a) { Animation = a; } public Animation Animation { get; } }
	}

	public class TranslateAnimation : Animation
	{
		/// <summary>
		/// The deltas are ignored, and so are the alpha values below.
		/// </summary>
		public TranslateAnimation (float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
	}

	public class AlphaAnimation : Animation
	{
		public AlphaAnimation (float fromAlpha, float toAlpha) { }
	}

	public interface IInterpolator : Android.Runtime.IJavaObject { }

	public static class AnimationUtils
	{
		/// <summary>
		/// Android parses the animation XML, but this stub only gives a plain Animation holding the
		/// resource id.
		/// </summary>
		public static Animation LoadAnimation (Context context, int id) { return new Animation { ResourceId = id }; }
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
	[Flags]
	public enum ShowFlags { Implicit = 1, Forced = 2 }
	public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

	/// <summary>The soft keyboard: its state is a flag.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		public static bool KeyboardShown { get; private set; }
		/// <summary>
		/// This one static flag is shared by all managers, and the token, view and flags are
		/// ignored.
		/// </summary>
		public bool HideSoftInputFromWindow (IBinder windowToken, HideSoftInputFlags flags) { KeyboardShown = false; return true; }
		public bool ShowSoftInput (View view, ShowFlags flags) { KeyboardShown = true; return true; }
		public void ToggleSoftInput (ShowFlags showFlags, HideSoftInputFlags hideFlags) { KeyboardShown = !KeyboardShown; }
	}
}

namespace Android
{
	/// <summary>The platform's own resource ids.</summary>
	public static class Resource
	{
		public static class Id
		{
			public const int Home = 16908332;
			public const int Content = 16908290;
		}
	}
}
