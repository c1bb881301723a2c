/*
 * Android calls these two methods. A binder of another type is ignored and raises no event, and a
 * disconnect only clears IsBound on the binder already held, which may still be the one passed to
 * the constructor.
 */
using System;
using Android.Content;
using Android.OS;

namespace BelvaNex
{
	/// <summary>
	/// Connection to the bound LocationService: keeps its binder and tells when it is connected.
	/// </summary>
	public class LocationServiceConnection : Java.Lang.Object, IServiceConnection
	{
		/// <summary>
		/// Starting with an empty handler lets the event be raised without a null check.
		/// </summary>
		public event EventHandler<LocationServiceConnectedEventArgs> ServiceConnected = delegate { };

		public LocationServiceConnection(LocationServiceBinder binder)
		{
			Binder = binder;
		}

		public LocationServiceBinder Binder { get; private set; }

		public void OnServiceConnected(ComponentName name, IBinder service)
		{
			var binder = service as LocationServiceBinder;
			if (binder == null)
				return;
			binder.IsBound = true;
			Binder = binder;
			ServiceConnected(this, new LocationServiceConnectedEventArgs());
		}

		public void OnServiceDisconnected(ComponentName name)
		{
			if (Binder != null)
				Binder.IsBound = false;
		}
	}

	public class LocationServiceConnectedEventArgs : EventArgs
	{
	}
}
