/*
 * Unit-conversion, reflection, time and string helpers written as extension methods. The screen
 * conversions read the display density of the application context.
 */
using System;

namespace BelvaNex
{
    public static class Extensions
    {
		public static int PixelToDp(this int value)
		{
			var density = Android.App.Application.Context.Resources.DisplayMetrics.Density;
			// Scales by density and adds 0.5 before truncating, which rounds to nearest: 3 at
			// density 1.5 gives 4.5 + 0.5 = 5.
			return (int)((value * density) + 0.5f);
		}

		public static float DpToPixel(this int value)
		{
			return Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, value, Android.App.Application.Context.Resources.DisplayMetrics);
		}

		public static T Cast<T>(this Java.Lang.Object obj) where T : class
		{
			var propInfo = obj.GetType().GetProperty("Instance");
			return propInfo == null 
				? null 
				: propInfo.GetValue(obj, null) as T;
		}

		public static Int64 TimeToUnix(this DateTime value)
		{
			var unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			var sinceEpoch = (value - unixEpoch);
			// The DateTime Kind is not considered, and fractions drop by floor, so a value 90.9
			// seconds after the epoch gives 90.
			return Convert.ToInt64(Math.Floor(sinceEpoch.TotalSeconds));
		}

		public static DateTime UnixToTime(this Int64 value)
		{
			var unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			return unixEpoch.AddSeconds(value);
		}

		public static bool Contains(this string source, string toCheck, StringComparison comparison)
		{
			return source.IndexOf(toCheck, comparison) >= 0;
		}
    }
}
