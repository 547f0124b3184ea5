// Stands in for Android.Content.Res and the platform's resource tables: values, layouts and menus read from the app assembly's embedded Resources/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Content.Res
{
	/// <summary>The app's resources: names from its Resource class, values from Resources/values/*.xml.</summary>
	public class Resources : Java.Lang.Object
	{
		public static Resources Instance { get; } = new Resources ();
		static Assembly app;
		static readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>> ();
		static readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>> ();
		static readonly Dictionary<string, string> strings = new Dictionary<string, string> ();
		static readonly Dictionary<string, string> colors = new Dictionary<string, string> ();
		static readonly Dictionary<string, string> dimens = new Dictionary<string, string> ();
		static readonly Dictionary<string, string> integers = new Dictionary<string, string> ();
		static readonly Dictionary<string, string[]> arrays = new Dictionary<string, string[]> ();

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics ();
		public Configuration Configuration { get; } = new Configuration ();

		/// <summary>Reads the app's Resource class (the type named Resource with a nested Layout) and its values XML.</summary>
		internal static void Load (Assembly assembly)
		{
			app = assembly;
			names.Clear (); ids.Clear (); strings.Clear (); colors.Clear (); dimens.Clear (); integers.Clear (); arrays.Clear ();
			Type resource;
			try {
				resource = assembly.GetTypes ().FirstOrDefault (t => t.Name == "Resource" && t.GetNestedType ("Layout") != null);
			} catch (ReflectionTypeLoadException e) {
				resource = e.Types.FirstOrDefault (t => t != null && t.Name == "Resource" && t.GetNestedType ("Layout") != null);
			}
			if (resource != null) {
				foreach (var kind in resource.GetNestedTypes ()) {
					var byId = names [kind.Name] = new Dictionary<int, string> ();
					var byName = ids [kind.Name] = new Dictionary<string, int> ();
					foreach (var f in kind.GetFields (BindingFlags.Public | BindingFlags.Static).Where (f => f.FieldType == typeof (int))) {
						int v = (int)f.GetValue (null);
						byName [f.Name] = v;
						if (!byId.ContainsKey (v)) byId [v] = f.Name;
					}
				}
			}
			foreach (var res in assembly.GetManifestResourceNames ().Where (n => n.StartsWith ("Resources/values/", StringComparison.Ordinal) && n.EndsWith (".xml"))) {
				XDocument doc;
				using (var s = assembly.GetManifestResourceStream (res)) doc = XDocument.Load (s);
				foreach (var e in doc.Root.Elements ()) {
					var name = (string)e.Attribute ("name");
					if (name == null) continue;
					switch (e.Name.LocalName) {
					case "string": strings [name] = Unescape (e.Value); break;
					case "color": colors [name] = e.Value.Trim (); break;
					case "dimen": dimens [name] = e.Value.Trim (); break;
					case "integer": integers [name] = e.Value.Trim (); break;
					case "string-array": case "array": arrays [name] = e.Elements ("item").Select (i => Unescape (i.Value)).ToArray (); break;
					}
				}
			}
		}

		static string Unescape (string s)
		{
			s = s.Trim ();
			if (s.Length >= 2 && s [0] == '"' && s [s.Length - 1] == '"') s = s.Substring (1, s.Length - 2);
			// Only surrounding quotes and the escapes \n, \' and \" are handled; Android's
			// resource compiler also handles others such as \t and unicode escapes and collapses
			// whitespace.
			return s.Replace ("\\n", "\n").Replace ("\\'", "'").Replace ("\\\"", "\"");
		}

		/// <summary>The name of a resource id of a kind (Id, Layout, String, Drawable...), or null.</summary>
		public static string NameOf (string kind, int id)
		{
			Dictionary<int, string> m;
			string n;
			return names.TryGetValue (kind, out m) && m.TryGetValue (id, out n) ? n : null;
		}

		/// <summary>The id of a named resource of a kind, or 0.</summary>
		public static int IdOf (string kind, string name)
		{
			Dictionary<string, int> m;
			int v;
			return ids.TryGetValue (kind, out m) && m.TryGetValue (name, out v) ? v : 0;
		}

		public static string DrawableName (int id) { return NameOf ("Drawable", id) ?? NameOf ("Mipmap", id); }

		/// <summary>Reads an embedded file of the app, e.g. Resources/layout/Main.xml (name matched case-insensitively).</summary>
		internal static System.IO.Stream Open (string logicalName)
		{
			if (app == null) return null;
			var found = app.GetManifestResourceNames ().FirstOrDefault (n => n == logicalName)
				?? app.GetManifestResourceNames ().FirstOrDefault (n => string.Equals (n, logicalName, StringComparison.OrdinalIgnoreCase));
			return found == null ? null : app.GetManifestResourceStream (found);
		}

		/// <summary>Resolves a reference such as @string/x, @color/x, @dimen/x (or a literal).</summary>
		internal static string Resolve (string value)
		{
			for (int depth = 0; value != null && value.StartsWith ("@") && depth < 10; depth++) {
				var m = Regex.Match (value, @"^@\+?(?:android:)?(\w+)/(\w+)$");
				if (!m.Success) return value;
				string v;
				switch (m.Groups [1].Value) {
				case "string": value = strings.TryGetValue (m.Groups [2].Value, out v) ? v : throw new NotFoundException ("String resource " + value); break;
				case "color": value = colors.TryGetValue (m.Groups [2].Value, out v) ? v : throw new NotFoundException ("Color resource " + value); break;
				case "dimen": value = dimens.TryGetValue (m.Groups [2].Value, out v) ? v : throw new NotFoundException ("Dimension resource " + value); break;
				case "integer": value = integers.TryGetValue (m.Groups [2].Value, out v) ? v : throw new NotFoundException ("Integer resource " + value); break;
				default: return value;
				}
			}
			return value;
		}

		string Named (string kind, int id)
		{
			var n = NameOf (kind, id);
			if (n == null) throw new NotFoundException ("Resource ID #0x" + id.ToString ("x") + " is not a " + kind);
			return n;
		}

		public string GetString (int id)
		{
			var n = NameOf ("String", id);
			if (n != null) return Resolve ("@string/" + n);
			if (NameOf ("Color", id) != null) return "#" + ((uint)GetColor (id).ToArgb ()).ToString ("x8");
			throw new NotFoundException ("String resource ID #0x" + id.ToString ("x"));
		}

		/// <summary>Java format specifiers (%s, %d, %1$s) filled from the arguments.</summary>
		public string GetString (int id, params Java.Lang.Object[] args)
		{
			int next = 0;
			// Only %s, %d and %f, plain or numbered, are filled; forms such as %.2f or %% stay
			// unchanged, and a specifier past the last argument is left as is where Java's
			// formatter throws.
			return Regex.Replace (GetString (id), @"%(?:(\d+)\$)?[sdf]", m => {
				int i = m.Groups [1].Success ? int.Parse (m.Groups [1].Value) - 1 : next++;
				return i < args.Length ? Convert.ToString (args [i], CultureInfo.InvariantCulture) : m.Value;
			});
		}

		public Color GetColor (int id) { return Color.ParseColor (Resolve ("@color/" + Named ("Color", id))); }
		public Color GetColor (int id, Resources.Theme theme) { return GetColor (id); }
		public string[] GetStringArray (int id)
		{
			var n = NameOf ("Array", id);
			string[] a;
			if (n == null || !arrays.TryGetValue (n, out a)) throw new NotFoundException ("String array resource ID #0x" + id.ToString ("x"));
			return a.Select (Resolve).ToArray ();
		}
		public int GetInteger (int id) { return int.Parse (Resolve ("@integer/" + Named ("Integer", id)), CultureInfo.InvariantCulture); }
		public float GetDimension (int id) { return ToPixels (Resolve ("@dimen/" + Named ("Dimension", id))); }
		/// <summary>
		/// Rounds only, so 0.4px gives 0, whereas Android makes a non-zero size at least one pixel.
		/// </summary>
		public int GetDimensionPixelSize (int id) { return (int)Math.Round (GetDimension (id)); }
		/// <summary>A drawable: from Resources/drawable/NAME.xml when the app has it (selector, layer-list, shape), else the bare resource.</summary>
		public Android.Graphics.Drawables.Drawable GetDrawable (int id)
		{
			var name = DrawableName (id);
			XDocument doc = null;
			if (name != null) using (var s = Open ("Resources/drawable/" + name + ".xml")) if (s != null) doc = XDocument.Load (s);
			// Image files are not decoded: without an XML file the drawable is blank and carries
			// only its id.
			var d = doc == null ? new Android.Graphics.Drawables.Drawable () : FromXml (doc.Root);
			d.ResourceId = id;
			return d;
		}

		Android.Graphics.Drawables.Drawable FromXml (XElement e)
		{
			const string ns = "http://schemas.android.com/apk/res/android";
			Func<XElement, Android.Graphics.Drawables.Drawable> item = i => {
				var r = (string)i.Attribute (XName.Get ("drawable", ns));
				if (r != null) {
					var m = Regex.Match (r, @"^@(drawable|mipmap)/(\w+)$");
					return m.Success ? GetDrawable (IdOf (m.Groups [1].Value == "drawable" ? "Drawable" : "Mipmap", m.Groups [2].Value)) : new Android.Graphics.Drawables.Drawable ();
				}
				var child = i.Elements ().FirstOrDefault ();
				return child == null ? new Android.Graphics.Drawables.Drawable () : FromXml (child);
			};
			switch (e.Name.LocalName) {
			case "selector":
				var list = new Android.Graphics.Drawables.StateListDrawable ();
				foreach (var i in e.Elements ()) list.children.Add (item (i));
				// The current child is the first item with no state_ attribute (or else the
				// first), fixed whatever the view's state, whereas Android picks by state.
				int plain = e.Elements ().ToList ().FindIndex (i => !i.Attributes ().Any (a => a.Name.LocalName.StartsWith ("state_")));
				list.current = plain < 0 ? 0 : plain;
				return list;
			case "layer-list":
				var layers = new Android.Graphics.Drawables.LayerDrawable (new Android.Graphics.Drawables.Drawable[0]);
				foreach (var i in e.Elements ()) {
					var idAttr = (string)i.Attribute (XName.Get ("id", ns));
					var idName = idAttr == null ? null : Regex.Match (idAttr, @"id/(\w+)$").Groups [1].Value;
					layers.layers.Add (new KeyValuePair<int, Android.Graphics.Drawables.Drawable> (idName == null ? 0 : IdOf ("Id", idName), item (i)));
				}
				return layers;
			case "shape":
				var shape = new Android.Graphics.Drawables.GradientDrawable ();
				var solid = e.Elements ().FirstOrDefault (x => x.Name.LocalName == "solid");
				var color = solid == null ? null : (string)solid.Attribute (XName.Get ("color", ns));
				// Only the solid colour is taken; corners, stroke, gradient and size are ignored.
				if (color != null) { try { shape.SetColor (Color.ParseColor (Resolve (color))); } catch (ArgumentException) { } }
				return shape;
			default:
				return new Android.Graphics.Drawables.Drawable ();
			}
		}
		public Android.Graphics.Drawables.Drawable GetDrawable (int id, Resources.Theme theme) { return GetDrawable (id); }
		public System.IO.Stream OpenRawResource (int id)
		{
			// A drawable's file opens as raw data too, as on a phone.
			var kind = NameOf ("Raw", id) != null ? "Raw" : "Drawable";
			var n = Named (kind, id);
			var found = app?.GetManifestResourceNames ().FirstOrDefault (r => r.StartsWith ("Resources/" + kind.ToLower () + "/" + n + ".", StringComparison.OrdinalIgnoreCase));
			// An empty stream when no file is embedded, where Android throws NotFoundException.
			return found == null ? new System.IO.MemoryStream () : app.GetManifestResourceStream (found);
		}
		public int GetIdentifier (string name, string defType, string defPackage)
		{
			var kind = names.Keys.FirstOrDefault (k => string.Equals (k, defType, StringComparison.OrdinalIgnoreCase));
			// defPackage is ignored and name must be a bare name; Android also accepts
			// package:type/name.
			return kind == null ? 0 : IdOf (kind, name);
		}

		/// <summary>A dimension such as 16dp, 14sp or 3px in pixels.</summary>
		internal float ToPixels (string value)
		{
			var m = Regex.Match (value ?? "", @"^(-?[\d.]+)\s*(dp|dip|sp|px)?$");
			if (!m.Success) return 0;
			float v = float.Parse (m.Groups [1].Value, CultureInfo.InvariantCulture);
			// sp is scaled by Density, not by a font scale, and other units such as pt, in or mm
			// give 0.
			return m.Groups [2].Value == "px" ? v : v * DisplayMetrics.Density;
		}

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException (string message) : base (message) { }
		}

		public class Theme : Java.Lang.Object { }
	}

	public class Configuration : Java.Lang.Object { }

	public class AssetManager : Java.Lang.Object
	{
		/// <summary>An asset of the app (embedded as Assets/NAME).</summary>
		public System.IO.Stream Open (string fileName) { return Resources.Open ("Assets/" + fileName) ?? throw new Java.IO.FileNotFoundException (fileName); }
	}

	public class ColorStateList : Java.Lang.Object
	{
		ColorStateList (Color color) { DefaultColor = color; }
		public Color DefaultColor { get; }
		/// <summary>
		/// Keeps one colour for every state.
		/// </summary>
		public static ColorStateList ValueOf (Color color) { return new ColorStateList (color); }
	}

	/// <summary>Builds views from the app's layout XML and menus from its menu XML.</summary>
	public static class LayoutXml
	{
		const string AndroidNs = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<string, XDocument> cache = new Dictionary<string, XDocument> ();
		static Dictionary<string, Type> viewTypes;

		static XElement Load (string folder, string kind, int id)
		{
			var name = Resources.NameOf (kind, id) ?? throw new Resources.NotFoundException (kind + " resource ID #0x" + id.ToString ("x"));
			return Load (folder, name);
		}

		static XElement Load (string folder, string name)
		{
			var key = folder + "/" + name;
			XDocument doc;
			lock (cache) {
				if (!cache.TryGetValue (key, out doc)) {
					using (var s = Resources.Open ("Resources/" + folder + "/" + name + ".xml")) {
						if (s == null) throw new Resources.NotFoundException ("Resources/" + folder + "/" + name + ".xml is not in the app");
						doc = XDocument.Load (s);
					}
					cache [key] = doc;
				}
			}
			return doc.Root;
		}

		public static View Inflate (Context context, int layoutId, ViewGroup root, bool attachToRoot)
		{
			var e = Load ("layout", "Layout", layoutId);
			if (e.Name.LocalName == "merge") {
				if (root == null || !attachToRoot) throw new Android.Views.InflateException ("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				AddChildren (context, e, root);
				return root;
			}
			var view = Create (context, e, root);
			if (root != null && attachToRoot) { root.AddView (view); return root; }
			return view;
		}

		static View Create (Context context, XElement e, ViewGroup parent)
		{
			var tag = e.Name.LocalName;
			if (tag == "include") {
				// Only the include tag's id and visibility carry over; its layout_width and
				// layout_height do not override the included root's as they do on Android.
				var inc = Load ("layout", Ref (Attr (e, "layout", null)));
				var v = Create (context, inc, parent);
				if (Attr (e, "id") != null) v.Id = IdFor (Attr (e, "id"));
				if (Attr (e, "visibility") != null) v.Visibility = Visibility (Attr (e, "visibility"));
				return v;
			}
			var type = ViewType (tag, e.HasElements);
			var attrs = new XmlAttributeSet (e);
			var ctor = type.GetConstructor (new[] { typeof (Context), typeof (IAttributeSet) });
			View view;
			try {
				view = ctor != null ? (View)ctor.Invoke (new object[] { context, attrs }) : (View)Activator.CreateInstance (type, context);
			} catch (TargetInvocationException ex) {
				throw new Android.Views.InflateException ("Binary XML file: Error inflating class " + tag, ex.InnerException);
			}
			Apply (view, e, parent);
			if (view is ViewGroup g)
				AddChildren (context, e, g);
			return view;
		}

		static void AddChildren (Context context, XElement e, ViewGroup parent)
		{
			foreach (var c in e.Elements ()) {
				if (c.Name.LocalName == "requestFocus") continue;
				if (c.Name.LocalName == "merge") { AddChildren (context, c, parent); continue; }
				if (c.Name.LocalName == "include") {
					var inc = Load ("layout", Ref (Attr (c, "layout", null)));
					if (inc.Name.LocalName == "merge") { AddChildren (context, inc, parent); continue; }
				}
				var child = Create (context, c, parent);
				parent.AddView (child);
			}
		}

		/// <summary>
		/// Only the attributes read here are applied. Margins, padding, gravity, text size and the
		/// rest reach a view only through the attribute set its constructor gets, whereas Android's
		/// views read them all.
		/// </summary>
		static void Apply (View view, XElement e, ViewGroup parent)
		{
			var lp = parent?.GenerateDefaultLayoutParams () ?? new ViewGroup.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			lp.Width = Size (Attr (e, "layout_width"), lp.Width);
			lp.Height = Size (Attr (e, "layout_height"), lp.Height);
			if (lp is LinearLayout.LayoutParams llp && Attr (e, "layout_weight") != null)
				llp.Weight = float.Parse (Attr (e, "layout_weight"), CultureInfo.InvariantCulture);
			view.LayoutParameters = lp;
			string v;
			if ((v = Attr (e, "id")) != null) view.Id = IdFor (v);
			if ((v = Attr (e, "visibility")) != null) view.Visibility = Visibility (v);
			if ((v = Attr (e, "enabled")) != null) view.Enabled = v != "false";
			if ((v = Attr (e, "background")) != null) {
				var m = Regex.Match (v, @"^@(drawable|mipmap)/(\w+)$");
				if (m.Success) view.Background = Resources.Instance.GetDrawable (Resources.IdOf (m.Groups [1].Value == "drawable" ? "Drawable" : "Mipmap", m.Groups [2].Value));
				else { try { view.SetBackgroundColor (Color.ParseColor (Resources.Resolve (v))); } catch (ArgumentException) { } }
			}
			if (view is TextView tv) {
				if ((v = Attr (e, "text")) != null) tv.Text = Resources.Resolve (v);
				if ((v = Attr (e, "hint")) != null) tv.Hint = Resources.Resolve (v);
			}
			if (view is CompoundButton cb && (v = Attr (e, "checked")) != null) cb.Checked = v == "true";
			if (view is ImageView iv && ((v = Attr (e, "src")) != null || (v = Attr (e, "srcCompat", null)) != null)) {
				var m = Regex.Match (v, @"^@(drawable|mipmap)/(\w+)$");
				if (m.Success) iv.SetImageResource (Resources.IdOf (m.Groups [1].Value == "drawable" ? "Drawable" : "Mipmap", m.Groups [2].Value));
			}
			if (view is LinearLayout ll && Attr (e, "orientation") == "vertical") ll.Orientation = Orientation.Vertical;
		}

		static int IdFor (string value)
		{
			var m = Regex.Match (value, @"^@\+?(android:)?id/(\w+)$");
			if (!m.Success) return 0;
			// Of android ids only content and home map; any other gives 0.
			if (m.Groups [1].Success) return m.Groups [2].Value == "content" ? Android.Resource.Id.Content : m.Groups [2].Value == "home" ? Android.Resource.Id.Home : 0;
			var id = Resources.IdOf ("Id", m.Groups [2].Value);
			if (id == 0) Console.Error.WriteLine ("W/LayoutInflater: no Resource.Id." + m.Groups [2].Value);
			return id;
		}

		static string Ref (string value) { return Regex.Match (value ?? "", @"^@\w+/(\w+)$").Groups [1].Value; }

		static ViewStates Visibility (string value) { return value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible; }

		static int Size (string value, int fallback)
		{
			if (value == null) return fallback;
			if (value == "match_parent" || value == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
			if (value == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
			return (int)Resources.Instance.ToPixels (Resources.Resolve (value));
		}

		/// <summary>An attribute by local name, in the android namespace (or any namespace if ns is null).</summary>
		static string Attr (XElement e, string name, string ns = AndroidNs)
		{
			var a = ns == null ? e.Attributes ().FirstOrDefault (x => x.Name.LocalName == name) : e.Attribute (XName.Get (name, ns));
			return a?.Value;
		}

		/// <summary>Element name to view type: a bare name in Android.Widget, Android.Views or Android.Webkit;
		/// a dotted name by full type name (any case) in the app or the stand-in, else by its last part.</summary>
		static Type ViewType (string tag, bool hasChildren)
		{
			var standIn = typeof (View).Assembly;
			if (!tag.Contains ('.')) {
				var t = new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select (p => standIn.GetType (p + tag)).FirstOrDefault (x => x != null);
				if (t != null) return t;
			} else {
				var all = AllViewTypes ();
				Type t;
				if (all.TryGetValue (tag.ToLowerInvariant (), out t)) return t;
				if (tag.StartsWith ("com.google.", StringComparison.Ordinal) && all.TryGetValue (tag.Substring (11).ToLowerInvariant (), out t)) return t;
				var simple = tag.Substring (tag.LastIndexOf ('.') + 1);
				var bySimple = all.Values.Where (x => string.Equals (x.Name, simple, StringComparison.OrdinalIgnoreCase)).Distinct ().ToList ();
				if (bySimple.Count >= 1) return bySimple [0];
			}
			Console.Error.WriteLine ("W/LayoutInflater: no view class for <" + tag + ">, using a plain " + (hasChildren ? "FrameLayout" : "View"));
			// An unknown tag gives a plain view with a warning, where Android's inflater throws.
			return hasChildren ? typeof (FrameLayout) : typeof (View);
		}

		static Dictionary<string, Type> AllViewTypes ()
		{
			if (viewTypes != null) return viewTypes;
			var map = new Dictionary<string, Type> ();
			foreach (var asm in new[] { typeof (View).Assembly, Android.App.Platform.AppAssembly }.Where (a => a != null)) {
				Type[] types;
				try { types = asm.GetTypes (); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where (t => t != null).ToArray (); }
				foreach (var t in types.Where (t => typeof (View).IsAssignableFrom (t) && !t.IsAbstract && !t.IsNested))
					map [t.FullName.ToLowerInvariant ()] = t;
			}
			return viewTypes = map;
		}

		/// <summary>Adds a menu's items (Resources/menu/NAME.xml: item id, title, visible, actionViewClass).</summary>
		public static void InflateMenu (Context context, int menuId, IMenu menu)
		{
			// Items of nested menus are added flat to this menu, and only id, title, visible, icon
			// and actionViewClass are read; groups, order and showAsAction are ignored.
			foreach (var e in Load ("menu", "Menu", menuId).Descendants ().Where (x => x.Name.LocalName == "item")) {
				var item = (MenuItem)menu.Add (0, IdFor (Attr (e, "id") ?? ""), 0, Resources.Resolve (Attr (e, "title")));
				if (Attr (e, "visible") == "false") item.SetVisible (false);
				var icon = Attr (e, "icon");
				if (icon != null) item.SetIcon (Resources.IdOf ("Drawable", Ref (icon)));
				var actionView = Attr (e, "actionViewClass", null);
				if (actionView != null) item.SetActionView ((View)Activator.CreateInstance (ViewType (actionView, false), context));
			}
		}

		sealed class XmlAttributeSet : IAttributeSet
		{
			readonly XElement e;
			public XmlAttributeSet (XElement e) { this.e = e; }
			public string GetAttributeValue (string namespaceUri, string name) { return Attr (e, name, namespaceUri); }
			public int AttributeCount { get { return e.Attributes ().Count (); } }
		}
	}
}

namespace Android.Views
{
	public class InflateException : Java.Lang.RuntimeException
	{
		public InflateException (string message) : base (message) { }
		/// <summary>
		/// The inner exception is dropped, unlike Android, where it becomes the cause.
		/// </summary>
		public InflateException (string message, Exception inner) : base (message) { }
	}
}

namespace Java.IO
{
	public class FileNotFoundException : Java.Lang.Exception
	{
		public FileNotFoundException (string message) : base (message) { }
	}
}
