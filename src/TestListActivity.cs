/*
 * Test screen that fills a ListActivity with twenty sample TestListItem rows and shows a toast
 * naming the dispatch number of a tapped row. OnCreate sets the TestList layout, attaches the
 * adapter and the test button handler, and then switches the list to multiple choice. GetModel
 * builds the rows through the get helper and marks the first row as checked.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.Preferences;
using Android.Media;
using ZXing.Mobile;
using Android.Util;
using Android.Graphics;

namespace BelvaNex
{
	/// <summary>
	/// Тестовый список.
	/// </summary>
	[Activity(Label = "Тестовый список")]
	public class TestListActivity : ListActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.TestList);

			var adapter = new TestListAdapter(this, GetModel());
			ListAdapter = adapter;

			var button = FindViewById<Button>(Resource.Id.test_button);
			button.Click += btn_Click;

			// Multiple lets the ListView keep several rows checked at once instead of only one.
			ListView.ChoiceMode = ChoiceMode.Multiple;

		}

		private void btn_Click(object sender, EventArgs e)
		{

		}


		private List<TestListItem> GetModel()
		{
			var list = new List<TestListItem>() 
			{
				get("123.0000000.001"),
				get("123.0000000.002"),
				get("123.0000000.003"),
				get("123.0000000.004"),
				get("123.0000000.005"),
				get("123.0000000.006"),
				get("123.0000000.007"),
				get("123.0000000.008"),
				get("123.0000000.009"),
				get("123.0000000.010"),
				get("123.0000000.011"),
				get("123.0000000.012"),
				get("123.0000000.013"),
				get("123.0000000.014"),
				get("123.0000000.015"),
				get("123.0000000.016"),
				get("123.0000000.017"),
				get("123.0000000.018"),
				get("123.0000000.019"),
				get("123.0000000.020"),
			};
			
			// Only the first item, "123.0000000.001", has IsCheck set here. The other nineteen are
			// left as constructed.
			list[0].IsCheck = true;
			
			return list;
		}

		/// <summary>
		/// Wraps a number string in a new TestListItem, setting only DispatchNumber.
		/// </summary>
		private TestListItem get(string s)
		{
			return new TestListItem() { DispatchNumber = s };
		}


		protected override void OnListItemClick(ListView l, View v, int position, long id)
		{
			// Each row's item is a TestListItem; the toast names its number.
			var dispatchNumber = ListAdapter.GetItem(position).JavaCast<TestListItem>().DispatchNumber;
			Toast.MakeText(this, dispatchNumber + " выбран", ToastLength.Short).Show();
		}
	}

}
