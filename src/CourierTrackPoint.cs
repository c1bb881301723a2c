/*
 * Holds one position sample with its time, accuracy, speed, battery and signal readings. Only its
 * index can change, and CourierTrack sets it when the point joins a track.
 */
using System;

namespace BelvaNex
{
    /// <summary>
    /// Binary serialization of this class carries every field (CourierTrack.PrepareData);
    /// SerializeTrack writes the fields itself.
    /// </summary>
    [Serializable]
	public class CourierTrackPoint
	{
        private readonly double _latitude;
        private readonly double _longitude;
		private readonly long _unixTime;
		private readonly float _accuracy;
		/// <summary>
		/// The constructor leaves this at 0, and it stays 0 until SetIndex is called. It is the key
		/// CourierTrack uses to remove sent points.
		/// </summary>
		private long _index;
        private readonly double _speed;
        private readonly int _battery;
        private readonly int _networkSignal;
        
        /// <summary>
        /// Stores the values as given, with no range or unit checks.
        /// </summary>
        public CourierTrackPoint(double latitude, double longitude, long unixTime, float accuracy, double speed, int battery, int networkSignal)
		{
			_latitude = latitude;
			_longitude = longitude;
			_unixTime = unixTime;
			_accuracy = accuracy;
		    _speed = speed;
		    _battery = battery;
		    _networkSignal = networkSignal;
		}
		
		public double Latitude
		{
			get
			{
				return _latitude;
			}
		}
		
		public double Longitude
		{
			get
			{
				return _longitude;
			}
		}

		public long UnixTime
		{
			get
			{
				return _unixTime;
			}
		}

		public float Accuracy
		{
			get
			{
				return _accuracy;
			}
		}

        public double Speed
        {
            get
            {
                return _speed;
            }
        }

        public int Battery
        {
            get
            {
                return _battery;
            }
        }

        public int NetworkSignal
        {
            get
            {
                return _networkSignal;
            }
        }

		public long Index
		{
			get{ return _index;}
		}

		/// <summary>
		/// Overwrites any earlier value, so adding the same instance to a track twice leaves both
		/// list entries with the later index.
		/// </summary>
		public void SetIndex(long index)
		{
			_index = index;
		}
	}

	
}
