using UnityEngine;

/// <summary>
/// A moving platform (lift) of a battle scene: it travels from where it stands by moveOffset in
/// moveTime seconds, waits waitTime, travels back and waits again. Units that step on it are
/// parented to it and so ride along.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class PlatformMove : MonoBehaviour
{
    public Vector3 moveOffset = new Vector3(0f, 0f, 10f);
    public float moveTime = 5f;
    public float waitTime = 2f;

    private Vector3 m_startPos;
    private float m_clock;

    private void Start()
    {
        m_startPos = transform.localPosition;
        m_clock = 0f;
    }

    private void Update()
    {
        float travel = Mathf.Max(0.01f, moveTime);
        float cycle = 2f * (travel + waitTime);
        m_clock += TimerEx.DeltaTime;
        if (m_clock >= cycle)
        {
            m_clock -= cycle;
        }

        // out, wait, back, wait
        float t;
        if (m_clock < travel)
            t = m_clock / travel;
        else if (m_clock < travel + waitTime)
            t = 1f;
        else if (m_clock < 2f * travel + waitTime)
            t = 1f - (m_clock - travel - waitTime) / travel;
        else
            t = 0f;
        transform.localPosition = m_startPos + moveOffset * t;
    }
}
