using UnityEngine;

/// <summary>
/// A cubic Bezier curve through four control points; t runs from 0 (first point) to 1 (last).
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class Bezier
{
    private Vector3 m_p0;
    private Vector3 m_p1;
    private Vector3 m_p2;
    private Vector3 m_p3;

    public void Init(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        m_p0 = p0;
        m_p1 = p1;
        m_p2 = p2;
        m_p3 = p3;
    }

    public Vector3 GetPointAtTime(float t)
    {
        t = Mathf.Clamp01(t);
        float u = 1f - t;
        return m_p0 * (u * u * u) + m_p1 * (3f * u * u * t) + m_p2 * (3f * u * t * t) + m_p3 * (t * t * t);
    }
}
