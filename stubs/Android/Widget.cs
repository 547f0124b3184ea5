// Stands in for Android.Widget: text, buttons, images, layouts, lists and their adapters, Toast.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }
	public enum ToastLength { Short = 0, Long = 1 }

	/// <summary>Text on screen: setting it raises the text-changed events as typing does.</summary>
	public class TextView : View
	{
		Java.Lang.ICharSequence text = new Java.Lang.String ("");
		readonly List<ITextWatcher> watchers = new List<ITextWatcher> ();

		public TextView (Context context) : base (context) { }
		public TextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public TextView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }

		public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		public virtual string Text { get { return text.ToString (); } set { TextFormatted = new Java.Lang.String (value); } }
		public Java.Lang.ICharSequence TextFormatted {
			get { return text; }
			set {
				var old = text.ToString ();
				var now = value ?? new Java.Lang.String ("");
				var args = new TextChangedEventArgs (now, 0, old.Length, now.ToString ().Length);
				BeforeTextChanged?.Invoke (this, new TextChangedEventArgs (new Java.Lang.String (old), 0, old.Length, now.ToString ().Length));
				foreach (var w in watchers.ToList ()) w.BeforeTextChanged (new Java.Lang.String (old), 0, old.Length, now.ToString ().Length);
				text = now;
				TextChanged?.Invoke (this, args);
				foreach (var w in watchers.ToList ()) w.OnTextChanged (now, 0, old.Length, now.ToString ().Length);
				var editable = new SpannableStringBuilder (now.ToString ());
				AfterTextChanged?.Invoke (this, new AfterTextChangedEventArgs (editable));
				foreach (var w in watchers.ToList ()) w.AfterTextChanged (editable);
			}
		}
		public string Hint { get; set; }
		public Java.Lang.ICharSequence HintFormatted { get { return Hint == null ? null : new Java.Lang.String (Hint); } set { Hint = value?.ToString (); } }
		public Typeface Typeface { get; set; }
		public TypefaceStyle TypefaceStyle { get; private set; }
		public Color CurrentTextColor { get; private set; }
		public float TextSize { get; set; }
		public GravityFlags Gravity { get; set; }
		public PaintFlags PaintFlags { get; set; }
		public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
		public InputTypes InputType { get; set; }
		/// <summary>
		/// Counts only the newline-separated pieces of Text, so "a\nb" gives 2 and an empty text
		/// gives 1; Android counts laid-out lines, including wrapped ones, and gives 0 before
		/// layout.
		/// </summary>
		public int LineCount { get { return Text.Split ('\n').Length; } }
		public TextPaint Paint { get; } = new TextPaint ();
		public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }
		public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }

		public void SetText (string value, BufferType type) { Text = value; }
		public void SetText (Java.Lang.ICharSequence value, BufferType type) { TextFormatted = value; }
		public void SetText (int resId) { Text = Context.GetString (resId); }
		public void SetTextColor (Color color) { CurrentTextColor = color; }
		/// <summary>
		/// The color list is ignored here and CurrentTextColor keeps its old value; Android applies
		/// the list's default color.
		/// </summary>
		public void SetTextColor (Android.Content.Res.ColorStateList colors) { }
		/// <summary>
		/// Hint and link colors are ignored in this stub, unlike Android, which applies them.
		/// </summary>
		public void SetHintTextColor (Color color) { }
		public void SetLinkTextColor (Color color) { }
		public void SetTypeface (Typeface tf, TypefaceStyle style) { Typeface = tf; TypefaceStyle = style; }
		public void SetTypeface (Typeface tf) { Typeface = tf; }
		/// <summary>
		/// The unit is ignored and TextSize stores the raw number, so 14 in sp reads back as 14;
		/// Android converts the size to pixels using the unit.
		/// </summary>
		public void SetTextSize (ComplexUnitType unit, float size) { TextSize = size; }
		/// <summary>
		/// These line, width and selectability settings are ignored here, unlike Android, which
		/// uses them in layout; LineCount stays the same whatever they are set to.
		/// </summary>
		public void SetMaxLines (int n) { }
		public void SetLines (int n) { }
		public void SetSingleLine (bool single) { }
		public void SetMaxWidth (int px) { }
		public void SetTextIsSelectable (bool selectable) { }
		public void SetCompoundDrawablesWithIntrinsicBounds (int left, int top, int right, int bottom) { }
		public void SetCompoundDrawablesWithIntrinsicBounds (Drawable left, Drawable top, Drawable right, Drawable bottom) { }
		public void AddTextChangedListener (ITextWatcher watcher) { watchers.Add (watcher); }
		public void RemoveTextChangedListener (ITextWatcher watcher) { watchers.Remove (watcher); }
		/// <summary>The keyboard's action key (done, send, search).</summary>
		public void OnEditorAction (Android.Views.InputMethods.ImeAction action)
		{
			EditorAction?.Invoke (this, new EditorActionEventArgs (true, action, null));
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs (bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public Android.Views.InputMethods.ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}
		public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
	}

	public class EditText : TextView
	{
		public EditText (Context context) : base (context) { }
		public EditText (Context context, IAttributeSet attrs) : base (context, attrs) { }
		/// <summary>
		/// The selection is ignored and SelectionStart always reports the text's length; Android
		/// moves the cursor and reports the position that was set.
		/// </summary>
		public void SetSelection (int index) { }
		public int SelectionStart { get { return Text.Length; } }
	}

	public class Button : TextView
	{
		public Button (Context context) : base (context) { }
		public Button (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public abstract class CompoundButton : Button
	{
		bool isChecked;
		protected CompoundButton (Context context) : base (context) { }
		protected CompoundButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		public bool Checked {
			get { return isChecked; }
			set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke (this, new CheckedChangeEventArgs (value)); }
		}
		public void Toggle () { Checked = !Checked; }
		public override bool PerformClick () { if (!Enabled) return false; Toggle (); base.PerformClick (); return true; }
		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox (Context context) : base (context) { }
		public CheckBox (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	/// <summary>An image: keeps the resource, drawable, bitmap or URL it was given.</summary>
	public class ImageView : View
	{
		public ImageView (Context context) : base (context) { }
		public ImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		public ImageView (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Drawable Drawable { get; private set; }
		/// <summary>The drawable resource shown (0 if none).</summary>
		public int ImageResource { get; private set; }
		/// <summary>The URL or file loaded into this view (Picasso, a URI).</summary>
		public string ImageUrl { get; set; }
		public Bitmap ImageBitmap { get; private set; }
		public ScaleType ScaleTypeValue { get; private set; }
		public Color? ColorFilter { get; private set; }

		/// <summary>
		/// Each setter clears or sets only some of the image properties. SetImageURI, for instance,
		/// leaves Drawable and ImageBitmap as they were, while Android replaces the drawable with
		/// the image from the URI.
		/// </summary>
		public virtual void SetImageResource (int resId) { ImageResource = resId; ImageUrl = null; ImageBitmap = null; Drawable = new Drawable { ResourceId = resId }; }
		public virtual void SetImageDrawable (Drawable drawable) { Drawable = drawable; ImageResource = drawable?.ResourceId ?? 0; ImageBitmap = (drawable as BitmapDrawable)?.Bitmap; if (drawable?.Url != null) ImageUrl = drawable.Url; }
		public void SetImageBitmap (Bitmap bm) { ImageBitmap = bm; ImageResource = 0; Drawable = new BitmapDrawable (bm); if (bm?.Source != null) ImageUrl = bm.Source; }
		public virtual void SetImageURI (Android.Net.Uri uri) { ImageUrl = uri?.ToString (); ImageResource = 0; }
		public void SetScaleType (ScaleType type) { ScaleTypeValue = type; }
		public Android.Graphics.Matrix ImageMatrix { get; set; }
		public void SetColorFilter (Color color, PorterDuff.Mode mode) { ColorFilter = color; }
		public void SetColorFilter (Color color) { ColorFilter = color; }
		public void ClearColorFilter () { ColorFilter = null; }
		/// <summary>
		/// Ignored here; Android uses it when measuring the view.
		/// </summary>
		public void SetAdjustViewBounds (bool adjust) { }

		public sealed class ScaleType : Java.Lang.Object
		{
			readonly string name;
			ScaleType (string name) { this.name = name; }
			public static readonly ScaleType CenterCrop = new ScaleType ("CENTER_CROP");
			public static readonly ScaleType CenterInside = new ScaleType ("CENTER_INSIDE");
			public static readonly ScaleType FitCenter = new ScaleType ("FIT_CENTER");
			public static readonly ScaleType FitXy = new ScaleType ("FIT_XY");
			public static readonly ScaleType Center = new ScaleType ("CENTER");
			public static readonly ScaleType Matrix = new ScaleType ("MATRIX");
			public override string ToString () { return name; }
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton (Context context) : base (context) { }
		public ImageButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar (Context context) : base (context) { }
		public ProgressBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		/// <summary>
		/// Progress keeps any value given, for example 150 with Max 100. Android's setProgress
		/// clamps it between 0 and Max.
		/// </summary>
		public int Progress { get; set; }
		public int SecondaryProgress { get; set; }
		public int Max { get; set; } = 100;
		public bool Indeterminate { get; set; }
		public Drawable IndeterminateDrawable { get; set; }
		public Drawable ProgressDrawable { get; set; }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
		public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FrameLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		public override ViewGroup.LayoutParams GenerateDefaultLayoutParams () { return new LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent); }
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, GravityFlags gravity) : base (width, height) { Gravity = gravity; }
			public GravityFlags Gravity;
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }
		public LinearLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public LinearLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		public Orientation Orientation { get; set; }
		public float WeightSum { get; set; }
		/// <summary>
		/// The gravity is ignored here, unlike Android, which positions the children with it.
		/// </summary>
		public void SetGravity (GravityFlags gravity) { }
		public override ViewGroup.LayoutParams GenerateDefaultLayoutParams () { return new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent); }
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, float weight) : base (width, height) { Weight = weight; }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
			public float Weight;
			public GravityFlags Gravity;
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout (Context context) : base (context) { }
		public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RelativeLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		public override ViewGroup.LayoutParams GenerateDefaultLayoutParams () { return new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent); }
		public new class LayoutParams : MarginLayoutParams
		{
			readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int> ();
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
			public void AddRule (LayoutRules verb) { rules [verb] = -1; }
			public void AddRule (LayoutRules verb, int anchor) { rules [verb] = anchor; }
			public void RemoveRule (LayoutRules verb) { rules.Remove (verb); }
		}
	}

	public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15 }

	public class ScrollView : FrameLayout
	{
		public ScrollView (Context context) : base (context) { }
		public ScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		/// <summary>
		/// Does nothing here; Android scrolls to the top or bottom. SmoothScrollTo below jumps at
		/// once instead of animating.
		/// </summary>
		public void FullScroll (FocusSearchDirection direction) { }
		public void SmoothScrollTo (int x, int y) { ScrollTo (x, y); }
	}

	public enum FocusSearchDirection { Up = 33, Down = 130 }

	// ---- adapters ----

	public interface IAdapter : Android.Runtime.IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem (int position);
		long GetItemId (int position);
		View GetView (int position, View convertView, ViewGroup parent);
		int GetItemViewType (int position);
		int ViewTypeCount { get; }
		bool IsEmpty { get; }
		void RegisterDataSetObserver (Android.Database.DataSetObserver observer);
		void UnregisterDataSetObserver (Android.Database.DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter { }
	public interface ISpinnerAdapter : IAdapter { }

	/// <summary>A list adapter: the list asks it for every row when it changes.</summary>
	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver> ();
		protected BaseAdapter () { }
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		public virtual int GetItemViewType (int position) { return 0; }
		public virtual int ViewTypeCount { get { return 1; } }
		public virtual bool HasStableIds { get { return false; } }
		public virtual bool IsEmpty { get { return Count == 0; } }
		public virtual bool IsEnabled (int position) { return true; }
		public void RegisterDataSetObserver (Android.Database.DataSetObserver observer) { observers.Add (observer); }
		public void UnregisterDataSetObserver (Android.Database.DataSetObserver observer) { observers.Remove (observer); }
		public virtual void NotifyDataSetChanged () { foreach (var o in observers.ToList ()) o.OnChanged (); }
		public virtual void NotifyDataSetInvalidated () { foreach (var o in observers.ToList ()) o.OnInvalidated (); }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this [int position] { get; }
		public override Java.Lang.Object GetItem (int position) { return this [position] as Java.Lang.Object; }
	}

	public class ArrayAdapter<T> : BaseAdapter<T>
	{
		readonly Context context;
		readonly int resource;
		readonly List<T> items;
		public ArrayAdapter (Context context, int resource, IList<T> items) { this.context = context; this.resource = resource; this.items = items.ToList (); }
		public override int Count { get { return items.Count; } }
		public override T this [int position] { get { return items [position]; } }
		public override long GetItemId (int position) { return position; }
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var v = convertView ?? LayoutInflater.From (context).Inflate (resource, parent, false);
			// If the row is not itself a TextView, the first TextView among its children is filled
			// in, and a row with none is returned unchanged. Android's ArrayAdapter throws when it
			// cannot find the TextView.
			var tv = v as TextView ?? (v as ViewGroup)?.Find (x => x is TextView) as TextView;
			if (tv != null) tv.Text = Convert.ToString (items [position]);
			return v;
		}
	}

	public interface ISectionIndexer : Android.Runtime.IJavaObject
	{
		int GetPositionForSection (int sectionIndex);
		int GetSectionForPosition (int position);
		Java.Lang.Object[] GetSections ();
	}

	public interface IFilterable : Android.Runtime.IJavaObject
	{
		Filter Filter { get; }
	}

	/// <summary>Filters on the UI thread: PerformFiltering then PublishResults.</summary>
	public abstract class Filter : Java.Lang.Object
	{
		protected abstract FilterResults PerformFiltering (Java.Lang.ICharSequence constraint);
		protected abstract void PublishResults (Java.Lang.ICharSequence constraint, FilterResults results);
		public void InvokeFilter (Java.Lang.ICharSequence constraint)
		{
			// PerformFiltering and PublishResults run one after the other in the same posted
			// callback. Android runs PerformFiltering on a worker thread and only publishes on the
			// UI thread.
			Platform.Post (() => PublishResults (constraint, PerformFiltering (constraint)));
		}
		public void InvokeFilter (string constraint) { InvokeFilter (constraint == null ? null : new Java.Lang.String (constraint)); }

		public class FilterResults : Java.Lang.Object
		{
			public Java.Lang.Object Values { get; set; }
			public int Count { get; set; }
		}
	}

	// ---- lists ----

	/// <summary>A view that shows an adapter's rows: every row is asked for when the adapter is set or changes; the rows are its children.</summary>
	public abstract class AdapterView : ViewGroup
	{
		readonly List<View> headers = new List<View> ();
		readonly List<View> footers = new List<View> ();
		readonly Dictionary<View, int> rowPositions = new Dictionary<View, int> ();
		bool populatePosted;
		IOnItemClickListener itemClickListener;
		IOnItemLongClickListener itemLongClickListener;
		AdapterObserver observer;
		IAdapter rawAdapter;

		protected AdapterView (Context context) : base (context) { }
		protected AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		protected IAdapter RawAdapter {
			get { return rawAdapter; }
			set {
				if (rawAdapter != null && observer != null) rawAdapter.UnregisterDataSetObserver (observer);
				rawAdapter = value;
				if (rawAdapter != null) rawAdapter.RegisterDataSetObserver (observer = new AdapterObserver (this));
				RequestPopulate ();
			}
		}
		public int SelectedItemPosition { get; private set; } = -1;
		/// <summary>
		/// The first visible position is always 0, and the last is the adapter's last row whatever
		/// fits on screen, with headers left out. Android reports the rows actually on screen and
		/// counts headers in positions.
		/// </summary>
		public int FirstVisiblePosition { get { return 0; } }
		public int LastVisiblePosition { get { return Math.Max (0, Count - 1); } }
		public int Count { get { return rawAdapter?.Count ?? 0; } }
		public int HeaderViewsCount { get { return headers.Count; } }
		public int FooterViewsCount { get { return footers.Count; } }
		public View EmptyView { get; set; }
		public void SetOnItemClickListener (IOnItemClickListener l) { itemClickListener = l; }
		public IOnItemClickListener OnItemClickListener { get { return itemClickListener; } set { itemClickListener = value; } }
		public void SetOnItemLongClickListener (IOnItemLongClickListener l) { itemLongClickListener = l; }
		public void AddHeaderView (View v) { headers.Add (v); RequestPopulate (); }
		public void AddHeaderView (View v, Java.Lang.Object data, bool isSelectable) { AddHeaderView (v); }
		public void AddFooterView (View v) { footers.Add (v); RequestPopulate (); }
		public void AddFooterView (View v, Java.Lang.Object data, bool isSelectable) { AddFooterView (v); }
		public bool RemoveFooterView (View v) { bool r = footers.Remove (v); RequestPopulate (); return r; }
		public bool RemoveHeaderView (View v) { bool r = headers.Remove (v); RequestPopulate (); return r; }
		public virtual void SetSelection (int position) { SelectedItemPosition = position; ItemSelected?.Invoke (this, new ItemSelectedEventArgs (this, null, position, position)); }
		/// <summary>
		/// Does nothing here, unlike Android, which scrolls the list.
		/// </summary>
		public void SmoothScrollToPosition (int position) { }
		public Java.Lang.Object GetItemAtPosition (int position) { return rawAdapter?.GetItem (position); }

		/// <summary>The adapter position of a row child (-1 for headers and footers).</summary>
		public int PositionOfRow (View row) { int p; return rowPositions.TryGetValue (row, out p) ? p : -1; }

		internal void RequestPopulate ()
		{
			if (populatePosted) return;
			populatePosted = true;
			Platform.Post (() => { populatePosted = false; Populate (); }, 0, this);
		}

		/// <summary>Asks the adapter for every row (and lays out headers and footers around them).</summary>
		protected virtual void Populate ()
		{
			RemoveAllViews ();
			rowPositions.Clear ();
			// Every row is built, with a null convertView each time, so adapters never get a
			// recycled view. Android creates only the rows that fit and reuses views that scroll
			// off.
			foreach (var h in headers) { if (h.Parent is ViewGroup g) g.RemoveView (h); AddView (h); }
			int n = rawAdapter?.Count ?? 0;
			for (int i = 0; i < n; i++) {
				var row = GetRow (i);
				if (row == null) continue;
				if (row.Parent is ViewGroup g) g.RemoveView (row);
				AddView (row);
				rowPositions [row] = i;
			}
			foreach (var f in footers) { if (f.Parent is ViewGroup g) g.RemoveView (f); AddView (f); }
			if (EmptyView != null) EmptyView.Visibility = n == 0 ? ViewStates.Visible : ViewStates.Gone;
			OnPopulated ();
		}

		protected virtual View GetRow (int position) { return rawAdapter.GetView (position, null, this); }
		protected virtual void OnPopulated () { }

		public bool HasItemClickHandler { get { return ItemClick != null || itemClickListener != null; } }
		public bool HasItemLongClickHandler { get { return ItemLongClick != null || itemLongClickListener != null; } }

		/// <summary>A tap on row N: the row's own click handlers if it has them, else the list's item click.</summary>
		public bool PerformItemClick (View view, int position, long id)
		{
			bool handled = false;
			if (ItemClick != null) { ItemClick (this, new ItemClickEventArgs (this, view, position, id)); handled = true; }
			if (itemClickListener != null) { itemClickListener.OnItemClick (this, view, position, id); handled = true; }
			return handled;
		}

		public bool PerformItemLongClick (View view, int position, long id)
		{
			bool handled = false;
			if (ItemLongClick != null) { var e = new ItemLongClickEventArgs (true, this, view, position, id); ItemLongClick (this, e); handled = e.Handled; }
			if (itemLongClickListener != null) handled |= itemLongClickListener.OnItemLongClick (this, view, position, id);
			return handled;
		}

		public View RowAt (int position) { return rowPositions.Where (kv => kv.Value == position).Select (kv => kv.Key).FirstOrDefault (); }

		sealed class AdapterObserver : Android.Database.DataSetObserver
		{
			readonly AdapterView list;
			public AdapterObserver (AdapterView list) { this.list = list; }
			public override void OnChanged () { list.RequestPopulate (); }
			public override void OnInvalidated () { list.RequestPopulate (); }
		}

		public interface IOnItemClickListener : Android.Runtime.IJavaObject
		{
			void OnItemClick (AdapterView parent, View view, int position, long id);
		}
		public interface IOnItemLongClickListener : Android.Runtime.IJavaObject
		{
			bool OnItemLongClick (AdapterView parent, View view, int position, long id);
		}
		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs (bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
			public bool Handled { get; set; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public enum TranscriptMode { Disabled = 0, Normal = 1, AlwaysScroll = 2 }

	public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

	/// <summary>A scrolling list of adapter rows; scroll events are raised when the device scrolls it to the end.</summary>
	public abstract class AbsListView : AdapterView
	{
		IOnScrollListener scrollListener;
		EventHandler<ScrollEventArgs> scroll;
		protected AbsListView (Context context) : base (context) { }
		protected AbsListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public virtual IListAdapter Adapter { get { return (IListAdapter)RawAdapter; } set { RawAdapter = value; } }
		/// <summary>As in Xamarin.Android, Scroll is raised through the list's one scroll listener: adding a handler replaces the listener set before, and setting a listener drops the handlers.</summary>
		public event EventHandler<ScrollEventArgs> Scroll { add { scrollListener = null; scroll += value; } remove { scroll -= value; } }
		public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
		public void SetOnScrollListener (IOnScrollListener l) { scrollListener = l; scroll = null; }
		public bool FastScrollEnabled { get; set; }
		public bool SmoothScrollbarEnabled { get; set; }
		public Color CacheColorHint { get; set; }
		/// <summary>
		/// The selector is ignored here, unlike Android.
		/// </summary>
		public void SetSelector (int resId) { }
		public int ComputeVerticalScrollOffset () { return ScrollY; }

		protected override void OnPopulated () { RaiseScroll (0); }

		void RaiseScroll (int first)
		{
			int total = ChildCount;
			int visible = Math.Max (0, total - first);
			scroll?.Invoke (this, new ScrollEventArgs (this, first, visible, total));
			scrollListener?.OnScroll (this, first, visible, total);
		}

		/// <summary>A fling to the bottom: scroll-state and scroll events as a finger raises them.</summary>
		public void ScrollToEnd ()
		{
			ScrollStateChanged?.Invoke (this, new ScrollStateChangedEventArgs (this, ScrollState.TouchScroll));
			scrollListener?.OnScrollStateChanged (this, ScrollState.TouchScroll);
			RaiseScroll (Math.Max (0, ChildCount - 1));
			ScrollStateChanged?.Invoke (this, new ScrollStateChangedEventArgs (this, ScrollState.Idle));
			scrollListener?.OnScrollStateChanged (this, ScrollState.Idle);
		}

		public interface IOnScrollListener : Android.Runtime.IJavaObject
		{
			void OnScroll (AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);
			void OnScrollStateChanged (AbsListView view, ScrollState scrollState);
		}
		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs (AbsListView view, int first, int visible, int total) { View = view; FirstVisibleItem = first; VisibleItemCount = visible; TotalItemCount = total; }
			public AbsListView View { get; }
			public int FirstVisibleItem { get; }
			public int VisibleItemCount { get; }
			public int TotalItemCount { get; }
		}
		public class ScrollStateChangedEventArgs : EventArgs
		{
			public ScrollStateChangedEventArgs (AbsListView view, ScrollState state) { View = view; ScrollState = state; }
			public AbsListView View { get; }
			public ScrollState ScrollState { get; }
		}
		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
		}
		public override ViewGroup.LayoutParams GenerateDefaultLayoutParams () { return new LayoutParams (LayoutParams.MatchParent, LayoutParams.WrapContent); }
	}

	public class ListView : AbsListView
	{
		public ListView (Context context) : base (context) { }
		public ListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ListView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		public Drawable Divider { get; set; }
		public TranscriptMode TranscriptMode { get; set; }
		public bool StackFromBottom { get; set; }
		public int DividerHeight { get; set; }
	}

	public class GridView : AbsListView
	{
		public GridView (Context context) : base (context) { }
		public GridView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public int NumColumns { get; set; }
	}

	/// <summary>Short messages: each shown toast is added to Platform.Toasts.</summary>
	public class Toast : Java.Lang.Object
	{
		Toast (string text) { Text = text; }
		public string Text { get; private set; }
		public static Toast MakeText (Context context, string text, ToastLength duration) { return new Toast (text); }
		public static Toast MakeText (Context context, int resId, ToastLength duration) { return new Toast (context.GetString (resId)); }
		public static Toast MakeText (Context context, Java.Lang.ICharSequence text, ToastLength duration) { return new Toast (text?.ToString ()); }
		public void SetText (string text) { Text = text; }
		/// <summary>
		/// Gravity is ignored and Show only records the view's text, or the toast's text, in
		/// Platform.Toasts; nothing is displayed, unlike Android.
		/// </summary>
		public void SetGravity (GravityFlags gravity, int x, int y) { }
		public View View { get; set; }
		public void Show () { lock (Platform.Toasts) Platform.Toasts.Add (View is TextView tv ? tv.Text : Text); }
	}
}
