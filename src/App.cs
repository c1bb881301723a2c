/*
 * A process-wide singleton that sets up the app on first use of App.Current. It reads two refresh
 * intervals from shared preferences into Global and logs the settings. It then starts a one-second
 * timer that watches whether the main location provider is enabled. Finally, it starts and binds
 * LocationService on a background task. Binding completion is forwarded as
 * LocationServiceConnected, and provider on/off transitions are raised as
 * MainLocationProviderStateChanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

using Android.App;
using Android.Content;
using Android.Preferences;

namespace BelvaNex
{
	public class App
	{
		/// <summary>
		/// A static readonly field initializer, so the constructor, with all its side effects, runs
		/// once, when the type is first used.
		/// </summary>
		private static readonly App CurrentInstance = new App();

		public static App Current
		{
			get
			{
				return CurrentInstance;
			}
		}

		/// <summary>
		/// Initialized with an empty delegate so it can be raised without a null check, unlike
		/// MainLocationProviderStateChanged.
		/// </summary>
		public event EventHandler<LocationServiceConnectedEventArgs> LocationServiceConnected = delegate { };

		public event EventHandler<MainLocationProviderStateArgs> MainLocationProviderStateChanged;

		protected virtual void OnMainLocationProviderStateChanged(MainLocationProviderStateArgs e)
		{
			// Copying to a local keeps an unsubscribe between the check and the call from turning
			// the handler into null.
			EventHandler<MainLocationProviderStateArgs> handler = MainLocationProviderStateChanged;
			if (handler != null)
				handler(this, e);
		}
		
		protected readonly string LogTag = "App";

		protected LocationServiceConnection LocationServiceConnection;

		public LocationService LocationService
		{
			get
			{
				try
				{
					// LocationServiceConnection is assigned only inside the background task, so
					// before that point this throws and the catch returns null.
					return LocationServiceConnection.Binder.Service;
				}
				catch (Exception ex)
				{
					if (Global.Logger != null)
						Global.Logger.LogException(ex, "App");
					return null;
				}
			}
		}

		protected System.Timers.Timer LocationProviderAvailTimer;
		
		protected App()
		{
			AppDomain.CurrentDomain.UnhandledException +=
				new UnhandledExceptionEventHandler(CurrentDomainOnUnhandledException);

			Global.Logger.LogMessage("Запуск приложения");

			var prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
			// The third argument is 60 seconds converted to milliseconds, 60000; the location
			// interval below uses 300 seconds, 300000.
			Global.ServiceTimeUpdateInterval = Helper.GetSharedPrefLong("DataRefreshRate", prefs, Convert.ToInt64(TimeSpan.FromSeconds(60).TotalMilliseconds));
			Global.LocationTimeUpdateInterval = Helper.GetSharedPrefLong("LocationRefreshRate", prefs, Convert.ToInt64(TimeSpan.FromSeconds(300).TotalMilliseconds));
			Global.LocationDistanceUpdateLength = 0;

			Global.Logger.LogVariable("Global.ServiceTimeUpdateInterval", Global.ServiceTimeUpdateInterval);
			Global.Logger.LogVariable("Global.LocationTimeUpdateInterval", Global.LocationTimeUpdateInterval);
			Global.Logger.LogVariable("Global.LocationDistanceUpdateLength", Global.LocationDistanceUpdateLength);
			Global.Logger.LogVariable("Global.WebServiceUrl", Global.WebServiceUrl);

			// System.Timers.Timer raises Elapsed on a thread-pool thread, so
			// MainLocationProviderStateChanged handlers run off the UI thread.
			LocationProviderAvailTimer = new System.Timers.Timer
									{
											Interval = 1000
									};
			LocationProviderAvailTimer.Elapsed += LocationProviderAvailTimer_Elapsed;
			LocationProviderAvailTimer.Enabled = true;

			// Starting the service and then binding to it runs on a separate task, so the
			// constructor returns before the service is connected.
			new Task(() =>
			{
				Global.Logger.LogMessage("Запуск GPS сервиса в отдельном потоке");

				// Start the location service
				Application.Context.StartService(new Intent(Application.Context, typeof(LocationService)));

				// Bind to the location service
				LocationServiceConnection = new LocationServiceConnection(null);
				LocationServiceConnection.ServiceConnected += (sender, e) =>
				{
					Global.Logger.LogMessage("GPS сервис подключен");

					LocationServiceConnected(this, e);
				};
				var locationServiceIntent = new Intent(Application.Context, typeof(LocationService));
				// Bind.AutoCreate lets the binding create the service if it is not already
				// running.
				Application.Context.BindService(locationServiceIntent, LocationServiceConnection, Bind.AutoCreate);

				Global.Logger.LogMessage("Приложение успешно запущено");

			}).Start();
		}

		private void LocationProviderAvailTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			var oldState = Global.MainLocationProviderEnabled;
			// A provider named "gps" is checked with the GPS test; any other name uses the network
			// test.
			Global.SetMainLocationProviderEnabled(Global.MainLocationProvider == "gps" ? Helper.IsGpsProviderEnabled() : Helper.IsNetworkProviderEnabled());
			var newState = Global.MainLocationProviderEnabled;

			// The event fires only on a change, for example false to true once GPS is switched on,
			// not on every tick.
			if (oldState != newState)
			{
				OnMainLocationProviderStateChanged(new MainLocationProviderStateArgs {NewState = newState, OldState = oldState, ProviderName = Global.MainLocationProvider});
			}
		}

		private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs args)
		{
			var e = args.ExceptionObject as Exception;
			// ExceptionObject may be a non-Exception object, in which case the handler receives
			// null.
			Global.Logger.AppCrashHandler(e);
		}

		/// <summary>
		/// Has an empty body; calling it through App.Current only forces the singleton, and its
		/// startup work, to be created.
		/// </summary>
		public void ZeroActivation()
		{
		}
	}
}
