// Stands in for Android.Text and its Style, Method, Util and Format packages: text with spans kept as given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Graphics;

namespace Android.Text
{
	public interface ITextWatcher : Android.Runtime.IJavaObject
	{
		void BeforeTextChanged (Java.Lang.ICharSequence s, int start, int count, int after);
		void OnTextChanged (Java.Lang.ICharSequence s, int start, int before, int count);
		void AfterTextChanged (IEditable s);
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (IEnumerable<char> text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs (IEditable editable) { Editable = editable; }
		public IEditable Editable { get; }
	}

	public interface ISpanned : Java.Lang.ICharSequence { }
	public interface ISpannable : ISpanned { void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags); }
	public interface IEditable : ISpannable { }

	[Flags]
	public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18 }

	/// <summary>Text with spans: the text is kept, the spans listed.</summary>
	public class SpannableStringBuilder : Java.Lang.Object, IEditable
	{
		readonly System.Text.StringBuilder text;
		public readonly List<Java.Lang.Object> Spans = new List<Java.Lang.Object> ();
		public SpannableStringBuilder () { text = new System.Text.StringBuilder (); }
		public SpannableStringBuilder (string s) { text = new System.Text.StringBuilder (s ?? ""); }
		public SpannableStringBuilder (Java.Lang.ICharSequence s) : this (s?.ToString ()) { }
		/// <summary>
		/// Only the span object is recorded: start, end and flags are dropped, so unlike Android no
		/// span ranges are kept and nothing can be asked for by position.
		/// </summary>
		public void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags) { Spans.Add (what); }
		public SpannableStringBuilder Append (string s) { text.Append (s); return this; }
		/// <summary>
		/// Appending another builder copies its spans as a plain list, without the range shift
		/// Android applies to the appended text's spans.
		/// </summary>
		public SpannableStringBuilder Append (Java.Lang.ICharSequence s) { text.Append (s?.ToString ()); if (s is SpannableStringBuilder b) Spans.AddRange (b.Spans); return this; }
		public int Length () { return text.Length; }
		public char CharAt (int index) { return text [index]; }
		public IEnumerator<char> GetEnumerator () { return text.ToString ().GetEnumerator (); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () { return GetEnumerator (); }
		public override string ToString () { return text.ToString (); }
	}

	public class SpannableString : SpannableStringBuilder
	{
		public SpannableString (string s) : base (s) { }
		public SpannableString (Java.Lang.ICharSequence s) : base (s) { }
	}

	/// <summary>HTML to text: tags dropped, line breaks kept, entities decoded.</summary>
	public static class Html
	{
		/// <summary>
		/// Unlike Android, which turns tags such as b, i and a into style and URL spans, this stub
		/// gives plain text with no spans at all.
		/// </summary>
		public static ISpanned FromHtml (string source)
		{
			var s = source ?? "";
			s = Regex.Replace (s, @"<\s*br\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
			s = Regex.Replace (s, @"<\s*/\s*(p|div|li|h\d)\s*>", "\n\n", RegexOptions.IgnoreCase);
			s = Regex.Replace (s, @"<[^>]*>", "");
			s = System.Net.WebUtility.HtmlDecode (s);
			return new SpannableStringBuilder (s.Trim ());
		}
	}

	public class TextPaint : Paint
	{
		public Color LinkColor { get; set; }
		public int BgColor { get; set; }
	}

	public static class TextUtils
	{
		public static bool IsEmpty (string s) { return string.IsNullOrEmpty (s); }
		public enum TruncateAt { End = 2, Middle = 1, Start = 0, Marquee = 3 }
	}

	[Flags]
	public enum InputTypes { ClassText = 1, TextVariationPassword = 128, TextVariationEmailAddress = 32, ClassNumber = 2, ClassPhone = 3, TextFlagMultiLine = 131072 }
}

namespace Android.Text.Style
{
	public abstract class CharacterStyle : Java.Lang.Object
	{
		public virtual void UpdateDrawState (TextPaint tp) { }
	}

	public abstract class MetricAffectingSpan : CharacterStyle
	{
		public virtual void UpdateMeasureState (TextPaint p) { }
	}

	public class TypefaceSpan : MetricAffectingSpan
	{
		public TypefaceSpan (string family) { Family = family; }
		public string Family { get; }
	}

	public class ForegroundColorSpan : CharacterStyle
	{
		public ForegroundColorSpan (Color color) { ForegroundColor = color; }
		public Color ForegroundColor { get; }
	}

	public abstract class ClickableSpan : CharacterStyle
	{
		public abstract void OnClick (Android.Views.View widget);
	}

	public class URLSpan : ClickableSpan
	{
		public URLSpan (string url) { URL = url; }
		public string URL { get; }
		public override void OnClick (Android.Views.View widget) { widget.Context.StartActivity (new Android.Content.Intent (Android.Content.Intent.ActionView, Android.Net.Uri.Parse (URL))); }
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod : Android.Runtime.IJavaObject { }
	public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
	{
		public static IMovementMethod Instance { get; } = new LinkMovementMethod ();
	}
}

namespace Android.Text.Util
{
	[Flags]
	public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }

	/// <summary>Finds the links in a TextView's text and records them as spans.</summary>
	public static class Linkify
	{
		public static bool AddLinks (Android.Widget.TextView text, MatchOptions mask)
		{
			// The mask is ignored, unlike Android: every call matches the same pattern of web URLs
			// and email addresses, and phone numbers are never linked.
			var matches = Regex.Matches (text.Text ?? "", @"(https?://\S+|www\.\S+|[\w.+-]+@[\w-]+\.[\w.]+)");
			if (matches.Count == 0) return false;
			var b = new SpannableStringBuilder (text.Text);
			foreach (Match m in matches) b.SetSpan (new Android.Text.Style.URLSpan (m.Value), m.Index, m.Index + m.Length, SpanTypes.ExclusiveExclusive);
			text.TextFormatted = b;
			return true;
		}
	}
}

namespace Android.Text.Format
{
	/// <summary>Nothing of this package is called; the type lets the app's using compile.</summary>
	public static class FormatMarker { }
}
