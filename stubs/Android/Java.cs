// Stands in for the Java class library as bound by Xamarin.Android (Java.Lang, Java.Util, Java.IO, Java.Text, Java.Security).
using System;
using System.Collections.Generic;

namespace Java.Lang
{
	/// <summary>Base of every bound Java type: here a plain .NET object with a Class name.</summary>
	public class Object : Android.Runtime.IJavaObject, IDisposable
	{
		public Object () { }
		public Object (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
		/// <summary>
		/// The handle is always zero, since no Java object stands behind this one.
		/// </summary>
		public IntPtr Handle { get { return IntPtr.Zero; } }
		public Class Class { get { return new Class (GetType ()); } }
		public void Dispose () { Dispose (true); }
		protected virtual void Dispose (bool disposing) { }
		public static implicit operator Object (string value) { return value == null ? null : new String (value); }
		public static implicit operator Object (int value) { return new Integer (value); }
		public static implicit operator Object (long value) { return new Long (value); }
		public static implicit operator Object (bool value) { return new Boolean (value); }
		public static explicit operator string (Object value) { return value == null ? null : value.ToString (); }
		public static explicit operator int (Object value) { return ((Integer)value).Value; }
		public static explicit operator long (Object value) { return ((Long)value).Value; }
		public static explicit operator bool (Object value) { return ((Boolean)value).Value; }
	}

	public class Class : Object
	{
		readonly Type type;
		public Class (Type type) { this.type = type; }
		public string Name { get { return type.FullName; } }
		public string SimpleName { get { return type.Name; } }
		public override string ToString () { return "class " + Name; }
	}

	public interface ICharSequence : Android.Runtime.IJavaObject, IEnumerable<char>
	{
		int Length ();
		char CharAt (int index);
	}

	public sealed class String : Object, ICharSequence
	{
		readonly string value;
		public String (string value) { this.value = value ?? ""; }
		public int Length () { return value.Length; }
		public char CharAt (int index) { return value [index]; }
		public IEnumerator<char> GetEnumerator () { return value.GetEnumerator (); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () { return value.GetEnumerator (); }
		public override string ToString () { return value; }
		public override bool Equals (object obj) { return obj is String s && s.value == value; }
		public override int GetHashCode () { return value.GetHashCode (); }
	}

	public sealed class Integer : Object
	{
		public int Value { get; }
		public Integer (int value) { Value = value; }
		public int IntValue () { return Value; }
		public override string ToString () { return Value.ToString (); }
		public override bool Equals (object obj) { return obj is Integer i && i.Value == Value; }
		public override int GetHashCode () { return Value; }
	}

	public sealed class Long : Object
	{
		public long Value { get; }
		public Long (long value) { Value = value; }
		/// <summary>
		/// Long and Boolean do not override Equals, so two equal values compare unequal unless they
		/// are the same object. Java's Long and Boolean compare by value.
		/// </summary>
		public override string ToString () { return Value.ToString (); }
	}

	public sealed class Boolean : Object
	{
		public bool Value { get; }
		public Boolean (bool value) { Value = value; }
		public override string ToString () { return Value ? "true" : "false"; }
	}

	public class Throwable : System.Exception
	{
		public Throwable () { }
		public Throwable (string message) : base (message) { }
		public Throwable (string message, System.Exception inner) : base (message, inner) { }
	}

	public class Exception : Throwable
	{
		public Exception () { }
		public Exception (string message) : base (message) { }
		public Exception (string message, System.Exception inner) : base (message, inner) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException () { }
		public RuntimeException (string message) : base (message) { }
	}

	public interface IRunnable : Android.Runtime.IJavaObject
	{
		void Run ();
	}

	/// <summary>Wraps an Action as a Java Runnable.</summary>
	public class Runnable : Object, IRunnable
	{
		readonly Action action;
		public Runnable (Action action) { this.action = action; }
		public void Run () { action?.Invoke (); }
	}

	public static class JavaSystem
	{
		public static long CurrentTimeMillis () { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds (); }
	}
}

namespace Java.Util
{
	public enum CalendarField { Era = 0, Year = 1, Month = 2, Date = 5, DayOfMonth = 5, HourOfDay = 11, Minute = 12, Second = 13, Millisecond = 14 }

	/// <summary>A calendar over a local DateTime (months 0-based as in Java).</summary>
	public class Calendar : Java.Lang.Object
	{
		DateTime time = DateTime.Now;
		public static Calendar Instance { get { return new Calendar (); } }
		public long TimeInMillis {
			get { return new DateTimeOffset (time).ToUnixTimeMilliseconds (); }
			set { time = DateTimeOffset.FromUnixTimeMilliseconds (value).LocalDateTime; }
		}
		public void Set (CalendarField field, int value)
		{
			switch (field) {
			case CalendarField.Year: time = time.AddYears (value - time.Year); break;
			// AddMonths clamps the day, whereas Java's lenient Calendar rolls over. For example,
			// on 31 January, Set(Month, 1) gives the last day of February, where Java gives an
			// early day in March.
			case CalendarField.Month: time = time.AddMonths (value - (time.Month - 1)); break;
			case CalendarField.Date: time = time.AddDays (value - time.Day); break;
			case CalendarField.HourOfDay: time = time.AddHours (value - time.Hour); break;
			case CalendarField.Minute: time = time.AddMinutes (value - time.Minute); break;
			case CalendarField.Second: time = time.AddSeconds (value - time.Second); break;
			case CalendarField.Millisecond: time = time.AddMilliseconds (value - time.Millisecond); break;
			}
		}
		public void Set (int year, int month, int date, int hourOfDay, int minute, int second)
		{
			// Milliseconds become 0 here, whereas Java's set with these six fields leaves the
			// millisecond field as it was.
			time = new DateTime (year, 1, 1, 0, 0, 0, DateTimeKind.Local).AddMonths (month).AddDays (date - 1).AddHours (hourOfDay).AddMinutes (minute).AddSeconds (second);
		}
		public int Get (CalendarField field)
		{
			switch (field) {
			case CalendarField.Year: return time.Year;
			case CalendarField.Month: return time.Month - 1;
			case CalendarField.Date: return time.Day;
			case CalendarField.HourOfDay: return time.Hour;
			case CalendarField.Minute: return time.Minute;
			case CalendarField.Second: return time.Second;
			// Millisecond and Era always read as 0 here. Add likewise ignores Millisecond.
			default: return 0;
			}
		}
		public void Add (CalendarField field, int amount)
		{
			switch (field) {
			case CalendarField.Year: time = time.AddYears (amount); break;
			case CalendarField.Month: time = time.AddMonths (amount); break;
			case CalendarField.Date: time = time.AddDays (amount); break;
			case CalendarField.HourOfDay: time = time.AddHours (amount); break;
			case CalendarField.Minute: time = time.AddMinutes (amount); break;
			case CalendarField.Second: time = time.AddSeconds (amount); break;
			}
		}
	}
}

namespace Java.IO
{
	/// <summary>A path on the device's disk.</summary>
	public class File : Java.Lang.Object
	{
		public File (string path) { Path = path; }
		public File (File dir, string name) { Path = System.IO.Path.Combine (dir.Path, name); }
		public File (string dir, string name) { Path = System.IO.Path.Combine (dir, name); }
		public string Path { get; }
		public string AbsolutePath { get { return System.IO.Path.GetFullPath (Path); } }
		public string Name { get { return System.IO.Path.GetFileName (Path); } }
		public bool Exists () { return System.IO.File.Exists (Path) || System.IO.Directory.Exists (Path); }
		public bool IsDirectory { get { return System.IO.Directory.Exists (Path); } }
		/// <summary>
		/// This always returns true. Java's mkdirs returns false when the directory already exists.
		/// </summary>
		public bool Mkdirs () { System.IO.Directory.CreateDirectory (Path); return true; }
		public bool Mkdir () { return Mkdirs (); }
		/// <summary>
		/// This always returns true, and it deletes a non-empty directory with all its contents.
		/// Java's delete returns false for a non-empty directory or a missing path.
		/// </summary>
		public bool Delete () { if (System.IO.File.Exists (Path)) System.IO.File.Delete (Path); else if (System.IO.Directory.Exists (Path)) System.IO.Directory.Delete (Path, true); return true; }
		public long Length () { return System.IO.File.Exists (Path) ? new System.IO.FileInfo (Path).Length : 0; }
		/// <summary>
		/// A path that is not a directory throws here, where Java's listFiles returns null.
		/// </summary>
		public File[] ListFiles () { var l = new List<File> (); foreach (var p in System.IO.Directory.GetFileSystemEntries (Path)) l.Add (new File (p)); return l.ToArray (); }
		public override string ToString () { return Path; }
	}

	public class OutputStream : Java.Lang.Object
	{
		protected readonly System.IO.MemoryStream buffer = new System.IO.MemoryStream ();
		public virtual void Write (byte[] data) { buffer.Write (data, 0, data.Length); }
		public virtual void Write (byte[] data, int offset, int length) { buffer.Write (data, offset, length); }
		public virtual void Flush () { }
		public virtual void Close () { }
	}

	public class ByteArrayOutputStream : OutputStream
	{
		public ByteArrayOutputStream () { }
		public ByteArrayOutputStream (int size) { }
		public byte[] ToByteArray () { return buffer.ToArray (); }
		public int Size () { return (int)buffer.Length; }
	}
}

namespace Java.Text
{
	public abstract class DateFormat : Java.Lang.Object
	{
		public abstract string Format (Java.Util.Date date);
	}

	/// <summary>Formats dates with the Java pattern read as a .NET one (the patterns the app gives mean the same in both).</summary>
	public class SimpleDateFormat : DateFormat
	{
		readonly string pattern;
		public SimpleDateFormat (string pattern) { this.pattern = pattern; }
		public override string Format (Java.Util.Date date) { return date.Value.ToString (pattern); }
	}
}

namespace Java.Util
{
	public class Date : Java.Lang.Object
	{
		public Date () { Value = DateTime.Now; }
		public DateTime Value { get; }
	}
}

namespace Java.Security
{
	/// <summary>Nothing of this package is called; the type lets the app's using compile.</summary>
	public static class SecurityMarker { }
}
