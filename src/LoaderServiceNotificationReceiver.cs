/*
 * Handles the "CEDataLoaded" broadcast by logging it. When the sender flags new deliveries, it
 * also alerts the user with a ringtone, vibration and a notification showing their count.
 */
using System.Linq;
using Android.App;
using Android.Content;
using BelvaNex.Code;

namespace BelvaNex
{
    /// <summary>
    /// With priority -1000, this receiver runs after higher-priority receivers of an ordered
    /// broadcast.
    /// </summary>
    [Android.Content.BroadcastReceiver]
    [IntentFilter(new[] { "CEDataLoaded" }, Priority = -1000)]
    public class LoaderServiceNotificationReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Global.Logger.LogMessage("Загружена порция данных в фоновый приёмник приложения");
            var isNewChanged = intent.GetBooleanExtra("ParamDeliveryNewChanged", false);

            if (isNewChanged)
            {
                // The count stays 0 when the global list is null, and the notification still
                // appears.
                var newCount = 0;
                if (Global.NewItems != null)
                    newCount = Global.NewItems.Count();

                Global.Logger.LogMessage("Обнаружены новые доставки, {0} штук", newCount);

                NotificationAudioPlayer.Play(Global.NewDeliveryRingtonePref);
                Helper.StartVibrate(Helper.VibratePatternNotifyMessage, false);
                Helper.PublishNotification(0, Resource.Drawable.notification_new_item, "Новые доставки", "Просмотреть новые доставки", newCount, true);
            }
        }
    }
}
