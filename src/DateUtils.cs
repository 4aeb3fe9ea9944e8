/*
 * Converts times to milliseconds since the Unix epoch, UTC.
 */
using System;

public class DateUtils
{
	public const long DayInMiliSeconds = 24L * 60 * 60 * 1000;

	public static readonly DateTime Jan1St1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long DateTimeToMillis(DateTime date)
	{
		// Kind is not converted, so pass a UTC time; earlier dates give negative counts.
		return (long)(date - Jan1St1970).TotalMilliseconds;
	}

	public static long CurrentTimeMilliseconds
	{
		get { return DateTimeToMillis(DateTime.UtcNow); }
	}
}
