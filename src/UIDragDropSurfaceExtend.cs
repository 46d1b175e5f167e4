using UnityEngine;
using XLua;

/// <summary>
/// Only holds a setting; it does no dragging of its own.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class UIDragDropSurfaceExtend : MonoBehaviour
{
    /// <summary>
    /// Whether the dragged object will retain its scale and rotation following the drop, or adjust itself to the new parent.
    /// </summary>

    public bool rotatePlacedObject = false;
}
