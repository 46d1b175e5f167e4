/*
 * Unity component that stores one shop id on its GameObject.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class ShopIDMemory : MonoBehaviour
{
    public uint ShopId;
}
