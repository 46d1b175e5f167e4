using UnityEngine;

/// <summary>
/// Holds the renderers of an effect part hidden for delayTime seconds after the effect starts (or
/// is reset from the pool), then shows them.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class AnimationDelay : MonoBehaviour
{
    public float delayTime;

    private float m_elapsed;
    private bool m_shown;

    public void ResetTime()
    {
        m_elapsed = 0f;
        m_shown = false;
        SetRenderers(delayTime <= 0f);
    }

    private void OnEnable()
    {
        ResetTime();
    }

    private void Update()
    {
        if (m_shown)
        {
            return;
        }
        m_elapsed += TimerEx.DeltaTime;
        if (m_elapsed >= delayTime)
        {
            SetRenderers(true);
        }
    }

    private void SetRenderers(bool show)
    {
        m_shown = show;
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = show;
        }
    }
}
