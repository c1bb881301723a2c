/*
 * Replaces a RelativeLayout that already sits in the activity's layout with this clickable
 * container. It takes over that layout's layout params, background, children and slot in the
 * parent. SetText then writes to a child TextView found by id.
 */
using Android.Content;
using Android.Widget;
using Android.App;
using Android.Views;

namespace BelvaNex
{
	public sealed class ActionButton : RelativeLayout
	{
		/// <summary>
		/// If the context is not an Activity, or the id does not resolve to a RelativeLayout, the
		/// constructor returns early and the button is never inserted into any layout.
		/// </summary>
		public ActionButton (Context context, int id) :base(context)
		{
			if (!(context is Activity)) {
				return;
			}
			
			var sourceView = (context as Activity).FindViewById<View> (id) as RelativeLayout;
			
			if (null == sourceView) {
				return;
			}
			
			this.LayoutParameters = sourceView.LayoutParameters;
			this.SetBackgroundDrawable (sourceView.Background);
			
			// Each child is detached before it is added here, because a view can have only one
			// parent. Clicks and focus are turned off on the children so touches reach this
			// container instead.
			while (sourceView.ChildCount > 0) {
				var child = sourceView.GetChildAt (0);
				sourceView.RemoveViewAt (0);
				this.AddView (child);
				child.Clickable = false;
				child.Focusable = false;
				child.FocusableInTouchMode = false;
			}
			
			sourceView.RemoveAllViews ();
			
			var parent = (ViewGroup)sourceView.Parent;
			// The index is read before removal so the replacement takes the same position among
			// its siblings.
			var viewIndex = parent.IndexOfChild (sourceView);
			parent.RemoveView (sourceView);
			parent.AddView (this, viewIndex);
			
			this.SetPadding (0, 0, 0, Extensions.PixelToDp (5));
			this.Clickable = true;
			this.Id = id;
		}
		
		public void SetText (int id, string text)
		{
			var view = FindViewById (id);
			
			var textView = view as TextView;
			
			if (null != textView) {
				textView.SetText (text, TextView.BufferType.Normal);
			}
		}
	}
}
