/*
 * Lets the user pick a city. The "Type" extra chooses which set is loaded, tapping a row returns
 * that city's Id in the "id" extra with Result.Ok and closes the screen, and typing in the box
 * filters the rows through the adapter's filter. The adapter is handed over across configuration
 * changes so the rows survive rotation.
 */
using System;
using System.Data;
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
using AlmeNo.DataService.MobileApplication;
using System.Xml.Serialization;
using Android.Database.Sqlite;
using Android.Database;

namespace BelvaNex
{
    [Activity(Label = "Выбор города")]
    public class CitySelectorListActivity : Android.App.ListActivity
    {
        private EditText _filterText;
        private CitySelectorListAdapter _adapter;
        private string _type;
        public string Type
        {
            get
            {
                return this._type;
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.CitySelectorLayoutList);

            this._type = this.Intent.GetStringExtra("Type");
            // Reuses the rows of the adapter kept across a configuration change so the list is not
            // reloaded from the database; the new adapter holds this activity, not the destroyed one.
            var adapter = this.LastNonConfigurationInstance as CitySelectorListAdapter;

            if (adapter != null)
            {
                this._adapter = new CitySelectorListAdapter(this, Enumerable.Range(0, adapter.Count).Select(adapter.GetItem).ToList(), this._type);
            }
            else
            {
                // Any Type other than "from", including a missing one, passes false as the flag.
                var cities = Global.Db.GetDbCityByFilter(string.Empty, this._type == "from", 100);

                this._adapter = new CitySelectorListAdapter(this, cities, this._type);
            }

            this.ListAdapter = this._adapter;

            this._filterText = FindViewById<EditText>(Resource.Id.cityselector_name_input);
            this._filterText.TextChanged += this.FilterText_TextChanged;

            this.ListView.ChoiceMode = ChoiceMode.Single;
        }

        private void FilterText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            var editText = sender as EditText;
            if (editText != null)
            {
                // Android filters run their matching on a worker thread and publish the results on
                // the UI thread.
                this._adapter.Filter.InvokeFilter(editText.Text);
            }
        }

        private void ExitActivity(Result code, string resultValue)
        {
            var i = new Intent();
            i.PutExtra("id", resultValue);
            this.SetResult(code, i);
            this.Finish();
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // GetItem returns a Java object, which Extensions.Cast turns back into the CityInfo
            // the adapter holds.
            CityInfo city = Extensions.Cast<CityInfo>(this.ListAdapter.GetItem(position));
            this.ExitActivity(Result.Ok, city.Id);
        }

        /// <summary>
        /// The returned adapter is what the next instance reads from LastNonConfigurationInstance
        /// in OnCreate.
        /// </summary>
        public override Java.Lang.Object OnRetainNonConfigurationInstance()
        {
            return this._adapter;
        }
    }//class
}
