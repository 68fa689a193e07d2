using System;

/// <summary>
/// Text for money, times and percentages.
/// </summary>
public static class SystemTools
{
	static readonly string[] Units = { "", "K", "M", "B", "T", "aa", "ab", "ac" };

	/// <summary>Short money text: below 1000 as a whole number, above with two decimals and a unit (1234567 as 1.23M).</summary>
	public static string ToUnitString (double value)
	{
		int unit = 0;
		while (Math.Abs (value) >= 1000 && unit < Units.Length - 1) {
			value /= 1000;
			unit++;
		}
		if (unit == 0) {
			return Math.Floor (value).ToString ("0");
		}
		return (Math.Floor (value * 100) / 100).ToString ("0.##") + Units[unit];
	}

	public static string ToUnitString (float value)
	{
		return ToUnitString ((double)value);
	}

	/// <summary>hh:mm:ss</summary>
	public static string TimeString (int seconds)
	{
		seconds = Math.Max (seconds, 0);
		return string.Format ("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
	}

	/// <summary>mm:ss</summary>
	public static string TimeStringNoHour (int seconds)
	{
		seconds = Math.Max (seconds, 0);
		return string.Format ("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}

	/// <summary>Hours and minutes in Chinese (3900 as 1小时5分).</summary>
	public static string TimeStringChinese (int seconds)
	{
		seconds = Math.Max (seconds, 0);
		int hours = seconds / 3600;
		int minutes = seconds % 3600 / 60;
		return hours > 0 ? hours + "小时" + minutes + "分" : minutes + "分";
	}

	/// <summary>value / divisor as a percentage: (150, 10) gives "15%".</summary>
	public static string PercentStr (int value, int divisor)
	{
		return ((float)value / divisor).ToString ("0.#") + "%";
	}
}
