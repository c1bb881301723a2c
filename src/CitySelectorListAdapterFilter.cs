/*
 * Filters cities by querying the database rather than an in-memory list. PerformFiltering wraps
 * the query result in a JavaLangMapper. PublishResults unwraps it, hands the list to the adapter's
 * update callback and then calls the notify callback. Android's Filter runs the first on a worker
 * thread and the second on the UI thread.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using System.Linq;
using Android.Content.Res;

namespace BelvaNex
{
	public class CitySelectorListAdapterFilter : Filter
	{
		readonly Action _funcNotifyDataSetChanged;
		readonly Action<List<CityInfo>> _filterUpdateDataSource;
		readonly string _type;
		
		public CitySelectorListAdapterFilter (Action<List<CityInfo>> filterUpdateDataSource, Action funcNotifyDataSetChanged, string type)
		{
			_funcNotifyDataSetChanged = funcNotifyDataSetChanged;
			_filterUpdateDataSource = filterUpdateDataSource;
			_type = type;
		}
		
		protected override Filter.FilterResults PerformFiltering (Java.Lang.ICharSequence constraint)
		{
			var returnObj = new Filter.FilterResults ();
			
			var query = constraint.ToString ();
			
			// The flag passed is true only when _type is exactly "from", and at most 100 cities
			// are requested.
			returnObj.Values = new JavaLangMapper<List<CityInfo>> (Global.Db.GetDbCityByFilter(query, _type == "from", 100));
			
			return returnObj;
		}
		
		protected override void PublishResults (Java.Lang.ICharSequence constraint, Filter.FilterResults results)
		{
			var x = results.Values as JavaLangMapper<List<CityInfo>>;
			
			// Results of any other type are ignored. Otherwise the data is replaced before the
			// change notification, so the list redraws with the new items.
			if (x != null) {
				_filterUpdateDataSource (x.Value);
				_funcNotifyDataSetChanged ();
			}
		}
	}
}
