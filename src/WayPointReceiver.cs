/*
 * Relays the end of the dashed waypoint animation to one settable callback, when set.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class WayPointReceiver : MonoBehaviour
{
    public PlayDashedAnimationCompleted m_callback;

    public void DashedPlayFinished()
    {
        if (m_callback != null)
            m_callback();
    }

}
