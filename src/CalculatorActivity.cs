/*
 * A screen for calculating a shipping tariff. The user picks origin and destination cities through
 * CitySelectorListActivity and enters a quantity, a weight and dimensions; the volumetric weight
 * is recomputed on every dimension edit. Calculate validates the input, shows a progress dialog
 * and calls the web service asynchronously. On completion, the activity either shows a network
 * error alert or opens CalculatorTariffsActivity with the serialized tariffs. The origin is
 * prefilled with the courier's city when the database has it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Locations;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Speech;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.IO;

using Newtonsoft.Json;
using System.IO;
using System.Globalization;
using AlmeNo.DataService.MobileApplication;
using System.Xml.Serialization;
using Android.Database.Sqlite;
using Android.Database;
using System.Drawing;

namespace BelvaNex
{
    [Activity(Label = "Калькулятор")]
    public class CalculatorActivity : Activity
    {
        /// <summary>
        /// Request codes tell OnActivityResult which city button the returned selection belongs to.
        /// </summary>
        const int MainButtonCityFromRequestCode = 1;
        const int MainButtonCityToRequestCode = 2;

        CitySelectorMainButton _mainButtonCityFrom;
        CitySelectorMainButton _mainButtonCityTo;

        EditText _quantityEditText;
        EditText _weightEditText;

        EditText _heightEditText;
        EditText _widthEditText;
        EditText _depthEditText;
        TextView _volumeTextView;

        Button _calculateButton;
        ProgressDialog _progressDialogObject;

        /// <summary>
        /// Set only in OnActivityResult, so a prefilled origin leaves _lastCityFrom null and the
        /// tariffs screen then gets no city names.
        /// </summary>
        CityInfo _lastCityFrom;
        CityInfo _lastCityTo;


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.CalculatorLayout);


            this._mainButtonCityFrom = new CitySelectorMainButton(this, Resource.Id.button_city_from);
            this._mainButtonCityFrom.SetImageResource(Resource.Id.calculator_ideograms_image, Resource.Drawable.from_3D);
            // Pre-fills the origin with the courier's city when the local database holds it.
            CityInfo city = Global.CourierCityId != null ? Global.Db.GetDbCityById(Global.CourierCityId.ToString(), true) : null;
            if (city != null)
            {
                // CityId is later parsed with new Guid, so it must hold a GUID string.
                this._mainButtonCityFrom.CityId = city.Id;
                this._mainButtonCityFrom.SetText(Resource.Id.Int_Text1, city.Name);
                _mainButtonCityFrom.SetText(Resource.Id.Int_Text2, string.Format("{0}, {1}", city.Country, city.Region));
            }
            else
            {
                // A null CityId makes Validate stop at the origin check.
                this._mainButtonCityFrom.CityId = null;
                this._mainButtonCityFrom.SetText(Resource.Id.Int_Text1, "Город не выбран");
                _mainButtonCityFrom.SetText(Resource.Id.Int_Text2, "Нажмите для выбора ...");
            }
            this._mainButtonCityFrom.Click += this.MainButtonCityFrom_Click;

            this._quantityEditText = FindViewById<EditText>(Resource.Id.calculator_quantity_input);
            this._weightEditText = FindViewById<EditText>(Resource.Id.calculator_weight_input);

            this._heightEditText = FindViewById<EditText>(Resource.Id.calculator_height_1_input);
            this._heightEditText.TextChanged += this.HeightEditText_TextChanged;
            this._widthEditText = FindViewById<EditText>(Resource.Id.calculator_width_input);
            this._widthEditText.TextChanged += this.WidthEditText_TextChanged;
            this._depthEditText = FindViewById<EditText>(Resource.Id.calculator_depth_input);
            this._depthEditText.TextChanged += this.DepthEditText_TextChanged;
            this._volumeTextView = FindViewById<TextView>(Resource.Id.calculator_volume_text);

            this._mainButtonCityTo = new CitySelectorMainButton(this, Resource.Id.button_city_to);
            this._mainButtonCityTo.SetImageResource(Resource.Id.calculator_ideograms_image, Resource.Drawable.to_3D);
            this._mainButtonCityTo.SetText(Resource.Id.Int_Text1, "Город не выбран");
            this._mainButtonCityTo.SetText(Resource.Id.Int_Text2, "Нажмите для выбора ...");
            this._mainButtonCityTo.Click += this.MainButtonCityTo_Click;

            this._calculateButton = FindViewById<Button>(Resource.Id.calculator_button_calc);
            this._calculateButton.Click += this.CalculateButton_Click;

            // Defaults: one piece weighing 0.25.
            this._quantityEditText.Text = "1";
            this._weightEditText.Text = "0.25";

            // With the dimensions still empty, the volume label starts as "?".
            this.RefreshVolumeInfo();
        }

        void CalculateButton_Click(object sender, EventArgs e)
        {
            if (this.Validate() == false)
                return;

            // The indeterminate dialog stays up until the completion handler's finally dismisses
            // it.
            this._progressDialogObject = ProgressDialog.Show(this, "Пожалуйста подождите", "Выполняется расчёт ...", true);
            var webService = Helper.CreateWebService();

            // A new service proxy is created per click, with the handler attached before the async
            // call starts.
            webService.CalculateTariffCompleted += this.WebService_CalculateTariffCompleted;
            // int.Parse cannot fail here, because Validate has just parsed the same text with
            // TryParse.
            int quantity = int.Parse(this._quantityEditText.Text);
            double weight = 0;
            // A comma becomes a dot so that "0,5" parses as 0.5 under the invariant culture.
            string str = this._weightEditText.Text.Replace(",", ".");
            double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out weight);
            decimal d_weight = Convert.ToDecimal(weight);

            // Weight and volumetric weight are sent as decimals, along with the two city GUIDs and
            // the piece count.
            webService.CalculateTariffAsync(new Guid(this._mainButtonCityFrom.CityId), new Guid(this._mainButtonCityTo.CityId), d_weight, Convert.ToDecimal(this.CalcVolume()), quantity);
        }

        void WebService_CalculateTariffCompleted(object sender, CalculateTariffCompletedEventArgs e)
        {
            try
            {
                Tariff[] serviceResult;
                try
                {
                    // Reading Result throws when the call failed; the exception is treated the
                    // same as a null result.
                    serviceResult = e.Result;
                }
                catch
                {
                    serviceResult = null;
                }

                if (serviceResult == null)
                {
                    this.RunOnUiThread(() =>
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(this);
                        alert.SetTitle("Ошибка");
                        alert.SetMessage("Проверьте доступность сети Internet.");
                        alert.SetPositiveButton(Resource.String.ok, this.ErrorDialog_OkHandler);
                        alert.Create().Show();

                        var action = e.UserState as Action<bool, bool>;
                        if (action != null)
                        {
                            action(false, false);
                        }
                    });
                }
                else if (e.Error != null)
                {
                    this.RunOnUiThread(() =>
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(this);
                        alert.SetTitle("Ошибка");
                        alert.SetMessage("Проверьте доступность сети Internet.");
                        alert.SetPositiveButton(Resource.String.ok, this.ErrorDialog_OkHandler);
                        alert.Create().Show();

                        var action = e.UserState as Action<bool, bool>;
                        if (action != null)
                        {
                            action(false, false);
                        }
                    });
                }
                else // если все нормально обработали ответ от веб-сервиса
                {
                    this.RunOnUiThread(() =>
                    {
                        // Each service Tariff is converted to TariffInfo and passed as a
                        // serialized array in the "items" extra.
                        List<TariffInfo> tariffs = serviceResult.Select(TariffInfo.FromTariff).ToList();

                        Intent result = new Intent(this, typeof(CalculatorTariffsActivity));
                        result.PutExtra("items", TariffInfo.SerializeArray(tariffs.ToArray()));

                        if (this._lastCityFrom != null && this._lastCityTo != null)
                        {
                            result.PutExtra("from", this._lastCityFrom.Name);
                            result.PutExtra("to", this._lastCityTo.Name);
                        }

                        // Started with the origin request code, so any data it returns is handled
                        // in OnActivityResult as an origin selection.
                        this.StartActivityForResult(result, MainButtonCityFromRequestCode);
                    });
                }
            }
            finally
            {
                // The finally dismisses the progress dialog on every path, including success and
                // error.
                this.RunOnUiThread(() =>
                {
                    this._progressDialogObject.Dismiss();
                });
            }
        }

        void ErrorDialog_OkHandler(object s, DialogClickEventArgs e)
        {
        }

        /// <summary>
        /// Checks run in order and stop at the first failure with a dialog. Dimensions are not
        /// checked; invalid ones count as 0 in CalcVolume.
        /// </summary>
        bool Validate()
        {
            if (string.IsNullOrEmpty(this._mainButtonCityFrom.CityId))
            {
                Helper.OkDialog(this, "Проверка ввода", "Вы не заполнили город отправления!");
                return false;
            }

            if (string.IsNullOrEmpty(this._mainButtonCityTo.CityId))
            {
                Helper.OkDialog(this, "Проверка ввода", "Вы не заполнили город назначения!");
                return false;
            }

            int quantity;
            if (int.TryParse(this._quantityEditText.Text, out quantity) == false)
            {
                Helper.OkDialog(this, "Проверка ввода", "Вы не заполнили количество!");
                return false;
            }

            double weight = 0;
            string str = this._weightEditText.Text.Replace(",", ".");
            // NumberStyles.Float accepts forms such as "0.25" or "1e2" but not thousands
            // separators.
            if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out weight) == false)
            {
                Helper.OkDialog(this, "Проверка ввода", "Вы не заполнили вес!");
                return false;
            }

            return true;
        }

        void HeightEditText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            this.RefreshVolumeInfo();

        }

        void DepthEditText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            this.RefreshVolumeInfo();

        }

        void WidthEditText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            this.RefreshVolumeInfo();
        }

        protected void RefreshVolumeInfo()
        {
            var weight = this.CalcVolume();
            // Zero or unparsable dimensions give 0, shown as "?"; for example, 50×40×30 shows
            // "12.00 кг".
            this._volumeTextView.Text = weight > 0 ? string.Format("Объёмный вес: {0:F2} {1}", weight, "кг") : "Объёмный вес: ?";
        }

        protected double CalcVolume()
        {
            // Each dimension must be a whole number; text like "2.5" counts as 0, and surrounding
            // spaces are allowed by both the check and the conversion.
            var height = string.IsNullOrEmpty(this._heightEditText.Text.Trim()) ? 0 : this.IsInt(this._heightEditText.Text) ? Convert.ToInt32(this._heightEditText.Text.Trim()) : 0;
            var width = string.IsNullOrEmpty(this._widthEditText.Text.Trim()) ? 0 : this.IsInt(this._widthEditText.Text) ? Convert.ToInt32(this._widthEditText.Text) : 0;
            var depth = string.IsNullOrEmpty(this._depthEditText.Text.Trim()) ? 0 : this.IsInt(this._depthEditText.Text) ? Convert.ToInt32(this._depthEditText.Text) : 0;

            // The three ints are multiplied as integers and then divided by 5000f: 50*40*30 =
            // 60000, and 60000 / 5000 = 12.
            return height * width * depth / 5000f;
        }

        protected bool IsInt(string value)
        {
            int n;
            return int.TryParse(value, out n);
        }

        /// <summary>
        /// The "Type" extra tells the selector which city set to load; "from" selects the origin
        /// set.
        /// </summary>
        void MainButtonCityFrom_Click(object sender, EventArgs e)
        {
            var i = new Intent(this, typeof(CitySelectorListActivity));
            i.PutExtra("Type", "from");
            this.StartActivityForResult(i, MainButtonCityFromRequestCode);
        }

        void MainButtonCityTo_Click(object sender, EventArgs e)
        {
            var i = new Intent(this, typeof(CitySelectorListActivity));
            i.PutExtra("Type", "to");
            this.StartActivityForResult(i, MainButtonCityToRequestCode);
        }

        /// <summary>
        /// resultCode is ignored: any return with data and a non-empty "id" updates the matching
        /// button. The lookup flag is true for the origin and false for the destination.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == MainButtonCityFromRequestCode && data != null)
            {
                string cityId = data.GetStringExtra("id");

                if (string.IsNullOrEmpty(cityId) == false)
                {
                    // When the id is not found in the database, the button keeps its previous
                    // city.
                    CityInfo city = Global.Db.GetDbCityById(cityId, true);
                    if (city != null)
                    {
                        this._lastCityFrom = city;
                        this._mainButtonCityFrom.CityId = city.Id;
                        this._mainButtonCityFrom.SetText(Resource.Id.Int_Text1, city.Name);
                        this._mainButtonCityFrom.SetText(Resource.Id.Int_Text2, string.Format("{0}, {1}", city.Country, city.Region));
                    }
                }
            }
            else if (requestCode == MainButtonCityToRequestCode && data != null)
            {
                string cityId = data.GetStringExtra("id");

                if (string.IsNullOrEmpty(cityId) == false)
                {
                    CityInfo city = Global.Db.GetDbCityById(cityId, false);
                    if (city != null)
                    {
                        this._lastCityTo = city;
                        this._mainButtonCityTo.CityId = city.Id;
                        this._mainButtonCityTo.SetText(Resource.Id.Int_Text1, city.Name);
                        this._mainButtonCityTo.SetText(Resource.Id.Int_Text2, string.Format("{0}, {1}", city.Country, city.Region));
                    }
                }
            }
        }
    }
}
