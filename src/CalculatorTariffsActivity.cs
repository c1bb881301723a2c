/*
 * Lists the tariffs returned by the calculator. It deserializes the TariffInfo array from the
 * "items" extra, sorts it by ascending total price and inflates one row per tariff into the root
 * layout. The title names the route only when both the "from" and "to" extras are present.
 */
using System.Data;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;

namespace BelvaNex
{
    [Activity(Label = "Тарифы")]
    public class CalculatorTariffsActivity : Activity
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.CalculatorTariffsContent);

            string from = this.Intent.GetStringExtra("from");
            string to = this.Intent.GetStringExtra("to");
            // A missing or empty city name on either side gives the generic title.
            if (string.IsNullOrEmpty(from) == false && string.IsNullOrEmpty(to) == false)
            {
                this.Title = string.Format("Тариф ({0} -> {1})", from, to);
            }
            else
            {
                this.Title = "Тарифы";
            }

            TariffInfo[] tariffs = TariffInfo.DeserializeArray(this.Intent.GetByteArrayExtra("items"));

            LinearLayout rootView = this.FindViewById<LinearLayout>(Resource.Id.calculatorrootview);
            // Without the root view no rows are added, and the screen stays empty.
            if (rootView == null)
            {
                return;
            }

            // OrderBy is stable, so tariffs with equal prices keep their received order.
            IOrderedEnumerable<TariffInfo> tariffsOrdered = tariffs.OrderBy(tariff => tariff.TotalPrice);

            foreach (TariffInfo tariff in tariffsOrdered)
            {
                this.AddTariff(rootView, tariff);
            }
        }

        void AddTariff(LinearLayout rootView, TariffInfo tariff)
        {
            // Inflated without a parent and not attached; AddView below adds it to the root.
            View v = this.LayoutInflater.Inflate(Resource.Layout.CalculatorTariffsItem, null, false);

            TextView textViewPriceName = v.FindViewById<TextView>(Resource.Id.calculator_name);
            TextView textViewPrice = v.FindViewById<TextView>(Resource.Id.calculator_price);
            TextView textViewTime = v.FindViewById<TextView>(Resource.Id.calculator_time);

            textViewPriceName.Text = tariff.Name;
            // F2 always shows two decimals, so 1234.5 becomes "1234.50", with the current
            // culture's separator.
            textViewPrice.Text = string.Format("{0:F2}", tariff.TotalPrice);
            textViewTime.Text = tariff.DeliveryTime;

            rootView.AddView(v);
        }
    }// class
}
