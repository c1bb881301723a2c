/*
 * Holds load statistics in memory: a running count that IncrementServiceLoadCount adds to (1 by
 * default, and a negative value subtracts), plus the last attempt and last success times, each of
 * which can be set to null.
 */
using System;

namespace BelvaNex
{
	public class Stat
	{
		int _serviceLoadCount;
		DateTime? _lastSuccessLoadDateTime;
		DateTime? _lastTryLoadDateTime;

		public void IncrementServiceLoadCount(int count = 1)
		{
			_serviceLoadCount += count;
		}

		public void SetLastSuccessLoadDateTime(DateTime? time)
		{
			_lastSuccessLoadDateTime = time;
		}

		public void SetLastTryLoadDateTime(DateTime? time)
		{
			_lastTryLoadDateTime = time;
		}

		public int ServiceLoadCount
		{
			get { return _serviceLoadCount; }
		}

		public DateTime? LastSuccessLoadDateTime
		{
			get { return _lastSuccessLoadDateTime; }
		}

		public DateTime? LastTryLoadDateTime
		{
			get { return _lastTryLoadDateTime; }
		}

	}
}
