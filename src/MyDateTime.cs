using System;
using XLua;

#if (UNITY_EDITOR || UNITY_IPHONE || UNITY_ANDROID) && !NGUI_DEBUGRUN
using UnityEngine;

#endif

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class MyDateTime
{
	public int iHour;
	public int iMinute;
	public int iSecond;

	private double secR;

	public string szTime = "2012.01.01 00:00:00";

	public int iYear = 2012;

	public int iMonth = 1;

	public int iDay = 1;

	public MyDateTime(string t)
	{
		SetTime(t);
	}

	public MyDateTime(byte[] t)
	{
		SetTime(t);
	}


	public MyDateTime(int year, int month, int day, int hour, int minute, int second)
	{
		SetTime(year, month, day, hour, minute, second);
	}

	public int GetWeek()
	{
		return CDateTime.GetWeek(iYear, iMonth, iDay);
	}

	public void SetTime(string t)
	{
		if (t == null) return;
		if (t.Length != 18) return;

		szTime = t;
		iYear = MyConvert_Convert.ToInt32(t.Substring(0, 1) + t.Substring(1, 1)) + 2000;
		iMonth = MyConvert_Convert.ToInt32(t.Substring(3, 1) + t.Substring(4, 1));
		iDay = MyConvert_Convert.ToInt32(t.Substring(6, 1) + t.Substring(7, 1));
		iHour = MyConvert_Convert.ToInt32(t.Substring(9, 1) + t.Substring(10, 1));
		iMinute = MyConvert_Convert.ToInt32(t.Substring(12, 1) + t.Substring(13, 1));
		iSecond = MyConvert_Convert.ToInt32(t.Substring(15, 1) + t.Substring(16, 1));
	}

	public void SetTime(int year, int month, int day, int hour, int minute, int second)
	{
		this.iYear = year;
		this.iMonth = month;
		this.iDay = day;
		this.iHour = hour;
		this.iMinute = minute;
		this.iSecond = second;
		this.szTime = string.Empty + year + ":" + month + ":" + day + ":" + hour + ":" + minute + ":" + second;
	}

	public void SetTime(byte[] t)
	{
		string temp = string.Empty;
		temp = MyConvert_Convert.ToUTF8String(t);
		SetTime(temp);
	}

	public void AddSeconds(double sec)
	{
		secR += sec;

		if (secR > 1)
		{
			System.DateTime td = new System.DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);
			double wholeSeconds = Math.Floor(secR);
			td = td.AddSeconds(wholeSeconds);
			secR -= wholeSeconds;
			this.SetTime(td.Year, td.Month, td.Day, td.Hour, td.Minute, td.Second);
		}
	}


	public void AddMinutes(int minu)
	{
		System.DateTime td = new System.DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);
		td = td.AddMinutes(minu);
		this.SetTime(td.Year, td.Month, td.Day, td.Hour, td.Minute, td.Second);
	}

	public void AddHours(int h)
	{
		System.DateTime td = new System.DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);
		td = td.AddHours(h);
		this.SetTime(td.Year, td.Month, td.Day, td.Hour, td.Minute, td.Second);
	}

	public void AddDays(int days)
	{
		System.DateTime td = new System.DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);
		td = td.AddDays(days);
		this.SetTime(td.Year, td.Month, td.Day, td.Hour, td.Minute, td.Second);
	}

	public void AddMonths(int months)
	{
		System.DateTime td = new System.DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);
		td = td.AddMonths(months);
		this.SetTime(td.Year, td.Month, td.Day, td.Hour, td.Minute, td.Second);
	}

	public void AddYears(int days)
	{
		System.DateTime td = new System.DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);
		td = td.AddYears(days);
		this.SetTime(td.Year, td.Month, td.Day, td.Hour, td.Minute, td.Second);
	}

	public static int Compare(MyDateTime t1, MyDateTime t2)
	{
		return t1.CompareTo(t2);
	}

	public int CompareTo(MyDateTime t)
	{
		int it = 0;

		if (this.iYear > t.iYear)
		{
			it = 1;
		}
		else if (this.iYear < t.iYear)
		{
			it = -1;
		}
		else if (this.iMonth > t.iMonth)
		{
			it = 1;
		}
		else if (this.iMonth < t.iMonth)
		{
			it = -1;
		}
		else if (this.iDay > t.iDay)
		{
			it = 1;
		}
		else if (this.iDay < t.iDay)
		{
			it = -1;
		}
		else if (this.iHour > t.iHour)
		{
			it = 1;
		}
		else if (this.iHour < t.iHour)
		{
			it = -1;
		}
		else if (this.iMinute > t.iMinute)
		{
			it = 1;
		}
		else if (this.iMinute < t.iMinute)
		{
			it = -1;
		}
		else if (this.iSecond > t.iSecond)
		{
			it = 1;
		}
		else if (this.iSecond < t.iSecond)
		{
			it = -1;
		}
		else
		{
			it = 0;
		}

		return it;
	}
}
