// Stand-in for the Android platform (Mono.Android): Android.Preferences and the shared preferences file, as the app uses them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidDevice;
using static AndroidDevice.Device;

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		/// <summary>
		/// The context is ignored: every caller gets the one Dev.Prefs store, where Android picks
		/// the file by the context's package.
		/// </summary>
		public static ISharedPreferences GetDefaultSharedPreferences(Context context) { return Dev.Prefs; }
	}

	// The default shared preferences, kept as Android keeps them: typed values in shared_prefs/<package>_preferences.xml.
	internal sealed class SharedPrefs : Java.Lang.Object, ISharedPreferences
	{
		static readonly string[] Tags = { "string", "int", "long", "boolean", "float" };
		static readonly Type[] Types = { typeof(string), typeof(int), typeof(long), typeof(bool), typeof(float) };
		readonly Dictionary<string, object> _map = new Dictionary<string, object>();
		readonly string _file;

		internal SharedPrefs(string file)
		{
			_file = file;
			if (!File.Exists(file)) return;
			foreach (var e in XDocument.Load(file).Root.Elements())
			{
				var name = (string)e.Attribute("name");
				var v = (string)e.Attribute("value");
				// Only these five tags are read; Android's string-set entries are skipped silently
				// in this stub.
				switch (e.Name.LocalName)
				{
					case "string": _map[name] = e.Value; break;
					case "int": _map[name] = int.Parse(v); break;
					case "long": _map[name] = long.Parse(v); break;
					case "boolean": _map[name] = bool.Parse(v); break;
					case "float": _map[name] = float.Parse(v, CultureInfo.InvariantCulture); break;
				}
			}
		}

		static string JavaName(Type t) { return "java.lang." + new[] { "String", "Integer", "Long", "Boolean", "Float" }[Array.IndexOf(Types, t)]; }

		T Get<T>(string key, T defValue)
		{
			lock (_map)
			{
				if (!_map.TryGetValue(key, out var v)) return defValue;
				if (v is T t) return t;
				throw new Java.Lang.ClassCastException(JavaName(v.GetType()) + " cannot be cast to " + JavaName(typeof(T)));
			}
		}

		public string GetString(string key, string defValue) { return Get(key, defValue); }
		public int GetInt(string key, int defValue) { return Get(key, defValue); }
		public long GetLong(string key, long defValue) { return Get(key, defValue); }
		public float GetFloat(string key, float defValue) { return Get(key, defValue); }
		public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }
		public bool Contains(string key) { lock (_map) return _map.ContainsKey(key); }
		public ISharedPreferencesEditor Edit() { return new Editor(this); }

		void Apply(Dictionary<string, object> changes)
		{
			lock (_map)
			{
				foreach (var c in changes) if (c.Value == null) _map.Remove(c.Key); else _map[c.Key] = c.Value;
				Directory.CreateDirectory(Path.GetDirectoryName(_file));
				var map = new XElement("map", _map.OrderBy(x => x.Key).Select(x =>
				{
					var tag = Tags[Array.IndexOf(Types, x.Value.GetType())];
					return tag == "string" ? new XElement(tag, new XAttribute("name", x.Key), x.Value)
						: new XElement(tag, new XAttribute("name", x.Key), new XAttribute("value", Convert.ToString(x.Value, CultureInfo.InvariantCulture).ToLowerInvariant()));
				}));
				File.WriteAllText(_file, "<?xml version='1.0' encoding='utf-8' standalone='yes' ?>\n" + map + "\n");
			}
		}

		/// <summary>
		/// Offers fewer methods than Android's Editor: no PutFloat, PutStringSet, Remove, Clear or
		/// Apply.
		/// </summary>
		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPrefs _p;
			readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
			public Editor(SharedPrefs p) { _p = p; }
			ISharedPreferencesEditor Put(string key, object value) { _changes[key] = value; return this; }
			public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
			public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
			public ISharedPreferencesEditor PutLong(string key, long value) { return Put(key, value); }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
			/// <summary>
			/// Always returns true; a failed write throws from Apply instead of giving false as
			/// Android's commit does.
			/// </summary>
			public bool Commit() { _p.Apply(_changes); return true; }
		}
	}

	public class Preference : Java.Lang.Object
	{
		internal const string Ns = "http://schemas.android.com/apk/res/android";
		internal readonly IAttributeSet Attrs;
		readonly Java.Lang.Object _default;

		public Preference(Context context, IAttributeSet attrs)
		{
			Context = context; Attrs = attrs;
			Key = Attr("key"); Title = Attr("title"); Summary = Attr("summary");
			var d = Attr("defaultValue");
			if (d != null) _default = OnGetDefaultValue(new TypedArray(d), 0);
		}

		internal string Attr(string name) { return Dev.Res.Text(Attrs?.GetAttributeValue(Ns, name)); }
		public Context Context { get; }
		public string Key { get; }
		public string Title { get; }
		public string Summary { get; }
		internal virtual string ValueText { get { return null; } }

		protected virtual Java.Lang.Object OnGetDefaultValue(TypedArray a, int index) { return null; }
		protected virtual void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue) { }
		/// <summary>
		/// Always true in this stub, which keeps no OnPreferenceChangeListener; Android asks the
		/// registered listener.
		/// </summary>
		protected bool CallChangeListener(Java.Lang.Object newValue) { return true; }
		protected bool PersistString(string value) { return Persist(e => e.PutString(Key, value)); }
		protected string GetPersistedString(string defaultReturnValue) { return Key == null ? defaultReturnValue : Dev.Prefs.GetString(Key, defaultReturnValue); }
		internal bool PersistBoolean(bool value) { return Persist(e => e.PutBoolean(Key, value)); }
		bool Persist(Action<ISharedPreferencesEditor> put)
		{
			if (Key == null) return false;
			var e = Dev.Prefs.Edit(); put(e); return e.Commit();
		}

		internal void Attach()
		{
			if (Key == null || !Dev.Prefs.Contains(Key)) { if (_default != null) OnSetInitialValue(false, _default); }
			else OnSetInitialValue(true, null);
		}

		internal virtual void Clicked() { }
	}

	internal sealed class PreferenceCategory : Preference
	{
		public PreferenceCategory(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class DialogPreference : Preference
	{
		string _positive = "OK", _negative = "Cancel";
		bool _positiveClicked;

		public DialogPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public void SetPositiveButtonText(int positiveButtonTextResId) { _positive = Dev.Res.GetString(positiveButtonTextResId); }
		public void SetNegativeButtonText(int negativeButtonTextResId) { _negative = Dev.Res.GetString(negativeButtonTextResId); }
		protected virtual View OnCreateDialogView() { return null; }
		protected virtual void OnBindDialogView(View view) { }
		protected virtual void OnDialogClosed(bool positiveResult) { }

		internal override void Clicked()
		{
			var d = new AlertDialog.Builder(Context).Create();
			d.TitleText = Attr("dialogTitle") ?? Title;
			d.MessageText = Attr("dialogMessage");
			d.View = OnCreateDialogView();
			if (d.View != null) OnBindDialogView(d.View);
			_positiveClicked = false;
			d.Buttons.Add((-1, _positive, (s, e) => _positiveClicked = true));
			d.Buttons.Add((-2, _negative, null));
			PrepareDialog(d, () => _positiveClicked = true);
			d.Dismissed = () => { OnDialogClosed(_positiveClicked); ((PreferenceActivity)Context).Refresh(); };
			d.Show();
		}

		internal virtual void PrepareDialog(Dialog d, Action positive) { }
	}

	public class EditTextPreference : DialogPreference
	{
		string _text;
		EditText _edit;

		public EditTextPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public string Text { get { return _text; } set { _text = value; PersistString(value); } }
		internal bool IsPassword { get { return Attr("password") == "true" || (Attr("inputType") ?? "").Contains("Password"); } }
		internal override string ValueText { get { return _text == null ? null : IsPassword ? new string('•', _text.Length) : _text; } }

		protected override Java.Lang.Object OnGetDefaultValue(TypedArray a, int index) { return a.GetString(index); }
		protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
		{
			Text = restorePersistedValue ? GetPersistedString(_text) : defaultValue?.ToString();
		}
		protected override View OnCreateDialogView()
		{
			_edit = new EditText(Context) { Id = Dev.Res.AndroidId("edit"), Password = IsPassword };
			return _edit;
		}
		protected override void OnBindDialogView(View view) { _edit.Text = _text ?? ""; }
		protected override void OnDialogClosed(bool positiveResult)
		{
			if (positiveResult && CallChangeListener(_edit.Text)) Text = _edit.Text;
		}
	}

	public class ListPreference : DialogPreference
	{
		string _value;
		int _chosen = -1;

		public ListPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }

		internal virtual string[] Entries { get { return Dev.Res.Array(Attrs.GetAttributeValue(Ns, "entries")); } }
		internal virtual string[] EntryValues { get { return Dev.Res.Array(Attrs.GetAttributeValue(Ns, "entryValues")); } }
		public string Value { get { return _value; } set { _value = value; PersistString(value); } }
		internal override string ValueText
		{
			get { var i = Array.IndexOf(EntryValues, _value); return i >= 0 ? Entries[i] : _value; }
		}

		protected override Java.Lang.Object OnGetDefaultValue(TypedArray a, int index) { return a.GetString(index); }
		protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
		{
			Value = restorePersistedValue ? GetPersistedString(_value) : defaultValue?.ToString();
		}
		internal override void PrepareDialog(Dialog d, Action positive)
		{
			d.Buttons.RemoveAll(b => b.which == -1);
			_chosen = -1;
			d.Items = Entries.ToList();
			d.ItemChosen = i => { _chosen = i; positive(); d.Dismiss(); };
		}
		protected override void OnDialogClosed(bool positiveResult)
		{
			if (positiveResult && _chosen >= 0 && CallChangeListener(EntryValues[_chosen])) Value = EntryValues[_chosen];
		}
	}

	public class RingtonePreference : ListPreference
	{
		public RingtonePreference(Context context, IAttributeSet attrs) : base(context, attrs) { }
		/// <summary>
		/// Android's RingtonePreference opens the system ringtone picker; this stub lists
		/// Device.Ringtones in a list dialog, as a ListPreference does.
		/// </summary>
		internal override string[] Entries { get { return Device.Ringtones.Keys.ToArray(); } }
		internal override string[] EntryValues { get { return Device.Ringtones.Values.ToArray(); } }
	}

	public class CheckBoxPreference : Preference
	{
		bool _checked;
		public CheckBoxPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public bool Checked { get { return _checked; } set { _checked = value; PersistBoolean(value); } }
		internal override string ValueText { get { return _checked ? "[x]" : "[ ]"; } }
		protected override Java.Lang.Object OnGetDefaultValue(TypedArray a, int index) { return a.GetString(index) == "true"; }
		protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
		{
			Checked = restorePersistedValue ? Dev.Prefs.GetBoolean(Key, _checked) : defaultValue?.ToString() == "true";
		}
		internal override void Clicked()
		{
			if (CallChangeListener(!_checked)) Checked = !_checked;
			((PreferenceActivity)Context).Refresh();
		}
	}

	public class PreferenceActivity : ListActivity
	{
		internal readonly List<Preference> Prefs = new List<Preference>();

		public void AddPreferencesFromResource(int preferencesResId)
		{
			Add(Dev.Res.LayoutXml(preferencesResId).Root);
			ListAdapter = new PrefAdapter(this);
		}

		void Add(XElement e)
		{
			foreach (var c in e.Elements())
			{
				var name = c.Name.LocalName;
				// Nested screens are flattened into this one list here; Android opens a
				// PreferenceScreen as a separate screen when tapped.
				if (name == "PreferenceScreen") { Add(c); continue; }
				var type = name.Contains('.') ? Device.FindType(name) : typeof(Preference).Assembly.GetType("Android.Preferences." + name) ?? typeof(Preference);
				var p = (Preference)Activator.CreateInstance(type, this, new XmlAttrs(c));
				Prefs.Add(p);
				p.Attach();
				if (name == "PreferenceCategory") Add(c);
			}
		}

		internal void Refresh() { ((BaseAdapter)ListAdapter).NotifyDataSetChanged(); }

		protected override void OnListItemClick(ListView l, View v, int position, long id) { Prefs[position].Clicked(); }

		sealed class PrefAdapter : BaseAdapter
		{
			readonly PreferenceActivity _a;
			public PrefAdapter(PreferenceActivity a) { _a = a; }
			public override int Count { get { return _a.Prefs.Count; } }
			public override Java.Lang.Object GetItem(int position) { return _a.Prefs[position]; }
			public override long GetItemId(int position) { return position; }
			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				var p = _a.Prefs[position];
				var row = new LinearLayout(_a);
				row.AddView(new TextView(_a) { Id = Dev.Res.AndroidId("title"), Text = p is PreferenceCategory ? "== " + p.Title + " ==" : p.Title });
				var summary = string.Join("  ", new[] { p.Summary, p.ValueText == null ? null : "= " + (p.ValueText == "" ? "(empty)" : p.ValueText) }.Where(x => !string.IsNullOrEmpty(x)));
				if (summary != "") row.AddView(new TextView(_a) { Id = Dev.Res.AndroidId("summary"), Text = summary });
				return row;
			}
		}
	}

	internal sealed class XmlAttrs : Java.Lang.Object, IAttributeSet
	{
		internal readonly XElement E;
		internal XmlAttrs(XElement e) { E = e; }
		public string GetAttributeValue(string namespaceUri, string name) { return (string)E.Attribute(XName.Get(name, namespaceUri ?? "")); }
	}
}
