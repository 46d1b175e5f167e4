/*
 * Compares uint keys by value and hashes each key as its int bit pattern.
 */
using System.Collections.Generic;

[XLua.Hotfix]
[XLua.LuaCallCSharp]
public class UINTEqualtiyComparer : IEqualityComparer<uint>
{
    public bool Equals(uint a, uint b)
    {
        return a == b;
    }

    public int GetHashCode(uint i)
    {
        return (int)i;
    }
}
