using System;

public static class CDateTime
{
    /// <summary>
    /// Day of the week of that date, 0 for Sunday to 6 for Saturday.
    /// </summary>
    public static int GetWeek(int year, int month, int day)
    {
        return (int)new DateTime(year, month, day).DayOfWeek;
    }
}
