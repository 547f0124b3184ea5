// Stands in for Android.Graphics, Android.Graphics.Drawables(.Shapes) and Android.Renderscripts: values are kept, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.Graphics
{
	/// <summary>A scale-and-translate transform, kept as its numbers.</summary>
	public class Matrix : Java.Lang.Object
	{
		public float ScaleX { get; private set; } = 1;
		public float ScaleY { get; private set; } = 1;
		public float TranslateX { get; private set; }
		public float TranslateY { get; private set; }
		public void Reset () { ScaleX = ScaleY = 1; TranslateX = TranslateY = 0; }
		public bool PostScale (float sx, float sy) { ScaleX *= sx; ScaleY *= sy; TranslateX *= sx; TranslateY *= sy; return true; }
		public bool PostTranslate (float dx, float dy) { TranslateX += dx; TranslateY += dy; return true; }
	}

	/// <summary>An ARGB colour.</summary>
	public struct Color : IEquatable<Color>
	{
		readonly int argb;
		public Color (int argb) { this.argb = argb; }
		public Color (byte r, byte g, byte b) : this (255, r, g, b) { }
		public Color (int r, int g, int b, int a) { argb = (a << 24) | ((r & 255) << 16) | ((g & 255) << 8) | (b & 255); }
		Color (int a, int r, int g, int b, bool _) { argb = (a << 24) | ((r & 255) << 16) | ((g & 255) << 8) | (b & 255); }
		public byte A { get { return (byte)(argb >> 24); } }
		public byte R { get { return (byte)(argb >> 16); } }
		public byte G { get { return (byte)(argb >> 8); } }
		public byte B { get { return (byte)argb; } }
		public int ToArgb () { return argb; }
		public static Color Argb (int a, int r, int g, int b) { return new Color (a, r, g, b, true); }
		public static Color Rgb (int r, int g, int b) { return new Color (255, r, g, b, true); }
		public static Color ParseColor (string s)
		{
			if (s == null || !s.StartsWith ("#")) throw new ArgumentException ("Unknown color");
			var hex = s.Substring (1);
			// A three-digit "#RGB" is expanded here, and colour names such as "red" are rejected.
			// Android's parseColor does the opposite: it throws on three digits and accepts a set
			// of names.
			if (hex.Length == 3) hex = "" + hex [0] + hex [0] + hex [1] + hex [1] + hex [2] + hex [2];
			if (hex.Length == 6) hex = "FF" + hex;
			if (hex.Length != 8) throw new ArgumentException ("Unknown color");
			return new Color ((int)uint.Parse (hex, NumberStyles.HexNumber));
		}
		public static explicit operator int (Color c) { return c.argb; }
		public static bool operator == (Color a, Color b) { return a.argb == b.argb; }
		public static bool operator != (Color a, Color b) { return a.argb != b.argb; }
		public bool Equals (Color other) { return argb == other.argb; }
		public override bool Equals (object obj) { return obj is Color c && c.argb == argb; }
		public override int GetHashCode () { return argb; }
		public override string ToString () { return "#" + ((uint)argb).ToString ("X8"); }

		public static Color Black { get { return Rgb (0, 0, 0); } }
		public static Color White { get { return Rgb (255, 255, 255); } }
		public static Color Transparent { get { return new Color (0); } }
		public static Color LightGray { get { return Rgb (0xCC, 0xCC, 0xCC); } }
		public static Color Gray { get { return Rgb (0x88, 0x88, 0x88); } }
		public static Color DarkGray { get { return Rgb (0x44, 0x44, 0x44); } }
		public static Color Red { get { return Rgb (255, 0, 0); } }
		public static Color Orange { get { return Rgb (255, 165, 0); } }
	}

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	/// <summary>A font, known by the asset path or family it came from.</summary>
	public class Typeface : Java.Lang.Object
	{
		Typeface (string name, TypefaceStyle style) { Name = name; Style = style; }
		public string Name { get; }
		public TypefaceStyle Style { get; }
		public static Typeface Default { get; } = new Typeface ("sans-serif", TypefaceStyle.Normal);
		public static Typeface DefaultBold { get; } = new Typeface ("sans-serif", TypefaceStyle.Bold);
		/// <summary>
		/// The asset is never opened, so a missing font still gives a Typeface. Android throws when
		/// the font asset is not found.
		/// </summary>
		public static Typeface CreateFromAsset (Android.Content.Res.AssetManager assets, string path) { return new Typeface (path, TypefaceStyle.Normal); }
		public static Typeface Create (string familyName, TypefaceStyle style) { return new Typeface (familyName, style); }
		public static Typeface Create (Typeface family, TypefaceStyle style) { return new Typeface (family?.Name, style); }
		public override string ToString () { return Name; }
	}

	/// <summary>A bitmap: its size, and the file or URL it came from if any. Pixels are not kept.</summary>
	public class Bitmap : Java.Lang.Object
	{
		public Bitmap (int width, int height, Config config) { Width = width; Height = height; config_ = config; }
		readonly Config config_;
		public int Width { get; }
		public int Height { get; }
		public string Source { get; set; }
		public bool IsRecycled { get; private set; }
		/// <summary>
		/// This always counts 4 bytes a pixel, even for Rgb565, where Android counts 2.
		/// </summary>
		public int ByteCount { get { return Width * Height * 4; } }
		public Config GetConfig () { return config_; }
		public void Recycle () { IsRecycled = true; }
		public static Bitmap CreateBitmap (Bitmap source) { return new Bitmap (source.Width, source.Height, source.config_) { Source = source.Source }; }
		public static Bitmap CreateBitmap (int width, int height, Config config) { return new Bitmap (width, height, config); }
		/// <summary>
		/// The region is not checked against the source. Android throws when x + width or y +
		/// height falls outside the source bitmap.
		/// </summary>
		public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height) { return new Bitmap (width, height, source.config_) { Source = source.Source }; }
		public static Bitmap CreateScaledBitmap (Bitmap src, int dstWidth, int dstHeight, bool filter) { return new Bitmap (dstWidth, dstHeight, src.config_) { Source = src.Source }; }
		/// <summary>Writes a placeholder image file of the asked format (its signature; a JPEG with its JFIF header).</summary>
		public bool Compress (CompressFormat format, int quality, System.IO.Stream stream)
		{
			// The quality is ignored, and the same bytes are written for any bitmap.
			var bytes = format == CompressFormat.Png ? new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A } : new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0x00, 0x01, 0x01, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00, 0xFF, 0xD9 };
			stream.Write (bytes, 0, bytes.Length);
			return true;
		}

		public sealed class Config : Java.Lang.Object
		{
			readonly string name;
			Config (string name) { this.name = name; }
			public static readonly Config Argb8888 = new Config ("ARGB_8888");
			public static readonly Config Rgb565 = new Config ("RGB_565");
			public override string ToString () { return name; }
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			readonly string name;
			CompressFormat (string name) { this.name = name; }
			public static readonly CompressFormat Jpeg = new CompressFormat ("JPEG");
			public static readonly CompressFormat Png = new CompressFormat ("PNG");
			public override string ToString () { return name; }
		}
	}

	public static class BitmapFactory
	{
		/// <summary>
		/// Only the file's existence is checked, and the size is always 100 by 100. A file that is
		/// not an image still gives a bitmap, where Android returns null and reports the real size.
		/// </summary>
		public static Bitmap DecodeFile (string path) { return System.IO.File.Exists (path) ? new Bitmap (100, 100, Bitmap.Config.Argb8888) { Source = path } : null; }
		public static Bitmap DecodeResource (Android.Content.Res.Resources res, int id) { return new Bitmap (100, 100, Bitmap.Config.Argb8888) { Source = Android.Content.Res.Resources.DrawableName (id) }; }
		public static Bitmap DecodeStream (System.IO.Stream stream) { return stream == null ? null : new Bitmap (100, 100, Bitmap.Config.Argb8888); }
		/// <summary>
		/// The bytes are never read. Any positive length gives a bitmap, where Android returns null
		/// for data it cannot decode.
		/// </summary>
		public static Bitmap DecodeByteArray (byte[] data, int offset, int length) { return length > 0 ? new Bitmap (100, 100, Bitmap.Config.Argb8888) : null; }
	}

	/// <summary>A canvas over a bitmap: drawing calls do nothing.</summary>
	public class Canvas : Java.Lang.Object
	{
		readonly Bitmap bitmap;
		public Canvas () { }
		public Canvas (Bitmap bitmap) { this.bitmap = bitmap; }
		public int Width { get { return bitmap?.Width ?? 0; } }
		public int Height { get { return bitmap?.Height ?? 0; } }
		public void DrawCircle (float cx, float cy, float radius, Paint paint) { }
		public void DrawRect (Rect r, Paint paint) { }
		public void DrawRect (float left, float top, float right, float bottom, Paint paint) { }
		public void DrawRect (RectF r, Paint paint) { }
		public void DrawRoundRect (RectF rect, float rx, float ry, Paint paint) { }
		public void DrawBitmap (Bitmap bitmap, float left, float top, Paint paint) { }
		public void DrawBitmap (Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
		public void DrawBitmap (Bitmap bitmap, Rect src, RectF dst, Paint paint) { }
		public void DrawColor (Color color) { }
		public void DrawARGB (int a, int r, int g, int b) { }
		/// <summary>
		/// Both Save overloads always return 1, and Restore does nothing. On Android each Save
		/// returns a growing save count, and a Restore without a matching Save throws.
		/// </summary>
		public int Save (SaveFlags flags) { return 1; }
		public int Save () { return 1; }
		public void Restore () { }
		public void Scale (float sx, float sy) { }
		public void Translate (float dx, float dy) { }
	}

	[Flags]
	public enum SaveFlags { Matrix = 1, Clip = 2, All = 31 }

	[Flags]
	public enum PaintFlags { AntiAlias = 1, UnderlineText = 8, StrikeThruText = 16 }

	public class Paint : Java.Lang.Object
	{
		public Paint () { }
		public Paint (PaintFlags flags) { Flags = flags; }
		public PaintFlags Flags { get; set; }
		public Color Color { get; set; }
		public bool AntiAlias { get; set; }
		public bool FilterBitmap { get; set; }
		public bool Dither { get; set; }
		public float StrokeWidth { get; set; }
		public float TextSize { get; set; }
		public bool UnderlineText { get; set; }
		public bool FakeBoldText { get; set; }
		public float TextSkewX { get; set; }
		public Typeface Typeface { get; private set; }
		public Style PaintStyle { get; private set; }
		public Shader Shader { get; private set; }
		public void SetStyle (Style style) { PaintStyle = style; }
		public Shader SetShader (Shader shader) { Shader = shader; return shader; }
		public Typeface SetTypeface (Typeface tf) { Typeface = tf; return tf; }
		public ColorFilter SetColorFilter (ColorFilter filter) { return filter; }
		public Xfermode SetXfermode (Xfermode mode) { return mode; }
		public void SetARGB (int a, int r, int g, int b) { Color = Color.Argb (a, r, g, b); }

		public sealed class Style : Java.Lang.Object
		{
			readonly string name;
			Style (string name) { this.name = name; }
			public static readonly Style Fill = new Style ("FILL");
			public static readonly Style Stroke = new Style ("STROKE");
			public static readonly Style FillAndStroke = new Style ("FILL_AND_STROKE");
			public override string ToString () { return name; }
		}
	}

	public class ColorFilter : Java.Lang.Object { }
	public class PorterDuffColorFilter : ColorFilter { public PorterDuffColorFilter (Color color, PorterDuff.Mode mode) { } }
	public class Xfermode : Java.Lang.Object { }
	public class PorterDuffXfermode : Xfermode { public PorterDuffXfermode (PorterDuff.Mode mode) { } }

	public class PorterDuff : Java.Lang.Object
	{
		public sealed class Mode : Java.Lang.Object
		{
			readonly string name;
			Mode (string name) { this.name = name; }
			public static readonly Mode SrcAtop = new Mode ("SRC_ATOP");
			public static readonly Mode SrcIn = new Mode ("SRC_IN");
			public static readonly Mode Multiply = new Mode ("MULTIPLY");
			public static readonly Mode Clear = new Mode ("CLEAR");
			public override string ToString () { return name; }
		}
	}

	public class Shader : Java.Lang.Object
	{
		public sealed class TileMode : Java.Lang.Object
		{
			TileMode () { }
			public static readonly TileMode Clamp = new TileMode ();
			public static readonly TileMode Repeat = new TileMode ();
			public static readonly TileMode Mirror = new TileMode ();
		}
	}

	public class BitmapShader : Shader
	{
		public BitmapShader (Bitmap bitmap, TileMode tileX, TileMode tileY) { }
	}

	public class Rect : Java.Lang.Object
	{
		public int Left, Top, Right, Bottom;
		public Rect () { }
		public Rect (int left, int top, int right, int bottom) { Set (left, top, right, bottom); }
		public void Set (int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public int Width () { return Right - Left; }
		public int Height () { return Bottom - Top; }
	}

	public class RectF : Java.Lang.Object
	{
		public float Left, Top, Right, Bottom;
		public RectF () { }
		public RectF (float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public RectF (Rect r) : this (r.Left, r.Top, r.Right, r.Bottom) { }
	}

	public class Point : Java.Lang.Object
	{
		public int X, Y;
		public Point () { }
		public Point (int x, int y) { X = x; Y = y; }
	}

	/// <summary>An animated GIF: its frames are not decoded; it reports a fixed size and duration.</summary>
	public class Movie : Java.Lang.Object
	{
		public static Movie DecodeStream (System.IO.Stream stream) { return stream == null ? null : new Movie (); }
		public static Movie DecodeByteArray (byte[] data, int offset, int length) { return length > 0 ? new Movie () : null; }
		public int Width () { return 100; }
		public int Height () { return 100; }
		public int Duration () { return 1000; }
		public bool SetTime (int relativeMilliseconds) { return true; }
		public void Draw (Canvas canvas, float x, float y, Paint paint) { }
	}
}

namespace Android.Graphics.Drawables
{
	/// <summary>A drawable: the resource id or URL it stands for, its bounds and colour filter.</summary>
	public class Drawable : Java.Lang.Object
	{
		public int ResourceId { get; set; }
		public string Url { get; set; }
		public Rect Bounds { get; set; } = new Rect ();
		/// <summary>The drawable shown in the current state (a state list's default item).</summary>
		public virtual Drawable Current { get { return this; } }
		/// <summary>A picture loaded from a URL is 100 by 100, as BitmapFactory decodes one; others have no size.</summary>
		public virtual int IntrinsicWidth { get { return Url != null ? 100 : 0; } }
		/// <summary>
		/// A drawable with no URL reports 0 for both sizes, where Android's default for a drawable
		/// with no size is -1.
		/// </summary>
		public virtual int IntrinsicHeight { get { return Url != null ? 100 : 0; } }
		public int Alpha { get; set; } = 255;
		public Color? ColorFilter { get; private set; }
		public void SetBounds (int left, int top, int right, int bottom) { Bounds.Set (left, top, right, bottom); }
		public void SetColorFilter (Color color, PorterDuff.Mode mode) { ColorFilter = color; }
		/// <summary>
		/// This filter is dropped, so the ColorFilter property keeps its earlier value.
		/// </summary>
		public void SetColorFilter (ColorFilter filter) { }
		public void ClearColorFilter () { ColorFilter = null; }
		public virtual void Draw (Canvas canvas) { }
		public Drawable Mutate () { return this; }
		public virtual ConstantState GetConstantState () { return new ConstantState (this); }
		public void SetAlpha (int alpha) { Alpha = alpha; }

		public class ConstantState : Java.Lang.Object
		{
			readonly Drawable d;
			protected internal ConstantState (Drawable d) { this.d = d; }
			/// <summary>
			/// The new drawable is always a plain Drawable carrying only ResourceId and Url.
			/// Bounds, alpha, colour filter and subclass are lost. Android returns a drawable of
			/// the same kind.
			/// </summary>
			public Drawable NewDrawable () { return new Drawable { ResourceId = d.ResourceId, Url = d.Url }; }
			public override bool Equals (object obj) { return obj is ConstantState c && c.d.ResourceId == d.ResourceId && c.d.Url == d.Url; }
			public override int GetHashCode () { return d.ResourceId; }
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable (Color color) { Color = color; }
		public Color Color { get; set; }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable (Bitmap bitmap) { Bitmap = bitmap; }
		public BitmapDrawable (Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
	}

	public class GradientDrawable : Drawable
	{
		public Color Color { get; private set; }
		public void SetColor (Color color) { Color = color; }
		public void SetColor (int argb) { Color = new Color (argb); }
		public void SetStroke (int width, Color color) { }
		public void SetCornerRadius (float radius) { }
		public void SetShape (ShapeType shape) { }
	}

	public enum ShapeType { Rectangle = 0, Oval = 1 }

	/// <summary>Layers, found by their ids.</summary>
	public class LayerDrawable : Drawable
	{
		internal readonly List<KeyValuePair<int, Drawable>> layers = new List<KeyValuePair<int, Drawable>> ();
		/// <summary>
		/// Every layer gets id 0, so FindDrawableByLayerId(0) returns the first layer. Android
		/// gives layers built from an array no id (-1).
		/// </summary>
		public LayerDrawable (Drawable[] layers) { foreach (var d in layers) this.layers.Add (new KeyValuePair<int, Drawable> (0, d)); }
		public int NumberOfLayers { get { return layers.Count; } }
		public Drawable GetDrawable (int index) { return layers [index].Value; }
		public Drawable FindDrawableByLayerId (int id) { foreach (var kv in layers) if (kv.Key == id) return kv.Value; return null; }
	}

	public class DrawableContainer : Drawable
	{
		internal readonly List<Drawable> children = new List<Drawable> ();
		internal int current;
		/// <summary>
		/// When no child is at the current index, the container returns itself, where Android
		/// returns null.
		/// </summary>
		public override Drawable Current { get { return current < children.Count ? children [current] : this; } }
		public override Drawable.ConstantState GetConstantState () { return new DrawableContainerState (this); }

		public class DrawableContainerState : Drawable.ConstantState
		{
			readonly DrawableContainer owner;
			internal DrawableContainerState (DrawableContainer owner) : base (owner) { this.owner = owner; }
			public Drawable[] GetChildren () { return owner.children.ToArray (); }
			public int ChildCount { get { return owner.children.Count; } }
		}
	}

	/// <summary>Drawables by state; the current one is the item with no state.</summary>
	public class StateListDrawable : DrawableContainer { }

	public class ShapeDrawable : Drawable
	{
		public ShapeDrawable () { }
		public ShapeDrawable (Android.Graphics.Drawables.Shapes.Shape shape) { Shape = shape; }
		public Android.Graphics.Drawables.Shapes.Shape Shape { get; set; }
		public Paint Paint { get; } = new Paint ();
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	public class Shape : Java.Lang.Object { }
	public class OvalShape : Shape { }
	public class RectShape : Shape { }
	public class RoundRectShape : RectShape
	{
		public RoundRectShape (float[] outerRadii, RectF inset, float[] innerRadii) { }
	}
}

namespace Android.Renderscripts
{
	using Android.Graphics;

	/// <summary>RenderScript: the blur runs as a copy (the bitmap keeps its source).</summary>
	public class RenderScript : Java.Lang.Object
	{
		public static RenderScript Create (Android.Content.Context context) { return new RenderScript (); }
		public void Destroy () { }
	}

	public class Element : Java.Lang.Object
	{
		public static Element U8_4 (RenderScript rs) { return new Element (); }
	}

	public class Allocation : Java.Lang.Object
	{
		Bitmap bitmap;
		public static Allocation CreateFromBitmap (RenderScript rs, Bitmap bitmap) { return new Allocation { bitmap = bitmap }; }
		/// <summary>
		/// The target bitmap is left untouched, Source included, where RenderScript copies the
		/// pixels into it.
		/// </summary>
		public void CopyTo (Bitmap b) { }
		public void Destroy () { }
	}

	public class ScriptIntrinsicBlur : Java.Lang.Object
	{
		public static ScriptIntrinsicBlur Create (RenderScript rs, Element e) { return new ScriptIntrinsicBlur (); }
		public void SetRadius (float radius) { }
		public void SetInput (Allocation input) { }
		public void ForEach (Allocation output) { }
		public void Destroy () { }
	}
}
