/*
 * Static helpers for the Android client: building the WCF client for the mobile service, barcode
 * scanning, sounds, vibration, notifications, toasts and dialogs, typed shared-preference access,
 * date strings and a reflection-based comparison of delivery lists. The class keeps no state of
 * its own. Most members reach Android services through the application context, while a few take
 * an explicit Context or Activity. SerializeDateTime and DeserializeDateTime are a pair whose
 * formats must stay in step, and CreateWebService depends on CreateBasicHttp for its binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using Android.Media;
using Android.Telephony;
using Android.Locations;

namespace BelvaNex
{
    public static class Helper
    {
        #region Web Service

        /// <summary>
        /// Builds a client with the binding from CreateBasicHttp. When Global.WebServiceUrl is not
        /// a well-formed absolute URI (empty, relative or malformed), a fixed fallback endpoint is
        /// used, so a bad setting does not throw here.
        /// </summary>
        public static MobileServiceClient CreateWebService()
        {
            var binding = CreateBasicHttp();
            EndpointAddress address;
            string serviceUrl = Global.WebServiceUrl;
            if (Uri.IsWellFormedUriString(serviceUrl, UriKind.Absolute))
            {
                address = new EndpointAddress(serviceUrl);
            }
            else
            {
                address = new EndpointAddress("http://courier.example/Service/2170/MobileService.svc");
            }

            return new MobileServiceClient(binding, address);
        }

        private static BasicHttpBinding CreateBasicHttp()
        {
            // Buffer and message limits are raised to Int32.MaxValue so large responses are not
            // rejected by the binding's much smaller default quotas.
            BasicHttpBinding result = new BasicHttpBinding
            {
                Name = "basicHttpBinding",
                MaxBufferSize = Int32.MaxValue,
                MaxReceivedMessageSize = Int32.MaxValue
            };
            // One 50-second span is shared by send, open and receive, so a stalled call fails
            // after about that long in whichever phase it stalls.
            TimeSpan timeout = new TimeSpan(0, 0, 50);
            result.SendTimeout = timeout;
            result.OpenTimeout = timeout;
            result.ReceiveTimeout = timeout;

            return result;
        }

        #endregion

        #region BarCode

        /// <summary>
        /// Returns as soon as scanning starts, because the async void worker yields at its first
        /// await; the scanned text arrives later through completeFunc, not as a return value.
        /// </summary>
        public static void StartScanBarcode(Context mainContext, Action<string> completeFunc)
        {
            ScanBarcodeInternal(mainContext, completeFunc);
        }

        private static async void ScanBarcodeInternal(Context mainContext, Action<string> completeFunc)
        {
            ZXing.Mobile.MobileBarcodeScanner scanner = new ZXing.Mobile.MobileBarcodeScanner(mainContext);
            scanner.TopText = @"Наведите камеру на штрих-код. Сканирование производится автоматически.";
            scanner.BottomText = @"Избегайте теней и засветок. Держите устройство на небольшой высоте над штрих-кодом.";
            var opts = new ZXing.Mobile.MobileBarcodeScanningOptions();
            // Only QR and Code 128 symbols are decoded; other barcode types are not recognised by
            // this scan.
            opts.PossibleFormats = (new List<ZXing.BarcodeFormat>() { ZXing.BarcodeFormat.QR_CODE, ZXing.BarcodeFormat.CODE_128 });
            var result = await scanner.Scan(opts);

            // The callback runs once the scan finishes and receives null when the scanner returns
            // no result.
            completeFunc(result != null ? result.Text : null);
        }

        #endregion BarCode

        #region Notification Sound

        public static void PlayNotifySound(Context mainContext)
        {
            // A null context skips playback without error.
            if (mainContext != null)
            {
                MediaPlayer mediaPlayer = MediaPlayer.Create(mainContext, Resource.Raw.Notify);
                // Each call creates its own player, which releases itself when the sound ends, so
                // no handle is kept here.
                mediaPlayer.Completion += (sender, e) => mediaPlayer.Release();
                mediaPlayer.Start();
            }
        }

        #endregion

        #region Check Changed

        /// <summary>
        /// Decides whether a freshly loaded delivery list differs from the previous one. Nothing
        /// counts as changed until serviceLoadCount is positive. Null on exactly one side counts as
        /// changed; both null counts as unchanged. An empty new array counts as unchanged.
        /// Otherwise a count mismatch, or any differing property marked with
        /// DeliveryItem.ChangeDetectionAttribute in a same-index pair, counts as changed.
        /// </summary>
        public static bool IsChangeDetected(DeliveryItem[] oldItems, DeliveryItem[] newItems, long serviceLoadCount)
        {
            if (serviceLoadCount <= 0)
                return false;

            if ((oldItems == null) && (newItems != null))
                return true;

            if ((oldItems != null) && (newItems == null))
                return true;

            if (oldItems != null)
            {
                if (!newItems.Any())
                    return false;

                if (oldItems.Count() != newItems.Count())
                    return true;

                // Collects by reflection the properties that carry the change-detection attribute;
                // unmarked properties take no part in the comparison. The list is rebuilt on every
                // call.
                var filterProps = typeof(DeliveryItem).GetProperties()
                    .Select(p => new
                                     {
                                         p,
                                         attr = p.GetCustomAttributes(typeof(DeliveryItem.ChangeDetectionAttribute), true)
                                     })
                    .Where(a => a.attr.Length > 0)
                    .Select(a => new
                                     {
                                         Property = a.p,
                                         Value = a.attr.First() as DeliveryItem.ChangeDetectionAttribute
                                     }).ToList();

                // Pairs items by position, so the same items in a new order count as changed. Zip
                // stops at the shorter array, but the count check above has already made the
                // lengths equal.
                var zipItems = oldItems.Zip(newItems, (o, n) => new { Old = o, New = n });

                foreach (var item in zipItems)
                {
                    foreach (var prop in filterProps)
                    {
                        //Class type to process values correctly; can be others as string, byte, etc.

                        var propType = prop.Property.PropertyType;

                        // Int, string and Guid properties are compared with their own equality and
                        // skip the generic check below. Example: an int property reading 2 on the
                        // old item and 3 on the new one returns true at once, without looking at
                        // later properties or items.
                        if (typeof(int).IsAssignableFrom(propType))
                        {
                            var oldValue = (int)prop.Property.GetValue(item.Old, null);
                            var newValue = (int)prop.Property.GetValue(item.New, null);

                            if (oldValue == newValue)
                                continue;
                            else
                                return true;
                        }
                        else if (typeof(string).IsAssignableFrom(propType))
                        {
                            var oldValue = prop.Property.GetValue(item.Old, null) as string;
                            var newValue = prop.Property.GetValue(item.New, null) as string;

                            // String == compares contents, and two nulls are equal.
                            if (oldValue == newValue)
                                continue;
                            else
                                return true;
                        }
                        else if (typeof(Guid).IsAssignableFrom(propType))
                        {
                            var oldValue = (Guid)prop.Property.GetValue(item.Old, null);
                            var newValue = (Guid)prop.Property.GetValue(item.New, null);

                            if (object.Equals(oldValue, newValue))
                                continue;
                            else
                                return true;

                        }

                        // Reached only for property types other than int, string and Guid,
                        // comparing the boxed values.
                        var oldFieldValue = prop.Property.GetValue(item.Old, null);
                        var newFieldValue = prop.Property.GetValue(item.New, null);

                        //Compare the change
                        if (!object.Equals(oldFieldValue, newFieldValue))
                            return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Shared Preferences

        /// <summary>
        /// Each setter opens its own editor and calls Commit, which writes synchronously, so
        /// setting several values in a row costs one write each.
        /// </summary>
        public static void SetSharedPrefString(string key, ISharedPreferences prefs, string value)
        {
            ISharedPreferencesEditor prefEditor = prefs.Edit();
            prefEditor.PutString(key, value);
            prefEditor.Commit();
        }

        public static void SetSharedPrefBoolean(string key, ISharedPreferences prefs, bool value)
        {
            ISharedPreferencesEditor prefEditor = prefs.Edit();
            prefEditor.PutBoolean(key, value);
            prefEditor.Commit();
        }

        public static void SetSharedPrefInt(string key, ISharedPreferences prefs, int value)
        {
            ISharedPreferencesEditor prefEditor = prefs.Edit();
            prefEditor.PutInt(key, value);
            prefEditor.Commit();
        }

        public static void SetSharedPrefLong(string key, ISharedPreferences prefs, long value)
        {
            ISharedPreferencesEditor prefEditor = prefs.Edit();
            prefEditor.PutLong(key, value);
            prefEditor.Commit();
        }

        /// <summary>
        /// Unlike the other getters, a null default is rejected with ArgumentNullException. The
        /// default is returned when the key is absent.
        /// </summary>
        public static string GetSharedPrefString(string key, ISharedPreferences prefs, string @default = "")
        {
            if (@default == null)
                throw new ArgumentNullException("default");

            return prefs.GetString(key, @default);
        }

        public static int GetSharedPrefInt(string key, ISharedPreferences prefs, int @default = 0)
        {
            return prefs.GetInt(key, @default);
        }

        public static bool GetSharedPrefBoolean(string key, ISharedPreferences prefs, bool @default = false)
        {
            return prefs.GetBoolean(key, @default);
        }

        public static float GetSharedPrefFloat(string key, ISharedPreferences prefs, float @default = 0.0f)
        {
            return prefs.GetFloat(key, @default);
        }

        public static long GetSharedPrefLong(string key, ISharedPreferences prefs, long @default = 0)
        {
            return prefs.GetLong(key, @default);
        }

        #endregion

        #region Application Features

        public static String GetCurrentWebServiceUrl()
        {
            // Reads the URL stored under Global.ServiceUrlPref in the default preferences, or an
            // empty string when none is stored.
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            return preferences.GetString(Global.ServiceUrlPref, String.Empty);
        }

        public static bool IsExitCode(int resultCode)
        {
            return resultCode == Global.ExitCode;
        }

        #region DeliveryType

        /// <summary>
        /// Delivery types are matched by exact, case-sensitive equality with these constants; null
        /// or differently spelled values match none of them.
        /// </summary>
        private const string ConstToOfficeCe = "В офис СЕ";
        private const string ConstFromOfficeCe = "Из офиса СЕ";
        private const string ConstFromToOfficeCe = "Отправитель-Получатель";

        public static bool IsPickuped(string v)
        {
            return v == ConstToOfficeCe;
        }

        public static bool IsDelivered(string v)
        {
            return v == ConstFromOfficeCe;
        }

        public static bool IsPickupedAndDelivered(string v)
        {
            return v == ConstFromToOfficeCe;
        }

        #endregion DeliveryType

        #region Dialog

        public static void OkDialog(Context mainContext, string title, string message)
        {
            // Shows a single-button dialog whose button only closes it.
            OkDialog(mainContext, title, message, (s, e) => { });
        }

        public static void OkDialog(Context mainContext, string title, string message, EventHandler<DialogClickEventArgs> okHandler)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(mainContext);
            alert.SetTitle(title);
            alert.SetMessage(message);
            // A null handler is replaced with a no-op so the positive button is still shown.
            if (okHandler != null)
                alert.SetPositiveButton(Resource.String.applicationOkButtonCaption, okHandler);
            else
                alert.SetPositiveButton(Resource.String.applicationOkButtonCaption, (s, e) => { });
            var dialog = alert.Create();
            dialog.Show();
        }

        #endregion

        #region Gps On

        /// <summary>
        /// Pixel size returned by GetDisplayResolution.
        /// </summary>
        public struct ScreenResolution
        {
            public int WidthPixels;
            public int HeightPixels;
        }

        /// <summary>
        /// A missing location service or an exception from the query is reported as disabled, so
        /// true means the GPS provider was confirmed on.
        /// </summary>
        public static bool IsGpsProviderEnabled()
        {
            LocationManager locationManager = Android.App.Application.Context.GetSystemService(Android.App.Application.LocationService) as LocationManager;
            if (locationManager != null)
            {
                try
                {
                    return locationManager.IsProviderEnabled(LocationManager.GpsProvider);
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as IsGpsProviderEnabled, applied to the network location provider.
        /// </summary>
        public static bool IsNetworkProviderEnabled()
        {
            LocationManager locationManager = Android.App.Application.Context.GetSystemService(Android.App.Application.LocationService) as LocationManager;
            if (locationManager != null)
            {
                try
                {
                    return locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        #endregion

        #region Vibrate

        /// <summary>
        /// Android reads the pattern as alternating off and on durations in milliseconds, starting
        /// with a delay. Repeat index 0 loops from the start until cancelled; -1 plays once.
        /// Nothing happens when no vibrator service is available.
        /// </summary>
        public static void StartVibrate(Int64[] pattern, Boolean isRepeat = false)
        {
            Vibrator vibrator = Android.App.Application.Context.GetSystemService(Android.App.Application.VibratorService) as Vibrator;
            if (vibrator != null)
                vibrator.Vibrate(pattern, isRepeat ? 0 : -1);
        }

        #endregion

        public static void ShowToast(string text, Context mainContext = null)
        {
            // Falls back to the application context when no context is passed.
            Context context = mainContext ?? Android.App.Application.Context;
            Toast.MakeText(context, text, ToastLength.Short).Show();
        }

        #region Vibrate Pattern

        /// <summary>
        /// Each getter returns a fresh array, so a caller that changes it cannot alter the pattern
        /// for others. Here: wait 10 ms, then vibrate for 100 ms.
        /// </summary>
        public static long[] VibratePatternOk
        {
            get
            {
                return new long[]
                           {
                               10, 100
                           };
            }
        }

        /// <summary>
        /// Wait 10 ms, then one long 900 ms vibration.
        /// </summary>
        public static long[] VibratePatternBad
        {
            get
            {
                return new long[]
                           {
                               10, 900
                           };
            }
        }

        /// <summary>
        /// After 10 ms, three 200 ms pulses separated by 200 ms pauses.
        /// </summary>
        public static long[] VibratePatternNotifyMessage
        {
            get
            {
                return new long[]
                           {
                               10, 200, 200, 200, 200, 200
                           };
            }
        }

        #endregion Vibrate Pattern

        #region Notify

        /// <summary>
        /// Posts a notification under code. Posting again with the same code replaces it, and
        /// UnpublishNotification with that code removes it. Tapping it opens SplashActivity with
        /// the NotifyService extra set to true.
        /// </summary>
        public static void PublishNotification(int code, int imageResource, string title, string message, int number = 0, bool isAutoClose = true)
        {
            NotificationManager nm = Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService) as NotificationManager;
            Notification notif = new Notification(imageResource, message);
            Intent intentNotifyClick = new Intent(Android.App.Application.Context, typeof(SplashActivity));
            intentNotifyClick.PutExtra("NotifyService", true);
            PendingIntent contentIntentNotifyClick = PendingIntent.GetActivity(Android.App.Application.Context, 0, intentNotifyClick, 0);
            notif.SetLatestEventInfo(Android.App.Application.Context, title, message, contentIntentNotifyClick);

            // AutoCancel removes the notification when it is tapped; when isAutoClose is false no
            // flags are set here.
            if (isAutoClose)
                notif.Flags = NotificationFlags.AutoCancel;
            notif.Number = number;

            // Without a notification service the notification is built but never shown.
            if (nm != null)
                nm.Notify(code, notif);
        }

        public static void UnpublishNotification(int code)
        {
            NotificationManager nm = Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService) as NotificationManager;
            if (nm != null)
                nm.Cancel(code);
        }

        #endregion Notify

        #region Text

        public static bool IsEmptyString(string text)
        {
            // True when the text contains no letter or digit, so "", "   " and "--" all count as
            // empty. A null text throws from LINQ.
            return text.All(ch => !Char.IsLetterOrDigit(ch));
        }

        #endregion Text

        #region Ringtone

        /// <summary>
        /// The caller starts this intent for a result to let the user choose a ringtone.
        /// </summary>
        public static Intent CreateRingtonePickerIntent()
        {
            return new Intent(RingtoneManager.ActionRingtonePicker);
        }

        /// <summary>
        /// Plays the sound whose URI is stored under prefName. Returns the started player, which
        /// the caller must stop and release. Returns null when the stored value is not a
        /// well-formed absolute URI, including when nothing is stored. Prepare runs synchronously,
        /// so this call blocks until the source is ready.
        /// </summary>
        public static MediaPlayer PlayPreferenceSound(string prefName)
        {
            ISharedPreferences preference = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            string path = preference.GetString(prefName, string.Empty);

            if (Uri.IsWellFormedUriString(path, UriKind.Absolute))
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(path);
                MediaPlayer mediaPlayer = new MediaPlayer();
                mediaPlayer.SetDataSource(Android.App.Application.Context, uri);
                mediaPlayer.Prepare();
                mediaPlayer.Start();
                return mediaPlayer;
            }
            return null;
        }

        #endregion Ringtone

        #region Date

        /// <summary>
        /// Writes day.month.year hour:minute:second:millisecond with fixed zero padding, in the
        /// form that DeserializeDateTime reads back. Example: day 5, month 3, year 7, 14:07:09 and
        /// 42 ms gives "05.03.0007 14:07:09:0042". Null gives an empty string.
        /// </summary>
        public static string SerializeDateTime(DateTime? mainValue)
        {
            if (!mainValue.HasValue)
                return string.Empty;

            return string.Format("{0:00}.{1:00}.{2:0000} {3:00}:{4:00}:{5:00}:{6:0000}",
                mainValue.Value.Day,
                mainValue.Value.Month,
                mainValue.Value.Year,
                mainValue.Value.Hour,
                mainValue.Value.Minute,
                mainValue.Value.Second,
                mainValue.Value.Millisecond
            );
        }

        /// <summary>
        /// Reverses SerializeDateTime. It splits on the space, then splits the date on dots and the
        /// time on colons, taking the fourth time part as milliseconds. Null or empty input gives
        /// null. Text lacking these parts, or holding non-numbers, throws rather than returning
        /// null.
        /// </summary>
        public static DateTime? DeserializeDateTime(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var dataTimeParts = value.Split(' ');
                var dataParts = dataTimeParts[0].Split('.');
                var timeParts = dataTimeParts[1].Split(':');

                return new DateTime(
                    int.Parse(dataParts[2]),
                    int.Parse(dataParts[1]),
                    int.Parse(dataParts[0]),
                    int.Parse(timeParts[0]),
                    int.Parse(timeParts[1]),
                    int.Parse(timeParts[2]),
                    int.Parse(timeParts[3])
                );
            }

            return null;
        }

        #endregion Date

        public static int GetApplicationVersionCode(Activity context)
        {
            // Looks up this package's own package info to read its version code.
            var pInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            return pInfo.VersionCode;
        }

        public static string GetApplicationVersionName(Activity context)
        {
            var pInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            return pInfo.VersionName;
        }

        public static ScreenResolution GetDisplayResolution()
        {
            // Sizes are raw pixels taken from the application context's display metrics.
            return new ScreenResolution
                                          {
                                              HeightPixels = Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels,
                                              WidthPixels = Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels
                                          };
        }

        #endregion Application Features
    }
}
