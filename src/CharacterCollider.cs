using UnityEngine;

/// <summary>
/// Sits on a battle unit's model so whatever touches its collider can find the unit it belongs to.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CharacterCollider : MonoBehaviour
{
    public CBaseNpc pNpc;
}
