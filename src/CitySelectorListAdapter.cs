/*
 * Sets up a partial city adapter. It keeps the full list, a separate working copy that filtering
 * replaces, and a filter wired to call FilterUpdateDataSource and then NotifyDataSetChanged.
 */
using System.Collections.Generic;

using Android.App;
using Android.Widget;
using Android.Views;
using Java.Lang;

namespace BelvaNex
{
    public partial class CitySelectorListAdapter : ArrayAdapter<CityInfo>
    {
        List<CityInfo> _cities;
        List<CityInfo> _filteredCities;

        public CitySelectorListAdapter(Activity context, List<CityInfo> cities, string type) :
            base(context, Resource.Layout.CitySelectorItemList, cities)
        {
            this._type = type;
            this._context = context;

            this._cities = cities;
            this._filteredCities = new List<CityInfo>();
            // Filling a separate list keeps filtering from altering _cities.
            this._filteredCities.AddRange(cities);
            // _sourceList refers to the same list object as _filteredCities, not to a copy.
            this._sourceList = this._filteredCities;
            this._filter = new CitySelectorListAdapterFilter(FilterUpdateDataSource, NotifyDataSetChanged, type);
        }
    }// class
}
