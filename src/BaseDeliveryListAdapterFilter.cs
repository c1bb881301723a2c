/*
 * Filters a fixed list of DeliveryItem for an Android adapter. PerformFiltering keeps the items
 * whose FilterField contains the query, ignoring case, and wraps the list in a JavaLangMapper so
 * it can pass through FilterResults. PublishResults unwraps that list, hands it to the update
 * callback and then asks the adapter to redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Java.Lang;

namespace BelvaNex
{
    public class BaseDeliveryListAdapterFilter : Android.Widget.Filter
    {
        private readonly List<DeliveryItem> _dataSource;

        private readonly Action _funcNotifyDataSetChanged;
        private readonly Action<List<DeliveryItem>> _filterUpdateDataSource;

        public BaseDeliveryListAdapterFilter(List<DeliveryItem> dataSource, Action<List<DeliveryItem>> filterUpdateDataSource, Action funcNotifyDataSetChanged)
        {
            this._dataSource = dataSource;
            this._funcNotifyDataSetChanged = funcNotifyDataSetChanged;
            this._filterUpdateDataSource = filterUpdateDataSource;
        }

        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            var results = new FilterResults();

            try
            {
                string query = constraint.ToString();

                if (string.IsNullOrEmpty(query) == false)
                {
                    // For example, the query "lenin" matches an item whose FilterField is "ul.
                    // Lenina 5".
                    var list = this._dataSource.Where(item => item.FilterField.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0);
                    var resultList = list.ToList();

                    results.Values = new JavaLangMapper<List<DeliveryItem>>(resultList);
                }
                else
                {
                    results.Values = new JavaLangMapper<List<DeliveryItem>>(this._dataSource);
                }
            }
            catch
            {
                // Any failure, such as a null constraint or a null FilterField, falls back to the
                // whole unfiltered list.
                results.Values = new JavaLangMapper<List<DeliveryItem>>(this._dataSource);
            }

            return results;
        }

        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            var g = results.Values as JavaLangMapper<List<DeliveryItem>>;
            if (g != null)
            {
                // The data source is replaced before the notify call so the redraw sees the new
                // list.
                this._filterUpdateDataSource(g.Value);

                this._funcNotifyDataSetChanged();
            }
        }
    }
}
