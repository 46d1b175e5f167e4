using UnityEngine;

/// <summary>
/// The trail of a flying effect: shown when the trail starts (the effect starts start_direct
/// trails at once), and hidden fadeTime seconds after FadeOut.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class TrailManange : MonoBehaviour
{
    public enum eStartOption
    {
        start_direct,
    }

    public eStartOption startOption = eStartOption.start_direct;
    public float fadeTime = 0.3f;

    private bool m_bFading;
    private float m_fadeLeft;

    public eStartOption StartOption
    {
        get { return startOption; }
    }

    public void StartTrail()
    {
        m_bFading = false;
        SetRenderers(true);
    }

    public void FadeOut()
    {
        if (fadeTime <= 0f)
        {
            SetRenderers(false);
            return;
        }
        m_bFading = true;
        m_fadeLeft = fadeTime;
    }

    private void Update()
    {
        if (!m_bFading)
        {
            return;
        }
        m_fadeLeft -= TimerEx.DeltaTime;
        if (m_fadeLeft <= 0f)
        {
            m_bFading = false;
            SetRenderers(false);
        }
    }

    private void SetRenderers(bool show)
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = show;
        }
    }
}
