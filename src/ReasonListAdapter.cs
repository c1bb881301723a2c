/*
 * Lists ReasonInfo rows and reports taps on them. Each inflated row keeps a ViewHolder in its own
 * Tag and in its background's Tag. The background's click handler reads the holder back and raises
 * ItemClick with the holder's ReasonObj. GetView resets ReasonObj on every bind, so a recycled row
 * reports the reason it currently shows.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace BelvaNex
{
	public class ReasonListAdapter : ArrayAdapter<ReasonInfo>
	{
		readonly Activity _context;
		readonly List<ReasonInfo> _sourceList;
		
		public class ItemClickEventArgs : EventArgs
		{
			readonly ReasonInfo _item;
			
			public ItemClickEventArgs (ReasonInfo item)
			{
				_item = item;
			}
			
			public ReasonInfo Item {
				get {
					return _item;
				}
			}
		}
		
		public class ViewHolder : Java.Lang.Object
		{
			public TextView Text { get; set; }
			public LinearLayout Background { get; set;}
			public ReasonInfo ReasonObj { get; set; }
		}
		
		public delegate void ItemClickDelegate(object sender, ItemClickEventArgs e);
		public event ItemClickDelegate ItemClick;

		public void OnItemClick (object sender, ReasonInfo item)
		{
			// The event's sender is always this adapter; the sender argument passed in is not
			// used.
			if (ItemClick != null) {
				ItemClick (this, new ItemClickEventArgs (item));
			}
		}
		
		/// <summary>
		/// Only the reason text is set here; no check mark or background state is changed.
		/// </summary>
		protected void ChangeCheckVisualState (ViewHolder sender, ReasonInfo item)
		{
			sender.Text.Text = item.Reason;
		}
		
		public ReasonListAdapter (Activity context, List<ReasonInfo> sourceList) : base(context, Resource.Layout.ReasonListItem, sourceList)
		{
			_context = context;
			_sourceList = sourceList;
		}
		
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			View view;
			if (convertView == null) 
			{
				// This item is overwritten by the rebind below, which runs for both new and
				// recycled rows.
				var item = GetItem (position);
				view = _context.LayoutInflater.Inflate (Resource.Layout.ReasonListItem, parent, false);
			
				
				var reasonTextView = view.FindViewById<TextView> (Resource.Id.ReasonTextView);
				var itemBackground = view.FindViewById<LinearLayout> (Resource.Id.ReasonListItemBackground);
				
				var viewHolder = new ViewHolder{Text = reasonTextView, Background = itemBackground, ReasonObj = item};
				// The click handler is attached only when a row is inflated, so recycled rows
				// never gain a second subscription.
				viewHolder.Background.Click += Text_Click;
				view.Tag = viewHolder;
				// Text_Click receives the background view as its sender, so the holder must also
				// be reachable from the background's Tag.
				viewHolder.Background.Tag = viewHolder;
			}
			else 
			{
				view = convertView;
			}
			var holder = (ViewHolder)view.Tag;
			
			// A view without a ViewHolder tag is returned as it is, with no text set.
			if (holder != null) {
				holder.ReasonObj = GetItem (position);
				ChangeCheckVisualState (holder, holder.ReasonObj);
			}
			
			return view;
		}
	
		void Text_Click (object sender, EventArgs e)
		{
			var senderView = sender as View;
			
			if (senderView != null) {
				var senderView_viewHolder = senderView.Tag as ViewHolder;
				
				if (senderView_viewHolder != null) {
					OnItemClick (this, senderView_viewHolder.ReasonObj);
				}
			}
		}
	}
	
	/// <summary>
	/// Pairs a reason's Id with its display text. Outside subclasses, both values can be set only
	/// through the constructor.
	/// </summary>
	public class ReasonInfo
	{
		public ReasonInfo (string id, string reason)
		{
			Id = id;
			Reason = reason;
		}
	
		public string Id {get; protected set;}
		public string Reason { get; protected set; }
	}
}
