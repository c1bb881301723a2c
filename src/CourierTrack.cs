/*
 * Collects position points in memory and hands them out for upload in two forms: a cached
 * BinaryFormatter image of the whole list, or a compact fixed-layout byte segment of the oldest
 * points. Each added point gets the next value of a counter that starts at 1, so indexes grow in
 * list order. SerializeTrack records the index range it wrote, and TrackSendComplete removes
 * exactly that range, so the two must be called in that order for each segment. All list and cache
 * access goes through one lock object.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace BelvaNex
{
	public class CourierTrack
	{
        /// <summary>
        /// Максимальный объем сегмента данных
        /// </summary>
        public const int MAX_BUFFER_SEND = 300;

		private readonly List<CourierTrackPoint> _track;

        private readonly object _syncObject = new object();

		private bool _isChanged;

		private byte[] _serializedData;

		/// <summary>
		/// Last index handed out. ClearTrack does not reset it, so indexes stay unique for the life
		/// of the object.
		/// </summary>
		private long _currentIndex;

		public CourierTrack ()
		{
			_track = new List<CourierTrackPoint>();
			_currentIndex = 0;
		}

		public long Index{ get{ return _currentIndex;}}

		public void AddTrackPoint(CourierTrackPoint trackPoint)
		{
			lock(_syncObject)
			{
				// Pre-increment gives the first point index 1, so the 0..0 range left after an
				// empty segment matches no point.
				trackPoint.SetIndex(++_currentIndex);
				_track.Add(trackPoint);
				_isChanged = true;
			}
		}

        /// <summary>
        /// Добавляет информацию в очередь.
        /// </summary>
		public void AddTrackPoint(double latitude, double longitude, long unixTime, float accuracy, double speed, int battery, int networkSignal)
		{
			lock(_syncObject)
			{
				var courierTrackPoint = new CourierTrackPoint(latitude, longitude, unixTime, accuracy, speed, battery, networkSignal);
				courierTrackPoint.SetIndex(++_currentIndex);
				_track.Add(courierTrackPoint);
				_isChanged = true;
			}
		}

        /// <summary>
        /// Подготовка сегментов данных для выгрузки.
        /// </summary>
        public byte[] PrepareData()
        {
            lock(_syncObject)
            {
                // Reuses the previous serialization until a point is added or sent points are removed.
                if (_isChanged)
                {
                    _serializedData = SerializeArray(_track.ToArray());
                    _isChanged = false;
                }

                return _serializedData;
            }
        }

        /// <summary>
        /// Серриализует массив объектов.
        /// </summary>
        public static byte[] SerializeArray(CourierTrackPoint[] items)
        {
            // A null array yields null, while an empty array is still serialized.
            if (items == null)
                return null;

            //Выводим данные в двоичном формате
            var formatter = new BinaryFormatter();
            using (var memoryStream = new MemoryStream())
            {
                formatter.Serialize(memoryStream, items);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Очистка трека
        /// </summary>
	    public void ClearTrack()
		{
			lock (_syncObject)
			{
				// Dropping the cache and clearing the flag makes PrepareData return null until the
				// next point is added.
				_track.Clear();
				_isChanged = false;
				_serializedData = null;
			}
		}

        /// <summary>
        /// Длина трека
        /// </summary>
		public int TrackLength()
		{
			if (_track != null)
				return _track.Count;
			return -1;
		}

		private long _startUploadIndex;
		private long _stopUploadIndex;

		public byte[] SerializeTrack()
		{
			lock (_syncObject)
			{
				using (var stream = new MemoryStream())
				{
					//Минимальный индекс
					long minIndex;
					try
					{
						// Min and Max throw on an empty track, and the catch turns that into 0.
						// The resulting range 0..0 matches no point, because indexes start at 1.
						minIndex = _track.Select(trackPoint => trackPoint.Index).Min();
					}
					catch
					{
						minIndex = 0;
					}
					//Максимальный индекс
					long maxIndex;
					try
					{
						maxIndex = _track.Select(trackPoint => trackPoint.Index).Max();
					}
					catch
					{
						maxIndex = 0;
					}
					
					_startUploadIndex = minIndex;
					_stopUploadIndex = maxIndex;

					foreach (var courierTrackPoint in _track)
					{
						// Each point is written as eight fields in a fixed order: time, latitude
						// and longitude (8 bytes each), accuracy (4), speed (8), battery and
						// signal (4 each), and index (8). That is 52 bytes per point, in
						// BitConverter's machine byte order.
						var data = BitConverter.GetBytes(courierTrackPoint.UnixTime);
						stream.Write(data, 0, data.Length);
						data = BitConverter.GetBytes(courierTrackPoint.Latitude);
						stream.Write(data, 0, data.Length);
						data = BitConverter.GetBytes(courierTrackPoint.Longitude);
						stream.Write(data, 0, data.Length);
						data = BitConverter.GetBytes(courierTrackPoint.Accuracy);
						stream.Write(data, 0, data.Length);
                        data = BitConverter.GetBytes(courierTrackPoint.Speed);
                        stream.Write(data, 0, data.Length);
                        data = BitConverter.GetBytes(courierTrackPoint.Battery);
                        stream.Write(data, 0, data.Length);
                        data = BitConverter.GetBytes(courierTrackPoint.NetworkSignal);
                        stream.Write(data, 0, data.Length);
						data = BitConverter.GetBytes(courierTrackPoint.Index);
						stream.Write(data, 0, data.Length);

						// The limit is checked only after a whole point is written, so a segment
						// can pass it by one record. Five points make 260 bytes; the sixth makes
						// 312, which ends the segment with that point's index as the stop.
						if (stream.Length > MAX_BUFFER_SEND)
						{
							_stopUploadIndex = courierTrackPoint.Index;
							break;
						}
					}
					return stream.ToArray();
				}
			}
		}

		public void TrackSendComplete()
		{
			try
			{
				lock (_syncObject)
				{
					// Points added after SerializeTrack have higher indexes than the recorded
					// stop, so they survive. Setting the flag makes PrepareData rebuild its cache
					// without the removed points.
					var items = _track.Where(item => item.Index >= _startUploadIndex && item.Index <= _stopUploadIndex).ToList();
					foreach (var item in items)
					{
						_track.Remove(item);
					}
					_isChanged = true;
					_startUploadIndex = 0;
					_stopUploadIndex = 0;
				}
			}
			catch
			{
			}
		}
	}

}
