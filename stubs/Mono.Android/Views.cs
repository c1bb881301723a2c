// Stand-in for the Android platform (Mono.Android): Android.Views, Views.InputMethods, Text and Graphics as the app uses them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidDevice;
using static AndroidDevice.Device;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

	public class MotionEvent : Java.Lang.Object
	{
		internal MotionEvent(MotionEventActions action) { Action = action; }
		public MotionEventActions Action { get; }
	}

	public interface IViewParent : Runtime.IJavaObject { }

	public class View : Java.Lang.Object
	{
		EventHandler _click;
		internal ViewGroup ParentGroup;

		public View(Context context) { Context = context; }
		/// <summary>
		/// attrs is ignored here; Android reads the layout's attributes in this constructor, which
		/// ResTable.Build does instead after construction.
		/// </summary>
		public View(Context context, Util.IAttributeSet attrs) : this(context) { }

		public Context Context { get; }
		public int Id { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewStates Visibility { get; set; }
		public bool Clickable { get; set; }
		public bool Focusable { get; set; }
		public bool FocusableInTouchMode { get; set; }
		public bool Enabled { get; set; } = true;
		public IViewParent Parent { get { return ParentGroup; } }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public Drawable Background { get; private set; }

		public void SetBackgroundDrawable(Drawable d) { Background = d; }
		public void SetBackgroundColor(Color color) { Background = new Drawable("color " + color); }
		public void SetBackgroundResource(int resid) { Background = new Drawable(Dev.Res.Name("Drawable", resid)); }
		/// <summary>
		/// Padding is dropped in this stub; Android stores it and uses it in layout.
		/// </summary>
		public void SetPadding(int left, int top, int right, int bottom) { }
		public bool RequestFocus() { if (!Focusable && !(this is Widget.EditText)) return false; Dev.Focused = this; return true; }

		public event EventHandler Click { add { _click += value; Clickable = true; } remove { _click -= value; } }
		public event EventHandler<TouchEventArgs> Touch;

		public View FindViewById(int id) { return FindTraversal(id); }
		public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }
		internal virtual View FindTraversal(int id) { return Id == id ? this : null; }

		internal bool Touched()
		{
			if (Touch == null) return false;
			var handled = false;
			foreach (var a in new[] { MotionEventActions.Down, MotionEventActions.Up })
			{
				var e = new TouchEventArgs(true, new MotionEvent(a));
				Touch(this, e);
				handled |= e.Handled;
			}
			return handled;
		}
		internal virtual void PerformClick() { _click?.Invoke(this, EventArgs.Empty); }

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}
	}

	public class ViewGroup : View, IViewParent
	{
		internal readonly List<View> Children = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, Util.IAttributeSet attrs) : base(context, attrs) { }

		public int ChildCount { get { return Children.Count; } }
		public View GetChildAt(int index) { return index >= 0 && index < Children.Count ? Children[index] : null; }
		public int IndexOfChild(View child) { return Children.IndexOf(child); }
		public void AddView(View child) { AddView(child, -1); }
		public void AddView(View child, int index)
		{
			// Android throws Java's IllegalStateException here; this stub throws
			// InvalidOperationException with the same message.
			if (child.ParentGroup != null) throw new InvalidOperationException("IllegalStateException: The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.ParentGroup = this;
			if (index < 0) Children.Add(child); else Children.Insert(index, child);
		}
		public void RemoveView(View view) { if (Children.Remove(view)) view.ParentGroup = null; }
		public void RemoveViewAt(int index) { RemoveView(Children[index]); }
		public void RemoveAllViews() { foreach (var c in Children.ToArray()) RemoveView(c); }

		internal override View FindTraversal(int id)
		{
			if (Id == id) return this;
			foreach (var c in Children) { var v = c.FindTraversal(id); if (v != null) return v; }
			return null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public int Width { get; set; }
			public int Height { get; set; }
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context _context;
		internal LayoutInflater(Context context) { _context = context; }
		public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }
		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var v = Dev.Res.Inflate(resource, _context, root);
			// When root is given but not attached to, Android still uses it for the view's layout
			// params; this stub ignores it.
			if (root == null || !attachToRoot) return v;
			root.AddView(v);
			return root;
		}
	}

	public interface IMenuItem : Runtime.IJavaObject
	{
		int ItemId { get; }
	}

	public interface IMenu : Runtime.IJavaObject
	{
		IMenuItem Add(int groupId, int itemId, int order, string title);
	}

	internal class Menu : Java.Lang.Object, IMenu
	{
		internal readonly List<Item> Items = new List<Item>();
		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var i = new Item { GroupId = groupId, ItemId = itemId, Order = order, TitleFormatted = title };
			Items.Insert(Items.Count(x => x.Order <= order), i);
			return i;
		}
		internal class Item : Java.Lang.Object, IMenuItem
		{
			public int ItemId { get; set; }
			public int GroupId { get; set; }
			public int Order;
			public string TitleFormatted { get; set; }
		}
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ShowFlags { Implicit = 1, Forced = 2 }

	[Flags]
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

	public class InputMethodManager : Java.Lang.Object
	{
		internal bool Shown;
		public bool ShowSoftInput(View view, ShowFlags flags) { Shown = true; Dev.Event("keyboard shown"); return true; }
		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { Shown = !Shown; Dev.Event("keyboard " + (Shown ? "shown" : "hidden")); }
		/// <summary>
		/// windowToken and flags are ignored, so any call hides the keyboard, where Android hides
		/// it only for the window that has input focus.
		/// </summary>
		public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags) { var was = Shown; Shown = false; if (was) Dev.Event("keyboard hidden"); return was; }
	}
}

namespace Android.Text
{
	[Flags]
	public enum InputTypes { ClassText = 1 }

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int r, int g, int b) : this(r, g, b, 255) { }
		public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }
		public byte A { get; }
		public static Color Red { get { return new Color(255, 0, 0); } }
		public static Color Green { get { return new Color(0, 255, 0); } }
		public static Color ParseColor(string colorString)
		{
			// Only #RRGGBB and #AARRGGBB strings are read here; Android also accepts color names
			// such as red.
			var v = Convert.ToUInt32(colorString.TrimStart('#'), 16);
			if (colorString.Length == 7) v |= 0xff000000;
			return new Color((int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255, (int)(v >> 24));
		}
		public override string ToString() { return $"#{A:x2}{R:x2}{G:x2}{B:x2}"; }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		internal readonly string Name;
		internal Drawable(string name) { Name = name; }
		public override string ToString() { return Name; }
	}

	public class AnimationDrawable : Drawable
	{
		internal AnimationDrawable() : base("animation") { }
	}
}
