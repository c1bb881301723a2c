/*
 * Works like ActionButton: it replaces an existing RelativeLayout in the activity with itself,
 * moving over that layout's params, background, children and position in the parent. Its setters
 * then change a child TextView's text or a child ImageView's image, each found by id. CityId is a
 * value callers store on the button; nothing in this class reads it.
 */
using Android.Content;
using Android.Widget;
using Android.App;
using Android.Views;
using Android.Graphics.Drawables;

namespace BelvaNex
{
	public sealed class CitySelectorMainButton : RelativeLayout
	{
		public CitySelectorMainButton (Context context, int id) :base(context)
		{
			// CityId is cleared before the early returns, so it is null on every path until a
			// caller sets it.
			CityId = null;
			
			if (!(context is Activity)) {
				return;
			}
			
			var cityView = (context as Activity).FindViewById<View> (id) as RelativeLayout;
			
			if (null == cityView) {
				return;
			}
			
			this.LayoutParameters = cityView.LayoutParameters;
			this.SetBackgroundDrawable (cityView.Background);
			
			// Children are always taken from index 0 and detached before being re-added, since a
			// view can have only one parent. Their click and focus handling is disabled so this
			// container receives the touches.
			while (cityView.ChildCount > 0) {
				var child = cityView.GetChildAt (0);
				cityView.RemoveViewAt (0);
				this.AddView (child);
				child.Clickable = false;
				child.Focusable = false;
				child.FocusableInTouchMode = false;
			}
			
			cityView.RemoveAllViews ();
			
			var parent = (ViewGroup)cityView.Parent;
			// The index is captured before removal so the button lands in the old view's slot.
			var viewIndex = parent.IndexOfChild (cityView);
			parent.RemoveView (cityView);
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
		
		/// <summary>
		/// Ids that do not resolve to an ImageView are ignored silently. SetImageResource below
		/// behaves the same way.
		/// </summary>
		public void SetImageDrawable (int id, Drawable drawable)
		{
			var view = FindViewById (id);
			
			var imageView = view as ImageView;
			
			if (null != imageView) {
				imageView.SetImageDrawable (drawable);
			}
		}
		
		public void SetImageResource (int id, int imageResourceId)
		{
			var view = FindViewById (id);
			
			var imageView = view as ImageView;
			
			if (null != imageView) {
				imageView.SetImageResource (imageResourceId);
			}
		}
		
		public string CityId {get; set; }
	}
}
