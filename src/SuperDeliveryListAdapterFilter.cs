/*
 * Filters an in-memory delivery list. PerformFiltering keeps the items whose FilterField contains
 * the query, ignoring case. It falls back to the whole source list when the query is empty or when
 * anything throws. PublishResults hands the list to the update callback and then calls the notify
 * callback.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using System.Linq;

namespace BelvaNex
{
	public class SuperDeliveryListAdapterFilter : Filter
	{
		/// <summary>
		/// The list reference is stored without copying, so later changes to that list are seen by
		/// later filter runs.
		/// </summary>
		readonly List<DeliveryItem> _dataSource;
		readonly Action _funcNotifyDataSetChanged;
		readonly Action<List<DeliveryItem>> _filterUpdateDataSource;
	
		public SuperDeliveryListAdapterFilter (List<DeliveryItem> dataSource, Action<List<DeliveryItem>> filterUpdateDataSource, Action funcNotifyDataSetChanged)
		{
			_dataSource = dataSource;
			_funcNotifyDataSetChanged = funcNotifyDataSetChanged;
			_filterUpdateDataSource = filterUpdateDataSource;
		}
		
		protected override Filter.FilterResults PerformFiltering (Java.Lang.ICharSequence constraint)
		{
			var returnObj = new Filter.FilterResults ();
						
			try {
				var query = constraint.ToString ();
				if (!string.IsNullOrEmpty(query))
				{
					// For example, the query "ab" matches the FilterField "xABy". A null
					// constraint or a null FilterField throws. ToList runs inside the try, so
					// those errors land in the catch, which returns the full list.
					var matches = _dataSource.Where (item => item.FilterField.IndexOf (query, StringComparison.OrdinalIgnoreCase) >= 0);
					var fList = matches.ToList ();
					returnObj.Values = new JavaLangMapper<List<DeliveryItem>> (fList);
				}
				else {
					// The source list instance itself is returned, not a copy, so the update
					// callback receives the filter's own list.
					returnObj.Values = new JavaLangMapper<List<DeliveryItem>> (_dataSource);
				}
			}
			catch
			{
				returnObj.Values = new JavaLangMapper<List<DeliveryItem>> (_dataSource);
			}
			return returnObj;
		}
		
		protected override void PublishResults (Java.Lang.ICharSequence constraint, Filter.FilterResults results)
		{
			var x = results.Values as JavaLangMapper<List<DeliveryItem>>;
			
			if (x != null) {
				_filterUpdateDataSource (x.Value);
				_funcNotifyDataSetChanged ();
			}
		}
	}
}
