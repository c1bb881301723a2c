// Stand-in for the Android platform (Mono.Android): Android.Content, Content.PM and Content.Res as the app uses them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using AndroidDevice;
using static AndroidDevice.Device;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string AlarmService = "alarm", LocationService = "location", NotificationService = "notification",
			VibratorService = "vibrator", TelephonyService = "phone", InputMethodService = "input_method";

		public virtual Res.Resources Resources { get { return Dev.Resources; } }
		public virtual PM.PackageManager PackageManager { get { return Dev.PackageManager; } }
		public virtual string PackageName { get { return Dev.PackageName; } }
		public virtual Java.Lang.Object GetSystemService(string name) { return Dev.GetSystemService(name); }
		public virtual void StartActivity(Intent intent) { Dev.StartActivity(this, intent, -1); }
		public virtual ComponentName StartService(Intent service) { return Dev.StartService(service); }
		public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) { return Dev.BindService(service, conn, flags); }
		public virtual void UnbindService(IServiceConnection conn) { Dev.UnbindService(conn); }
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { return Dev.RegisterReceiver(this, receiver, filter); }
		public virtual void UnregisterReceiver(BroadcastReceiver receiver) { Dev.UnregisterReceiver(receiver); }
		/// <summary>
		/// The permission argument is ignored, so the intent goes to every matching receiver.
		/// Android delivers it only to receivers that hold that permission.
		/// </summary>
		public virtual void SendOrderedBroadcast(Intent intent, string receiverPermission) { Dev.SendBroadcast(intent, true); }
	}

	public class ContextWrapper : Context { }

	[Flags]
	public enum ActivityFlags
	{
		ClearWhenTaskReset = 0x80000, ExcludeFromRecents = 0x800000, ClearTop = 0x4000000,
		NewTask = 0x10000000, SingleTop = 0x20000000, NoHistory = 0x40000000
	}

	[Flags]
	public enum Bind { AutoCreate = 1 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW", ActionSend = "android.intent.action.SEND",
			ActionChooser = "android.intent.action.CHOOSER", ActionMain = "android.intent.action.MAIN",
			ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED",
			ExtraEmail = "android.intent.extra.EMAIL", ExtraSubject = "android.intent.extra.SUBJECT",
			ExtraText = "android.intent.extra.TEXT", ExtraIntent = "android.intent.extra.INTENT", ExtraTitle = "android.intent.extra.TITLE";

		internal Dictionary<string, object> ExtrasMap = new Dictionary<string, object>();

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
		/// <summary>
		/// The context is not used and no package is recorded, only the type. Android builds the
		/// component name from the context's package and the class.
		/// </summary>
		public Intent(Context packageContext, Type type) { ComponentType = type; }
		internal Intent(Intent o)
		{
			Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; ComponentType = o.ComponentType;
			ExtrasMap = new Dictionary<string, object>(o.ExtrasMap);
		}

		public string Action { get; set; }
		public Net.Uri Data { get; set; }
		public string Type { get; private set; }
		public ActivityFlags Flags { get; private set; }
		internal Type ComponentType;

		public Intent SetType(string type) { Type = type; return this; }
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public static Intent CreateChooser(Intent target, string title)
		{
			return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
		}

		Intent Put(string name, object value) { ExtrasMap[name] = value; return this; }
		public Intent PutExtra(string name, bool value) { return Put(name, value); }
		public Intent PutExtra(string name, int value) { return Put(name, value); }
		public Intent PutExtra(string name, long value) { return Put(name, value); }
		public Intent PutExtra(string name, string value) { return Put(name, value); }
		public Intent PutExtra(string name, string[] value) { return Put(name, value); }
		public Intent PutExtra(string name, byte[] value) { return Put(name, value); }
		public Intent PutExtra(string name, Intent value) { return Put(name, value); }

		T Get<T>(string name, T defaultValue) { return ExtrasMap.TryGetValue(name, out var v) && v is T t ? t : defaultValue; }
		public bool GetBooleanExtra(string name, bool defaultValue) { return Get(name, defaultValue); }
		public int GetIntExtra(string name, int defaultValue) { return Get(name, defaultValue); }
		public string GetStringExtra(string name) { return Get<string>(name, null); }
		public byte[] GetByteArrayExtra(string name) { return Get<byte[]>(name, null); }

		internal bool FilterEquals(Intent o)
		{
			return o.Action == Action && o.ComponentType == ComponentType && o.Type == Type && o.Data?.ToString() == Data?.ToString();
		}

		public override string ToString()
		{
			var parts = new List<string>();
			if (Action != null) parts.Add(Action);
			if (ComponentType != null) parts.Add(ComponentType.Name);
			if (Data != null) parts.Add(Data.ToString());
			if (Type != null) parts.Add("type=" + Type);
			foreach (var e in ExtrasMap)
			{
				var v = e.Value is string[] a ? "[" + string.Join(",", a) + "]" : e.Value is byte[] b ? b.Length + " bytes" : Convert.ToString(e.Value);
				if (v != null && v.Length > 60) v = v.Substring(0, 60) + "...";
				parts.Add(e.Key + "=" + v);
			}
			return string.Join(" ", parts);
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		public IntentFilter(string action) { Action = action; }
		public int Priority { get; set; }
		internal string Action;
	}

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
		public string PackageName { get; }
		public string ClassName { get; }
	}

	public interface IServiceConnection : Runtime.IJavaObject
	{
		void OnServiceConnected(ComponentName name, IBinder service);
		void OnServiceDisconnected(ComponentName name);
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		internal bool Aborted;
		public abstract void OnReceive(Context context, Intent intent);
		public void InvokeAbortBroadcast() { Aborted = true; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; } = true;
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public interface ISharedPreferences : Runtime.IJavaObject
	{
		string GetString(string key, string defValue);
		int GetInt(string key, int defValue);
		long GetLong(string key, long defValue);
		float GetFloat(string key, float defValue);
		bool GetBoolean(string key, bool defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor : Runtime.IJavaObject
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		bool Commit();
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum PackageInfoFlags { Activities = 1 }

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName;
		public int VersionCode;
		public string VersionName;
	}

	public class PackageManager : Java.Lang.Object
	{
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			var m = Dev.Manifest;
			// Only the app's own package is known, and the flags argument is ignored. A miss
			// throws InvalidOperationException here, unlike Android, which knows every installed
			// package and throws PackageManager.NameNotFoundException.
			if (packageName != m.Package) throw new InvalidOperationException("NameNotFoundException: " + packageName);
			return new PackageInfo { PackageName = m.Package, VersionCode = m.VersionCode, VersionName = m.VersionName };
		}
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
	}

	public class TypedArray : Java.Lang.Object
	{
		readonly string[] _values;
		internal TypedArray(params string[] values) { _values = values; }
		public string GetString(int index) { return _values[index]; }
	}
}
