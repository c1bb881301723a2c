// Stand-in for the Android device: the operations a person does on the phone, as a C# API and as a shell read from
// stdin (one command a line), and the screen printed as text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Telephony;
using Android.Views;
using Android.Widget;

namespace AndroidDevice
{
	public sealed partial class Device
	{
		public const string Help = "screen | tap ID | type ID TEXT | item N | row N tap ID | menu [TITLE] | button positive|negative | date D.M.Y | time H:M | scan CODE|cancel | back | rotate | start CLASS | notification N | gps on|off | network on|off | fix LAT LON [ACCURACY] [SPEED] | battery PCT | signal N | wait SECONDS | quit";

		// Runs the app on the device with the shell on stdin. args[0] is the data folder; when it is not this process's
		// HOME the program starts itself again with HOME set to it (Mono reads HOME only at start).
		public static int Main(Assembly appAssembly, string[] args)
		{
			if (args.Length < 1) { Console.Error.WriteLine("usage: Device.exe DATA_FOLDER   (then commands on stdin: " + Help + ")"); return 2; }
			var data = Path.GetFullPath(args[0]).TrimEnd('/');
			Directory.CreateDirectory(data);
			if (Path.GetFullPath(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)).TrimEnd('/') != data)
			{
				if (System.Environment.GetEnvironmentVariable("DEVICE_HOME_SET") != null) { Console.Error.WriteLine("HOME could not be set to " + data); return 2; }
				var psi = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName,
					"--debug \"" + Assembly.GetEntryAssembly().Location + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\""))) { UseShellExecute = false };
				psi.EnvironmentVariables["HOME"] = data;
				psi.EnvironmentVariables["DEVICE_HOME_SET"] = "1";
				using (var p = Process.Start(psi)) { p.WaitForExit(); return p.ExitCode; }
			}
			var d = Start(appAssembly, data);
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				line = line.Trim();
				if (line == "" || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				if (line == "quit") break;
				try { var r = d.Run(line); if (r != null) Console.Write(r); }
				catch (Exception e) when (e is DeviceException || e is ArgumentException || e is FormatException || e is InvalidOperationException) { Console.WriteLine("error: " + e.Message); }
				Console.Out.Flush();
			}
			d.Stop();
			return 0;
		}

		// Runs one shell command line; returns what it prints (the screen), or null.
		public string Run(string line)
		{
			var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			try { return Run(line, w); }
			catch (IndexOutOfRangeException) { throw new DeviceException("missing argument; commands: " + Help); }
		}

		string Run(string line, string[] w)
		{
			string Rest(int from) { return string.Join(" ", w.Skip(from)); }
			double Num(int i) { return double.Parse(w[i], CultureInfo.InvariantCulture); }
			bool On(int i) { return w[i] == "on" ? true : w[i] == "off" ? false : throw new FormatException("on or off"); }
			switch (w[0])
			{
				case "screen": return Screen();
				case "tap": Tap(w[1]); break;
				case "type": Type(w[1], line.Substring(line.IndexOf(w[1], line.IndexOf(' ')) + w[1].Length).TrimStart(' ')); break;
				case "item": Item(int.Parse(w[1])); break;
				case "row": if (w.Length < 4 || w[2] != "tap") throw new FormatException("row N tap ID"); RowTap(int.Parse(w[1]), w[3]); break;
				case "menu": if (w.Length == 1) return string.Join(" | ", MenuItems()) + "\n"; Menu(Rest(1)); break;
				case "button": Button(w[1]); break;
				case "date": var dmy = w[1].Split('.').Select(int.Parse).ToArray(); Date(dmy[0], dmy[1], dmy[2]); break;
				case "time": var hm = w[1].Split(':').Select(int.Parse).ToArray(); Time(hm[0], hm[1]); break;
				case "scan": Scan(w[1] == "cancel" ? null : Rest(1)); break;
				case "back": Back(); break;
				case "rotate": Rotate(); break;
				case "start": StartActivity(w[1]); break;
				case "notification": Notification(int.Parse(w[1])); break;
				case "gps": Gps(On(1)); break;
				case "network": Network(On(1)); break;
				case "fix": Fix(Num(1), Num(2), w.Length > 3 ? (float)Num(3) : 10, w.Length > 4 ? (float)Num(4) : 0); break;
				case "battery": Battery(int.Parse(w[1])); break;
				case "signal": Signal(int.Parse(w[1])); break;
				case "wait": Wait(Num(1)); break;
				default: throw new DeviceException("unknown command; commands: " + Help);
			}
			return null;
		}

		// Runs a person's action on the main thread, then waits for the app to settle.
		void Do(Action a) { Invoke(a); WaitIdle(); }

		Activity NeedTop() { return Top ?? throw new DeviceException("no activity is shown (home screen)"); }

		Dialog NeedDialog() { return TopDialog ?? throw new DeviceException("no dialog is open"); }

		// The views a person can see now, in screen order: the open dialog's alone when one is open (it is modal).
		List<View> Visible(bool dialogOnly)
		{
			var l = new List<View>();
			void Walk(View v) { if (v == null || v.Visibility != ViewStates.Visible) return; l.Add(v); if (v is ViewGroup g) foreach (var c in g.Children.ToList()) Walk(c); }
			if (!dialogOnly || TopDialog == null) Walk(Top?.Content);
			Walk(TopDialog?.View);
			return l;
		}

		static bool Shown(View v) { return v.Id != 0 || !(v is ViewGroup) || v.Clickable || v is ListView || v is TimePicker; }

		View FindView(string name)
		{
			NeedTop();
			var views = Visible(true);
			if (name.StartsWith("#"))
			{
				var all = Visible(false).Where(Shown).ToList();
				var n = int.Parse(name.Substring(1));
				var v = n >= 1 && n <= all.Count ? all[n - 1] : throw new DeviceException("no view " + name);
				return views.Contains(v) ? v : throw new DeviceException(name + " is behind the open dialog");
			}
			var id = Res.IdValue(name);
			if (id == 0) throw new DeviceException("no id named " + name);
			return views.FirstOrDefault(v => v.Id == id) ?? throw new DeviceException("no visible view " + name + (TopDialog != null ? " in the open dialog" : ""));
		}

		void TapView(View v)
		{
			if (v.Touched()) return;
			var c = v;
			while (c != null && !(c.Clickable && c.Enabled)) c = c.ParentGroup;
			if (c == null) throw new DeviceException("nothing clickable there" + (!v.Enabled ? " (disabled)" : ""));
			c.PerformClick();
		}

		public void Tap(string id) { Do(() => TapView(FindView(id))); }

		public void Type(string id, string text)
		{
			Do(() =>
			{
				var t = FindView(id) as TextView ?? throw new DeviceException(id + " is not a text field");
				if (!t.Enabled) throw new DeviceException(id + " is disabled");
				Focused = t;
				// The whole text is set in one assignment, so TextChanged fires once, not once per
				// key as when a person types on a phone.
				t.Text = text;
			});
		}

		ListView List()
		{
			var a = NeedTop();
			return (a as ListActivity)?.ListView ?? Find<ListView>(a.Content) ?? throw new DeviceException("no list on the screen");
		}

		public void Item(int n)
		{
			Do(() =>
			{
				var d = TopDialog;
				if (d?.Items != null) { if (n < 0 || n >= d.Items.Count) throw new DeviceException("no item " + n); d.ItemChosen(n); return; }
				if (d != null) throw new DeviceException("a dialog is open");
				var l = List();
				if (n < 0 || n >= l.Adapter?.Count) throw new DeviceException("no row " + n);
				l.PerformItemClick(n);
			});
		}

		public void RowTap(int n, string id)
		{
			Do(() =>
			{
				if (TopDialog != null) throw new DeviceException("a dialog is open");
				var l = List();
				l.Layout();
				var row = l.GetChildAt(n) ?? throw new DeviceException("no row " + n);
				var idv = Res.IdValue(id);
				var v = row.FindViewById(idv);
				if (v == null || idv == 0) throw new DeviceException("row " + n + " has no " + id);
				TapView(v);
			});
		}

		Menu OptionsMenu(Activity a)
		{
			if (a.OptionsMenu == null) { var m = new Menu(); a.OptionsMenu = a.OnCreateOptionsMenu(m) ? m : new Menu(); }
			return a.OptionsMenu;
		}

		public IList<string> MenuItems() { List<string> l = null; Invoke(() => l = OptionsMenu(NeedTop()).Items.Select(i => i.TitleFormatted).ToList()); return l; }

		public void Menu(string title)
		{
			Do(() =>
			{
				var a = NeedTop();
				var item = OptionsMenu(a).Items.FirstOrDefault(i => string.Equals(i.TitleFormatted, title, StringComparison.OrdinalIgnoreCase))
					?? throw new DeviceException("no menu item " + title);
				a.OnOptionsItemSelected(item);
			});
		}

		public void Button(string which)
		{
			Do(() => NeedDialog().Click(which == "positive" ? -1 : which == "negative" ? -2 : throw new DeviceException("button positive|negative")));
		}

		public void Date(int day, int month, int year)
		{
			Do(() =>
			{
				var d = NeedDialog() as DatePickerDialog ?? throw new DeviceException("no date picker is open");
				if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month)) throw new DeviceException("no such date");
				d.Year = year; d.Month = month - 1; d.Day = day;
			});
		}

		public void Time(int hour, int minute)
		{
			Do(() =>
			{
				var p = Find<TimePicker>(NeedDialog().View) ?? throw new DeviceException("no time picker is open");
				if (hour < 0 || hour > 23 || minute < 0 || minute > 59) throw new DeviceException("no such time");
				p.CurrentHour = new Java.Lang.Integer(hour);
				p.CurrentMinute = new Java.Lang.Integer(minute);
			});
		}

		// Shows the scanner's camera a code (null: the person cancels the scan).
		public void Scan(string code)
		{
			System.Threading.Tasks.TaskCompletionSource<string> t;
			lock (_events) { t = _scan; _scan = null; }
			if (t == null) throw new DeviceException("the scanner is not open");
			Event(code == null ? "scan cancelled" : "scanned: " + code);
			t.SetResult(code);
			WaitIdle();
		}

		public void Back()
		{
			lock (_events) if (_scan != null) { Scan(null); return; }
			Do(() =>
			{
				var d = TopDialog;
				if (d != null) { if (d.Cancelable) d.Dismiss(); return; }
				NeedTop().OnBackPressed();
			});
		}

		// A configuration change (the phone turned): the activity is recreated, keeping OnRetainNonConfigurationInstance.
		public void Rotate() { Do(() => RecreateForConfigChange(NeedTop())); }

		public void StartActivity(string className)
		{
			var t = AppTypes.FirstOrDefault(x => (x.FullName == className || x.Name == className) && typeof(Activity).IsAssignableFrom(x))
				?? throw new DeviceException("no activity " + className);
			StartActivity(App, new Intent(App, t).AddFlags(ActivityFlags.NewTask), -1);
			WaitIdle();
		}

		// Taps notification number N (the id the app gave it).
		public void Notification(int id)
		{
			Do(() =>
			{
				var nm = Sys<NotificationManager>("notification");
				Notification n;
				lock (nm.Active) if (!nm.Active.TryGetValue(id, out n)) throw new DeviceException("no notification #" + id);
				if ((n.Flags & NotificationFlags.AutoCancel) != 0) nm.Cancel(id);
				n.ContentIntent?.Send();
			});
		}

		public void Gps(bool on) { Do(() => Sys<LocationManager>("location").SetEnabled(LocationManager.GpsProvider, on)); }

		public void Network(bool on) { Do(() => Sys<LocationManager>("location").SetEnabled(LocationManager.NetworkProvider, on)); }

		public void Fix(double latitude, double longitude, float accuracy = 10, float speed = 0)
		{
			Do(() => { if (Sys<LocationManager>("location").Fix(latitude, longitude, accuracy, speed) == 0) Event("fix: no enabled provider has a listener"); });
		}

		public void Battery(int percent)
		{
			_battery = new Intent(Intent.ActionBatteryChanged).PutExtra("level", percent).PutExtra("scale", 100);
			SendBroadcast(_battery, false);
			WaitIdle();
		}

		public void Signal(int gsm) { Do(() => Sys<TelephonyManager>("phone").SetSignal(gsm)); }

		public void Wait(double seconds) { System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds)); WaitIdle(); }

		// ---- the screen as text

		public string Screen()
		{
			var sb = new StringBuilder();
			Invoke(() =>
			{
				var a = Top;
				if (a == null) sb.AppendLine("== (home screen)");
				else
				{
					sb.AppendLine("== " + a.GetType().Name + ": " + a.Title);
					var all = Visible(false).Where(Shown).ToList();
					foreach (var l in all.OfType<ListView>()) l.Layout();
					all = Visible(false).Where(Shown).ToList();
					Print(sb, a.Content, all, 1);
					var d = TopDialog;
					if (d != null)
					{
						sb.AppendLine("-- dialog" + (d is ProgressDialog ? " (progress)" : "") + ": " + d.TitleText);
						if (d.MessageText != null) sb.AppendLine("  " + d.MessageText.Replace("\n", "\n  "));
						if (d is DatePickerDialog dp) sb.AppendLine($"  date {dp.Day}.{dp.Month + 1}.{dp.Year}");
						Print(sb, d.View, all, 1);
						if (d.Items != null) for (var i = 0; i < d.Items.Count; i++) sb.AppendLine("  item " + i + ": " + d.Items[i]);
						if (d.Buttons.Count > 0) sb.AppendLine("  " + string.Join(" ", d.Buttons.Select(b => "[" + (b.which == -1 ? "positive" : "negative") + ": " + b.text + "]")));
					}
					var m = OptionsMenu(a);
					if (m.Items.Count > 0) sb.AppendLine("-- menu: " + string.Join(" | ", m.Items.Select(i => i.TitleFormatted)));
				}
				lock (_events) if (_scan != null) sb.AppendLine("-- scanner open: " + _scanText + "  (scan CODE | scan cancel)");
				var nm = Sys<NotificationManager>("notification");
				lock (nm.Active) foreach (var n in nm.Active) sb.AppendLine("-- notification #" + n.Key + ": " + n.Value);
				var ev = NewEvents();
				if (ev.Count > 0) sb.AppendLine("-- events:");
				foreach (var e in ev) sb.AppendLine("  " + string.Join("\n    ", e.Split('\n').Take(6)));
			});
			return sb.ToString();
		}

		void Print(StringBuilder sb, View v, List<View> numbered, int depth)
		{
			if (v == null || v.Visibility != ViewStates.Visible) return;
			var shown = Shown(v);
			if (shown)
			{
				sb.Append(new string(' ', depth * 2)).Append('#').Append(numbered.IndexOf(v) + 1);
				var name = Res.Name("Id", v.Id);
				if (name != null) sb.Append(' ').Append(name);
				sb.Append(' ').Append(v.GetType().Name);
				if (v is CompoundButton cb) sb.Append(cb.Checked ? " [x]" : " [ ]");
				if (v is TextView t)
				{
					if (t.Text != "") sb.Append(" \"").Append(t.Password ? new string('•', t.Text.Length) : t.Text.Replace("\n", "\\n")).Append('"');
					else if (t.Hint != null) sb.Append(" (hint: ").Append(t.Hint).Append(')');
				}
				if (v is ImageView iv && iv.Image != null) sb.Append(" image=").Append(iv.Image);
				if (v.Background != null) sb.Append(" background=").Append(v.Background);
				if (v is TimePicker tp) sb.Append($" {tp.CurrentHour.IntValue()}:{tp.CurrentMinute.IntValue():00}");
				if (!v.Enabled) sb.Append(" (disabled)");
				else if (v.Clickable && !(v is TextView) && !(v is ImageButton)) sb.Append(" (clickable)");
				sb.AppendLine();
			}
			if (v is ListView l)
			{
				for (var i = 0; i < l.ChildCount; i++)
				{
					sb.Append(new string(' ', depth * 2 + 2)).AppendLine("row " + i + ":");
					Print(sb, l.GetChildAt(i), numbered, depth + 2);
				}
				if (l.ChildCount == 0) sb.Append(new string(' ', depth * 2 + 2)).AppendLine("(empty list)");
			}
			else if (v is ViewGroup g) foreach (var c in g.Children) Print(sb, c, numbered, shown ? depth + 1 : depth);
		}
	}
}
