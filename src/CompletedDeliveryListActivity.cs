using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;

namespace BelvaNex 
{
	/// <summary>
	/// Завершённые доставки
	/// </summary>
	[Activity (Label = "Завершённые доставки")]			
	public class CompletedDeliveryListActivity: ListActivity
    {
        /// <summary>
        /// Request code used when opening the details screen, so its result can be told apart in
        /// OnActivityResult.
        /// </summary>
        public const int SaveRequestCode = 55;

        /// <summary>
        /// Фильтр
        /// </summary>
        private EditText _filterText;

        private CompletedDeliveryListAdapter _adapter;

        protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Активити
			SetContentView (Resource.Layout.ActivityCompleteDelivery);

			// Фильтр
			_filterText = FindViewById<EditText>(Resource.Id.SearchFilterTextBox);
			_filterText.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs> (FilterText_TextChanged);
		}


        protected override void OnResume()
        {
            // Подготавливаем список
            var listItems = Global.DelayedSave.GetSaveMergedDeliveryItems(Global.CompleteItems);
            // A new adapter replaces the old one, so the text in the filter box is applied to it
            // again.
            _adapter = new CompletedDeliveryListAdapter(this, listItems);
            ListAdapter= _adapter;
            _adapter.Filter.InvokeFilter(_filterText.Text);

            base.OnResume();
        }


        /// <summary>
        /// Изменение поискового фильтра
        /// </summary>
        void FilterText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            var f = sender as EditText;
            // Text restored before the first OnResume finds no adapter yet; OnResume applies it.
            if (f != null && _adapter != null)
            {
                _adapter.Filter.InvokeFilter(f.Text);
            }
        }

        /// <summary>
        /// Обработчик клика по элементу списка
        /// </summary>
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var item = ListAdapter.GetItem(position).Cast<DeliveryItem>();

            var activity = new Intent(this, typeof(CompletedDeliveryDetailsActivity));
            // Only the item's id is passed, not the serialized item as the base list screen does.
            activity.PutExtra("ItemID", item.DeliveryID.ToString());
            StartActivityForResult(activity, SaveRequestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
