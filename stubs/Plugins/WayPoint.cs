// Stand-in for the chapter map's route script (the "WayPoint" object of a chapter scene): it keeps
// the route and the dashed line's visibility as set, and its dashed animation ends on the next
// frame, telling the receiver (DashedPlayFinished) as the animation's end would.
using UnityEngine;

public class WayPoint : MonoBehaviour
{
    public string Current;
    public bool DashedVisible = true;
    GameObject m_receiver;

    void SetCurr(string route) { Current = route; }

    void SetDashedVisible(string visible) { DashedVisible = visible == bool.TrueString; }

    void PlayDashedAnimation(GameObject receiver) { m_receiver = receiver; }

    void Update()
    {
        if (m_receiver == null) return;
        GameObject receiver = m_receiver;
        m_receiver = null;
        DashedVisible = true;
        receiver.SendMessage("DashedPlayFinished", null, SendMessageOptions.DontRequireReceiver);
    }
}
