using UnityEngine;
using XLua;

/// <summary>
/// The component BaseBattlePlayer.AddPlatformReceiveMessage puts on an object that rides a
/// moving platform.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class PlatformReceiveMessage : MonoBehaviour
{
}
