/*
 * A MonoBehaviour holding one public flag, rotatePlacedObject, which defaults to false.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class PartnerDragDropSurface : MonoBehaviour
{
    public bool rotatePlacedObject = false;
}
