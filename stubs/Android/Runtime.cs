// Stands in for Xamarin.Android's binding runtime (Android.Runtime) and Android.Util.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	public static class Extensions
	{
		/// <summary>Java's checked cast: here the .NET cast (null stays null).</summary>
		public static TResult JavaCast<TResult> (this IJavaObject instance) where TResult : class, IJavaObject
		{
			return instance == null ? null : (TResult)(object)instance;
		}
	}

	[AttributeUsage (AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage (AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers { get; set; }
		public bool Conditional { get; set; }
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute { }

	/// <summary>A Java list: a .NET list of objects.</summary>
	public class JavaList<T> : List<T>, IJavaObject
	{
		public JavaList () { }
		public JavaList (IEnumerable<T> items) : base (items) { }
		public IntPtr Handle { get { return IntPtr.Zero; } }
		public void Dispose () { }
	}
}

namespace Android.Util
{
	/// <summary>The attributes of a layout element, as the inflater read them.</summary>
	public interface IAttributeSet
	{
		string GetAttributeValue (string namespaceUri, string name);
		int AttributeCount { get; }
	}

	public static class Log
	{
		static void Write (string level, string tag, string msg) { Console.Error.WriteLine (level + "/" + tag + ": " + msg); }
		/// <summary>
		/// Android's Log methods return the number of bytes written, but these always return 0, and
		/// every level goes to standard error as level/tag: message.
		/// </summary>
		public static int Info (string tag, string msg) { Write ("I", tag, msg); return 0; }
		public static int Warn (string tag, string msg) { Write ("W", tag, msg); return 0; }
		public static int Error (string tag, string msg) { Write ("E", tag, msg); return 0; }
		public static int Debug (string tag, string msg) { Write ("D", tag, msg); return 0; }
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density = 2f;
		public float ScaledDensity = 2f;
		public int DensityDpi = 320;
		public int WidthPixels = 1080;
		public int HeightPixels = 1920;
		public float Xdpi = 320f;
		public float Ydpi = 320f;
	}

	public static class TypedValue
	{
		public static float ApplyDimension (ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit) {
			case ComplexUnitType.Dip: return value * metrics.Density;
			case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
			// Pt, In and Mm come back unscaled here. Android multiplies by Xdpi/72, Xdpi and
			// Xdpi/25.4, so 10 pt gives 10 here but about 44.4 on Android with Xdpi 320.
			default: return value;
			}
		}
	}
}
