/*
 * Unity component that holds a numeric ID on its game object.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ClimbTowerPartnerData : MonoBehaviour
{
    public uint ID = 0;
}
