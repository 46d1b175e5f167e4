using UnityEngine;
using XLua;

/// <summary>
/// Sits on a particle effect shown in the UI and puts all its materials in one render queue, so
/// the effect is drawn in front of or behind the NGUI widgets around it.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class UIEffectRendererQueueManage : MonoBehaviour
{
    /// <summary>
    /// Whether the effect belongs in front of the widget it decorates (its queue is then set just
    /// above that widget's draw call) or behind it.
    /// </summary>
    public bool Forward = true;

    // Unity's queue of transparent geometry, where particles are drawn by default.
    private int m_rendererQueue = 3000;

    public int RendererQueue
    {
        get { return m_rendererQueue; }
        set
        {
            m_rendererQueue = value;
            if (enabled)
            {
                Apply();
            }
        }
    }

    void OnEnable()
    {
        Apply();
    }

    private void Apply()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] materials = renderers[i].materials;
            for (int j = 0; j < materials.Length; j++)
            {
                if (materials[j] != null)
                {
                    materials[j].renderQueue = m_rendererQueue;
                }
            }
        }
    }
}
