using UnityEngine;

/// <summary>
/// Keeps the "BP_Buff" bind point of a model upright, so buff effects bound to it stand straight
/// however the model turns or tilts.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class FixingBP_Buff : MonoBehaviour
{
    private Transform m_buffBone;

    private void Start()
    {
        m_buffBone = Common.GetBone(transform, "BP_Buff");
    }

    private void LateUpdate()
    {
        if (m_buffBone != null)
        {
            m_buffBone.rotation = Quaternion.identity;
        }
    }
}
