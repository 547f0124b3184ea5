using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace CalvaZo.Android
{
	/// <summary>
	/// The app's typefaces from its assets, each loaded once and then shared.
	/// </summary>
	public static class FontFactory
	{
		static readonly Dictionary<string, Typeface> cache = new Dictionary<string, Typeface>();
		static readonly object syncObject = new object();

		public static Typeface GetGothamLight(Context context)
		{
			return GetFont(context, "fonts/Gotham-Light.otf");
		}

		public static Typeface GetGothamBook(Context context)
		{
			return GetFont(context, "fonts/Gotham-Book.otf");
		}

		public static Typeface GetGothamMedium(Context context)
		{
			return GetFont(context, "fonts/Gotham-Medium.otf");
		}

		public static Typeface GetGothamBold(Context context)
		{
			return GetFont(context, "fonts/Gotham-Bold.otf");
		}

		/// <summary>
		/// The icon font whose glyphs Strings.GetString returns.
		/// </summary>
		public static Typeface GetFontAwesome(Context context)
		{
			return GetFont(context, "fonts/fontawesome-webfont.ttf");
		}

		static Typeface GetFont(Context context, string path)
		{
			lock (syncObject) {
				Typeface typeface;
				if (!cache.TryGetValue(path, out typeface)) {
					try {
						typeface = Typeface.CreateFromAsset(context.Assets, path);
					} catch (System.Exception ex) {
						// A missing font file falls back to the system font.
						Utility.ExceptionHandler("FontFactory", "GetFont", ex);
						typeface = Typeface.Default;
					}
					cache[path] = typeface;
				}
				return typeface;
			}
		}
	}
}
