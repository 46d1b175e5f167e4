/*
 * Forwards Unity trigger enter, stay and exit events on this object to Lua-callable callbacks.
 * Each callback receives the other collider's GameObject.
 */
using UnityEngine;


[XLua.Hotfix(XLua.HotfixFlag.Stateless), XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class PanelCollider : MonoBehaviour
{
    public ColliderCallback EnterCallback;
    public ColliderCallback ExitCallback;
    public ColliderCallback StayCallback;

    void OnTriggerEnter(Collider other)
    {
        // Skips a null collider.
        if (other == null)
        {
            return;
        }
        // An unassigned callback simply ignores the event, and the same holds for the stay and
        // exit handlers.
        if (EnterCallback != null)
        {
            EnterCallback(other.gameObject);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other == null)
        {
            return;
        }
        if (StayCallback != null)
        {
            StayCallback(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other == null)
        {
            return;
        }
        if (ExitCallback != null)
        {
            ExitCallback(other.gameObject);
        }
    }

    [XLua.CSharpCallLua]
    public delegate void ColliderCallback(GameObject obj);
}
