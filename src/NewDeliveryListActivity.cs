/*
 * Lists the new deliveries passed in the "Items" extra and opens NewDeliveryDetailsActivity for a
 * tapped one. Back closes the activity directly only when the list is empty. Otherwise it sends
 * the IDs of all listed deliveries to the web service's ActionNewToWork call, with a progress
 * dialog shown meanwhile. The activity finishes with an Ok result only when the server accepts;
 * otherwise an error dialog is shown and the activity stays open.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;

using AlmeNo.DataService.MobileApplication;

namespace BelvaNex
{
    [Activity(Label = "Новые доставки")]
    public class NewDeliveryListActivity : ListActivity
    {
        /// <summary>
        /// Shared by OnCreate, OnBackPressed and StartSaving; its Items supply the IDs sent to the
        /// server.
        /// </summary>
        NewDeliveryListAdapter _adapter;
        ProgressDialog _progressDialogObject;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.DeliveryList);

            DeliveryItem[] deliveryItems = DeliveryItem.DeserializeArray(this.Intent.GetByteArrayExtra("Items"));

            _adapter = new NewDeliveryListAdapter(this, deliveryItems.ToList());
            ListAdapter = _adapter;
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {           
            DeliveryItem item = ListAdapter.GetItem(position).Cast<DeliveryItem>();
            var intent = new Intent(this, typeof(NewDeliveryDetailsActivity));
            intent.PutExtra("Item", DeliveryItem.Serialize(item));
            this.StartActivityForResult(intent, 0);
        }

        public override void OnBackPressed()
        {
            if (_adapter != null && _adapter.Count <= 0)
            {
                // Если объекты из списка переведены в доставку 
                // или был пустой список, то возврат без изменений
                base.OnBackPressed();
            }
            else
            {
                // отправка на сервер перевода заказа в доставку
                StartSaving();                
            }
        }

        protected void StartSaving()
        {
            var webService = Helper.CreateWebService();
            webService.ActionNewToWorkCompleted += WebService_ActionNewToWorkCompleted;
            // For items with DeliveryID 12 and 40, IdList is ["12", "40"]. The auth token comes
            // from Global, and the time is the current local time as Unix time.
            var param = new ActionData
                {
                    AuthTocken = Global.GetAuthData(),
                    UnixTime = DateTime.Now.TimeToUnix(),
                    IdList = _adapter.Items.Select(item => item.DeliveryID.ToString()).ToArray()
                };

            // Shown before the async call starts, so the completion handler has a dialog to
            // dismiss.
            _progressDialogObject = ProgressDialog.Show(this, "Пожалуйста подождите", "Производится обработка данных на сервере AlmeNo ...", true);
            webService.ActionNewToWorkAsync(param);
        }

        void WebService_ActionNewToWorkCompleted(object sender, ActionNewToWorkCompletedEventArgs e)
        {
            System.Exception error = e.Error;
            ActionResult mainResult;

            try
            {
                // Reading Result on a failed call throws, so the catch turns that into null and
                // the error branch below handles it.
                mainResult = e.Result;
            }
            catch
            {
                mainResult = null;
            }
            WebServiceCompleted(error, mainResult);
        }

        private void WebServiceCompleted(Exception error, ActionResult mainResult)
        {
            // Success needs no error, a non-null result and IsAccepted; anything else goes to the
            // error dialog. Both branches switch to the UI thread because the completion can
            // arrive on another thread.
            if (error == null && mainResult != null && mainResult.IsAccepted)
            {
                RunOnUiThread(() =>
                {
                    _progressDialogObject.Dismiss();
                    SetResult(Result.Ok);
                    Finish();
                });
            }
            else
            {
                RunOnUiThread(() =>
                {
                    _progressDialogObject.Dismiss();
                    // After an error the list is unchanged, so pressing Back again repeats
                    // StartSaving with the same IDs.
                    Helper.OkDialog(this, "Ошибка", "Обработка данных завершилась с ошибками", (s, e) =>
                    {
                        _progressDialogObject.Hide();
                    });
                });
            }
        }

    }
}
