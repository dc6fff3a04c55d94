/*
 * Reads the clock and formats second counts as clock strings. Timestamps are Unix seconds, while
 * the day-of-year and date string use local time.
 */
using System;
using UnityEngine;

public class MyTimeUtil
{
    public MyTimeUtil()
    {
    }

    public static long GetUnixTimeStamp()
    {
        // The offset comes from a UTC DateTime, so the seconds count does not depend on the local
        // time zone.
        return new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
    }

    public static int GetDayOfYear()
    {
        return DateTime.Now.DayOfYear;
    }

    public static string GetDateYYYYMMDD()
    {
        return DateTime.Now.ToString("yyyyMMdd");
    }

    /// <summary>
    /// 时间格式化
    /// </summary>
    /// <param name="time">秒</param>
    /// <returns>2:33</returns>
    public static string FormatTime(long time)
    {
        // Integer division happens before Mathf.Floor, and minutes are neither padded nor capped.
        // For example, 3725 gives "62:05".
        if (time >= 60)
        {
            // Seconds are zero-padded: 125 gives "2:05".
            return Mathf.Floor(time / 60) + ":" + Mathf.Floor(time % 60).ToString("00");          
        }
        else
        {
            // 7 gives "00:07".
            return "00:" + time.ToString("00");
        }
    }

    /// <summary>
    /// 时间格式化
    /// </summary>
    /// <param name="time">秒</param>
    /// <returns>02:33:00</returns>
    public static string FormatTimeWithHour(long time)
    {
        if (time >= 3600)
        {
            // Hours are not padded. For example, 3725 gives "1:02:05", while spans under an hour
            // start with "00:".
            return Mathf.Floor(time / 3600) + ":" + Mathf.Floor((time % 3600) / 60).ToString("00") + ":" + Mathf.Floor((time % 3600) % 60).ToString("00");           
        }
        else if (time >= 60)
        {
            return "00:" + Mathf.Floor(time / 60).ToString("00") + ":" + Mathf.Floor(time % 60).ToString("00");           
        }
        else
        {
            return "00:00:" + time.ToString("00");
        }
    }

    /// <summary>
    /// 获取距离第二天的hour的unix时间戳（次日保留）本地时间，一般用于基于时间的商店那种，限时x小时内有效的
    /// </summary>
    public static long GetNextDayFixTimeUnixTimeStamp(int hour = 0)
    {
        // Takes local midnight tomorrow and adds hour. For example, hour 8 gives tomorrow's 08:00
        // local time as Unix seconds.
        return new DateTimeOffset(DateTime.Today.AddDays(1).AddHours(hour)).ToUnixTimeSeconds();
    }
}
