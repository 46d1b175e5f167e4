using UnityEngine;

/// <summary>
/// The "hook" bone of a hook effect. Init puts the hook back to the pose it had when first set up,
/// so a pooled hook effect starts retracted each time it is used.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CHook : MonoBehaviour
{
    private bool m_bRestSaved;
    private Vector3 m_restPosition;
    private Quaternion m_restRotation;
    private Vector3 m_restScale;

    public void Init()
    {
        if (!m_bRestSaved)
        {
            m_restPosition = transform.localPosition;
            m_restRotation = transform.localRotation;
            m_restScale = transform.localScale;
            m_bRestSaved = true;
        }
        transform.localPosition = m_restPosition;
        transform.localRotation = m_restRotation;
        transform.localScale = m_restScale;
        gameObject.SetActive(true);
    }
}
