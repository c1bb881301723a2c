// Stand-in for the Android platform (Mono.Android): Java.Lang, Java.IO and Android.Runtime as the app uses them.
using System;
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
	public class Object : Android.Runtime.IJavaObject
	{
		public void Dispose() { Dispose(true); }
		/// <summary>
		/// Releases nothing in this stub, whereas Mono.Android's Java.Lang.Object frees the
		/// reference to its Java peer here.
		/// </summary>
		protected virtual void Dispose(bool disposing) { }
		public static implicit operator Object(int value) { return new Integer(value); }
		public static implicit operator Object(bool value) { return new Boolean(value); }
		public static implicit operator Object(string value) { return value == null ? null : new String(value); }
		public static explicit operator string(Object value) { return value?.ToString(); }
	}

	public interface ICharSequence : Android.Runtime.IJavaObject { }

	public sealed class String : Object, ICharSequence
	{
		readonly string _value;
		public String(string value) { _value = value; }
		public override string ToString() { return _value; }
		public override bool Equals(object o) { return o is String s && s._value == _value; }
		public override int GetHashCode() { return _value.GetHashCode(); }
	}

	public sealed class Integer : Object
	{
		readonly int _value;
		public Integer(int value) { _value = value; }
		public int IntValue() { return _value; }
		public override string ToString() { return _value.ToString(); }
		public override bool Equals(object o) { return o is Integer i && i._value == _value; }
		public override int GetHashCode() { return _value; }
	}

	/// <summary>
	/// Unlike Java's Boolean, whose equals compares values, this stub overrides neither Equals nor
	/// GetHashCode, so two separate instances holding true are not equal.
	/// </summary>
	public sealed class Boolean : Object
	{
		public static readonly Boolean True = new Boolean(true), False = new Boolean(false);
		readonly bool _value;
		public Boolean(bool value) { _value = value; }
		public bool BooleanValue() { return _value; }
		public override string ToString() { return _value ? "true" : "false"; }
	}

	public class ClassCastException : Exception
	{
		public ClassCastException(string message) : base(message) { }
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path) { Path = path; }
		public string Path { get; }
		public string AbsolutePath { get { return System.IO.Path.GetFullPath(Path); } }
	}

	public class IOException : Exception
	{
		public IOException(string message) : base(message) { }
	}
}

namespace Android.Runtime
{
	/// <summary>
	/// Carries no Handle in this stub, unlike Mono.Android's IJavaObject, which exposes the JNI
	/// handle of the Java peer.
	/// </summary>
	public interface IJavaObject : IDisposable { }

	public static class Extensions
	{
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			if (instance == null) return null;
			return instance as TResult ?? throw new InvalidCastException(instance.GetType() + " is not " + typeof(TResult));
		}
	}

	// A non-Java value carried where Java wants an object (what adapters hand out for plain .NET items).
	internal sealed class JavaObject : Java.Lang.Object
	{
		JavaObject(object instance) { Instance = instance; }
		public object Instance { get; }
		public override string ToString() { return Instance?.ToString(); }
		internal static Java.Lang.Object Wrap(object value) { return value == null ? null : value as Java.Lang.Object ?? new JavaObject(value); }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public string Name { get; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers { get; set; }
		public bool Conditional { get; set; }
	}

	public static class ResourceIdManager
	{
		static bool _done;

		// Runs the app's Resource.UpdateIdValues once, which hands resource ids to libraries (ZXing).
		public static void UpdateIdValues()
		{
			if (_done) return;
			_done = true;
			var asm = AndroidDevice.Device.Current?.AppAssembly;
			var assemblies = asm != null ? new[] { asm } : AppDomain.CurrentDomain.GetAssemblies();
			foreach (var a in assemblies)
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				var t = types.FirstOrDefault(x => x.Name == "Resource" && x.GetNestedType("Layout") != null && x.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static) != null);
				if (t != null) { t.GetMethod("UpdateIdValues").Invoke(null, null); return; }
			}
		}
	}
}

// Namespaces the app imports but takes nothing from.
namespace Android.Text.Style { internal static class None { } }
namespace Android.Text.Format { internal static class None { } }
namespace Android.Speech { internal static class None { } }
namespace Android.Webkit { internal static class None { } }
namespace Android.Database { internal static class None { } }
namespace Android.Database.Sqlite { internal static class None { } }
namespace Android.Views.Animations { internal static class None { } }
namespace Android.Provider { internal static class None { } }
