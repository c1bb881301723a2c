// Stand-in for the Android device: the main (UI) thread and its looper, the activity stack, services, broadcasts,
// resources read from the app's src/Resources, and the device parts the shell drives.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Views;
using Android.Widget;

namespace AndroidDevice
{
	public sealed partial class Device
	{
		public static Device Current { get; private set; }
		internal static Device Dev { get { return Current; } }
		internal static readonly Dictionary<string, string> Ringtones = new Dictionary<string, string> { { "Silent", "" }, { "Default notification sound", "content://settings/system/notification_sound" } };

		readonly Queue<Action> _queue = new Queue<Action>();
		readonly List<string> _events = new List<string>();
		readonly List<Activity> _stack = new List<Activity>();
		readonly Dictionary<Type, ServiceRec> _services = new Dictionary<Type, ServiceRec>();
		readonly HashSet<IServiceConnection> _bound = new HashSet<IServiceConnection>(); // registered at BindService, as on Android
		readonly List<(Context ctx, BroadcastReceiver r, IntentFilter f)> _receivers = new List<(Context, BroadcastReceiver, IntentFilter)>();
		readonly Dictionary<string, Java.Lang.Object> _system = new Dictionary<string, Java.Lang.Object>();
		readonly Stopwatch _uptime = Stopwatch.StartNew();
		Thread _ui;
		bool _executing, _quit;
		int _busy, _printed;
		/// <summary>
		/// The battery intent always reports level 80 of scale 100. Android reports the device's
		/// real charge.
		/// </summary>
		Intent _battery = new Intent(Intent.ActionBatteryChanged).PutExtra("level", 80).PutExtra("scale", 100);
		TaskCompletionSource<string> _scan;
		string _scanText;
		Manifest _manifest;

		public Assembly AppAssembly { get; }
		public string DataFolder { get; }
		internal Application App { get; } = new Application();
		internal ResTable Res { get; }
		internal Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
		internal Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();
		internal SharedPrefs Prefs { get; private set; }
		internal View Focused;
		internal long UptimeMillis { get { return _uptime.ElapsedMilliseconds; } }
		internal string PackageName { get { return Manifest.Package; } }
		internal Manifest Manifest { get { return _manifest ?? (_manifest = new Manifest(Path.Combine(Res.Dir, "..", "Properties", "AndroidManifest.xml"))); } }

		Device(Assembly app, string dataFolder)
		{
			AppAssembly = app;
			DataFolder = dataFolder;
			Res = new ResTable(app);
			_system["alarm"] = new AlarmManager();
			_system["location"] = new Android.Locations.LocationManager();
			_system["notification"] = new NotificationManager();
			_system["vibrator"] = new Android.OS.Vibrator();
			_system["phone"] = new Android.Telephony.TelephonyManager();
			_system["input_method"] = new Android.Views.InputMethods.InputMethodManager();
		}

		// Starts the device with the app and launches its [Activity(MainLauncher = true)]. The data folder must be the
		// process's Personal folder (Mono reads HOME once at start, so HOME must be set before the process starts);
		// null means that folder.
		public static Device Start(Assembly appAssembly, string dataFolder = null)
		{
			if (Current != null) throw new InvalidOperationException("The device is already started");
			var personal = Path.GetFullPath(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)).TrimEnd('/');
			dataFolder = dataFolder == null ? personal : Path.GetFullPath(dataFolder).TrimEnd('/');
			if (dataFolder != personal)
				throw new InvalidOperationException("The data folder " + dataFolder + " must be the app's Personal folder (" + personal + "): start the process with HOME=" + dataFolder);
			Directory.CreateDirectory(dataFolder);
			var d = new Device(appAssembly, dataFolder);
			Current = d;
			d.Prefs = new SharedPrefs(Path.Combine(dataFolder, "shared_prefs", d.PackageName + "_preferences.xml"));
			d._ui = new Thread(d.Loop) { IsBackground = true, Name = "main" };
			d._ui.Start();
			var launcher = appAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
				?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)]");
			d.StartActivity(d.App, new Intent(Intent.ActionMain) { ComponentType = launcher }.AddFlags(ActivityFlags.NewTask), -1);
			d.WaitIdle();
			return d;
		}

		// Ends the app's activities and services, the alarms and the main thread.
		public void Stop()
		{
			// No new loads, and the ones under way end before the app goes.
			Sys<AlarmManager>("alarm").CancelAll();
			WaitIdle();
			Invoke(() =>
			{
				foreach (var a in _stack.AsEnumerable().Reverse().ToList()) FinishNow(a, false);
				foreach (var r in _services.Values.ToList()) DestroyService(r);
			});
			lock (_queue) { _quit = true; Monitor.PulseAll(_queue); }
			_ui.Join(5000);
			Current = null;
		}

		// ---- the main thread's looper

		sealed class UiContext : SynchronizationContext
		{
			readonly Device _d;
			public UiContext(Device d) { _d = d; }
			public override void Post(SendOrPostCallback cb, object state) { _d.Post(() => cb(state)); }
			public override void Send(SendOrPostCallback cb, object state) { if (_d.IsUiThread) cb(state); else _d.Invoke(() => cb(state)); }
			public override SynchronizationContext CreateCopy() { return this; }
		}

		void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new UiContext(this));
			while (true)
			{
				Action a;
				lock (_queue)
				{
					while (_queue.Count == 0 && !_quit) Monitor.Wait(_queue);
					if (_quit) return;
					a = _queue.Dequeue();
					_executing = true;
				}
				// An exception from a queued action goes to Crash, and the loop goes on with the
				// next action. On Android an uncaught exception on the main thread ends the app's
				// process.
				try { a(); }
				catch (Exception e) { Crash(e); }
				finally { lock (_queue) _executing = false; }
			}
		}

		internal bool IsUiThread { get { return Thread.CurrentThread == _ui; } }

		internal void Post(Action a) { lock (_queue) { _queue.Enqueue(a); Monitor.PulseAll(_queue); } }

		internal void RunOnUiThread(Action a) { if (IsUiThread) a(); else Post(a); }

		internal void Busy(int delta) { Interlocked.Add(ref _busy, delta); }

		// Runs the action on the main thread and waits for it; an exception thrown there is thrown here.
		internal void Invoke(Action a)
		{
			if (IsUiThread) { a(); return; }
			Exception error = null;
			var done = new ManualResetEventSlim();
			Post(() => { try { a(); } catch (Exception e) { error = e; } finally { done.Set(); } });
			done.Wait();
			if (error is DeviceException) throw error;
			if (error != null) { Crash(error); throw new DeviceException("the app crashed: " + error.GetType().Name + ": " + error.Message); }
		}

		bool Idle { get { lock (_queue) return _queue.Count == 0 && !_executing && Volatile.Read(ref _busy) == 0; } }

		// Waits until the main thread has nothing queued, no background work (filters, intent services) runs and no
		// progress indicator (ProgressDialog, visible ProgressBar) shows that the app waits for an answer.
		public bool WaitIdle(double seconds = 60)
		{
			var end = DateTime.UtcNow.AddSeconds(seconds);
			while (DateTime.UtcNow < end)
			{
				if (Idle)
				{
					Thread.Sleep(30);
					var progress = false;
					if (Idle) Invoke(() => progress = TopDialog is ProgressDialog || Visible(false).Any(v => v is ProgressBar));
					if (Idle && !progress) return true;
				}
				Thread.Sleep(10);
			}
			return false;
		}

		// Waits until the condition (checked on the main thread) holds, or the time is up.
		public bool WaitUntil(Func<bool> condition, double seconds)
		{
			var end = DateTime.UtcNow.AddSeconds(seconds);
			while (true)
			{
				var ok = false;
				Invoke(() => ok = condition());
				if (ok) { WaitIdle(); return true; }
				if (DateTime.UtcNow > end) return false;
				Thread.Sleep(50);
			}
		}

		// ---- events shown by the shell

		public IReadOnlyList<string> Events { get { lock (_events) return _events.ToList(); } }

		internal void Event(string text) { lock (_events) _events.Add(text); }

		// An exception the app leaves uncaught on its threads goes, as in Xamarin.Android, to AppDomain.UnhandledException.
		internal void Crash(Exception e)
		{
			Event("CRASH: " + e); Console.Error.WriteLine("CRASH: " + e);
			typeof(AppDomain).GetMethod("DoUnhandledException", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Exception) }, null)?.Invoke(AppDomain.CurrentDomain, new object[] { e });
		}

		List<string> NewEvents()
		{
			lock (_events) { var l = _events.Skip(_printed).ToList(); _printed = _events.Count; return l; }
		}

		// ---- resources, types, folders

		internal string Folder(string name) { var p = Path.Combine(DataFolder, name); Directory.CreateDirectory(p); return p; }

		internal static Type FindType(string name)
		{
			foreach (var a in new[] { Current?.AppAssembly, typeof(Device).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()))
			{
				var t = a?.GetType(name);
				if (t != null) return t;
			}
			throw new TypeLoadException("ClassNotFoundException: " + name);
		}

		internal static T Find<T>(View v) where T : View
		{
			if (v is T t) return t;
			return (v as ViewGroup)?.Children.Select(Find<T>).FirstOrDefault(x => x != null);
		}

		internal Java.Lang.Object GetSystemService(string name) { return _system.TryGetValue(name, out var s) ? s : null; }
		internal T Sys<T>(string name) where T : Java.Lang.Object { return (T)_system[name]; }

		// ---- activities

		IEnumerable<Type> AppTypes { get { return AppAssembly.GetTypes().Where(t => !t.IsAbstract); } }

		Type Resolve(Intent i, Type kind)
		{
			if (i.ComponentType != null) return kind.IsAssignableFrom(i.ComponentType) ? i.ComponentType : null;
			if (i.Action == null) return null;
			// An implicit intent goes to the first app type whose IntentFilter lists its action.
			// Categories, data and MIME type are not matched, and no other app is considered.
			// Android matches all of these and offers a chooser when several activities fit.
			return AppTypes.FirstOrDefault(t => kind.IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(i.Action)));
		}

		internal Activity Top { get { return _stack.LastOrDefault(); } }
		public Activity TopActivity { get { Activity a = null; Invoke(() => a = Top); return a; } }

		internal void StartActivity(Context from, Intent intent, int requestCode)
		{
			var type = Resolve(intent, typeof(Activity));
			// With no matching activity, the intent is only written to the events and the call
			// returns. Android throws ActivityNotFoundException.
			if (type == null) { Event("intent: " + intent); return; }
			Post(() => Launch(type, intent, requestCode >= 0 ? from as Activity : null, requestCode));
		}

		void Launch(Type type, Intent intent, Activity caller, int requestCode)
		{
			if ((intent.Flags & ActivityFlags.ClearTop) != 0)
			{
				var existing = _stack.LastOrDefault(a => a.GetType() == type && !a.Finishing);
				if (existing != null)
				{
					foreach (var a in _stack.Skip(_stack.IndexOf(existing) + 1).Reverse().ToList()) FinishNow(a, false);
					FinishNow(existing, false);
				}
			}
			// ActivityFlags.SingleTop and NewTask are never checked here. An activity already on
			// top always gets a new instance, where Android would pass the intent to the existing
			// one through OnNewIntent.
			var prev = Top;
			if (prev != null && prev.State == Activity.St.Resumed) { prev.State = Activity.St.Paused; prev.DoPause(); }
			var n = (Activity)Activator.CreateInstance(type);
			var attr = type.GetCustomAttribute<ActivityAttribute>();
			n.Intent = intent;
			n.Title = Res.Text(attr?.Label) ?? Manifest.Label;
			n.NoHistory = attr?.NoHistory == true || (intent.Flags & ActivityFlags.NoHistory) != 0;
			n.Caller = caller;
			n.RequestCode = requestCode;
			_stack.Add(n);
			Event("activity: " + type.Name + " started");
			n.State = Activity.St.Created;
			n.DoCreate(null);
			if (!n.Finishing)
			{
				n.State = Activity.St.Started;
				n.DoStart();
				ShowTop();
			}
			if (prev != null && prev != n && prev.State == Activity.St.Paused && Top == n)
			{
				prev.State = Activity.St.Stopped;
				prev.DoStop();
				if (prev.NoHistory) FinishNow(prev, false);
			}
		}

		void ShowTop()
		{
			var t = Top;
			if (t == null || t.Finishing || t.State == Activity.St.Resumed) return;
			if (t.State == Activity.St.Stopped) { t.DoRestart(); t.State = Activity.St.Started; t.DoStart(); }
			foreach (var r in t.PendingResults.ToList()) { t.PendingResults.Remove(r); r(); }
			t.State = Activity.St.Resumed;
			t.DoResume();
		}

		internal void Finish(Activity a)
		{
			if (a.Finishing) return;
			a.Finishing = true;
			Post(() => FinishNow(a, true));
		}

		internal void RecreateForConfigChange(Activity a)
		{
			var retained = a.OnRetainNonConfigurationInstance();
			var i = _stack.IndexOf(a);
			var saved = new List<View>();
			void Save(View v) { if (v.Id != 0 && (v is EditText || v is CompoundButton)) saved.Add(v); if (v is ViewGroup g && !(v is ListView)) foreach (var c in g.Children) Save(c); }
			if (a.Content != null) Save(a.Content);
			Teardown(a);
			var n = (Activity)Activator.CreateInstance(a.GetType());
			n.Intent = a.Intent; n.Title = a.Title; n.NoHistory = a.NoHistory; n.Caller = a.Caller; n.RequestCode = a.RequestCode;
			n.LastNonConfigurationInstance = retained;
			_stack[i] = n;
			n.State = Activity.St.Created;
			// OnCreate gets an empty Bundle and OnSaveInstanceState is never called. So only the
			// text of EditText views and the checked state of CompoundButton views that have an id
			// come back below. Android passes the state saved by OnSaveInstanceState instead.
			n.DoCreate(new Android.OS.Bundle());
			if (n.Finishing) return;
			n.State = Activity.St.Started;
			n.DoStart();
			foreach (var v in saved)
			{
				var m = n.FindViewById(v.Id);
				if (m is EditText e) e.Text = ((EditText)v).Text;
				if (m is CompoundButton c) c.Checked = ((CompoundButton)v).Checked;
			}
			ShowTop();
		}

		void FinishNow(Activity a, bool showNext)
		{
			if (a.State == Activity.St.Destroyed || !_stack.Contains(a)) return;
			a.Finishing = true;
			if (a.State == Activity.St.Resumed) { a.State = Activity.St.Paused; a.DoPause(); }
			var c = a.Caller;
			if (c != null && a.RequestCode >= 0 && c.State != Activity.St.Destroyed)
			{
				int code = a.RequestCode; var rc = a.ResultCode; var data = a.ResultData;
				c.PendingResults.Add(() => c.DoActivityResult(code, rc, data));
			}
			_stack.Remove(a);
			Event("activity: " + a.GetType().Name + " finished");
			if (showNext) ShowTop();
			Teardown(a);
		}

		void Teardown(Activity a)
		{
			if (a.State == Activity.St.Resumed) { a.State = Activity.St.Paused; a.DoPause(); }
			if (a.State == Activity.St.Started || a.State == Activity.St.Paused) { a.State = Activity.St.Stopped; a.DoStop(); }
			a.State = Activity.St.Destroyed;
			a.Dialogs.Clear();
			a.DoDestroy();
		}

		// ---- dialogs

		internal void ShowDialog(Dialog d, bool show)
		{
			if (!IsUiThread) { Post(() => ShowDialog(d, show)); return; }
			if (!show && !_stack.Any(a => a.Dialogs.Contains(d))) return;
			var owner = d.Owner as Activity ?? Top;
			if (owner == null || owner.State == Activity.St.Destroyed)
				throw new InvalidOperationException("WindowManager.BadTokenException: Unable to add window -- is your activity running?");
			if (!owner.Dialogs.Contains(d)) owner.Dialogs.Add(d);
			d.Showing = show;
		}

		internal bool RemoveDialog(Dialog d)
		{
			d.Showing = false;
			return _stack.Count(a => a.Dialogs.Remove(d)) > 0;
		}

		internal Dialog TopDialog { get { return Top?.Dialogs.LastOrDefault(x => x.Showing); } }

		// ---- services

		sealed class ServiceRec
		{
			public Android.App.Service S;
			public Type T;
			public bool Started, BinderAsked;
			public Android.OS.IBinder Binder;
			public readonly List<IServiceConnection> Conns = new List<IServiceConnection>();
		}

		ServiceRec GetService(Type t, bool create)
		{
			if (_services.TryGetValue(t, out var r) || !create) return r;
			r = new ServiceRec { T = t, S = (Android.App.Service)Activator.CreateInstance(t) };
			_services[t] = r;
			r.S.OnCreate();
			return r;
		}

		internal ComponentName StartService(Intent i)
		{
			var t = Resolve(i, typeof(Android.App.Service));
			if (t == null) return null;
			Post(() =>
			{
				var r = GetService(t, true);
				r.Started = true;
				// OnStartCommand always gets flags 0, and its return value is ignored. The start
				// modes Android honours after the process is killed have no effect here.
				r.S.OnStartCommand(i, 0, ++r.S.LastStartId);
			});
			return new ComponentName(PackageName, t.FullName);
		}

		internal bool BindService(Intent i, IServiceConnection conn, Bind flags)
		{
			var t = Resolve(i, typeof(Android.App.Service));
			if (t == null) return false;
			lock (_bound) _bound.Add(conn);
			Post(() =>
			{
				lock (_bound) if (!_bound.Contains(conn)) return;
				var r = GetService(t, (flags & Bind.AutoCreate) != 0);
				if (r == null) return;
				lock (r.Conns) if (!r.Conns.Contains(conn)) r.Conns.Add(conn);
				if (!r.BinderAsked) { r.BinderAsked = true; r.Binder = r.S.OnBind(i); }
				if (r.Binder != null) conn.OnServiceConnected(new ComponentName(PackageName, t.FullName), r.Binder);
			});
			return true;
		}

		internal void UnbindService(IServiceConnection conn)
		{
			lock (_bound) if (!_bound.Remove(conn)) throw new ArgumentException("IllegalArgumentException: Service not registered: " + conn);
			ServiceRec[] recs;
			lock (_services) recs = _services.Values.ToArray();
			var found = recs.Where(r => { lock (r.Conns) return r.Conns.Remove(conn); }).ToList();
			Post(() => { foreach (var r in found) if (r.Conns.Count == 0 && !r.Started) DestroyService(r); });
		}

		internal void StopService(Android.App.Service s, int startId)
		{
			var r = _services.Values.FirstOrDefault(x => x.S == s);
			if (r == null || (startId >= 0 && startId != s.LastStartId)) return;
			r.Started = false;
			if (r.Conns.Count == 0) DestroyService(r);
		}

		void DestroyService(ServiceRec r)
		{
			_services.Remove(r.T);
			r.S.OnDestroy();
		}

		// ---- broadcasts

		internal Intent RegisterReceiver(Context ctx, BroadcastReceiver r, IntentFilter f)
		{
			if (r != null) lock (_receivers) _receivers.Add((ctx, r, f));
			// The new receiver is not called with the sticky battery intent, which Android
			// delivers to it at once. Here only the return value carries that intent, and every
			// other action gives null.
			return f.Action == Intent.ActionBatteryChanged ? new Intent(_battery) : null;
		}

		internal void UnregisterReceiver(BroadcastReceiver r)
		{
			lock (_receivers) if (_receivers.RemoveAll(x => x.r == r) == 0) throw new ArgumentException("IllegalArgumentException: Receiver not registered: " + r);
		}

		internal void SendBroadcast(Intent intent, bool ordered)
		{
			var i = new Intent(intent);
			Post(() =>
			{
				List<(int p, Context ctx, BroadcastReceiver r)> list;
				lock (_receivers) list = _receivers.Where(x => x.f.Action == i.Action).Select(x => (x.f.Priority, x.ctx, x.r)).ToList();
				if (i.Action != Intent.ActionBatteryChanged)
					foreach (var t in AppTypes.Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttribute<BroadcastReceiverAttribute>()?.Enabled == true))
						foreach (var f in t.GetCustomAttributes<IntentFilterAttribute>().Where(f => f.Actions.Contains(i.Action)))
							list.Add((f.Priority, App, (BroadcastReceiver)Activator.CreateInstance(t)));
				foreach (var x in list.OrderByDescending(x => x.p).ToList())
				{
					x.r.Aborted = false;
					x.r.OnReceive(x.ctx, i);
					if (ordered && x.r.Aborted) break;
				}
			});
		}

		// ---- the barcode scanner's camera (ZXing stand-in): it waits for the code the shell shows it

		public Task<string> OpenScanner(string topText)
		{
			var t = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
			lock (_events) { _scan = t; _scanText = topText; }
			Event("scanner opened");
			return t.Task;
		}
	}

	[Serializable]
	public sealed class DeviceException : Exception
	{
		public DeviceException(string message) : base(message) { }
		DeviceException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}

	internal sealed class Manifest
	{
		public readonly string Package, VersionName, Label;
		public readonly int VersionCode;
		public Manifest(string file)
		{
			if (!File.Exists(file)) throw new FileNotFoundException("The app's AndroidManifest.xml is missing", file);
			XNamespace a = "http://schemas.android.com/apk/res/android";
			var m = XDocument.Load(file).Root;
			Package = (string)m.Attribute("package");
			VersionCode = (int?)m.Attribute(a + "versionCode") ?? 0;
			VersionName = (string)m.Attribute(a + "versionName");
			Label = Device.Current.Res.Text((string)m.Element("application")?.Attribute(a + "label")) ?? Package;
		}
	}
}
