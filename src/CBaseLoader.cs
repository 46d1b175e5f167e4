/*
 * Base for loaders that turn one table row, already split into strings, into typed fields.
 * isUpdateAttribute takes the row, parses its first cell as the unsigned key and keeps the whole
 * row in list for subclasses to read. The protected ref getters fill a field only while it still
 * holds its default value, so a field that is already set keeps its value. Text that fails to
 * parse becomes zero through TryParse. The Trans helpers split a cell by the given separators into
 * lists, ranges, vectors, rects or colors, and log the key when a shape is wrong.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class CBaseLoader
{
    /// <summary>
    /// Row key that isUpdateAttribute parses from the first cell. It stays zero until then, and is
    /// zero when that cell is not an unsigned number. Every error log includes it.
    /// </summary>
    protected UInt32 m_uiKey;

    protected CBaseLoader()
    {
    }

    public virtual UInt32 GetKey()
    {
        return m_uiKey;
    }
    /// <summary>
    /// Cells from the last accepted isUpdateAttribute call. This is the caller's array itself, not
    /// a copy.
    /// </summary>
    protected string[] list;

    /// <summary>
    /// When the first cell is null or empty, returns false and leaves key and row unchanged.
    /// Otherwise parses the key and returns true: "42" gives key 42, and "abc" gives key 0.
    /// </summary>
    public bool isUpdateAttribute(string[] array)
    {

        string v = array[0];
        if (string.IsNullOrEmpty(v))
        {
            return false;

        }

        m_uiKey = GetUInt32(v);

        list = array;


        return true;
    }


    /// <summary>
    /// Unlike the other ref getters, this one always overwrites src, even when src already holds
    /// text.
    /// </summary>
    protected string GetString(ref string src, string s)
    {
        src = s;
        return s;
    }
    /// <summary>
    /// Private parsers for single parts. Text that does not parse gives 0, because TryParse sets
    /// its out value to the default when it fails.
    /// </summary>
    double GetDouble(string s)
    {
        double  d = 0;
        double.TryParse(s, out d);
        return d;
    }
    float GetSingle(string s)
    {
        float f = 0;
        float.TryParse(s, out f);
        return f;
    }


    /// <summary>
    /// Fills src only while it is 0. With src 0 and s "2.5", src becomes 2.5; with src 3, src stays
    /// 3 whatever s is. The literal "0" skips parsing, and text that does not parse writes 0. s
    /// must not be null.
    /// </summary>
    protected float GetSingle(ref  float src, string s)
    {
        if (src != 0)
        {
            return src;
        }
        if (s.Equals("0"))
        {
            return src;
        }


        float f = (0);
        float.TryParse(s, out f);

        src = f;

        return f;
    }
    int GetInt32(string s)
    {
        int i = 0;
        int.TryParse(s, out i);
        return i;
    }

    /// <summary>
    /// Follows the same rule as GetSingle: a field that is already non-zero keeps its value, so a
    /// second call cannot replace it.
    /// </summary>
    protected int GetInt32(ref int src, string s)
    {

        if (src != 0)
        {
            return src;
        }

        if (s.Equals("0"))
        {
            return src;
        }


        int f = (0);
        int.TryParse(s, out f);

        src = f;

        return f;
    }
    UInt32 GetUInt32(string s)
    {
        UInt32 ui = 0;
        UInt32.TryParse(s, out ui);
        return ui;
    }

    /// <summary>
    /// Applies the same rule to unsigned values. "-1" does not parse as unsigned, so it writes 0.
    /// </summary>
    protected UInt32 GetUInt32(ref UInt32 src, string s)
    {

        if (src != 0)
        {
            return src;
        }

        if (s.Equals("0"))
        {
            return src;
        }

        UInt32 f = (0);
        UInt32.TryParse(s, out f);

        src = f;

        return f;
    }
    Int16 GetInt16(string s)
    {
        Int16 ui = 0;
        Int16.TryParse(s, out ui);
        return ui;
    }

    protected Int16 GetInt16(ref Int16 src, string s)
    {

        if (src != 0)
        {
            return src;
        }

        if (s.Equals("0"))
        {
            return src;
        }

        Int16 f = (0);
        Int16.TryParse(s, out f);

        src = f;

        return f;
    }

    UInt16 GetUInt16(string s)
    {
        UInt16 ui = 0;
        UInt16.TryParse(s, out ui);
        return ui;
    }

    protected UInt16 GetUInt16(ref UInt16 src, string s)
    {

        if (src != 0)
        {
            return src;
        }

        if (s.Equals("0"))
        {
            return src;
        }

        UInt16 f = (0);
        UInt16.TryParse(s, out f);

        src = f;

        return f;
    }

    /// <summary>
    /// Once src is true it stays true. Otherwise any text except exactly "0" gives true, so "false"
    /// or an empty string also sets it.
    /// </summary>
    protected bool GetBoolean(ref bool src, string s)
    {
        if (src)
        {
            return src;
        }

       bool f =s.Equals("0") ? false : true;


        src = f;

        return f;
    }

    byte GetByte(string s)
    {
        byte ui = 0;
        byte.TryParse(s, out ui);
        return ui;
    }

    /// <summary>
    /// A value such as "300" is outside byte range, fails to parse and writes 0.
    /// </summary>
    protected byte GetByte(ref byte src, string s)
    {

        if (src != 0)
        {
            return src;
        }

        if (s.Equals("0"))
        {
            return src;
        }

        byte f = (0);
        byte.TryParse(s, out f);

        src = f;

        return f;
    }

    /// <summary>
    /// All the list helpers follow this flow. A null or empty arg returns the list as given, which
    /// may be null. A null list is created. A list that already has items is returned untouched, so
    /// only the first non-empty cell fills it. Each part goes through the private parser, so
    /// "1~x~3" split by '~' gives 1, 0, 3.
    /// </summary>
    protected List<byte> TransStrToByteList(List<byte> list, string arg, params char[] separator)
    {
        if (string.IsNullOrEmpty(arg))
        {
            return list;
        }

        if (null == list)
        {
            list = new List<byte>();
        }

        if (list.Count != 0)
        {
            return list;
        }

        string[] strs = arg.Split(separator);

        for (int i = 0, cnt = strs.Length; i < cnt; i++)
        {
            byte value = GetByte(strs[i]);
            list.Add(value);
        }

        if (list.Count == 0)
        {
            MyLog.LogError(" Key:" + m_uiKey + "TransStrToByteList error,list.count = 0");
        }

        return list;
    }

    /// <summary>
    /// Expands the first two parts into an inclusive range, in either order: "5~2" gives 2, 3, 4,
    /// 5. Parts after the second are ignored. With fewer than two parts the list stays empty and an
    /// error is logged.
    /// </summary>
    protected List<UInt32> TransRangeStrToUintList(List<UInt32> list, string arg, params char[] separator)
    {
        if (string.IsNullOrEmpty(arg))
        {
            return list;
        }

        if (null == list)
        {
            list = new List<UInt32>();
        }

        if (list.Count != 0)
        {
            return list;
        }

        string[] strs = arg.Split(separator);

        if (strs.Length >= 2)
        {
            UInt32 max = Math.Max(GetUInt32(strs[0]), GetUInt32(strs[1]));
            UInt32 min = Math.Min(GetUInt32(strs[0]), GetUInt32(strs[1]));
            for (UInt32 i = min; i <= max; ++i)
            {
                list.Add(i);
            }
        }

        if (list.Count == 0)
        {
            MyLog.LogError(" Key:" + m_uiKey + "TransRangeStrToUintList error,list.count = 0");
        }

        return list;
    }

    protected List<UInt32> TransStrToUintList(List<UInt32> list, string arg, params char[] separator)
    {
        if (string.IsNullOrEmpty(arg))
        {
            return list;
        }

        if (null == list)
        {
            list = new List<UInt32>();
        }

        if (list.Count != 0)
        {
            return list;
        }

        string[] strs = arg.Split(separator);

        for (int i = 0, cnt = strs.Length; i < cnt; i++)
        {
            UInt32 value = GetUInt32(strs[i]);
            list.Add(value);
        }

        if (list.Count == 0)
        {
            MyLog.LogError(" Key:" + m_uiKey + "TransStrToUintList error,list.count = 0");
        }
        return list;
    }

    protected List<Int32> TransStrToIntList(List<Int32> list, string arg, params char[] separator)
    {
        if (string.IsNullOrEmpty(arg))
        {
            return list;
        }

        if (null == list)
        {
            list = new List<Int32>();
        }

        if (list.Count != 0)
        {
            return list;
        }

        string[] strs = arg.Split(separator);

        for (int i = 0, cnt = strs.Length; i < cnt; i++)
        {
            int value = GetInt32(strs[i]);
            list.Add(value);
        }

        if (list.Count == 0)
        {
            MyLog.LogError(" Key:" + m_uiKey + " TransStrToIntList error,list.count = 0");
        }
        return list;
    }

    protected List<float> TransStrToFloatList(List<float> list, string arg, params char[] separator)
    {
        if (string.IsNullOrEmpty(arg))
        {
            return list;
        }

        if (null == list)
        {
            list = new List<float>();
        }

        if (list.Count != 0)
        {
            return list;
        }

        string[] strs = arg.Split(separator);

        for (int i = 0, cnt = strs.Length; i < cnt; i++)
        {
            float value = GetSingle(strs[i]);
            list.Add(value);
        }

        if (list.Count == 0)
        {
            MyLog.LogError(" Key:" + m_uiKey + " TransStrToFloatList error,list.count = 0");
        }
        return list;
    }

    protected List<double> TransStrToDoubleList(List<double> list, string arg, params char[] separator)
    {
        if (string.IsNullOrEmpty(arg))
        {
            return list;
        }

        if (null == list)
        {
            list = new List<double>();
        }

        if (list.Count != 0)
        {
            return list;
        }

        string[] strs = arg.Split(separator);

        for (int i = 0, cnt = strs.Length; i < cnt; i++)
        {
            double  value = GetDouble  (strs[i]);
            list.Add(value);
        }

        if (list.Count == 0)
        {
            MyLog.LogError(" Key:" + m_uiKey + " TransStrToFloatList error,list.count = 0");
        }
        return list;
    }

    /// <summary>
    /// Keeps the parts as text, empty ones included: "a~~b" gives a, an empty string, then b. This
    /// helper has no empty-list log.
    /// </summary>
    protected List<string> TransStrToStringList(List<string> list, string arg, params char[] separator)
    {
        if (string.IsNullOrEmpty(arg))
        {
            return list;
        }

        if (null == list)
        {
            list = new List<string>();
        }

        if (list.Count != 0)
        {
            return list;
        }

        string[] strs = arg.Split(separator);

        for (int i = 0, cnt = strs.Length; i < cnt; i++)
        {
            list.Add(strs[i]);
        }

        return list;
    }

    /// <summary>
    /// Returns early when any field is non-zero or arg is "0". It also returns without a log when
    /// there are not exactly four parts. The parts are read in the order x, y, height, width.
    /// </summary>
    protected Rect TransToRect(ref Rect src, string arg, params char[] separator)
    {
        if (src.x != 0 || src.y != 0 || src.width != 0 || src.height != 0)
        {
            return src;
        }

        if (arg.Equals("0"))
        {
            return src;
        }

        string[] strs = arg.Split(separator);

        if (strs.Length != 4)
        {
            return src;
        }

        src.x = GetSingle(strs[0]);
        src.y = GetSingle(strs[1]);
        src.height = GetSingle(strs[2]);
        src.width = GetSingle(strs[3]);

        return src;
    }

    /// <summary>
    /// Any non-zero part keeps the vector, and "0" leaves it as it was. A part count other than
    /// three is logged and leaves it unchanged: "0~1.5~0" split by '~' gives (0, 1.5, 0).
    /// </summary>
    protected Vector3 TransToVector3(ref Vector3 src, string arg, params char[] separator)
    {
        if (src.x != 0 || src.y != 0 || src.z != 0 || arg.Equals("0"))
        {
            return src;
        }

        string[] strs = arg.Split(separator);
        if (strs.Length != 3)
        {
            MyLog.LogError(" Key:" + m_uiKey + " TransToVector3 error,strs.Length != 3:   " + strs.Length);
            return src;
        }
        // Parts that do not parse become 0, so "a~1~2" gives (0, 1, 2).
        src.x = GetSingle(strs[0]);
        src.y = GetSingle(strs[1]);
        src.z = GetSingle(strs[2]);

        return src;
    }

    /// <summary>
    /// As TransToVector3, with two parts: "1~2" gives (1, 2).
    /// </summary>
    protected Vector2 TransToVector2(ref Vector2 src, string arg, params char[] separator)
    {
        if (src.x != 0 || src.y != 0 || arg.Equals("0"))
        {
            return src;
        }

        string[] strs = arg.Split(separator);
        if (strs.Length != 2)
        {
            MyLog.LogError(" Key:" + m_uiKey + " TransToVector2 error,strs.Length != 2:   " + strs.Length);
            return src;
        }
        src.x = GetSingle(strs[0]);
        src.y = GetSingle(strs[1]);

        return src;
    }

    /// <summary>
    /// Only a color still equal to black is filled. "0" returns white without storing it in color.
    /// The parts are 0 to 255 channels scaled to 0 to 1, so "255~128~0" gives about (1, 0.502, 0).
    /// Alpha is not touched.
    /// </summary>
    protected Color TransStrToColor(ref Color color, string arg, params char[] separator)
    {
        if (color != Color.black)
        {
            return color;
        }
        if (arg.Equals("0"))
        {
            return Color.white;
        }

        string[] strs = arg.Split(separator);
        if (strs.Length != 3)
        {
            MyLog.LogError(" Key:" + m_uiKey + " TransStrToColor error,strs.Length != 3:   " + strs.Length);
        }
        color.r = GetSingle(strs[0]) / 255.0f;
        color.g = GetSingle(strs[1]) / 255.0f;
        color.b = GetSingle(strs[2]) / 255.0f;

        return color;
    }

}
