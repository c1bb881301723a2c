/*
 * Binds a list of TestListItem to rows holding a text and a checkbox, and keeps each item's
 * IsCheck in step with its checkbox. Rows are recycled through a ViewHolder kept in the view's
 * tag. The checkbox tag points at the item currently shown, so the single handler per row writes
 * to the right item. CheckedItems reads the same list back.
 */
using Android.App;
using Android.OS;
using Android.Widget;

using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Runtime;

namespace BelvaNex
{
    public class TestListAdapter : ArrayAdapter<TestListItem>
    {
        private readonly Activity _context;
        private readonly List<TestListItem> _list;

        public TestListAdapter(Activity context, List<TestListItem> list)
            : base(context, Resource.Layout.MyView, list)
        {
            _context = context;
            _list = list;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public TextView Text { get; set; }
            public CheckBox Checkbox { get; set; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view;

            if (convertView == null)  // no view to re-use, create new
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.MyView, parent, false);

                var viewHolder = new ViewHolder
                {
                    Text = view.FindViewById<TextView>(Resource.Id.TextView),
                    Checkbox = view.FindViewById<CheckBox>(Resource.Id.CheckBox),
                };

                // Attached once per inflated row. It reads the item from the checkbox tag when the
                // event fires, so it follows the row as the row is reused for other positions.
                viewHolder.Checkbox.CheckedChange += (sender, e) =>
                {
                    var t = viewHolder.Checkbox.Tag as TestListItem;
                    var s = sender as CheckBox;

                    if ((s != null) && (t != null))
                    {
                        t.IsCheck = s.Checked;
                    }
                };

                //put in tag
                view.Tag = viewHolder;

                viewHolder.Checkbox.Tag = GetItem(position);
            }
            else // re-use
            {
                view = convertView;

                var viewHolder = view.Tag.JavaCast<ViewHolder>();
                // The tag must point at the new item before Checked is set below, because that
                // assignment fires the handler; otherwise the previous item would take the new
                // item's state.
                viewHolder.Checkbox.Tag = GetItem(position);
            }

            var holder = (ViewHolder)view.Tag;
            holder.Text.Text = GetItem(position).DispatchNumber;
            // Setting Checked fires CheckedChange, which writes this same value back into the
            // current item.
            holder.Checkbox.Checked = GetItem(position).IsCheck;

            return view;
        }

        /// <summary>
        /// Returns a new list of the items whose IsCheck is set, in their original order.
        /// </summary>
        public List<TestListItem> CheckedItems
        {
            get
            {
                var result = _list.Where(item => item.IsCheck);
                return result.ToList();
            }
        }
    }
}
