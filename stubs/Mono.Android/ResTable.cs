// Stand-in for the Android device's resource loader: layouts, strings and arrays read from the app's src/Resources,
// named by the app's Resource class (found by reflection).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Preferences;
using Android.Views;
using Android.Widget;

namespace AndroidDevice
{
	internal sealed class ResTable
	{
		static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
		readonly Dictionary<string, Dictionary<int, string>> _names = new Dictionary<string, Dictionary<int, string>>();
		readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
		readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
		readonly Dictionary<string, string[]> _arrays = new Dictionary<string, string[]>();
		readonly Dictionary<string, int> _androidIds = new Dictionary<string, int>();
		internal readonly string Dir;

		// The resource folder is src/Resources in the first folder, walking up from the app assembly's folder, that holds one.
		internal ResTable(Assembly app)
		{
			for (var d = new DirectoryInfo(Path.GetDirectoryName(app.Location)); d != null && Dir == null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) Dir = Path.Combine(d.FullName, "src", "Resources");
			if (Dir == null) throw new DirectoryNotFoundException("No src/Resources above " + app.Location);
			var res = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null)
				?? throw new InvalidOperationException("The app has no Resource class");
			foreach (var k in res.GetNestedTypes())
			{
				var map = _names[k.Name] = new Dictionary<int, string>();
				foreach (var f in k.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
				{
					var v = (int)f.GetValue(null);
					if (!map.ContainsKey(v)) map[v] = f.Name;
					if (k.Name == "Id") _ids[f.Name] = v;
				}
			}
			foreach (var file in Directory.GetFiles(Path.Combine(Dir, "values"), "*.xml"))
				foreach (var e in XDocument.Load(file).Root.Elements())
				{
					var name = (string)e.Attribute("name");
					if (e.Name == "string") _strings[name] = Unescape(e.Value);
					else if (e.Name.LocalName.EndsWith("array")) _arrays[name] = e.Elements("item").Select(x => Text(x.Value)).ToArray();
				}
		}

		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\""); }

		internal string Name(string kind, int value)
		{
			if (kind == "Id" && _androidIds.ContainsValue(value)) return _androidIds.First(x => x.Value == value).Key;
			return _names.TryGetValue(kind, out var m) && m.TryGetValue(value, out var n) ? n : null;
		}

		internal string GetString(int id)
		{
			var n = Name("String", id);
			return n != null && _strings.TryGetValue(n, out var s) ? s : throw new InvalidOperationException("Resources.NotFoundException: String resource ID #0x" + id.ToString("x"));
		}

		internal string Text(string raw)
		{
			if (raw == null || !raw.StartsWith("@")) return raw;
			var n = raw.Substring(raw.IndexOf('/') + 1);
			// Only ok and cancel get real text here; any other @android:string reference gives its
			// bare name, while Android gives the platform's own text for every such string.
			if (raw.StartsWith("@android:string/")) return n == "ok" ? "OK" : n == "cancel" ? "Cancel" : n;
			if (raw.StartsWith("@string/")) return _strings.TryGetValue(n, out var s) ? s : throw new InvalidOperationException("Resources.NotFoundException: " + raw);
			return raw;
		}

		internal string[] Array(string raw)
		{
			var n = raw?.Substring(raw.IndexOf('/') + 1);
			return n != null && _arrays.TryGetValue(n, out var a) ? a : throw new InvalidOperationException("Resources.NotFoundException: array " + raw);
		}

		internal int AndroidId(string name)
		{
			lock (_androidIds) return _androidIds.TryGetValue(name, out var v) ? v : _androidIds[name] = 0x01020100 + _androidIds.Count;
		}

		internal int IdValue(string name)
		{
			if (_ids.TryGetValue(name, out var v)) return v;
			lock (_androidIds) if (_androidIds.TryGetValue(name, out v)) return v;
			return 0;
		}

		internal int Id(string raw)
		{
			var n = raw.Substring(raw.IndexOf('/') + 1);
			if (raw.StartsWith("@android:id/")) return AndroidId(n);
			if (_ids.TryGetValue(n, out var v)) return v;
			// An id missing from the Resource class is numbered here when first met, whereas on
			// Android every id in a layout is already in the generated Resource class.
			lock (_ids) { _ids[n] = v = 0x7f7f0000 + _ids.Count; _names["Id"][v] = n; }
			return v;
		}

		internal XDocument LayoutXml(int id)
		{
			var n = Name("Layout", id) ?? throw new InvalidOperationException("Resources.NotFoundException: Resource ID #0x" + id.ToString("x"));
			var dir = Path.Combine(Dir, "layout");
			var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), n, StringComparison.OrdinalIgnoreCase)) : null;
			return XDocument.Load(file ?? throw new FileNotFoundException("No layout file for Resource.Layout." + n, Path.Combine(dir, n + ".axml")));
		}

		/// <summary>
		/// root is ignored here; Android uses it to make the layout params of the inflated view.
		/// </summary>
		internal View Inflate(int layoutId, Context ctx, ViewGroup root) { return Build(LayoutXml(layoutId).Root, ctx); }

		View Build(XElement e, Context ctx)
		{
			var tag = e.Name.LocalName;
			if (tag == "include")
			{
				var inc = Build(LayoutXml(_names["Layout"].First(x => x.Value == ((string)e.Attribute("layout")).Split('/')[1]).Key).Root, ctx);
				if (e.Attribute(A + "id") != null) inc.Id = Id((string)e.Attribute(A + "id"));
				return inc;
			}
			// A tag without a dot that is found in neither Android.Widget nor Android.Views
			// becomes a plain View or ViewGroup here, where Android's inflater throws.
			var type = tag.Contains('.') ? Device.FindType(tag)
				: typeof(View).Assembly.GetType("Android.Widget." + tag) ?? typeof(View).Assembly.GetType("Android.Views." + tag)
				?? (e.HasElements || tag == "merge" ? typeof(ViewGroup) : typeof(View));
			var ctor = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
			var v = (View)(ctor != null ? ctor.Invoke(new object[] { ctx, new XmlAttrs(e) }) : Activator.CreateInstance(type, ctx));
			string Attr(string name) { return (string)e.Attribute(A + name); }
			if (Attr("id") != null) v.Id = Id(Attr("id"));
			switch (Attr("visibility")) { case "gone": v.Visibility = ViewStates.Gone; break; case "invisible": v.Visibility = ViewStates.Invisible; break; }
			if (Attr("enabled") == "false") v.Enabled = false;
			if (Attr("clickable") != null) v.Clickable = Attr("clickable") == "true";
			if (Attr("background") != null) v.SetBackgroundDrawable(new Drawable(Attr("background").Split('/').Last()));
			if (v is ImageView img && Attr("src") != null) img.Image = Attr("src").Split('/').Last();
			v.LayoutParameters = new ViewGroup.LayoutParams(Dim(Attr("layout_width")), Dim(Attr("layout_height")));
			if (v is TextView tv)
			{
				if (Attr("text") != null) tv.Text = Text(Attr("text"));
				tv.Hint = Text(Attr("hint"));
				tv.Password = Attr("password") == "true" || (Attr("inputType") ?? "").Contains("Password");
			}
			if (v is CompoundButton cb && Attr("checked") == "true") cb.Checked = true;
			if (v is ViewGroup g)
				foreach (var c in e.Elements().Where(c => c.Name.LocalName != "requestFocus")) g.AddView(Build(c, ctx));
			return v;
		}

		/// <summary>
		/// Units are dropped, so 16dp and 16px both give 16, where Android scales dp by the screen
		/// density.
		/// </summary>
		static int Dim(string s) { return s == "match_parent" || s == "fill_parent" ? -1 : s == "wrap_content" || s == null ? -2 : int.TryParse(new string(s.TakeWhile(char.IsDigit).ToArray()), out var n) ? n : -2; }
	}
}
