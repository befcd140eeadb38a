/*
 * Multiplies a TimeSpan by adding it to itself n-1 times, returning TimeSpan.MinValue when n is
 * zero or negative.
 */
using System;

using Foundation.Base;

namespace Foundation.Utility
{
	class TimeUtility
	{
		public static TimeSpan MultiplySpan(TimeSpan span,int n)
		{
			if(n <= 0) return TimeSpan.MinValue;
			TimeSpan ret = span;
			for(int i=0;i < (n-1);i++)
				ret += span;
			return ret;
		}
	}
}
