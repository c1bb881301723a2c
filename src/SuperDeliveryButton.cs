/*
 * Takes the place of an existing RelativeLayout, found by id in the activity, with a single
 * clickable layout. It copies the old layout's parameters and background, moves its children into
 * itself, fills the old view's slot in the parent and takes its id. The setters find a child by id
 * and change it only when it has the matching widget type.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

namespace BelvaNex
{
	public sealed class SuperDeliveryButton : RelativeLayout
	{
		public SuperDeliveryButton(Context context,int id) : base (context)
		{
			// Returns early when the context is not an Activity or the view is not a
			// RelativeLayout, leaving an empty layout that is not attached.
			if (context is Activity == false) {return;}
			View foundView = (context as Activity).FindViewById<View> (id);
			if (foundView is RelativeLayout == false) {return;}
			var view = foundView as RelativeLayout;
			LayoutParameters = view.LayoutParameters;
			SetBackgroundDrawable(view.Background);
			// Each loop takes child 0, so the children keep their order. Making them unclickable
			// sends every tap to this layout.
			while (view.ChildCount > 0)
			{
				View current = view.GetChildAt (0);
				view.RemoveViewAt (0);
				AddView (current);
				current.Clickable = false;
				current.Focusable = false;
				current.FocusableInTouchMode = false;
			}
			view.RemoveAllViews ();
			var parrentView = (ViewGroup)view.Parent;
			var viewIndex = parrentView.IndexOfChild (view);
			parrentView.RemoveView (view);
			// Inserting at the old index keeps the order of the siblings.
			parrentView.AddView (this, viewIndex);
			SetPadding (0, 0, 0, Extensions.PixelToDp (5));
			Clickable = true;
			// The id is set after the old view has been removed, so that a later FindViewById(id)
			// finds this layout.
			Id = id;
		}

		public void SetText(int id, string text )
		{
			var view = base.FindViewById (id);
			if (view is TextView) {
				(view as TextView).SetText(text,TextView.BufferType.Normal);
			}
		}

		public void SetImageDrawable(int id, Drawable drawable)
		{
			var view = base.FindViewById (id);
			if (view is ImageView) {
				(view as ImageView).SetImageDrawable(drawable);
			}
		}

		public void SetImageResource(int id,int imageResourceId)
		{
			var view = base.FindViewById (id);
			if (view is ImageView) {
				(view as ImageView).SetImageResource(imageResourceId);
			}
		}
	}
}
