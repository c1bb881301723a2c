using System;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;

using AlmeNo.DataService.MobileApplication;

namespace BelvaNex
{
    /// <summary>
    /// Базовый класс для списка доставок
    /// </summary>
    public class BaseDeliveryListActivity : ListActivity
    {
        /// <summary>
        /// Коды элементов меню
        /// </summary>
        private const int MenuCheckAll = 0;
        /// <summary>
        /// Item ids must differ from each other, since OnOptionsItemSelected dispatches on them.
        /// </summary>
        private const int MenuUncheckAll = 1;
        private const int MenuBarcodeScan = 2;

        /// <summary>
        /// Элементы интерфейса
        /// </summary>
        EditText _filterText = null;
        ProgressDialog _progressDialogObject = null;

        /// <summary>
        /// Адаптер данных для списка доставок
        /// </summary>
        private SuperDeliveryListAdapter _adapter = null;

        /// <summary>
        /// Активити открываемая по нажатию на элемент списка доставок
        /// </summary>
        private readonly Type _detailsActivityType;

        /// <summary>
        /// Тип действия отображаемого списка
        /// </summary>
        private readonly string _actionType;

        /// <summary>
        /// Кнопка действия С СОБОЙ
        /// </summary>
        private ActionButton _styledButtonToWork = null;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="detailsActivityType">Активити открываемая по нажатию на элемент списка доставок</param>
        /// <param name="actionType">Тип действия отображаемого списка</param>
        /// <param name="toWorkButtonTitle">Заголовок кнопки "В РАБОТУ"</param>
        public BaseDeliveryListActivity(Type detailsActivityType, string actionType, string toWorkButtonTitle)
        {
            // The type must be an Activity that reads an "Item" byte-array extra; OnListItemClick
            // starts it that way.
            _detailsActivityType = detailsActivityType;
            // Expected values are "new", "pickup" or "delivery". Any other value leaves the
            // default button text and sends nothing to the server.
            _actionType = actionType;
            ToWorkButtonTitle = toWorkButtonTitle;
        }

        /// <summary>
        /// Заголовок кнопки "В РАБОТУ"
        /// </summary>
        public string ToWorkButtonTitle { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ActivityDeliveryList);

            // After a configuration change, such as rotating the screen, the adapter returned by
            // OnRetainNonConfigurationInstance is reused, which keeps the checked items. Event
            // handlers are subscribed only when a new adapter is built.
            var adapter = LastNonConfigurationInstance as SuperDeliveryListAdapter;
            if (adapter == null)
            {
                // Items arrive in the "Items" extra; a missing or undeserializable extra is not
                // checked for here.
                var deliveryItems = DeliveryItem.DeserializeArray(Intent.GetByteArrayExtra("Items"));

                // Формируем список для отображения
                _adapter = new SuperDeliveryListAdapter(this, deliveryItems.ToList(), _actionType);

                _adapter.CheckedItem += this.adapter_CheckedItem; // Подключиться к событию изменения состояния CheckBox`а в адаптере
                _adapter.CheckUncheckAll += this.Adapter_CheckUncheckAll;
            }
            else
            {
                _adapter = adapter;
            }

            this.ListAdapter = _adapter;

            // Подключение обработчиков кликов на кнопки

            // Кнопка "НАЧАТЬ ОБРАБОТКУ"
            _styledButtonToWork = new ActionButton(this, Resource.Id.ButtonToWork);
            _styledButtonToWork.Click += new EventHandler(StyledButtonToWork_Click);
            switch (_actionType)
            {
                case "pickup":
                    _styledButtonToWork.SetText(Resource.Id.ButtonToWorkText, "ЗАБРАЛ");
                    break;
                case "delivery":
                    _styledButtonToWork.SetText(Resource.Id.ButtonToWorkText, "ДОСТАВИЛ");
                    break;
            }
            
            _filterText = FindViewById<EditText>(Resource.Id.SearchFilterTextBox);
            _filterText.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>(FilterText_TextChanged);
            
            // Several rows can be chosen at once, matching the multi-item report sent by
            // ToWorkButtonLogic.
            ListView.ChoiceMode = ChoiceMode.Multiple;
        }

        private void Adapter_CheckUncheckAll(object sender, SuperDeliveryListAdapter.CheckUncheckAllEventArgs e)
        {
        }

        /// <summary>
        /// Изменение поискового фильтра
        /// </summary>
        void FilterText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            var f = sender as EditText;
            if (f != null)
            {
                // Filtering runs on every keystroke. The filter needs _adapter, which is set
                // earlier in OnCreate.
                _adapter.Filter.InvokeFilter(f.Text);
            }
        }


        /// <summary>
        /// Обработчик события CheckedItem - изменения состояния CheckBox`а в адаптере
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void adapter_CheckedItem(object sender, SuperDeliveryListAdapter.CheckedItemEventArgs e)
        {
            var adapter = sender as SuperDeliveryListAdapter;
        }


        /// <summary>
        /// Обработчик нажатия кнопки "В РАБОТУ"
        /// </summary>
        private void StyledButtonToWork_Click(object sender, EventArgs e)
        {
            ToWorkButtonLogic();
        }

        protected void ToWorkButtonLogic()
        { 
            var adapter = ListAdapter as SuperDeliveryListAdapter;
            // Nothing is sent and no progress dialog appears when no items are checked.
            if (adapter != null && adapter.CheckedItems.Any())
            {
                // A new service client is created on each press, with handlers for all three
                // actions; the _actionType switch decides which call is made.
                var webService = Helper.CreateWebService();
                webService.ActionNewToWorkCompleted += WebService_ActionNewToWorkCompleted;
                webService.ActionPickupToWorkCompleted += WebService_ActionPickupToWorkCompleted;
                webService.ActionDeliveryToWorkCompleted += WebService_ActionDeliveryToWorkCompleted;

                var actionData = new
                        ActionData
                        {
                            AuthTocken = Global.GetAuthData(),
                            UnixTime = DateTime.Now.TimeToUnix(),
                            IdList = adapter.CheckedItems.Select(item => item.DeliveryID.ToString()).ToArray()
                        };

                // The dialog stays open until one of the completion handlers hides it on the UI
                // thread.
                _progressDialogObject = ProgressDialog.Show(this, "Пожалуйста подождите", "Производится обработка данных на сервере AlmeNo ...", true);

                switch (_actionType)
                {
                    case "new":
                        webService.ActionNewToWorkAsync(actionData);
                        break;
                    case "pickup":
                        webService.ActionPickupToWorkAsync(actionData);
                        break;
                    case "delivery":
                        webService.ActionDeliveryToWorkAsync(actionData);
                        break;
                }
            }
        }

        void WebService_ActionNewToWorkCompleted(object sender, ActionNewToWorkCompletedEventArgs e)
        {
            ActionResult result;
            try
            {
                // Reading Result throws when the call failed. In that case result is set to null,
                // and the failure is reported through e.Error.
                result = e.Result;
            }
            catch
            {
                result = null;
            }
            WebServiceCompleted(e.Error, result);
        }

        void WebService_ActionPickupToWorkCompleted(object sender, ActionPickupToWorkCompletedEventArgs e)
        {
            ActionResult result;
            try
            {
                result = e.Result;
            }
            catch
            {
                result = null;
            }
            WebServiceCompleted(e.Error, result);
        }

        void WebService_ActionDeliveryToWorkCompleted(object sender, ActionDeliveryToWorkCompletedEventArgs e)
        {
            ActionResult result;
            try
            {
                result = e.Result;
            }
            catch
            {
                result = null;
            }
            WebServiceCompleted(e.Error, result);
        }

        private void WebServiceCompleted(Exception error, ActionResult mainResult)
        {
            // Результат действия ActionToWork
            // Success needs three things: no transport error, a result that is present, and the
            // server accepting it. Anything else leads to the error dialog.
            if (error == null && mainResult != null && mainResult.IsAccepted)
            {
                // Все успешно
                // Completion events may arrive off the UI thread, so dialog and activity work is
                // posted with RunOnUiThread.
                RunOnUiThread(() =>
                {
                    _progressDialogObject.Hide();

                    ExitActivity(String.Empty);
                });
            }
            else
            {
                // Ошибка
                RunOnUiThread(() =>
                {
                    Helper.OkDialog(
                        this, "Ошибка",
                        "Обработка данных завершилась с ошибками",
                        (s, e) => { ExitActivity(String.Empty); });

                    _progressDialogObject.Hide();
                });
            }
        }

        /// <summary>
        /// Выходим из активити
        /// </summary>
        /// <param name="resultValue">результат активити</param>
        private void ExitActivity(string resultValue)
        {
            var intent = new Intent();
            intent.PutExtra("ResultValue", resultValue);
            // The result is always Ok with an empty "ResultValue", whether the server accepted the
            // report or not.
            SetResult(Result.Ok, intent);
            Finish();
        }

        /// <summary>
        /// Обработчик клика по элементу списка
        /// </summary>
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // Position is counted in the adapter's current, possibly filtered, list.
            var item = ListAdapter.GetItem(position).Cast<DeliveryItem>();

            var activity = new Intent(this, _detailsActivityType);
            activity.PutExtra("Item", DeliveryItem.Serialize(item));
            StartActivity(activity);
        }

        /// <summary>
        /// Подготовка вторичной активити (вызывается перед смене ориентации)
        /// </summary>
        /// <returns>Объект данных</returns>
        public override Java.Lang.Object OnRetainNonConfigurationInstance()
        {
            // Returns the adapter so the recreated activity can pick it up in OnCreate.
            return _adapter;
        }

        /// <summary>
        /// Формирование меню
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Первая группа.
            menu.Add(0, MenuBarcodeScan, 0, "Выбрать сканером");

            // Вторая группа
            menu.Add(1, MenuCheckAll, 10, "Выбрать всё");
            menu.Add(1, MenuUncheckAll, 11, "Очистить выбор");

            return true;
        }

        /// <summary>
        /// Обработчик нажатия элемента меню
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case MenuCheckAll:
                    _adapter.CheckAll();
                    return true;
                case MenuUncheckAll:
                    _adapter.UnCheckAll();
                    return true;
                case MenuBarcodeScan:
                    // The scan result comes back asynchronously through BarcodeScanComplete.
                    Helper.StartScanBarcode(this, BarcodeScanComplete);
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Обработчик завершения сканирования штрихкода
        /// </summary>
        /// <param name="code">Считанный код</param>
        protected void BarcodeScanComplete(string code)
        {
            var res = _adapter.CheckByBarcode(code);

            // A result of zero or less means no item in the list matched the code. The courier
            // gets a bad-vibration pattern and a dialog showing the scanned code.
            if (res <= 0)
            {
                // Ошибка
                Helper.StartVibrate(Helper.VibratePatternBad, false);
                Helper.OkDialog(this, "Сканер штрих-кода", String.Format("Отправление {0} в списке не найдено.", code));
            }
            else
            {
                // Все в порядке
                Helper.PlayNotifySound(this);
                Helper.StartVibrate(Helper.VibratePatternOk, false);
            }
        }
    }
}
