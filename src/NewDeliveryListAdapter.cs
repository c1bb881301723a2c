/*
 * Fills rows of the delivery list from DeliveryItem objects, reusing row views and caching their
 * child views in a holder stored in each row's Tag. Each row shows the customer, the sender
 * address, the pickup date or dispatch number, and an icon colored by the delivery direction
 * string. The caller's list is kept so items can be looked up by delivery ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;

namespace BelvaNex
{
	/// <summary>
	/// Элемент списка доставок
	/// </summary>
	public class NewDeliveryListAdapter: ArrayAdapter<DeliveryItem>
	{
		public class ViewHolder : Java.Lang.Object
		{
			public TextView TitleText{ get; set;}
			public TextView SubTitle1Text{ get; set;}
			public TextView SubTitle2Text{ get; set;}
			public ImageView DirectionImage{ get; set;}
		}

		const string ConstToOfficeCe = "В офис СЕ";
		const string ConstFromOfficeCe = "Из офиса СЕ";

		readonly Activity _context;
		readonly List<DeliveryItem> _list;

		public NewDeliveryListAdapter(Activity context, List<DeliveryItem> list):base(context, Resource.Layout.DeliveryListItem, list)
		{
			_context = context;
			_list = list;
		}

		/// <summary>
		/// Возвращает View для элемента списка
		/// </summary>
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			//Есть ли paused-view?
			View result;
			if (convertView == null)
			{
				result = _context.LayoutInflater.Inflate(Resource.Layout.DeliveryListItem, parent, false);
				// Construct the View holder.
				var viewHolder = new ViewHolder
					{
						TitleText = result.FindViewById<TextView>(Resource.Id.deliveryListItemTitleTextView),
						SubTitle1Text = result.FindViewById<TextView>(Resource.Id.deliveryListItemSubTitle1TextView),
						SubTitle2Text = result.FindViewById<TextView>(Resource.Id.deliveryListItemSubTitle2TextView),
						DirectionImage = result.FindViewById<ImageView>(Resource.Id.deliveryListItemTypeImageView)
					};
				// Save the View holder on the overall view for later use
				result.Tag = viewHolder;
			}
			else
			{
				result = convertView;
			}
			
			// The cast assumes every recycled view came from this method, since only those views
			// carry a ViewHolder in Tag.
			var holder = (ViewHolder) result.Tag;

			var item = GetItem(position);

			holder.TitleText.Text = item.CustomerName; 
			holder.SubTitle1Text.Text = string.Format("{0}, {1}", item.SenderStreet, item.SenderBuildingNumber);

			// With a pickup date of 5 March, time 10:00 and dispatch number N, the line reads
			// "05.03 10:00,   N". Without a date, only the number is shown.
			if (item.PickupDate != null)
				holder.SubTitle2Text.Text = string.Format("{0:00}.{1:00} {2},   {3}", item.PickupDate.Value.Day, item.PickupDate.Value.Month, item.PickupTime, item.DispatchNumber);
			else
				holder.SubTitle2Text.Text = string.Format("{0}", item.DispatchNumber);

			// The direction must equal one of the two constants exactly. "To office" gives blue,
			// "from office" gives red, and any other value, including null, gives green.
			if (IsPickuped(item.DeliveryDirection))
				holder.DirectionImage.SetImageResource(Resource.Drawable.ListItemIconBlue);
			else if (IsDelivered(item.DeliveryDirection))
				holder.DirectionImage.SetImageResource(Resource.Drawable.ListItemIconRed);
			else
				holder.DirectionImage.SetImageResource(Resource.Drawable.ListItemIconGreen);
			
			return result;
			
		}

		private bool IsPickuped(string v)
		{
			return v == ConstToOfficeCe;
		}

		private bool IsDelivered(string v)
		{
			return v == ConstFromOfficeCe;
		}

		/// <summary>
		/// Возвращает элемент списка по id
		/// </summary>
		public DeliveryItem GetItemByDeliveryId(string deliveryId)
		{
			// The ID string is parsed into a Guid for each item compared, so a malformed ID throws
			// on a non-empty list but not on an empty one. FirstOrDefault returns null when
			// nothing matches.
			var sdResult = from item
						   in _list
						   where item.DeliveryID == new Guid(deliveryId)
						   select item;
			return sdResult.FirstOrDefault();
		}

		/// <summary>
		/// Возвращает список элементов
		/// </summary>
		public List<DeliveryItem> Items
		{
			get { return _list; }
		}
	}
}
