/*
 * Turns Android signal-strength callbacks into a .NET event carrying the raw GSM strength and the
 * telephony manager passed in at construction.
 */
using System;
using Android.Telephony;

namespace BelvaNex
{
	public class NetworkSignalStrengthListener: PhoneStateListener
	{
		public class SignalEventArgs : EventArgs
		{
			private readonly int _strength;
			private readonly TelephonyManager _phoneManager; 

			public SignalEventArgs(int strength, TelephonyManager phoneManager)
			{
				_strength = strength;
				_phoneManager = phoneManager;
			}

			public int Strength
			{
				get { return _strength; }
			}

			public TelephonyManager PhoneManager
			{
				get { return _phoneManager; }
			}

			public int Percent
			{
				// Scales by 31.99 and rounds. Strength 16 gives 50.02, so 50; strength 31 gives
				// 96.9, so 97.
				get { return Convert.ToInt32(_strength / 31.99 * 100); }
			}
		}

		public delegate void SignalStrengthChangedDelegate(object sender, SignalEventArgs e);

		private readonly TelephonyManager _phoneManager;

		public NetworkSignalStrengthListener(TelephonyManager phoneManager)
		{
			_phoneManager = phoneManager;
		}

		public event SignalStrengthChangedDelegate SignalStrengthChanged;

		public override void OnSignalStrengthsChanged (SignalStrength newSignalStrength)
		{
			// Only GSM readings raise the event; other updates are dropped. Nothing fires when no
			// handler is attached.
			if (newSignalStrength.IsGsm)
			{
				if (SignalStrengthChanged != null)
					SignalStrengthChanged(this, new SignalEventArgs(newSignalStrength.GsmSignalStrength, _phoneManager));
			}

		}
	}
}
