/*
 * Supplies rows, count and filtering for a list of CityInfo. GetView shows each city's name above
 * a "Country, Region" line. Count reads _sourceList. The filter delivers its results through
 * FilterUpdateDataSource, which replaces both _sourceList and the ArrayAdapter's own items, in
 * that order.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Android.Content.Res;

namespace BelvaNex
{
	public partial class CitySelectorListAdapter : ArrayAdapter<CityInfo>
	{
		readonly Activity _context;
		readonly List<CityInfo> _sourceList;
		readonly CitySelectorListAdapterFilter _filter;
		readonly string _type;
		
		public class ViewHolder : Java.Lang.Object
		{
			public TextView CityTextView { get; set; }
			public TextView SubCityTextView { get; set; }
			public LinearLayout Background {get; set;}
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var city = GetItem (position);
			
			// convertView is not reused here, so every call inflates a new row.
			var view = _context.LayoutInflater.Inflate (Resource.Layout.CitySelectorListItem, parent, false);
		
			var cityTextView = view.FindViewById<TextView> (Resource.Id.CityTextView);
			var subCityTextView = view.FindViewById<TextView> (Resource.Id.SubCityTextView);

			cityTextView.Text = city.Name;
			// A city with Country "France" and Region "Normandy" shows "France, Normandy".
			subCityTextView.Text = string.Format ("{0}, {1}", city.Country, city.Region);
			
			return view;
		}
		
		public override int Count 
		{
			get {
				// A null list makes the adapter report zero rows.
				if (_sourceList == null) {
					return 0;
				}
				
				return _sourceList.Count;
			}
		}
		
		protected void FilterUpdateDataSource (System.Collections.Generic.List<CityInfo> filteredList)
		{
			// A null result leaves both lists untouched. Otherwise _sourceList is refilled first,
			// and then the base adapter is cleared and given every filtered item in order.
			if (filteredList != null) {
				_sourceList.Clear ();
				_sourceList.AddRange (filteredList);
				
				Clear ();
				
				foreach (var item in filteredList) {
					Add (item);
				}
			}
		}
		
		public override Filter Filter {
			get {
				return _filter;
			}
		}
		
		public string Type
		{
			get {
				return _type;
			}
		} 
	}
}
