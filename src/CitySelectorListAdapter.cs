using System.Collections.Generic;

using Android.App;
using Android.Widget;
using Android.Views;
using Java.Lang;

namespace BelvaNex
{
    /// <summary>
    /// Rows and Count come from _filteredCities, which starts as a copy of the full list.
    /// </summary>
    public class CitySelectorListAdapter : ArrayAdapter<CityInfo>
    {
        Activity _context;
        string _type;
        List<CityInfo> _cities;
        List<CityInfo> _filteredCities;

        public CitySelectorListAdapter(Activity context, List<CityInfo> cities, string type) :
            base(context, Resource.Layout.CitySelectorItemList, cities)
        {
            this._type = type;
            this._context = context;

            this._cities = cities;
            this._filteredCities = new List<CityInfo>();
            // A separate copy so later filtering can shrink it without losing _cities.
            this._filteredCities.AddRange(cities);
        }

        #region ArrayAdapter Members

        /// <summary>
        /// Inflates a new view every call instead of reusing convertView.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CityInfo cityInfo = this._filteredCities[position];

            var view = this._context.LayoutInflater.Inflate(Resource.Layout.CitySelectorItemList, null);

            var t1 = view.FindViewById<TextView>(Resource.Id.City_Text1);
            var t2 = view.FindViewById<TextView>(Resource.Id.City_Text2);

            if (t1 != null)
                t1.Text = cityInfo.Name;

            if (t2 != null)
            {
                t2.Text = string.Format("{0}, {1}", cityInfo.Country, cityInfo.Region);
            }

            return view;
        }

        /// <summary>
        /// Overridden so the list length follows the filtered copy, not the base adapter's list.
        /// </summary>
        public override int Count
        {
            get
            {
                return this._filteredCities.Count;
            }
        }

        #endregion
    }// class
}
