/*
 * Runs the courier app's main screen. It shows tile buttons for new, pickup, delivery and
 * completed deliveries plus a calculator, opens a list activity for each, and keeps the tile
 * counts current. Counts arrive two ways. One is a "CEDataLoaded" broadcast from a loader service,
 * which is bound in OnStart and woken by a repeating alarm. The other is a direct GetAllData
 * web-service call made from the Refresh menu or after a list screen returns Ok. Both routes
 * replace the four item arrays through UpdateDataSources under one lock, then redraw through
 * UpdateButtonInfo on the UI thread. Location-provider events switch the screen between the normal
 * tiles and a panel asking the user to enable positioning.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Locations;
using Android.Util;

using Android.Graphics;

using AlmeNo.DataService.MobileApplication;
using BelvaNex.Code;

namespace BelvaNex
{
    [Activity(Label = "Мобильный курьер")]
    public class MainActivity : Activity
    {
        /// <summary>
        /// Guards the four item arrays. They are replaced from the web-service completion handler
        /// and from PutReceivedData, and read while UpdateButtonInfo draws the counts, so both
        /// sides take this lock.
        /// </summary>
        private readonly object _loaderSyncObject = new object();

        /// <summary>
        /// Request codes passed to StartActivityForResult; OnActivityResult reloads data when any
        /// of these three list screens returns Ok.
        /// </summary>
        const int NewDeliveryList = 1;
        const int PickupDeliveryList = 2;
        /// <summary>
        /// The completed list has no request code because it is started with plain StartActivity
        /// and returns nothing here.
        /// </summary>
        const int DeliveryDeliveryList = 3;
        /// <summary>
        /// Menu ids double as group ids in OnCreateOptionsMenu; they overlap numerically with the
        /// request codes above, but the two sets are never compared with each other.
        /// </summary>
        const int MenuSettings = 0;
        const int MenuRefresh = 1;
        const int MenuDispCall = 2;
        const int MenuAbout = 3;

        private MainButton _mainButtonNew, _mainButtonPickup, _mainButtonDelivery, _mainButtonCompleted, _mainButtonCalc;

        private RelativeLayout _upgradeLayout;
        private Button _downloadButton;
        private TextView _currentVersion, _newVersion;
        private ProgressDialog _progressDialogObject;

        private TextView _lastLoadDateTime;

        private RelativeLayout _locationProblemLayout;
        private TextView _locationProblemText;

        /// <summary>
        /// Set true by LoaderServiceConnection once the service connects, and cleared on disconnect
        /// or in OnStop.
        /// </summary>
        private bool _isBound;
        /// <summary>
        /// Set on connection and never cleared, so PutReceivedData keeps reading from the last
        /// service it was bound to.
        /// </summary>
        private LoaderService.LoaderServiceBinder _binder;
        private LoaderServiceConnection _loaderServiceConnection;
        private LoaderServiceReceiver _loaderServiceReceiver;

        /// <summary>
        /// Implicit intent matched by action. The same instance is used to bind the service and to
        /// build the alarm's PendingIntent, so IsAlarmSet finds the alarm only because the intent
        /// is identical.
        /// </summary>
        private Intent _loaderServiceIntent;

        //==========================================================
        //
        // Доставки
        //
        private DeliveryItem[] _newItems;
        private DeliveryItem[] _pickupItems;
        private DeliveryItem[] _deliveryItems;
        private DeliveryItem[] _completeItems;

        /// <summary>
        /// Interval of the currently scheduled alarm in milliseconds; it stays 0 until
        /// ScheduleLoaderUpdates runs. UpdateButtonInfo compares it with the preference to decide
        /// whether to reschedule.
        /// </summary>
        private long _lastDataRefreshRate = 0;
        //
        //==========================================================

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.Main);

            var versionName = Helper.GetApplicationVersionName(this);
            // A null version name is stored as an empty string, while the title below shows the
            // raw value.
            Global.SetLocalVersion(Helper.GetApplicationVersionCode(this), versionName ?? string.Empty);
            
            Title = string.Format("Мобильный курьер, {0}", versionName);

            // The receiver is created once here but registered and unregistered in each
            // OnStart/OnStop pair.
            _loaderServiceIntent = new Intent("ru.almeno.service.loader");
            _loaderServiceReceiver = new LoaderServiceReceiver();

            // Общие
            _upgradeLayout = FindViewById<RelativeLayout>(Resource.Id.MainActivity_Upgrade_Root);
            // Both the upgrade and location panels start hidden; UpdateButtonInfo and
            // LocationProviderUiStateChange decide later whether to show them.
            _upgradeLayout.Visibility = ViewStates.Gone;

            _locationProblemLayout = FindViewById<RelativeLayout>(Resource.Id.MainActivity_LocationProblem_Root);
            _locationProblemLayout.Visibility = ViewStates.Gone;
            _locationProblemText = FindViewById<TextView>(Resource.Id.MainActivity_ProblemText);

            _downloadButton = FindViewById<Button>(Resource.Id.MainActivity_Upgrade_DownloadButton);
            _downloadButton.Click += (s, e) =>
            {
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://courier.example/download"));
                // These flags keep the opened download page out of the back stack and the recents
                // list.
                intent.AddFlags(ActivityFlags.NoHistory);
                intent.AddFlags(ActivityFlags.ClearWhenTaskReset);
                intent.AddFlags(ActivityFlags.ExcludeFromRecents);

                StartActivity(intent);
                // The activity is closed with the exit result after opening the download page so
                // the courier cannot keep using a version the server requires to be upgraded.
                OnBackPressed();
            };

            // Each MainButton wraps one tile root, and every tile reuses the same child ids for
            // its image, title, description and number.
            _mainButtonNew = new MainButton(this, Resource.Id.MainActivity_NewDelivery_Root);
            _mainButtonNew.SetImageResource(Resource.Id.MainActivity_ItemLayout_ImageView, Resource.Drawable.OrdersNewIcon);
            _mainButtonNew.SetText(Resource.Id.MainActivity_ItemLayout_Title, "НОВЫЕ");
            _mainButtonNew.SetText(Resource.Id.MainActivity_ItemLayout_Description, 
                "Доставки которые назначены вам диспетчером");
            _mainButtonNew.SetText(Resource.Id.MainActivity_ItemLayout_Number, "0");
            _mainButtonNew.Click += new EventHandler(MainButtonNew_Click);

            _mainButtonPickup = new MainButton(this, Resource.Id.MainActivity_Pickup_Root);
            _mainButtonPickup.SetImageResource(Resource.Id.MainActivity_ItemLayout_ImageView, 
                Resource.Drawable.OrdersPickupIcon);
            _mainButtonPickup.SetText(Resource.Id.MainActivity_ItemLayout_Title, "ЗАБОР");
            _mainButtonPickup.SetText(Resource.Id.MainActivity_ItemLayout_Description, 
                "Доставки которые необходимо забрать у отправителя");
            _mainButtonPickup.SetText(Resource.Id.MainActivity_ItemLayout_Number, "0");
            _mainButtonPickup.Click += new EventHandler(MainButtonPickup_Click);

            _mainButtonDelivery= new MainButton(this, Resource.Id.MainActivity_Delivery_Root);
            _mainButtonDelivery.SetImageResource(Resource.Id.MainActivity_ItemLayout_ImageView, 
                Resource.Drawable.OrdersDeliveryIcon);
            _mainButtonDelivery.SetText(Resource.Id.MainActivity_ItemLayout_Title, "ДОСТАВКА");
            _mainButtonDelivery.SetText(Resource.Id.MainActivity_ItemLayout_Description, 
                "Отправления которые необходимо доставить прямо сейчас");
            _mainButtonDelivery.SetText(Resource.Id.MainActivity_ItemLayout_Number, "0");
            _mainButtonDelivery.Click += new EventHandler(MainButtonDelivery_Click);

            _mainButtonCompleted = new MainButton(this, Resource.Id.MainActivity_Completed_Root);
            _mainButtonCompleted.SetImageResource(Resource.Id.MainActivity_ItemLayout_ImageView, 
                Resource.Drawable.OrdersCompletedIcon);
            _mainButtonCompleted.SetText(Resource.Id.MainActivity_ItemLayout_Title, "ЗАВЕРШЕНО");
            _mainButtonCompleted.SetText(Resource.Id.MainActivity_ItemLayout_Description, 
                "Отправления, доставка которых завершена");
            _mainButtonCompleted.SetText(Resource.Id.MainActivity_ItemLayout_Number, "0");
            _mainButtonCompleted.Click += new EventHandler(MainButtonCompleted_Click);

            _mainButtonCalc = new MainButton(this, Resource.Id.MainActivity_Calc_Root);
            _mainButtonCalc.SetImageResource(Resource.Id.MainActivity_ItemLayout_ImageView, 
                Resource.Drawable.CalculationVariantIcon);
            _mainButtonCalc.SetText(Resource.Id.MainActivity_ItemLayout_Title, "КАЛЬКУЛЯТОР");
            _mainButtonCalc.SetText(Resource.Id.MainActivity_ItemLayout_Description, 
                "Расчёт стоимости отправления");
            // The calculator tile shows no count, so its number field is set empty rather than
            // "0".
            _mainButtonCalc.SetText(Resource.Id.MainActivity_ItemLayout_Number, "");
            _mainButtonCalc.Click += new EventHandler(MainButtonCalc_Click);

            // Обновление
            _currentVersion = FindViewById<TextView>(Resource.Id.MainActivity_Upgrade_CurrentVersion);
            _newVersion = FindViewById<TextView>(Resource.Id.MainActivity_Upgrade_NewVersion);

            _lastLoadDateTime = FindViewById<TextView>(Resource.Id.MainActivity_LastLoadDateTime);

            // HandleLocationChanged can only be attached after the location service exists, so it
            // is hooked from this connection event; OnDestroy removes both.
            App.Current.LocationServiceConnected += Current_LocationServiceConnected;

            // Seeds the arrays from the globally cached lists so counts appear before any load.
            // Passing result=true runs the upgrade check and count drawing; isNew=false suppresses
            // the toast.
            UpdateDataSources(Global.NewItems, Global.PickupItems, Global.DeliveryItems, Global.CompleteItems);
            UpdateButtonInfo(false, true);

            NotificationAudioPlayer.Stop();

            // When launched from a notification, the new-deliveries list opens at once with the
            // NotifyService flag, without checking whether there are items.
            var notifyService = Intent.GetBooleanExtra("NotifyService", false);
            if (notifyService)
            {
                var notifyIntent = new Intent(this, typeof(NewDeliveryListActivity));
                notifyIntent.PutExtra("NotifyService", true);
                notifyIntent.PutExtra("Items", DeliveryItem.SerializeArray(_newItems));
                StartActivityForResult(notifyIntent, NewDeliveryList);
            }
            else
            {
                // On a normal launch the new list opens automatically only if it already holds at
                // least one item.
                if (_newItems != null && _newItems.Any())
                    ShowNewDeliveryList();
            }

            UpdateLastLoadTime();

            App.Current.MainLocationProviderStateChanged += Current_MainLocationProviderStateChanged;
            // Runs after UpdateButtonInfo, so the current provider state decides tile visibility.
            // When an upgrade is required, the tiles stay hidden either way.
            LocationProviderUiStateChange(Global.MainLocationProviderEnabled, Global.MainLocationProvider);
        }

        protected override void OnDestroy()
        {
            // Unsubscribes everything OnCreate attached to the application-wide object, so it does
            // not keep calling into a destroyed activity.
            App.Current.MainLocationProviderStateChanged -= Current_MainLocationProviderStateChanged;
            App.Current.LocationServiceConnected -= Current_LocationServiceConnected;
            if (App.Current.LocationService != null)
                App.Current.LocationService.LocationChanged -= HandleLocationChanged;

            base.OnDestroy();
        }

        private void Current_LocationServiceConnected(object sender, LocationServiceConnectedEventArgs e)
        {
            App.Current.LocationService.LocationChanged += HandleLocationChanged;
        }

        private void Current_MainLocationProviderStateChanged(object sender, MainLocationProviderStateArgs e)
        {
            // The provider event can be raised off the UI thread, so the view changes are posted
            // to it.
            RunOnUiThread(() =>
            {
                    LocationProviderUiStateChange(e.NewState, e.ProviderName);
            });
        }

        /// <summary>
        /// Colours and fills the last-load label from Global.Statistics.LastSuccessLoadDateTime.
        /// For example, a last load at 10:00 read at 10:20 gives 20 minutes, which is over 15, so
        /// the label turns red; at 10:10 it is green. A load made today shows only HH:mm, and an
        /// older one shows the full date.
        /// </summary>
        private void UpdateLastLoadTime()
        {
            if (_lastLoadDateTime == null)
                return;

            var todayDate = DateTime.Today;
            // LastSuccessLoadDateTime is nullable, so the difference is nullable too; with no
            // successful load the colour is left unchanged and the text is cleared below.
            var diff = DateTime.Now - Global.Statistics.LastSuccessLoadDateTime;
            if (diff.HasValue)
                _lastLoadDateTime.SetTextColor(diff.Value.TotalMilliseconds > TimeSpan.FromMinutes(15).TotalMilliseconds ? Color.Red : Color.Green);

            if (Global.Statistics.LastSuccessLoadDateTime.HasValue)
            {
                _lastLoadDateTime.Text = string.Format(todayDate == Global.Statistics.LastSuccessLoadDateTime.Value.Date ?
                    "Данные обновлены: Сегодня в {0:HH:mm}" : "Данные обновлены: {0:dd.MM.yyyy HH:mm}", Global.Statistics.LastSuccessLoadDateTime);
            }
            else
            {
                _lastLoadDateTime.Text = string.Empty;
            }
        }

        public void HandleLocationChanged(object sender, LocationChangedEventArgs e)
        {
        }

        /// <summary>
        /// Serializes the current new-items array into the "Items" extra; the list screen receives
        /// a copy in the intent, not the array itself.
        /// </summary>
        protected void ShowNewDeliveryList()
        {
            if (_newItems != null && _newItems.Length > 0)
            {
                // Вывести список
                var newDeliveryListIntent = new Intent(this, typeof(NewDeliveryListActivity));

                newDeliveryListIntent.PutExtra("Items", DeliveryItem.SerializeArray(_newItems));

                StartActivityForResult(newDeliveryListIntent, NewDeliveryList);
            }
            else
                Toast.MakeText(this, "Новые доставки отсутствуют, или ещё не загружены ...", ToastLength.Short).Show();
        }

        private void MainButtonNew_Click(object sender, EventArgs e)
        {
            ShowNewDeliveryList();
        }

        /// <summary>
        /// Same pattern as the new list: open only when there are items, pass them serialized, and
        /// expect a result under PickupDeliveryList.
        /// </summary>
        private void MainButtonPickup_Click(object sender, EventArgs e)
        {
            if (_pickupItems != null && _pickupItems.Length > 0)
            {
                // Вывести список
                var pickupListIntent = new Intent(this, typeof(SuperDeliveryPickupListActivity));
                pickupListIntent.PutExtra("Items", DeliveryItem.SerializeArray(_pickupItems));
                StartActivityForResult(pickupListIntent, PickupDeliveryList);
            }
            else
                Toast.MakeText(this, "Доставки в заборе отсутствуют, или ещё не загружены ...", ToastLength.Short).Show();
        }

        /// <summary>
        /// Delivery list, started under DeliveryDeliveryList so an Ok result triggers a reload.
        /// </summary>
        private void MainButtonDelivery_Click(object sender, EventArgs e)
        {
            if (_deliveryItems != null && _deliveryItems.Length > 0)
            {
                // Вывести список
                var deliveryListIntent = new Intent(this, typeof(SuperDeliveryDeliveryListActivity));
                deliveryListIntent.PutExtra("Items", DeliveryItem.SerializeArray(_deliveryItems));
                StartActivityForResult(deliveryListIntent, DeliveryDeliveryList);
            }
            else
                Toast.MakeText(this, "Отправления в доставке отсутствуют, или ещё не загружены ...", ToastLength.Short).Show();
        }

        /// <summary>
        /// Only the emptiness check uses _completeItems; the completed list is opened without any
        /// items in its intent.
        /// </summary>
        private void MainButtonCompleted_Click(object sender, EventArgs e)
        {
            if (_completeItems != null && _completeItems.Length > 0)
            {
                // Вывести список
                var completedDeliveryListIntent = new Intent(this, typeof(CompletedDeliveryListActivity));
                StartActivity(completedDeliveryListIntent);
            }
            else
                Toast.MakeText(this, "Завершённые доставки отсутствуют, или ещё не загружены ...", ToastLength.Short).Show();
        }

        /// <summary>
        /// The calculator needs the preloaded city list in Global.Db; until it is ready the user
        /// gets a dialog and can retry.
        /// </summary>
        private void MainButtonCalc_Click(object sender, EventArgs e)
        {
            if (Global.Db.IsCityListPreloadComplete)
            {
                var calcIntent = new Intent(this, typeof(CalculatorActivity));
                StartActivity(calcIntent);
            } 
            else
            {
                Helper.OkDialog(this, "Загрузка", "Калькулятор загружается, попробуйте зайти через несколько секунд");
            }
        }

        /// <summary>
        /// Any Ok result from the three list screens reloads everything from the web service, since
        /// the courier may have changed delivery states there. Other results and request codes are
        /// ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            switch (requestCode)
            {
                case NewDeliveryList:
                case PickupDeliveryList:
                case DeliveryDeliveryList:
                    if (resultCode == Result.Ok)
                    {
                        ReloadData();
                    }

                    break;
            }
        }

        /// <summary>
        /// Returns Canceled with Global.ExitCode in the "ResultCode" extra to whoever started this
        /// activity, then finishes. The download button also exits through here.
        /// </summary>
        public override void OnBackPressed()
        {
            var resultIntent = new Intent();
            resultIntent.PutExtra("ResultCode", Global.ExitCode);
            SetResult(Result.Canceled, resultIntent);
            this.Finish();
        }

        /// <summary>
        /// Shows a modal progress dialog and starts an asynchronous GetAllData call on a newly
        /// created web-service client. The completion handler dismisses the dialog, so every call
        /// must reach WebService_GetAllDataCompleted.
        /// </summary>
        protected void ReloadData()
        {
            _progressDialogObject = ProgressDialog.Show(this, "Пожалуйста подождите", "Обновление данных ...", true);
            var request = new RequestData { AuthTocken = Global.GetAuthData() };
            var webService = Helper.CreateWebService();
            webService.GetAllDataCompleted += WebService_GetAllDataCompleted;
            webService.GetAllDataAsync(request);
        }

        /// <summary>
        /// Reading e.Result on a failed or cancelled async call throws, so the exception is
        /// swallowed and data stays null. In that case the arrays keep their old values.
        /// </summary>
        private void WebService_GetAllDataCompleted(object sender, GetAllDataCompletedEventArgs e)
        {
            ComplexData data = null;
            try
            {
                data = e.Result;
            }
            catch {}

            var isNew = false;
            try 
            {
                if (data != null)
                {
                    // Keeps the previous new-items reference so IsChangeDetected can compare it
                    // with the array UpdateDataSources installs.
                    var newItems = _newItems;
                    var @new = DeliveryItem.RemapFromDeliveryArray(data.New);
                    var pickup = DeliveryItem.RemapFromDeliveryArray(data.Pickup);
                    var delivery = DeliveryItem.RemapFromDeliveryArray(data.Delivery);
                    var complete = DeliveryItem.RemapFromDeliveryArray(data.Complete);
                    // Every item of all four categories has its filter field prepared before the
                    // arrays become visible to the list screens.
                    foreach (var deliveryItem in @new.Concat(pickup).Concat(delivery).Concat(complete))
                        deliveryItem.PrepareFilterField();
                    UpdateDataSources(@new, pickup, delivery, complete);

                    // The comparison also receives ServiceLoadCount, so whether a change counts as
                    // new depends on Helper as well as on the two arrays.
                    isNew = Helper.IsChangeDetected(newItems, _newItems, Global.Statistics.ServiceLoadCount);
                }
            } 
            finally 
            {
                // In finally so the dialog is dismissed even if remapping throws. result is always
                // true here, so the counts are redrawn from whatever the arrays now hold.
                RunOnUiThread(() =>
                {
                    UpdateButtonInfo(isNew, true);
                    _progressDialogObject.Dismiss();
                });
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Priority 1000 puts this receiver ahead of others for the ordered broadcast; the
            // receiver then aborts it, so lower-priority receivers do not get it while this screen
            // is started.
            var loaderIntentFilter = new IntentFilter("CEDataLoaded") { Priority = 1000 };
            RegisterReceiver(_loaderServiceReceiver, loaderIntentFilter);
            _loaderServiceConnection = new LoaderServiceConnection(this);
            // AutoCreate starts the loader service if it is not running, so the binder is
            // available to PutReceivedData.
            BindService(_loaderServiceIntent, _loaderServiceConnection, Bind.AutoCreate);

            var sharedPrefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            // The preference is in milliseconds, with a default of 20 seconds, i.e. 20000.
            var dataRefreshRate = Helper.GetSharedPrefLong("DataRefreshRate", sharedPrefs, Convert.ToInt64(TimeSpan.FromSeconds(20).TotalMilliseconds));
            // Without isRestart an alarm that already exists is kept, so returning to this screen
            // does not reset the schedule.
            ScheduleLoaderUpdates(dataRefreshRate);
        }

        protected override void OnStop()
        {
            base.OnStop();

            // The connection made in OnStart is unbound whether or not the service has connected
            // yet, so the next OnStart does not leave a second binding open.
            if (_loaderServiceConnection != null)
            {
                UnbindService(_loaderServiceConnection);
                _isBound = false;
            }

            // Pairs with RegisterReceiver in OnStart; broadcasts that arrive while stopped are not
            // handled here.
            UnregisterReceiver(_loaderServiceReceiver);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Each item is its own group and all share order 0, so they appear in insertion order.
            menu.Add(MenuSettings, MenuSettings, 0, "Настройки");
            menu.Add(MenuRefresh, MenuRefresh, 0, "Обновить");
            menu.Add(MenuDispCall, MenuDispCall, 0, "Диспетчер");
            menu.Add(MenuAbout, MenuAbout, 0, "О Программе");
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case MenuSettings:
                    var preferencesIntent = new Intent(this, typeof(PreferencesActivity));
                    StartActivity(preferencesIntent);
                    return true;
                case MenuDispCall:
                    // Opens the dialer with the dispatcher's number through StartDialer.
                    StartDialer("88000000000");
                    return true;
                case MenuRefresh:
                    ReloadData();
                    return true;
                case MenuAbout:
                    // Reads the version name from PackageManager for the installed package, not
                    // from Global.
                    Helper.OkDialog(this, "О Программе ...", string.Format("Мобильный курьер AlmeNo{0}Версия: {1}",
                            System.Environment.NewLine, 
                            this.Application.PackageManager.GetPackageInfo(Application.PackageName, 0).VersionName));
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// ActionView on a tel: URI opens the dialer with the number filled in; the user still has
        /// to place the call.
        /// </summary>
        private void StartDialer(string phoneNumber)
        {
            var uri = Android.Net.Uri.Parse(string.Format("tel:{0}", phoneNumber));
            var intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        protected void ScheduleLocationUpdates()
        {
        }

        /// <summary>
        /// These return the current array references without taking _loaderSyncObject.
        /// </summary>
        public DeliveryItem[] NewItems { get { return _newItems; } }
        public DeliveryItem[] PickupItems { get { return _pickupItems; } }
        public DeliveryItem[] DeliveryItems { get { return _deliveryItems; } }
        public DeliveryItem[] CompleteItems { get { return _completeItems; } }

        /// <summary>
        /// Schedules the loader service on a repeating RTC alarm. The first trigger, 1000 ms after
        /// the epoch, is already past, so the alarm fires right away and then every dataRefreshRate
        /// ms; for example 60000 gives roughly one load per minute. CancelCurrent replaces any
        /// earlier PendingIntent, so a restart supersedes the old schedule.
        /// </summary>
        protected void ScheduleLoaderUpdates(long dataRefreshRate = 30000, bool isRestart = false)
        {
            // An existing alarm is kept unless a restart is requested, so repeated OnStart calls
            // do not reset the schedule.
            if (!isRestart && IsAlarmSet())
                return;

            var mgr = (AlarmManager)GetSystemService(Context.AlarmService);
            var pintent = PendingIntent.GetService(this, 0, _loaderServiceIntent, Android.App.PendingIntentFlags.CancelCurrent);
            mgr.SetRepeating(AlarmType.Rtc, 1000L, dataRefreshRate, pintent);

            _lastDataRefreshRate = dataRefreshRate;
        }

        /// <summary>
        /// NoCreate returns null when no matching PendingIntent exists; matching uses the same
        /// intent and request code 0 as ScheduleLoaderUpdates.
        /// </summary>
        protected bool IsAlarmSet()
        {
            return PendingIntent.GetService(this, 0, _loaderServiceIntent, Android.App.PendingIntentFlags.NoCreate) != null;
        }

        /// <summary>
        /// Called by the receiver after a service load. It pulls fresh arrays from the bound
        /// service; if the service has not connected yet, the notification is dropped and counts
        /// stay as they were.
        /// </summary>
        public void PutReceivedData(bool isNewData, bool result)
        {
            if (_binder != null)
            {
                var service = _binder.GetLoaderService();
                UpdateDataSources(service.GetNewItems(), service.GetPickupItems(), service.GetDeliveryItems(), service.GetCompleteItems());

                RunOnUiThread(() =>
                {
                    UpdateButtonInfo(isNewData, result);
                });
            }
        }

        /// <summary>
        /// Swaps all four references together under the lock so a concurrent redraw never mixes old
        /// and new categories. Null arrays are allowed and are drawn as 0.
        /// </summary>
        protected void UpdateDataSources(DeliveryItem[] @new, DeliveryItem[] pickup, DeliveryItem[] delivery, DeliveryItem[] completed)
        {
            lock (_loaderSyncObject)
            {
                _newItems = @new;
                _pickupItems = pickup;
                _deliveryItems = delivery;
                _completeItems = completed;
            }
        }

        private void LocationProviderUiStateChange(bool isProviderEnabled, string provider)
        {
            // With location off, all main buttons and the last-load label are hidden and only the
            // problem panel is shown. A required upgrade keeps the main buttons hidden.
            var elementsVisibility = isProviderEnabled ? ViewStates.Visible : ViewStates.Gone;
            var locationProviderProblemVisibility = isProviderEnabled ? ViewStates.Gone : ViewStates.Visible;
            // A required upgrade overrides location state for the tiles, while the last-load label
            // still follows the provider.
            var buttonsVisibility = Global.IsAppVersionMustUpgrade() ? ViewStates.Gone : elementsVisibility;

            _mainButtonNew.Visibility = buttonsVisibility;
            _mainButtonPickup.Visibility = buttonsVisibility;
            _mainButtonDelivery.Visibility = buttonsVisibility;
            _mainButtonCompleted.Visibility = buttonsVisibility;
            _mainButtonCalc.Visibility = buttonsVisibility;

            _lastLoadDateTime.Visibility = elementsVisibility;

            _locationProblemLayout.Visibility = locationProviderProblemVisibility;
            if (_locationProblemText != null && !isProviderEnabled)
            {
                // Only GPS gets the satellite wording; any other provider name gets the network
                // wording.
                _locationProblemText.Text = string.Format("На вашем устройстве отключено позиционирование {0}, " +
                        "пожалуйста зайдите в настройки системы и включите провайдер позиционирования, после чего " +
                        "интерфейс разблокируется автоматически.", 
                    provider == LocationManager.GpsProvider ? "по спутникам GPS" : " по координатам сети");
            }
        }

        /// <summary>
        /// With result false, only the last-load label is refreshed. With result true and an
        /// upgrade required, the upgrade panel replaces the tiles and the method returns before the
        /// location check. Otherwise the counts, toast and label are redrawn under the lock, and
        /// the alarm is rescheduled if the preference changed.
        /// </summary>
        protected void UpdateButtonInfo(bool isNewData, bool result)
        {
            if (result)
            {
                if (Global.IsAppVersionMustUpgrade())
                {
                    _upgradeLayout.Visibility = ViewStates.Visible;
                    _mainButtonNew.Visibility = ViewStates.Gone;
                    _mainButtonPickup.Visibility = ViewStates.Gone;
                    _mainButtonDelivery.Visibility = ViewStates.Gone;
                    _mainButtonCompleted.Visibility = ViewStates.Gone;
                    _mainButtonCalc.Visibility = ViewStates.Gone;
                    _currentVersion.Text = string.Format("Текущая версия: {0}", Global.CurrentAppVersionName);
                    _newVersion.Text = string.Format("Новая версия: {0}", Global.LastServerMobileVersion.UserVersion);
                    return;
                }
                else
                {
                    var sharedPrefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                    // Read on every successful redraw so a changed refresh-rate setting takes
                    // effect without restarting the activity.
                    var dataRefreshRate = Helper.GetSharedPrefLong("DataRefreshRate", sharedPrefs, Convert.ToInt64(TimeSpan.FromSeconds(20).TotalMilliseconds));
                    lock (_loaderSyncObject)
                    {
                        if (_newItems != null)
                        {
                            _mainButtonNew.SetText(Resource.Id.MainActivity_ItemLayout_Number, _newItems.Length.ToString());
                        }
                        else
                        {
                            _mainButtonNew.SetText(Resource.Id.MainActivity_ItemLayout_Number, "0");
                        }

                        if (_pickupItems != null)
                        {
                            _mainButtonPickup.SetText(Resource.Id.MainActivity_ItemLayout_Number, _pickupItems.Length.ToString());
                        }
                        else
                        {
                            _mainButtonPickup.SetText(Resource.Id.MainActivity_ItemLayout_Number, "0");
                        }

                        if (_deliveryItems != null)
                        {
                            _mainButtonDelivery.SetText(Resource.Id.MainActivity_ItemLayout_Number, _deliveryItems.Length.ToString());
                        }
                        else
                        {
                            _mainButtonDelivery.SetText(Resource.Id.MainActivity_ItemLayout_Number, "0");
                        }

                        // An empty completed array and a null one both show "0", the same as the
                        // other tiles.
                        if (_completeItems != null && _completeItems.Length > 0)
                        {
                            _mainButtonCompleted.SetText(Resource.Id.MainActivity_ItemLayout_Number, _completeItems.Length.ToString());
                        }
                        else
                        {
                            _mainButtonCompleted.SetText(Resource.Id.MainActivity_ItemLayout_Number, "0");
                        }

                        if (isNewData)
                            Toast.MakeText(this, "НОВЫЕ ДАННЫЕ", ToastLength.Long).Show();

                        UpdateLastLoadTime();
                    }

                    // For example, scheduled at 20000 with the preference now 60000: the values
                    // differ, so the alarm is restarted with 60000 and _lastDataRefreshRate
                    // becomes 60000.
                    if (_lastDataRefreshRate != dataRefreshRate)
                        ScheduleLoaderUpdates(dataRefreshRate, true);
                }
            }
            else
            {
                UpdateLastLoadTime();
            }

            // Also runs after a failed load, letting the location service be restarted whenever it
            // reports that it needs it.
            if (App.Current != null && App.Current.LocationService != null && App.Current.LocationService.NeedRestart())
            {
                App.Current.LocationService.StopLocationUpdates();
                App.Current.LocationService.StartLocationUpdates();
            }
        }

        /// <summary>
        /// Only writes a debug log entry under the "LoaderService" tag, and only while the service
        /// is bound.
        /// </summary>
        public void LoadAllData()
        {
            if (_isBound)
            {
                RunOnUiThread(() =>
                {
                    Log.Debug("LoaderService", "data is null");
                });
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// Handles the loader's "CEDataLoaded" broadcast. The extras ParamDeliveryNewChanged and
        /// Result default to false when absent.
        /// </summary>
        private class LoaderServiceReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                Global.Logger.LogMessage("Загружена порция данных в основной приёмник приложения");
                // Data is forwarded only when the receiving context is a MainActivity; otherwise
                // it is just logged as having nowhere to go.
                var activity = context as MainActivity;
                if (activity != null)
                {
                    Global.Logger.LogMessage("Передача полученных данных в MainActivity");
                    activity.PutReceivedData(
                        intent.GetBooleanExtra("ParamDeliveryNewChanged", false),
                        intent.GetBooleanExtra("Result", false));
                }
                else
                {
                    Global.Logger.LogMessage("MainActivity не существует (фоновый процесс) поэтому данные передавать некуда.");
                }

                // Stops the ordered broadcast here in either branch.
                this.InvokeAbortBroadcast();
            }
        }

        /// <summary>
        /// Writes the binder and bound flag straight into the owning activity's private fields. A
        /// new instance is made in each OnStart, and that instance is the one OnStop unbinds.
        /// </summary>
        private class LoaderServiceConnection : Java.Lang.Object, IServiceConnection
        {
            private readonly MainActivity _activity;

            public LoaderServiceConnection(MainActivity activity)
            {
                _activity = activity;
            }

            public void OnServiceConnected(ComponentName name, IBinder service)
            {
                // Anything other than a LoaderServiceBinder is ignored, leaving _isBound false.
                var binder = service as LoaderService.LoaderServiceBinder;
                if (binder != null)
                {
                    _activity._binder = binder;
                    _activity._isBound = true;
                }
            }

            public void OnServiceDisconnected(ComponentName name)
            {
                // Only the flag is cleared; _binder keeps the old reference.
                _activity._isBound = false;
            }
        }
    }
}
