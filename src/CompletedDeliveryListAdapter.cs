/*
 * Displays DeliveryItem rows using the view-holder pattern. Each row's DeliveryDirection string
 * picks a direction icon and decides which address and which time or dispatch text appear in the
 * two subtitles. Saved items get a green border. Filtering runs through a
 * BaseDeliveryListAdapterFilter. It returns results via FilterUpdateDataSource, which overwrites
 * _sourceList and the base adapter's items. GetItemByDeliveryId searches whatever _sourceList
 * currently holds.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Android.Content.Res;

namespace BelvaNex
{
	public class CompletedDeliveryListAdapter : ArrayAdapter<DeliveryItem>
	{
		readonly Activity _context;
		readonly List<DeliveryItem> _sourceList;
		readonly BaseDeliveryListAdapterFilter _filter;
	
		public class ViewHolder : Java.Lang.Object
		{
			public LinearLayout Background {get; set;}
			public TextView TitleText { get; set; }
			public TextView SubTitle1Text { get; set; }
			public TextView SubTitle2Text { get; set; }
			public ImageView DirectionImage { get; set; }
		}
		
		public CompletedDeliveryListAdapter (Activity context, List<DeliveryItem> sourceList) : base (context, 0, sourceList)
		{
			_context = context;
			_sourceList = sourceList;
			// The filter receives its own copy of the starting list, so the later Clear and
			// AddRange on _sourceList do not change the list the filter holds.
			_filter = new BaseDeliveryListAdapterFilter (new List<DeliveryItem> (sourceList), FilterUpdateDataSource, NotifyDataSetChanged);
		}
		
		/// <summary>
		/// A null result changes nothing. Otherwise _sourceList is replaced first, then the base
		/// adapter is cleared and refilled in the same order.
		/// </summary>
		protected void FilterUpdateDataSource (System.Collections.Generic.List<DeliveryItem> filteredList)
		{
			if (filteredList != null) {
				_sourceList.Clear ();
				_sourceList.AddRange (filteredList);
				
				Clear ();
				
				foreach (var item in filteredList) {
					Add (item);
				}
			}
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			View view;
			
			// A new row is inflated only when there is no view to recycle. Its child views are
			// looked up once and kept in a ViewHolder stored in Tag.
			if (convertView == null) 
			{
				// otherwise create a new one and save a reference
				// to the child views in the view hodler pattern
				view = _context.LayoutInflater.Inflate (Resource.Layout.DeliveryObjectListItem, parent, false);
			
				var viewHolder = new ViewHolder ();
				viewHolder.Background = view.FindViewById<LinearLayout> (Resource.Id.DeliveryObjectListItemBackground);
				viewHolder.TitleText = view.FindViewById<TextView> (Resource.Id.TitleText);
				viewHolder.SubTitle1Text = view.FindViewById<TextView> (Resource.Id.SubTitle1Text);
				viewHolder.SubTitle2Text = view.FindViewById<TextView> (Resource.Id.SubTitle2Text);
				viewHolder.DirectionImage = view.FindViewById<ImageView> (Resource.Id.DirectionImage);
				
				view.Tag = viewHolder;
			}
			else 
			{
				view = convertView;
			}
			
			// The cast assumes every recycled view came from this adapter and so carries a
			// ViewHolder.
			var holder = (ViewHolder)view.Tag;
			
			var item = GetItem (position);
			holder.TitleText.Text = item.CustomerName;
			
			// The three checks are exact string comparisons. If none of them matches, the icon and
			// subtitles are not set, so a recycled row keeps whatever it showed before.
			if (IsPickuped (item.DeliveryDirection))
			{
				holder.DirectionImage.SetImageResource (Resource.Drawable.icon_pickuped_direction);
				
				// For example, SenderStreet "Main St" and SenderBuildingNumber "5" produce "Main
				// St, 5".
				holder.SubTitle1Text.Text = string.Format ("{0}, {1}", item.SenderStreet, item.SenderBuildingNumber);
				holder.SubTitle2Text.Text = string.Format ("{0}, {1}", item.PickupTime, item.DispatchNumber);
			}
			else if (IsDelivered (item.DeliveryDirection))
			{
				holder.DirectionImage.SetImageResource (Resource.Drawable.icon_delivered_direction);
				
				holder.SubTitle1Text.Text = string.Format ("{0}, {1}", item.RecipientStreet, item.RecipientBuildingNumber);
				// Delivered rows show only the dispatch number, with no pickup time.
				holder.SubTitle2Text.Text = item.DispatchNumber;
			}
			else if (IsPickupedAndDelivered (item.DeliveryDirection))
			{
				holder.DirectionImage.SetImageResource (Resource.Drawable.icon_pickuped_and_delivered_direction);
				
				holder.SubTitle1Text.Text = string.Format ("{0}, {1}", item.SenderStreet, item.SenderBuildingNumber);
				holder.SubTitle2Text.Text = string.Format ("{0}, {1}", item.PickupTime, item.DispatchNumber);
			}
			
			if (item.IsSaved)
			{
				holder.Background.SetBackgroundResource(Resource.Drawable.green_vertical_border);
			}
			else
			{
				// The background is cleared explicitly so that a recycled row from a saved item
				// does not keep its green border.
				holder.Background.SetBackgroundDrawable(null);
			}
			
			return view;
		}
		
		/// <summary>
		/// Case-sensitive equality against a fixed literal, and the two helpers below work the same
		/// way. Any other value, including null, yields false.
		/// </summary>
		bool IsPickuped (string v)
		{
			return v == "В офис СЕ";
		}
		
		bool IsDelivered (string v)
		{
			return v == "Из офиса СЕ";
		}
		
		bool IsPickupedAndDelivered (string v)
		{
			return v == "Отправитель-Получатель";
		}
		
		public DeliveryItem GetItemByDeliveryId (string deliveryId)
		{
			// deliveryId is parsed as a Guid for each item as the query is enumerated. A malformed
			// or null id throws as soon as there is at least one item. An empty list returns null
			// without parsing.
			var result = _sourceList.Where (item => item.DeliveryID == new Guid (deliveryId));
			return result.FirstOrDefault ();
		}
		
		public override int Count 
		{
			get {
				if (_sourceList == null) {
					return 0;
				}
				
				return _sourceList.Count;
			}
		}
	
		public override Filter Filter {
			get {
				return _filter;
			}
		}
	}
}
