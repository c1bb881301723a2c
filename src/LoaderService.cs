/*
 * Runs one data sync for each handled intent. It packs auth data, the courier track, saved and
 * deferred changes and the city cache date into a request, starts the asynchronous GetAllData
 * call, and blocks the worker thread by polling until the completion handler clears
 * _isLoadingProcess. The handler hands its outcome over only through _lastServiceResult and
 * _isLoadingError, so it sets both before clearing the flag. On success the result updates the
 * city and reason caches, the refresh settings in shared preferences and the item lists in Global.
 * Each run ends with an ordered broadcast whose "Result" extra reports success or failure, and the
 * binder lets bound clients read the last result and the current lists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Text.Format;
using Android.Util;
using AlmeNo.DataService.MobileApplication;

namespace BelvaNex
{
	/// <summary>
	/// IntentService runs OnHandleIntent on its own worker thread, one queued intent at a time, so
	/// the blocking wait below does not hold the main thread.
	/// </summary>
	[Service]
	[IntentFilter(new[] { "ru.almeno.service.loader" })]
	public class LoaderService : IntentService
	{
		// Action of the ordered broadcast sent at the end of every OnHandleIntent, on both the
		// success and the error path.
		public const string CeDataLoadedAction = "CEDataLoaded";

	    private IBinder _binder;
		// Written only by the completion handler and set to null on any failure; OnHandleIntent
		// reads it once polling ends, and GetAllData returns it.
		private ComplexData _lastServiceResult;

		// Cleared in the handler's finally block, so the polling loop ends whether the call
		// succeeded, failed or threw.
		private bool _isLoadingProcess;
		private bool _isLoadingError;

	    protected override void OnHandleIntent(Intent intent)
	    {
            // Snapshot of the new items taken before the sync, compared with the fresh list later
            // to fill the "ParamDeliveryNewChanged" extra.
            var oldAllData = Global.NewItems;
		    DeliveryItem[] newAllData = null;
            if (oldAllData != null)
            {
                Log.Debug("LoaderService", "Global.NewItems: is not null");
                Log.Debug("LoaderService", "Global.NewItems.Count(): " + Convert.ToString(oldAllData.Count()));
            }
            else
            {
                Log.Debug("LoaderService", "Global.NewItems: is null");
            }

	        // Set before GetAllDataAsync starts; if it were set after, a fast completion could
	        // clear it first and the loop below would never end.
	        _isLoadingProcess = true;
            var webService = Helper.CreateWebService();
            webService.GetAllDataCompleted += WebService_GetAllDataCompleted;
            // Rate is always the single byte 128. Reason is the byte 128 until the reason list has
            // been stored and an empty array afterwards.
            var reqData = new RequestData
            {
                AuthTocken = Global.GetAuthData(),
                Track = Global.CourierTrack.SerializeTrack(),
                CityCacheDate = Global.Db.GetCityCacheValue(),
                Rate = new byte[] { 128 }, 
                Save = Global.DelayedSave.SerializeSave(),
                Reason = Global.IsReasonListLoaded ? new byte[] {} : new byte[] {128},
                DefferedSave = Global.DefferedSave.SerializeToByteArray()
            };
            webService.GetAllDataAsync(reqData);

            // Polls every 50 ms and keeps the worker thread blocked until the handler's finally
            // block runs.
            while (_isLoadingProcess)
			{
				System.Threading.Thread.Sleep(50);
			}
			System.Threading.Thread.Sleep(5);

            if (!_isLoadingError)
            {
                if (_lastServiceResult != null && _lastServiceResult.CitiesUpdates != null)
                {
                    Global.Db.UpdateCityCache(_lastServiceResult.CitiesUpdates);
                }

                // Reasons are stored only once. After IsReasonListLoaded becomes true, reasons in
                // later results are ignored and later requests send an empty Reason array.
                if (!Global.IsReasonListLoaded && _lastServiceResult != null && _lastServiceResult.Reasons != null && _lastServiceResult.Reasons.Any())
                {
                    Global.Db.UpdateReasonsList(_lastServiceResult.Reasons);
                    Global.IsReasonListLoaded = true;
                }

                if (_lastServiceResult != null)
                {
                    var preferences = PreferenceManager.GetDefaultSharedPreferences(this);
                    Helper.SetSharedPrefBoolean(Global.AuthFlagPref, preferences, _lastServiceResult.IsAccepted);
                    Global.IsAuthenticated = _lastServiceResult.IsAccepted;


                    // Rates has a fixed 17-byte layout: an 8-byte data refresh rate, then an
                    // 8-byte location refresh rate, then a 1-byte location accuracy, decoded with
                    // BitConverter. For example, 20 4E 00 00 00 00 00 00 read little-endian gives
                    // 20000. Any other length leaves the stored settings unchanged.
                    if (_lastServiceResult.Rates != null && _lastServiceResult.Rates.Length == 17)
                    {
                        using (MemoryStream stream = new MemoryStream(_lastServiceResult.Rates))
                        {
                            var buffer = new byte[8];
                            stream.Read(buffer, 0, buffer.Length);
                            long dataRefreshRate = BitConverter.ToInt64(buffer, 0);

                            buffer = new byte[8];
                            stream.Read(buffer, 0, buffer.Length);
                            long locationRefreshRate = BitConverter.ToInt64(buffer, 0);

                            buffer = new byte[1];
                            stream.Read(buffer, 0, buffer.Length);
                            byte locationAccuracy = buffer[0];

                            Helper.SetSharedPrefLong("DataRefreshRate", preferences, dataRefreshRate);
                            Helper.SetSharedPrefLong("LocationRefreshRate", preferences, locationRefreshRate);
                            // LocationService reads these same keys in NeedRestart and
                            // StartLocationUpdates, so a changed value here makes NeedRestart
                            // return true.
                            Helper.SetSharedPrefInt("LocationAccuracy", preferences, locationAccuracy);

                            Global.ServiceTimeUpdateInterval = dataRefreshRate;
                            Global.LocationTimeUpdateInterval = locationRefreshRate;
                        }
                    }

				    // Each of the four arrays is remapped and prepared for filtering before any
				    // list is published to Global. When the result is null, this block is skipped
				    // and newAllData stays null.
				    newAllData = DeliveryItem.RemapFromDeliveryArray(_lastServiceResult.New);
                    var newPickup = DeliveryItem.RemapFromDeliveryArray(_lastServiceResult.Pickup);
                    var newDelivery = DeliveryItem.RemapFromDeliveryArray(_lastServiceResult.Delivery);
                    var newComplete = DeliveryItem.RemapFromDeliveryArray(_lastServiceResult.Complete);

				    foreach (var newDeliveryItem in newAllData)
				    {
				        newDeliveryItem.PrepareFilterField();
				    }

                    foreach (var newDeliveryItem in newPickup)
                    {
                        newDeliveryItem.PrepareFilterField();
                    }

                    foreach (var newDeliveryItem in newDelivery)
                    {
                        newDeliveryItem.PrepareFilterField();
                    }

                    foreach (var newDeliveryItem in newComplete)
                    {
                        newDeliveryItem.PrepareFilterField();
                    }

				    Global.NewItems = newAllData;
				    Global.PickupItems = newPickup;
				    Global.DeliveryItems = newDelivery;

                    Global.SetupCompleteItems(newComplete);

                    Global.DelayedSave.DelaySaveComplete(_lastServiceResult.Saves);
                }

                Intent broadcast = new Intent(CeDataLoadedAction);

			    // The change flag is added only when both the snapshot and the fresh list exist.
			    // On a first load, or when no result arrived, receivers get no
			    // "ParamDeliveryNewChanged" extra.
			    if (oldAllData != null && newAllData != null)
			    {
                    Log.Debug("LoaderService", "Старые и новые данные не пусты, count=" + Global.Statistics.ServiceLoadCount);
			        var isNewChanged = Helper.IsChangeDetected(oldAllData, newAllData, Global.Statistics.ServiceLoadCount);
			        Log.Debug("LoaderService", "IsNew=" + isNewChanged + ", count=" + Global.Statistics.ServiceLoadCount);
			        broadcast.PutExtra("ParamDeliveryNewChanged", isNewChanged);
                    broadcast.PutExtra("Test", 1);
                }
			    else
			    {
                    Log.Debug("LoaderService", "Старые и новые данные пусты!, count=" + Global.Statistics.ServiceLoadCount);
			    }

			    broadcast.PutExtra("Test", 0);

                Log.Debug("LoaderService", "Global.NewItems, count=" + Global.NewItems.Count());
                Log.Debug("LoaderService", "Global.PickupItems, count=" + Global.PickupItems.Count());
                Log.Debug("LoaderService", "Global.DeliveryItems, count=" + Global.DeliveryItems.Count());
                Log.Debug("LoaderService", "Global.CompleteItems, count=" + Global.CompleteItems.Count());
                Log.Debug("LoaderService", "Global.TestInt = " + Global.TestInt);

                broadcast.PutExtra("Result", true);
                SendOrderedBroadcast(broadcast, null);

                
                // ServiceLoadCount changes only here, after a successful broadcast, so
                // IsChangeDetected above receives the count from before this load.
                Global.Statistics.IncrementServiceLoadCount(1);
            }
            else
            {
                // The failure broadcast carries false for both extras and leaves the Global lists
                // and preferences unchanged.
                var broadcast = new Intent(CeDataLoadedAction);
                broadcast.PutExtra("ParamDeliveryNewChanged", false);
                broadcast.PutExtra("Result", false);
                SendOrderedBroadcast(broadcast, null);
            }
	    }

		// Completion handler for GetAllDataAsync. It shares nothing with OnHandleIntent except the
		// three flag and result fields, and its finally block always releases the polling loop.
		private void WebService_GetAllDataCompleted(object sender, GetAllDataCompletedEventArgs e)
		{
		    try
		    {
		        DateTime nowDateTime = DateTime.Now;
		        // The attempt time is recorded before any check, so it updates even on failure;
		        // the same timestamp becomes the success time below.
		        Global.Statistics.SetLastTryLoadDateTime(nowDateTime);

		        ComplexData result;
		        // Reading e.Result can throw when the call failed, so any exception here becomes a
		        // null result and the e.Error check decides the outcome.
		        try
		        {
		            result = e.Result;
		        }
		        catch
		        {
		            result = null;
		        }

		        if (e.Error == null)
                {
                    if (result != null)
                    {
                        // The server version and deferred saves are processed whenever a result
                        // arrives, before IsAccepted is checked. An exception from CleanupSave is
                        // swallowed so it does not turn the load into an error.
                        var serverVersion = new MobileVersion(result.Version);
                        Global.SetLastServerMobileVersion(serverVersion); 
                        try
                        {
                            Global.DefferedSave.CleanupSave(result.DefferedSaves);
                        }
                        catch (Exception)
                        {
                        }
                        // A rejected result always ends as a load error through the throw below.
                        // ResetToAuthState runs only when all four delivery arrays are present.
                        if (!result.IsAccepted)
                        {
                            if (result.New != null && result.Pickup != null && result.Delivery != null && result.Complete != null)
                            {
                                Global.ResetToAuthState();
                            }

                            throw new Exception();
                        }
                    }
                    // A null result with no error still counts as success. The track is marked as
                    // sent and _lastServiceResult becomes null, so OnHandleIntent skips the data
                    // updates but still broadcasts Result true.
                    Log.Debug("LoaderService", "WebService_GetAllDataCompleted(), ");
					Global.CourierTrack.TrackSendComplete();
                    Global.Statistics.SetLastSuccessLoadDateTime(nowDateTime);
				    _lastServiceResult = result;
				    _isLoadingError = false;
				}
				else
				{
                    _lastServiceResult = null;
                    _isLoadingError = true;
				}
		    }
            catch (Exception)
            {
                _lastServiceResult = null;
                _isLoadingError = true;
            }
            finally
            {
                _isLoadingProcess = false;
            }
		}

		public override IBinder OnBind(Intent intent)
		{
		    // Each bind creates a new binder around this same instance.
		    _binder = new LoaderServiceBinder(this);
			return _binder;
		}

		public ComplexData GetAllData()
		{
			return _lastServiceResult;
		}

		public DeliveryItem[] GetNewItems()
		{
			return Global.NewItems;
		}

		public DeliveryItem[] GetPickupItems()
		{
			return Global.PickupItems;
		}

		public DeliveryItem[] GetDeliveryItems()
		{
			return Global.DeliveryItems;
		}

		public DeliveryItem[] GetCompleteItems()
		{
            return Global.CompleteItems;
		}

        // Returned from OnBind so a bound client can call the getters on this instance directly.
        public class LoaderServiceBinder : Binder
        {
            private readonly LoaderService _service;

            public LoaderServiceBinder(LoaderService service)
            {
                _service = service;
            }

            public LoaderService GetLoaderService()
            {
                return _service;
            }
        }

	}

}
