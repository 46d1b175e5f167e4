/*
 * Unity component that only stores a numeric ID on its GameObject.
 */
using UnityEngine;
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class BuddiesCardDate : MonoBehaviour {
    private uint id;
    public uint ID{ get{ return id; } set{ id=value; } }
}
