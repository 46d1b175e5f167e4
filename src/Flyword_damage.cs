using UnityEngine;
using XLua;

/// <summary>
/// Animates a damage or heal number over a target: it rises and fades out (a critical one first
/// pops up large), then hands itself to callback.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class Flyword_damage : MonoBehaviour
{
    // Seconds on screen, how far it rises (world units) and where the fading starts.
    private const float LIFE_TIME = 1f;
    private const float RISE = 1.5f;
    private const float FADE_FROM = 0.6f;
    // A critical number starts this much larger and settles in POP_TIME seconds.
    private const float CRITICAL_POP_SCALE = 1.8f;
    private const float POP_TIME = 0.15f;

    public bool m_bCritical;
    /// <summary>
    /// Called with this word's GameObject when the animation is over.
    /// </summary>
    public OnCallBack callback;

    private bool m_bShow = true;
    private bool m_bRunning;
    private float m_time;
    private Vector3 m_startPosition;
    private Vector3 m_startScale = Vector3.one;

    public bool Show
    {
        get { return m_bShow; }
        set
        {
            m_bShow = value;
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = value;
            }
        }
    }

    /// <summary>
    /// Starts the animation from where the word stands now.
    /// </summary>
    public void Reset()
    {
        if (!m_bRunning)
        {
            m_startScale = transform.localScale;
        }
        m_time = 0f;
        m_bRunning = true;
        m_startPosition = transform.position;
        SetAlpha(1f);
        Sample();
    }

    void Update()
    {
        if (!m_bRunning)
        {
            return;
        }
        m_time += TimerEx.DeltaTime;
        if (m_time < LIFE_TIME)
        {
            Sample();
            return;
        }
        m_bRunning = false;
        transform.localScale = m_startScale;
        if (callback != null)
        {
            callback(gameObject);
        }
    }

    private void Sample()
    {
        float t = Mathf.Clamp01(m_time / LIFE_TIME);
        transform.position = m_startPosition + Vector3.up * (RISE * t);
        float scale = 1f;
        if (m_bCritical && m_time < POP_TIME)
        {
            scale = CRITICAL_POP_SCALE + (1f - CRITICAL_POP_SCALE) * (m_time / POP_TIME);
        }
        transform.localScale = m_startScale * scale;
        SetAlpha(t <= FADE_FROM ? 1f : 1f - (t - FADE_FROM) / (1f - FADE_FROM));
    }

    private void SetAlpha(float alpha)
    {
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material material = renderers[i].material;
            Color color = material.color;
            color.a = alpha;
            material.color = color;
        }
    }
}
