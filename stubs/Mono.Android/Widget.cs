// Stand-in for the Android platform (Mono.Android): Android.Widget as the app uses it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using AndroidDevice;
using static AndroidDevice.Device;

namespace Android.Widget
{
	public class TextView : View
	{
		string _text = "";
		internal Color? TextColor;
		internal bool Password;

		public TextView(Context context) : base(context) { }
		public TextView(Context context, Util.IAttributeSet attrs) : base(context, attrs) { }

		public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

		public string Text
		{
			get { return _text; }
			set
			{
				var old = _text;
				_text = value ?? "";
				TextChanged?.Invoke(this, new Text.TextChangedEventArgs(_text, 0, old.Length, _text.Length));
			}
		}
		public string Hint { get; set; }
		public Text.InputTypes InputType { get; set; }
		public event EventHandler<Text.TextChangedEventArgs> TextChanged;
		/// <summary>
		/// type is ignored here; Android stores the text as a plain, spannable or editable buffer
		/// according to it.
		/// </summary>
		public void SetText(string text, BufferType type) { Text = text; }
		public void SetTextColor(Color color) { TextColor = color; }
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { Clickable = Focusable = true; }
		public EditText(Context context, Util.IAttributeSet attrs) : this(context) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { Clickable = Focusable = true; }
		public Button(Context context, Util.IAttributeSet attrs) : this(context) { }
	}

	public abstract class CompoundButton : Button
	{
		bool _checked;
		protected CompoundButton(Context context) : base(context) { }
		public bool Checked
		{
			get { return _checked; }
			set { if (_checked == value) return; _checked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
		}
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		internal override void PerformClick() { Checked = !Checked; base.PerformClick(); }

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, Util.IAttributeSet attrs) : this(context) { }
	}

	public class ImageView : View
	{
		internal string Image;
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, Util.IAttributeSet attrs) : this(context) { }
		public void SetImageResource(int resId) { Image = Dev.Res.Name("Drawable", resId); }
		public void SetImageDrawable(Drawable drawable) { Image = drawable?.ToString(); }
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { Clickable = Focusable = true; }
		public ImageButton(Context context, Util.IAttributeSet attrs) : this(context) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, Util.IAttributeSet attrs) : this(context) { }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, Util.IAttributeSet attrs) : this(context) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, Util.IAttributeSet attrs) : this(context) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, Util.IAttributeSet attrs) : this(context) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, Util.IAttributeSet attrs) : this(context) { }
	}

	public class TimePicker : FrameLayout
	{
		public TimePicker(Context context) : base(context) { CurrentHour = new Java.Lang.Integer(DateTime.Now.Hour); CurrentMinute = new Java.Lang.Integer(DateTime.Now.Minute); }
		public TimePicker(Context context, Util.IAttributeSet attrs) : this(context) { }
		internal bool Is24Hour;
		public void SetIs24HourView(Java.Lang.Boolean is24HourView) { Is24Hour = is24HourView.BooleanValue(); }
		public Java.Lang.Integer CurrentHour { get; set; }
		public Java.Lang.Integer CurrentMinute { get; set; }
	}

	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

	public class ListView : ViewGroup
	{
		IListAdapter _adapter;
		int _dirty;
		internal Action<View, int> ItemClicked;

		public ListView(Context context) : base(context) { }
		public ListView(Context context, Util.IAttributeSet attrs) : this(context) { }

		public ChoiceMode ChoiceMode { get; set; }
		public IListAdapter Adapter
		{
			get { return _adapter; }
			set
			{
				(_adapter as BaseAdapter)?.Observers.Remove(this);
				_adapter = value;
				(_adapter as BaseAdapter)?.Observers.Add(this);
				RemoveAllViews();
				Invalidate();
			}
		}

		internal void Invalidate()
		{
			if (Interlocked.Exchange(ref _dirty, 1) == 0) Dev.Post(Layout);
		}

		internal void Layout()
		{
			_dirty = 0;
			var old = Children.ToList();
			RemoveAllViews();
			if (_adapter == null) return;
			// Every adapter row gets a view here, where Android makes views only for the rows that
			// fit on screen.
			for (var i = 0; i < _adapter.Count; i++)
			{
				var row = _adapter.GetView(i, i < old.Count ? old[i] : null, this);
				row.ParentGroup?.RemoveView(row);
				AddView(row);
			}
		}

		internal void PerformItemClick(int position)
		{
			if (_dirty != 0) Layout();
			if (position < 0 || position >= (_adapter?.Count ?? 0)) throw new DeviceException("no list row " + position);
			ItemClicked?.Invoke(GetChildAt(position), position);
		}
	}

	public enum ToastLength { Short = 0, Long = 1 }

	public class Toast : Java.Lang.Object
	{
		readonly string _text;
		Toast(string text) { _text = text; }
		/// <summary>
		/// context and duration are ignored; Show only records an event and nothing is drawn.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(text); }
		public void Show() { Dev.Event("toast: " + _text); }
	}

	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IListAdapter : IAdapter { }

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		internal readonly List<ListView> Observers = new List<ListView>();
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public void NotifyDataSetChanged() { foreach (var l in Observers.ToArray()) l.Invalidate(); }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
		public override Java.Lang.Object GetItem(int position) { return JavaObject.Wrap(this[position]); }
	}

	public class ArrayAdapter : BaseAdapter
	{
		internal readonly List<object> Items;
		readonly int _resource;

		public ArrayAdapter(Context context, int resource, IList objects)
		{
			Context = context; _resource = resource; Items = objects.Cast<object>().ToList();
		}

		public Context Context { get; }
		public override int Count { get { return Items.Count; } }
		public override Java.Lang.Object GetItem(int position) { return JavaObject.Wrap(Items[position]); }
		public override long GetItemId(int position) { return position; }
		/// <summary>
		/// This stub has no filter, while Android's ArrayAdapter returns one that filters the items
		/// by their text.
		/// </summary>
		public virtual Filter Filter { get { return null; } }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? Dev.Res.Inflate(_resource, Context, parent);
			// This stub also searches inside the row for a TextView; Android's ArrayAdapter, given
			// no text view id, throws unless the inflated view itself is a TextView.
			var text = view as TextView ?? Device.Find<TextView>(view) ?? throw new InvalidOperationException("IllegalStateException: ArrayAdapter requires the resource ID to be a TextView");
			text.Text = Items[position]?.ToString();
			return view;
		}
	}

	public class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects.ToList()) { }

		public new T GetItem(int position) { return (T)Items[position]; }
		public void Add(T @object) { Items.Add(@object); NotifyDataSetChanged(); }
		public void Remove(T @object) { Items.Remove(@object); NotifyDataSetChanged(); }
		public void Clear() { Items.Clear(); NotifyDataSetChanged(); }
	}

	public abstract class Filter : Java.Lang.Object
	{
		readonly object _lock = new object();
		Java.Lang.ICharSequence _pending;
		bool _queued, _running;

		protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
		protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

		public void InvokeFilter(string constraint) { InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint)); }

		public void InvokeFilter(Java.Lang.ICharSequence constraint)
		{
			lock (_lock)
			{
				_pending = constraint;
				_queued = true;
				if (_running) return;
				_running = true;
			}
			Dev.Busy(1);
			new Thread(Work) { IsBackground = true, Name = "Filter" }.Start();
		}

		void Work()
		{
			try
			{
				while (true)
				{
					Java.Lang.ICharSequence c;
					lock (_lock)
					{
						if (!_queued) { _running = false; return; }
						c = _pending; _queued = false;
					}
					FilterResults r;
					try { r = PerformFiltering(c); }
					catch (Exception e) { Dev.Crash(e); r = new FilterResults(); }
					var done = new ManualResetEventSlim();
					Dev.Post(() => { try { PublishResults(c, r); } finally { done.Set(); } });
					done.Wait();
				}
			}
			finally { Dev.Busy(-1); }
		}

		public class FilterResults : Java.Lang.Object
		{
			public Java.Lang.Object Values { get; set; }
			public int Count { get; set; }
		}
	}
}
