/*
 * Turns a RelativeLayout already inflated in an Activity's layout into a clickable MainButton that
 * takes its place. The constructor moves the source layout's children into itself and copies its
 * layout parameters, background and id. It then inserts itself at the same index in the parent, so
 * later FindViewById calls with that id find the button. The accessors then look up child text and
 * image views by id inside the button.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace BelvaNex
{
    public sealed class MainButton : RelativeLayout
    {
        private int _imageResourceId;

        public MainButton(Context context, int id) : base(context)
        {
            // Returns early when the context is not an Activity or the id does not name a
            // RelativeLayout, leaving an empty button that is not attached to any parent.
            if (!(context is Activity))
                return;

            View activityView = ((Activity)context).FindViewById(id);
            if (!(activityView is RelativeLayout))
                return;

            RelativeLayout srcViewGroup = activityView as RelativeLayout;
            ViewGroup.LayoutParams layoutParams = srcViewGroup.LayoutParameters;
            LayoutParameters = layoutParams;
            SetBackgroundDrawable(srcViewGroup.Background);

            View childView;

            // Always takes index 0 because each removal shifts the remaining children down. A
            // child must leave its old parent before AddView accepts it.
            while (srcViewGroup.ChildCount > 0)
            {
                childView = srcViewGroup.GetChildAt(0);
                srcViewGroup.RemoveViewAt(0);
                this.AddView(childView);
                //Отключаем события для дочерних.
                childView.Clickable = false;
                // With children neither clickable nor focusable, touches and focus on any part
                // land on the button itself.
                childView.Focusable = false;
                childView.FocusableInTouchMode = false;
            }

            srcViewGroup.RemoveAllViews();

            // The button is inserted at the source's old index so the parent's child order, and
            // thus the layout, stays the same.
            ViewGroup activityParent = (ViewGroup)srcViewGroup.Parent;
            int index = activityParent.IndexOfChild(srcViewGroup);
            activityParent.RemoveView(srcViewGroup);
            activityParent.AddView(this, index);

            SetPadding(0, 0, 0, 5.PixelToDp());
            Clickable = true;
            Id = id;
        }

        public void SetText(int id, string text)
        {
            View textViewActivity = FindViewById(id);
            TextView textView = textViewActivity as TextView;
            if (textView != null)
                textView.SetText(text, TextView.BufferType.Normal);
        }

        public string GetText(int id)
        {
            View textViewActivity = FindViewById(id);
            TextView textView = textViewActivity as TextView;
            return textView != null ? textView.Text : null;
        }

        public void SetImageDrawable(int id, Drawable drawable)
        {
            View imageViewActivity = FindViewById(id);
            ImageView imageView = imageViewActivity as ImageView;
            if (imageView != null)
                imageView.SetImageDrawable(drawable);
        }

        /// <summary>
        /// Stores the id even when no ImageView has the given id. ImageResourceId reports the last
        /// id passed here; SetImageDrawable does not change it.
        /// </summary>
        public void SetImageResource(int id, int imageResourceId)
        {
            _imageResourceId = imageResourceId;

            View imageViewActivity = FindViewById(id);
            ImageView imageView = imageViewActivity as ImageView;
            if (imageView != null)
                imageView.SetImageResource(imageResourceId);
        }

        public int ImageResourceId => _imageResourceId;
    }
}
