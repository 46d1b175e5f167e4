using UnityEngine;
using XLua;

/// <summary>
/// The filling effect on a model that shows a progress (a relic's experience): SetPercent gives
/// its materials the share (0 to 1) in their "_Percent" property. The share is kept, so a model
/// bound later shows it too.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public class UIEffectProgressBar
{
    private const string PERCENT_PROPERTY = "_Percent";

    private GameObject m_target;
    private float m_percent;

    public void Bind(GameObject target)
    {
        m_target = target;
        Apply();
    }

    public void SetPercent(float percent)
    {
        m_percent = Mathf.Clamp01(percent);
        Apply();
    }

    private void Apply()
    {
        if (m_target == null)
        {
            return;
        }
        Renderer[] renderers = m_target.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material material = renderers[i].material;
            if (material != null && material.HasProperty(PERCENT_PROPERTY))
            {
                material.SetFloat(PERCENT_PROPERTY, m_percent);
            }
        }
    }
}
