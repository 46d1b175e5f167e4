/*
 * Exposes one row of a condition table. It holds a type, two sign and value pairs joined by a
 * relation byte, and the action code plus string argument for the true and the false outcome. Each
 * getter reads one fixed column, starting at column 1, through the base-class helpers.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CScriptLoader : CBaseLoader
{
    private ushort m_type;
    private byte m_sign1;
    private int m_value1;
    private byte m_relation;
    private byte m_sign2;
    private int m_value2;
    private ushort m_trueAction;
    private string m_trueValue;
    private ushort m_falseAction;
    private string m_falseValue;

    /// <summary>
    /// Same signature as object.GetType but a different return type, so it hides it. On a
    /// CScriptLoader reference this returns the column-1 number, while through an object reference
    /// the runtime Type comes back.
    /// </summary>
    public ushort GetType()
    {
        return GetUInt16(ref m_type, list[1]);
    }
    public byte GetSign1()
    {
        return GetByte(ref m_sign1,list[2]);
    }
    public int GetValue1()
    {
        return GetInt32(ref m_value1, list[3]);
    }
    public byte GetRelation()
    {
        return GetByte(ref m_relation, list[4]);
    }
    public byte GetSign2()
    {
        return GetByte(ref m_sign2,list[5]);
    }
    public int GetValue2()
    {
        return GetInt32(ref m_value2, list[6]);
    }
    public ushort GetTrueAction()
    {
        return GetUInt16(ref m_trueAction, list[7]);
    }
    public string GetTrueValue()
    {
        return GetString(ref m_trueValue, list[8]);
    }
    public ushort GetFalseAction()
    {
        return GetUInt16(ref m_falseAction, list[9]);
    }
    public string GetFalseValue()
    {
        return GetString(ref m_falseValue, list[10]);
    }
}
