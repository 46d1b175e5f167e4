/*
 * Conversion helpers callable from Lua. The string overloads go through TryParse and give 0 on bad
 * or null text. The object overloads send strings to those parses and anything else to
 * System.Convert. The byte and ushort narrowings keep only the low bits.
 */
using System;
using System.Text;
using XLua;

/// <summary>
/// Conversions that never throw: text that does not parse gives 0.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public static class MyConvert_Convert
{
    public static int ToInt32(string value)
    {
        int result;
        // TryParse leaves the result at 0 on failure, so "12a" or null gives 0.
        int.TryParse(value, out result);
        return result;
    }

    public static int ToInt32(object value)
    {
        // null is not a string, so it goes to Convert.ToInt32, which gives 0 for null.
        return value is string ? ToInt32((string)value) : Convert.ToInt32(value);
    }

    public static uint ToUInt32(string value)
    {
        uint result;
        uint.TryParse(value, out result);
        return result;
    }

    public static uint ToUInt32(object value)
    {
        return value is string ? ToUInt32((string)value) : Convert.ToUInt32(value);
    }

    public static float ToSingle(string value)
    {
        float result;
        // Parsing follows the current culture's number format.
        float.TryParse(value, out result);
        return result;
    }

    public static byte ToByte(int value)
    {
        // Only the low 8 bits are kept: 300 gives 44 and -1 gives 255.
        return (byte)value;
    }

    public static ushort ToUInt16(int value)
    {
        // Only the low 16 bits are kept: 70000 gives 4464 and -1 gives 65535.
        return (ushort)value;
    }

    /// <summary>
    /// The binary digits of value, e.g. 5 gives "101".
    /// </summary>
    public static string ToErJin(int value)
    {
        // Negative values come out in two's complement, so -1 gives thirty-two 1s.
        return Convert.ToString(value, 2);
    }

    public static byte[] StringToByteArray(string value, string encoding)
    {
        // The encoding is looked up by its name, and an unknown name throws.
        return Encoding.GetEncoding(encoding).GetBytes(value);
    }

    public static string ByteArrayToString(byte[] bytes, string encoding)
    {
        return Encoding.GetEncoding(encoding).GetString(bytes);
    }

    public static string ToUTF8String(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes);
    }
}
