/*
 * Feeds device locations into the courier track. StartLocationUpdates reads the refresh rate and
 * accuracy level that LoaderService stores in shared preferences, picks a provider and registers
 * this service as the listener. Each fix is appended to Global.CourierTrack with speed, battery
 * percent and the stored signal strength, then raised again as a LocationChanged event.
 * NeedRestart compares the stored settings with those used at the last start, so a client can stop
 * and restart updates after a change.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Preferences;
using Android.Telephony;
using Android.Util;

namespace BelvaNex
{
    [Service]
    public class LocationService : Service, ILocationListener
    {
        private const string LogTag = "LocationService";
        private readonly IBinder _binder;
        /// <summary>
        /// Settings used by the last StartLocationUpdates call; both stay zero until it runs.
        /// </summary>
        private long _locationRefreshRate;
        private int _locationAccuracy;

        public LocationService()
        {
            _binder = new LocationServiceBinder(this);
        }

        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler<LocationChangedEventArgs> LocationChanged = delegate { };
        public event EventHandler<ProviderDisabledEventArgs> ProviderDisabled = delegate { };
        public event EventHandler<ProviderEnabledEventArgs> ProviderEnabled = delegate { };
        public event EventHandler<StatusChangedEventArgs> StatusChanged = delegate { };

        protected LocationManager LocMgr = Application.Context.GetSystemService("location") as LocationManager;


        /// <summary>
        /// The defaults, 20000 and 0, match those in StartLocationUpdates. So with no stored
        /// settings, this returns false after one start.
        /// </summary>
        public bool NeedRestart()
        {
            var preferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            var locationRefreshRate = Helper.GetSharedPrefLong("LocationRefreshRate", preferences, 20000);
            var locationAccuracy = Helper.GetSharedPrefInt("LocationAccuracy", preferences, 0);
            return (_locationRefreshRate != locationRefreshRate || _locationAccuracy != locationAccuracy);
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Sticky, so the system recreates the service after killing it; the intent and flags
            // are not used.
            return StartCommandResult.Sticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            return _binder;
        }

        public void StartLocationUpdates()
        {
            Log.Debug(LogTag, "LocationService - StartLocationUpdates");

            var preferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            _locationRefreshRate = Helper.GetSharedPrefLong("LocationRefreshRate", preferences, 20000);
            _locationAccuracy = Helper.GetSharedPrefInt("LocationAccuracy", preferences, 0);

            // An accuracy of 2 selects gps with fine criteria and 3 selects network with medium
            // criteria. Any other value, including the default 0, keeps network with no accuracy
            // requirement.
            var provider = "network";
            var criteria = new Criteria
            {
                Accuracy = Accuracy.NoRequirement,
                PowerRequirement = Power.NoRequirement,
            };

            if (_locationAccuracy == 2)
            {
                provider = "gps";
                criteria = new Criteria
                {
                    Accuracy = Accuracy.Fine,
                    PowerRequirement = Power.NoRequirement,
                };
            }
            else if (_locationAccuracy == 3)
            {
                provider = "network";
                criteria = new Criteria
                {
                    Accuracy = Accuracy.Medium,
                    PowerRequirement = Power.NoRequirement,
                };
            }

            // With enabledOnly set to false this can return a disabled provider. A null result
            // means no updates are requested at all.
            var bestProvider = LocMgr.GetBestProvider(criteria, false);

            if (bestProvider != null)
            {
                // AllProviders lists every known provider, enabled or not. The preferred provider
                // is used whenever the device has it, otherwise the best match from the criteria.
                bool isAvailable = LocMgr.AllProviders.Where(p => (p == provider)).Any();

                var useProvider = isAvailable ? provider : bestProvider;
                // A minimum distance of 0 means only time limits updates. The rate is in
                // milliseconds, so the default 20000 asks for a fix about every 20 seconds.
                LocMgr.RequestLocationUpdates(useProvider, _locationRefreshRate, 0, this);
            }
        }

        public void StopLocationUpdates()
        {
            Log.Debug(LogTag, "LocationService - StopLocationUpdates");

            LocMgr.RemoveUpdates(this);
            System.Threading.Thread.Sleep(200);
        }

        /// <summary>
        /// One-shot handler: after storing the first reported strength, the listener unsubscribes
        /// and stops listening, so each registration gives at most one reading.
        /// </summary>
        void signalStrengthListener_SignalStrengthChanged(object sender, NetworkSignalStrengthListener.SignalEventArgs e)
        {
            Global.SetNetworkSignal(e.Strength);
            NetworkSignalStrengthListener listener = sender as NetworkSignalStrengthListener;
            if (listener != null)
            {
                listener.SignalStrengthChanged -= signalStrengthListener_SignalStrengthChanged;
                e.PhoneManager.Listen(listener, PhoneStateListenerFlags.None);
            }
        }

        public int GetBatteryChargePercent()
        {
            IntentFilter ifilter = new IntentFilter(Intent.ActionBatteryChanged);
            // Passing a null receiver returns the last sticky battery broadcast without
            // subscribing to later ones.
            Intent batteryStatus = this.RegisterReceiver(null, ifilter);
            int level = batteryStatus.GetIntExtra(BatteryManager.ExtraLevel, -1); // if present in sticky intent
            int scale = batteryStatus.GetIntExtra(BatteryManager.ExtraScale, -1); // if present in sticky intent
            // The percent is level times 100 divided by scale, floored. For example, level 3 and
            // scale 4 give 75.
            double percent = Math.Floor((level * 100) / Convert.ToDouble(scale));

            return Convert.ToInt32(percent);
        }

        public void OnLocationChanged(Location location)
        {
            Log.Debug(LogTag, string.Format("LocationService - OnLocationChanged({0}, {1})", location.Latitude, location.Longitude));

            // A fresh signal listener is registered on every fix and removes itself after its
            // first callback. The point below uses whatever value Global.NetworkSignal holds at
            // this moment.
            TelephonyManager telephonyManager = (TelephonyManager)GetSystemService(TelephonyService);
            NetworkSignalStrengthListener signalStrengthListener = new NetworkSignalStrengthListener(telephonyManager);
            telephonyManager.Listen(signalStrengthListener, PhoneStateListenerFlags.SignalStrengths);
            signalStrengthListener.SignalStrengthChanged += signalStrengthListener_SignalStrengthChanged;

            var speed = location.Speed; // скорость в м\с
            var battery = GetBatteryChargePercent();
            var signal = Global.NetworkSignal;
            Global.CourierTrack.AddTrackPoint(location.Latitude, location.Longitude, location.Time, location.Accuracy, speed, battery, signal);
            LocationChanged(this, new LocationChangedEventArgs(location));
        }

        public void OnProviderDisabled(string provider)
        {
            Log.Debug(LogTag, "LocationService - OnProviderDisabled");

            ProviderDisabled(this, new ProviderDisabledEventArgs(provider));
        }

        public void OnProviderEnabled(string provider)
        {
            Log.Debug(LogTag, "LocationService - OnProviderEnabled");

            ProviderEnabled(this, new ProviderEnabledEventArgs(provider));
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
            Log.Debug(LogTag, "LocationService - OnStatusChanged");

            StatusChanged(this, new StatusChangedEventArgs(provider, status, extras));
        }
    }

    /// <summary>
    /// Returned by every OnBind. IsBound is only stored here, for clients to set and read.
    /// </summary>
    public class LocationServiceBinder : Binder
    {
        private readonly LocationService _service;

        public LocationServiceBinder(LocationService service)
        {
            _service = service;
        }

        public LocationService Service { get { return _service; } }
        public bool IsBound { get; set; }
    }
}
