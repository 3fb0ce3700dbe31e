using System;
using UnityEngine;

/// <summary>
/// Number, time and delay helpers of the mini-games. Numbers are grouped by commas: 1,234,567.
/// </summary>
public static class Utils
{
    public static string formatNumber(long value)
    {
        return value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string formatNumber(float value)
    {
        return formatNumber((long)value);
    }

    /// <summary>
    /// The number a text shows, without its separators and a trailing K: "1,234K" gives 1234.
    /// </summary>
    public static long StringToLong(string text)
    {
        long value;
        return long.TryParse(text.Replace(".", string.Empty).Replace(",", string.Empty).Replace("K", string.Empty).Trim(), out value) ? value : 0;
    }

    /// <summary>
    /// 1500 gives "1.5K", 2000000 gives "2M", with at most the given decimals.
    /// </summary>
    public static string abbreviateNumber(long value, int decimals = 1)
    {
        string[] units = { "", "K", "M", "B" };
        double number = value;
        int unit = 0;
        while (Math.Abs(number) >= 1000 && unit < units.Length - 1)
        {
            number /= 1000;
            unit++;
        }
        return Math.Round(number, decimals).ToString(System.Globalization.CultureInfo.InvariantCulture) + units[unit];
    }

    public static string GetFormattedTime(long seconds, bool hasHour = true)
    {
        TimeSpan time = TimeSpan.FromSeconds(Math.Max(0, seconds));
        return hasHour ? string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
            : string.Format("{0:00}:{1:00}", (int)time.TotalMinutes, time.Seconds);
    }

    public static void delayTime(MonoBehaviour host, float seconds, Action callback)
    {
        Timer.Schedule(host, seconds, callback.Invoke);
    }
}
