// Stand-in for the Android platform (Mono.Android): Android.OS, Util, Net, Locations, Telephony and Media as the app uses them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AndroidDevice;
using static AndroidDevice.Device;

namespace Android.OS
{
	/// <summary>
	/// Holds no values in this stub, unlike Android's Bundle, which stores keyed extras.
	/// </summary>
	public class Bundle : Java.Lang.Object { }

	public interface IBinder : Runtime.IJavaObject { }

	public class Binder : Java.Lang.Object, IBinder { }

	public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

	[Flags]
	public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

	public static class Environment
	{
		/// <summary>
		/// Both paths lie under folders given by Dev.Folder here, not at Android's own data and
		/// external storage locations.
		/// </summary>
		public static Java.IO.File DataDirectory { get { return new Java.IO.File(Dev.Folder("data")); } }
		public static Java.IO.File ExternalStorageDirectory { get { return new Java.IO.File(Dev.Folder("sdcard")); } }
	}

	public static class BatteryManager
	{
		public const string ExtraLevel = "level", ExtraScale = "scale";
	}

	public class Vibrator : Java.Lang.Object
	{
		public void Vibrate(long[] pattern, int repeat)
		{
			Dev.Event("vibrate: " + string.Join(",", pattern) + (repeat >= 0 ? " repeating from " + repeat : ""));
		}
	}
}

namespace Android.Util
{
	public static class Log
	{
		/// <summary>
		/// Always returns 0 here, whereas Android's Log.d returns the number of bytes written.
		/// </summary>
		public static int Debug(string tag, string msg) { Dev?.Event("log D/" + tag + ": " + msg); return 0; }
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

	public class DisplayMetrics : Java.Lang.Object
	{
		/// <summary>
		/// Fixed values in this stub, where Android reports the actual screen.
		/// </summary>
		public float Density = 1.5f;
		public int WidthPixels = 480, HeightPixels = 800;
	}

	public static class TypedValue
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			// Sp is scaled by Density like Dip here, while Android scales Sp by ScaledDensity,
			// which follows the font-size setting.
			return unit == ComplexUnitType.Px ? value : value * metrics.Density;
		}
	}

	public interface IAttributeSet : Runtime.IJavaObject
	{
		string GetAttributeValue(string namespaceUri, string name);
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string _s;
		// As on Android, the scheme is the text before the first ':', or null without one.
		internal readonly string Scheme;
		Uri(string s) { _s = s; var i = s.IndexOf(':'); Scheme = i < 0 ? null : s.Substring(0, i); }
		public static Uri Parse(string uriString) { return new Uri(uriString); }
		public override string ToString() { return _s; }

		// A Uri of a path alone: no scheme, and every character but '/' and the unreserved ones
		// (letters, digits and _-!.~'()*) percent-encoded from its UTF-8 bytes, as Uri.encode does.
		public class Builder : Java.Lang.Object
		{
			string _path = "";
			public Builder Path(string path) { _path = path; return this; }
			public Uri Build()
			{
				var encoded = new System.Text.StringBuilder();
				foreach (var b in System.Text.Encoding.UTF8.GetBytes(_path))
					encoded.Append(b < 128 && (char.IsLetterOrDigit((char)b) || "/_-!.~'()*".IndexOf((char)b) >= 0) ? ((char)b).ToString() : "%" + b.ToString("X2"));
				return new Uri(encoded.ToString());
			}
		}
	}
}

namespace Android.Locations
{
	public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2, Medium = 2, High = 3 }
	public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }
	public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

	public class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
		public Power PowerRequirement { get; set; }
	}

	public class Location : Java.Lang.Object
	{
		public Location(string provider) { Provider = provider; }
		public string Provider { get; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public float Accuracy { get; set; }
		public float Speed { get; set; }
		public long Time { get; set; }
	}

	public interface ILocationListener : Runtime.IJavaObject
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, OS.Bundle extras);
	}

	public class LocationChangedEventArgs : EventArgs
	{
		public LocationChangedEventArgs(Location location) { Location = location; }
		public Location Location { get; }
	}

	public class ProviderDisabledEventArgs : EventArgs
	{
		public ProviderDisabledEventArgs(string provider) { Provider = provider; }
		public string Provider { get; }
	}

	public class ProviderEnabledEventArgs : EventArgs
	{
		public ProviderEnabledEventArgs(string provider) { Provider = provider; }
		public string Provider { get; }
	}

	public class StatusChangedEventArgs : EventArgs
	{
		public StatusChangedEventArgs(string provider, Availability status, OS.Bundle extras) { Provider = provider; Status = status; Extras = extras; }
		public string Provider { get; }
		public Availability Status { get; }
		public OS.Bundle Extras { get; }
	}

	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps", NetworkProvider = "network", PassiveProvider = "passive";
		internal readonly Dictionary<string, bool> Enabled = new Dictionary<string, bool> { { GpsProvider, true }, { NetworkProvider, true } };
		readonly List<(string provider, ILocationListener listener)> _listeners = new List<(string, ILocationListener)>();

		public IList<string> AllProviders { get { return new List<string> { PassiveProvider, GpsProvider, NetworkProvider }; } }

		public bool IsProviderEnabled(string provider)
		{
			lock (Enabled) return Enabled.TryGetValue(provider, out var on) ? on : throw new ArgumentException("provider doesn't exist: " + provider);
		}

		public string GetBestProvider(Criteria criteria, bool enabledOnly)
		{
			// Only Accuracy is weighed in this stub; Android's LocationManager also ranks
			// providers by PowerRequirement.
			var candidates = criteria.Accuracy == Accuracy.Fine ? new[] { GpsProvider } : new[] { NetworkProvider, GpsProvider };
			return candidates.FirstOrDefault(p => !enabledOnly || IsProviderEnabled(p));
		}

		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			// minTime and minDistance are ignored in this stub, so each fix goes to every listener
			// of an enabled provider.
			IsProviderEnabled(provider);
			lock (_listeners)
			{
				_listeners.RemoveAll(x => x.listener == listener && x.provider == provider);
				_listeners.Add((provider, listener));
			}
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (_listeners) _listeners.RemoveAll(x => x.listener == listener);
		}

		(string provider, ILocationListener listener)[] Listeners(string provider)
		{
			lock (_listeners) return _listeners.Where(x => x.provider == provider).ToArray();
		}

		internal void SetEnabled(string provider, bool on)
		{
			lock (Enabled) { if (Enabled[provider] == on) return; Enabled[provider] = on; }
			foreach (var l in Listeners(provider))
				if (on) l.listener.OnProviderEnabled(provider); else l.listener.OnProviderDisabled(provider);
		}

		internal int Fix(double lat, double lon, float accuracy, float speed)
		{
			var n = 0;
			foreach (var p in new[] { GpsProvider, NetworkProvider }.Where(IsProviderEnabled))
				foreach (var l in Listeners(p))
				{
					l.listener.OnLocationChanged(new Location(p) { Latitude = lat, Longitude = lon, Accuracy = accuracy, Speed = speed, Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
					n++;
				}
			return n;
		}
	}
}

namespace Android.Telephony
{
	[Flags]
	public enum PhoneStateListenerFlags { None = 0, SignalStrengths = 256 }

	public class SignalStrength : Java.Lang.Object
	{
		internal SignalStrength(int gsm) { GsmSignalStrength = gsm; }
		/// <summary>
		/// Always true in this stub, whatever network Android would report.
		/// </summary>
		public bool IsGsm { get { return true; } }
		public int GsmSignalStrength { get; }
	}

	public class PhoneStateListener : Java.Lang.Object
	{
		public virtual void OnSignalStrengthsChanged(SignalStrength signalStrength) { }
	}

	public class TelephonyManager : Java.Lang.Object
	{
		readonly List<PhoneStateListener> _listeners = new List<PhoneStateListener>();
		internal int Signal = 20;

		public void Listen(PhoneStateListener listener, PhoneStateListenerFlags events)
		{
			lock (_listeners)
			{
				_listeners.Remove(listener);
				if ((events & PhoneStateListenerFlags.SignalStrengths) == 0) return;
				_listeners.Add(listener);
			}
			var s = new SignalStrength(Signal);
			Dev.Post(() => { lock (_listeners) if (!_listeners.Contains(listener)) return; listener.OnSignalStrengthsChanged(s); });
		}

		internal void SetSignal(int gsm)
		{
			Signal = gsm;
			PhoneStateListener[] all;
			lock (_listeners) all = _listeners.ToArray();
			foreach (var l in all) l.OnSignalStrengthsChanged(new SignalStrength(gsm));
		}
	}
}

namespace Android.Media
{
	public class MediaPlayer : Java.Lang.Object
	{
		string _source;
		bool _prepared, _playing, _isFile;

		// Raised on the main thread when playback ends; the device's sounds take no time.
		public event EventHandler Completion;

		public static MediaPlayer Create(Context context, int resid)
		{
			return new MediaPlayer { _source = "raw/" + Dev.Res.Name("Raw", resid), _prepared = true };
		}
		// A Uri without a scheme is read as a file path, as Android does.
		public void SetDataSource(Context context, Net.Uri uri) { _source = uri.ToString(); _isFile = uri.Scheme == null; }
		public void Prepare()
		{
			if (_source == null) throw new InvalidOperationException("IllegalStateException: no data source");
			// Only sources without a scheme are checked here; any other Uri prepares without
			// error, where Android fails on a source it cannot open.
			if (_isFile && !System.IO.File.Exists(_source)) throw new Java.IO.IOException("Prepare failed.: status=0x1");
			_prepared = true;
		}
		public void Start()
		{
			if (!_prepared) throw new InvalidOperationException("IllegalStateException: not prepared");
			_playing = true;
			Dev.Event("sound: " + _source);
			Dev.Post(() => { if (_playing) { _playing = false; Completion?.Invoke(this, EventArgs.Empty); } });
		}
		public void Stop()
		{
			if (_playing) Dev.Event("sound stopped: " + _source);
			_playing = _prepared = false;
		}
		/// <summary>
		/// Android's MediaPlayer cannot be used again after Release, but in this stub SetDataSource
		/// and Prepare work again.
		/// </summary>
		public void Release() { Stop(); _source = null; }
	}

	public static class RingtoneManager
	{
		public const string ActionRingtonePicker = "android.intent.action.RINGTONE_PICKER";
	}
}
