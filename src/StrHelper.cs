/*
 * Static helpers that format durations and large counts for display, and that convert between
 * Unix-second timestamps and DateTime values. The epoch base is passed through the current time
 * zone.
 */
using System;
using UnityEngine;
using XLua;



[Hotfix]
[LuaCallCSharp]
public class StrHelper : SingletonObject<StrHelper>
{

    /// <summary>
    /// Formats seconds as hh:mm:ss with days folded into the hours. For example, 90061 s is 1 day
    /// plus 3661 s, that is 1 h, 1 min and 1 s, which gives 25:01:01. Fractions of a second are
    /// truncated.
    /// </summary>
    public static string SecondTohms(double seconds)
    {
        int day = (int)(seconds / (24 * 3600));
        double second2 = (seconds - day * 3600 * 24) % (24 * 3600);
        int hour = (int)(second2 / 3600);
        second2 -= hour * 3600;
        int minute = (int)(second2 / 60);
        second2 -= minute * 60;
        if (day > 0)
        {
            hour += day * 24;
        }

        return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, (int)second2);
    }

    /// <summary>
    /// Same breakdown without folding the days: 90061 s yields 1 day, 1 hour, 1 minute and 1
    /// second.
    /// </summary>
    public static void SecondToDHMS(double seconds, ref int iday, ref int hour, ref int minute, ref int second)
    {
        int day = (int)(seconds / (24 * 3600));
        double second2 = (seconds - day * 3600 * 24) % (24 * 3600);
        int Hours = (int)(second2 / 3600);
        second2 -= Hours * 3600;
        int minute2 = (int)(second2 / 60);
        second2 -= minute2 * 60;

        iday = day;
        hour = Hours;
        minute = minute2;
        second = (int)second2;

    }


    /// <summary>
    /// Returns mm:ss only for durations under one hour, so 125 s gives 02:05. Longer durations log
    /// a message and return null.
    /// </summary>
    public static string SecondToms(double seconds)
    {
        int day = (int)(seconds / (24 * 3600));
        double second2 = (seconds - day * 3600 * 24) % (24 * 3600);
        int hour = (int)(second2 / 3600);
        second2 -= hour * 3600;
        int minute = (int)(second2 / 60);
        second2 -= minute * 60;
        if (day == 0)
        {
            if (hour == 0)
            {
                return string.Format("{0:00}:{1:00}", minute, (int)second2);
            }
            else
            {
                Debug.Log("Time Out of Range:hours has greater than 1");
            }
        }
        else
        {
            MyLog.LogError("Time Out of Range:day has greater than 1");
            return null;
        }
        return null;
    }

    /// <summary>
    /// Shortens large numbers with suffix texts looked up by id. Above 100000000 it shows whole
    /// hundred-millions, so 250000000 gives 2 plus text 9937008. Above 10000000 it shows whole
    /// ten-thousands, so 12345678 gives 1234 plus text 9937007. Smaller values are shown as
    /// truncated integers.
    /// </summary>
    public static string ToNumber(double number)
    {
        if (number > 100000000)
        {
            return ((int)(number / 100000000)).ToString() + CGUITextLoader.GetText(9937008);
        }
        else if (number > 10000000)
        {
            return ((int)(number / 10000)).ToString() + CGUITextLoader.GetText(9937007);
        }
        else
        {
            return ((int)number).ToString();
        }
    }

    public static string GetTime(long timeStamp)
    {
        // Appending seven zeros multiplies the seconds by 10^7, turning them into 100-nanosecond
        // ticks. For example, 60 becomes 600000000 ticks, one minute after the epoch.
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dtStart.Add(toNow).ToString("yy/MM/dd");
    }

    public static DateTime UnixTimeToDateTime(long timeStamp)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dtStart.Add(toNow);
    }

    /// <summary>
    /// Inverse of UnixTimeToDateTime, truncated to whole seconds and cast to int.
    /// </summary>
    public static int ConvertDateTimeInt(DateTime time)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }
}
