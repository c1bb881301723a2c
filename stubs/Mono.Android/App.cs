// Stand-in for the Android platform (Mono.Android): Android.App as the app uses it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidDevice;
using static AndroidDevice.Device;

namespace Android.App
{
	public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public bool NoHistory { get; set; }
		public bool MainLauncher { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
		public int Priority { get; set; }
	}

	public class ActionBar : Java.Lang.Object { }

	public class Application : ContextWrapper
	{
		public static Context Context { get { return Device.Current?.App; } }
	}

	public class ContextThemeWrapper : ContextWrapper { }

	public class Activity : ContextThemeWrapper
	{
		internal enum St { New, Created, Started, Resumed, Paused, Stopped, Destroyed }
		internal St State;
		internal bool Finishing, NoHistory;
		internal Activity Caller;
		internal int RequestCode = -1;
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;
		internal readonly List<Action> PendingResults = new List<Action>();
		internal readonly List<Dialog> Dialogs = new List<Dialog>();
		internal Menu OptionsMenu;
		internal View Content;
		string _title;

		public Intent Intent { get; set; }
		public string Title { get { return _title; } set { _title = value; } }
		public Application Application { get { return Device.Current.App; } }
		public LayoutInflater LayoutInflater { get { return new LayoutInflater(this); } }
		public Java.Lang.Object LastNonConfigurationInstance { get; internal set; }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnRestart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnBackPressed() { Finish(); }
		public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
		public virtual Java.Lang.Object OnRetainNonConfigurationInstance() { return null; }

		internal void DoCreate(Bundle b) { OnCreate(b); }
		internal void DoStart() { OnStart(); }
		internal void DoRestart() { OnRestart(); }
		internal void DoResume() { OnResume(); }
		internal void DoPause() { OnPause(); }
		internal void DoStop() { OnStop(); }
		internal void DoDestroy() { OnDestroy(); }
		internal void DoActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

		public virtual void SetContentView(int layoutResId) { SetContent(Dev.Res.Inflate(layoutResId, this, null)); }
		internal virtual void SetContent(View view) { Content = view; }
		public View FindViewById(int id) { return Content?.FindViewById(id); }
		public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }

		public override void StartActivity(Intent intent) { Dev.StartActivity(this, intent, -1); }
		public void StartActivityForResult(Intent intent, int requestCode) { Dev.StartActivity(this, intent, requestCode); }
		public void SetResult(Result resultCode) { SetResult(resultCode, null); }
		public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
		public virtual void Finish() { Dev.Finish(this); }
		public void RunOnUiThread(Action action) { Dev.RunOnUiThread(action); }
	}

	public class ListActivity : Activity
	{
		ListView _list;
		IListAdapter _adapter;

		public ListView ListView { get { EnsureList(); return _list; } }
		public IListAdapter ListAdapter
		{
			get { return _adapter; }
			set { _adapter = value; EnsureList(); _list.Adapter = value; }
		}

		internal override void SetContent(View view)
		{
			base.SetContent(view);
			// Android takes only the view whose id is android.R.id.list and throws otherwise; this
			// stub first falls back to a ListView found by Device.Find, so layouts Android would
			// reject pass here.
			_list = (ListView)view.FindViewById(Dev.Res.AndroidId("list")) ?? Device.Find<ListView>(view);
			if (_list == null) throw new InvalidOperationException("Your content must have a ListView whose id attribute is 'android.R.id.list'");
			_list.ItemClicked = (v, p) => OnListItemClick(_list, v, p, p);
			if (_adapter != null) _list.Adapter = _adapter;
		}

		void EnsureList()
		{
			if (_list == null) SetContent(new ListView(this) { Id = Dev.Res.AndroidId("list") });
		}

		protected virtual void OnListItemClick(ListView l, View v, int position, long id) { }
	}

	public abstract class Service : ContextWrapper
	{
		internal int LastStartId;
		public virtual void OnCreate() { }
		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) { return StartCommandResult.Sticky; }
		public abstract IBinder OnBind(Intent intent);
		public virtual void OnDestroy() { }
		public void StopSelf() { Dev.StopService(this, -1); }
		public void StopSelf(int startId) { Dev.StopService(this, startId); }
	}

	public abstract class IntentService : Service
	{
		readonly Queue<(Intent, int)> _queue = new Queue<(Intent, int)>();
		Thread _worker;
		bool _quit;

		protected IntentService() { }
		/// <summary>
		/// The name is ignored. Android names the worker thread IntentService[name], while this
		/// stub always uses the class name.
		/// </summary>
		protected IntentService(string name) { }
		protected abstract void OnHandleIntent(Intent intent);
		public override IBinder OnBind(Intent intent) { return null; }

		public override void OnCreate()
		{
			_worker = new Thread(Work) { IsBackground = true, Name = "IntentService[" + GetType().Name + "]" };
			_worker.Start();
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			lock (_queue) { _queue.Enqueue((intent, startId)); Dev.Busy(1); Monitor.Pulse(_queue); }
			return StartCommandResult.NotSticky;
		}

		/// <summary>
		/// Intents still queued are handled after this, since the worker only leaves on an empty
		/// queue; Android quits the worker's looper here, which drops pending intents.
		/// </summary>
		public override void OnDestroy() { lock (_queue) { _quit = true; Monitor.Pulse(_queue); } }

		void Work()
		{
			while (true)
			{
				(Intent, int) item;
				lock (_queue)
				{
					while (_queue.Count == 0 && !_quit) Monitor.Wait(_queue);
					if (_queue.Count == 0) return;
					item = _queue.Dequeue();
				}
				try { OnHandleIntent(item.Item1); }
				catch (Exception e) { Dev.Crash(e); }
				finally { Dev.Busy(-1); }
				Dev.Post(() => StopSelf(item.Item2));
			}
		}
	}

	public class Dialog : Java.Lang.Object
	{
		internal readonly Context Owner;
		internal string TitleText, MessageText;
		internal View View;
		internal bool Cancelable = true;
		internal readonly List<(int which, string text, EventHandler<DialogClickEventArgs> handler)> Buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();
		internal List<string> Items;
		internal Action<int> ItemChosen;
		internal Action Dismissed;
		internal bool Showing;

		public Dialog(Context context) { Owner = context; }
		public virtual void Show() { Dev.ShowDialog(this, true); }
		public void Hide() { Dev.ShowDialog(this, false); }
		public void Dismiss() { Dev.RunOnUiThread(() => { if (Dev.RemoveDialog(this)) Dismissed?.Invoke(); }); }
		internal virtual void Click(int which)
		{
			var b = Buttons.FirstOrDefault(x => x.which == which);
			if (b.text == null) throw new InvalidOperationException("the dialog has no such button");
			b.handler?.Invoke(this, new DialogClickEventArgs(which));
			Dismiss();
		}
	}

	public class AlertDialog : Dialog
	{
		internal AlertDialog(Context context) : base(context) { }

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog _d;
			public Builder(Context context) { _d = new AlertDialog(context); }
			public Builder SetTitle(string title) { _d.TitleText = title; return this; }
			public Builder SetMessage(string message) { _d.MessageText = message; return this; }
			public Builder SetView(View view) { _d.View = view; return this; }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { _d.Buttons.Add((-1, Dev.Res.GetString(textId), handler)); return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { _d.Buttons.Add((-2, Dev.Res.GetString(textId), handler)); return this; }
			/// <summary>
			/// Every Create call returns the same dialog object, whereas Android's Builder.create
			/// makes a new dialog on each call.
			/// </summary>
			public AlertDialog Create() { return _d; }
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }
		/// <summary>
		/// The indeterminate argument is ignored here, while Android's ProgressDialog.show passes
		/// it on to the dialog.
		/// </summary>
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
		{
			var d = new ProgressDialog(context) { TitleText = title, MessageText = message, Cancelable = false };
			d.Show();
			return d;
		}
	}

	public class DatePickerDialog : AlertDialog
	{
		internal int Year, Month, Day;
		/// <summary>
		/// Unlike Android's dialog, no DatePicker view is shown, so OK reports the date as passed
		/// in, or as later set on these fields.
		/// </summary>
		public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
		{
			Year = year; Month = monthOfYear; Day = dayOfMonth;
			Buttons.Add((-1, "OK", (s, e) => callBack?.Invoke(this, new DateSetEventArgs(Year, Month, Day))));
			Buttons.Add((-2, "Cancel", null));
		}

		public class DateSetEventArgs : EventArgs
		{
			internal DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
			public int Year { get; }
			public int MonthOfYear { get; }
			public int DayOfMonth { get; }
		}
	}

	public class TimePickerDialog : AlertDialog
	{
		public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
		{
			var p = new TimePicker(context);
			p.SetIs24HourView(is24HourView ? Java.Lang.Boolean.True : Java.Lang.Boolean.False);
			p.CurrentHour = new Java.Lang.Integer(hourOfDay);
			p.CurrentMinute = new Java.Lang.Integer(minute);
			View = p;
			Buttons.Add((-1, "OK", (s, e) => callBack?.Invoke(this, new TimeSetEventArgs(p.CurrentHour.IntValue(), p.CurrentMinute.IntValue()))));
			Buttons.Add((-2, "Cancel", null));
		}

		public class TimeSetEventArgs : EventArgs
		{
			internal TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
			public int HourOfDay { get; }
			public int Minute { get; }
		}
	}

	[Flags]
	public enum NotificationFlags { AutoCancel = 16 }

	public class Notification : Java.Lang.Object
	{
		internal int Icon;
		internal string Ticker, TitleText, Text;
		internal PendingIntent ContentIntent;
		public Notification(int icon, string tickerText) { Icon = icon; Ticker = tickerText; }
		public NotificationFlags Flags { get; set; }
		public int Number { get; set; }
		public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
			TitleText = contentTitle; Text = contentText; ContentIntent = contentIntent;
		}
		public override string ToString() { return $"{TitleText} — {Text}" + (Number > 0 ? $" ({Number})" : ""); }
	}

	public class NotificationManager : Java.Lang.Object
	{
		internal readonly SortedDictionary<int, Notification> Active = new SortedDictionary<int, Notification>();
		public void Notify(int id, Notification notification)
		{
			lock (Active) Active[id] = notification;
			Dev.Event("notification #" + id + ": " + notification);
		}
		public void Cancel(int id)
		{
			lock (Active) if (!Active.Remove(id)) return;
			Dev.Event("notification #" + id + " cancelled");
		}
	}

	[Flags]
	public enum PendingIntentFlags { UpdateCurrent = 0x8000000, CancelCurrent = 0x10000000, NoCreate = 0x20000000, OneShot = 0x40000000 }

	public sealed class PendingIntent : Java.Lang.Object
	{
		static readonly List<PendingIntent> Registry = new List<PendingIntent>();
		readonly int _kind, _requestCode;
		readonly Intent _intent;
		internal bool Cancelled;

		PendingIntent(int kind, int requestCode, Intent intent) { _kind = kind; _requestCode = requestCode; _intent = intent; }

		static PendingIntent Get(int kind, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			lock (Registry)
			{
				var p = Registry.FirstOrDefault(x => x._kind == kind && x._requestCode == requestCode && x._intent.FilterEquals(intent));
				if ((flags & PendingIntentFlags.NoCreate) != 0) return p;
				if (p != null && (flags & PendingIntentFlags.CancelCurrent) != 0) { p.Cancel(); p = null; }
				if (p != null)
				{
					if ((flags & PendingIntentFlags.UpdateCurrent) != 0) p._intent.ExtrasMap = new Dictionary<string, object>(intent.ExtrasMap);
					return p;
				}
				p = new PendingIntent(kind, requestCode, new Intent(intent));
				Registry.Add(p);
				return p;
			}
		}

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get(0, requestCode, intent, flags); }
		public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get(1, requestCode, intent, flags); }
		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get(2, requestCode, intent, flags); }

		internal void Cancel() { lock (Registry) { Cancelled = true; Registry.Remove(this); } }

		/// <summary>
		/// The OneShot flag is never honoured: a sent PendingIntent stays usable here, while
		/// Android lets a one-shot one be sent only once.
		/// </summary>
		internal void Send()
		{
			if (Cancelled) throw new InvalidOperationException("PendingIntent.CanceledException");
			var i = new Intent(_intent);
			if (_kind == 0) Dev.StartActivity(Dev.App, i.AddFlags(ActivityFlags.NewTask), -1);
			else if (_kind == 1) Dev.StartService(i);
			else Dev.SendBroadcast(i, false);
		}
	}

	public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

	public class AlarmManager : Java.Lang.Object
	{
		readonly Dictionary<PendingIntent, Timer> _alarms = new Dictionary<PendingIntent, Timer>();

		/// <summary>
		/// Wakeup and non-wakeup types behave alike here apart from the clock used for
		/// triggerAtMillis, unlike Android, where only wakeup alarms wake a sleeping device. An
		/// interval below 1 ms is raised to 1.
		/// </summary>
		public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
		{
			var now = type == AlarmType.Rtc || type == AlarmType.RtcWakeup ? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() : Dev.UptimeMillis;
			var due = Math.Max(0, triggerAtMillis - now);
			lock (_alarms)
			{
				Cancel(operation);
				_alarms[operation] = new Timer(_ => Dev.Post(() => Fire(operation)), null, due, Math.Max(1, intervalMillis));
			}
		}

		internal void Cancel(PendingIntent operation)
		{
			lock (_alarms) if (_alarms.TryGetValue(operation, out var t)) { t.Dispose(); _alarms.Remove(operation); }
		}

		internal void CancelAll() { lock (_alarms) foreach (var op in _alarms.Keys.ToList()) Cancel(op); }

		void Fire(PendingIntent op)
		{
			if (op.Cancelled) { Cancel(op); return; }
			op.Send();
		}
	}
}
