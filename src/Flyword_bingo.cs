using UnityEngine;
using XLua;

/// <summary>
/// Animates a dodge ("miss") word: it pops up (Scale), then drifts sideways in moveDir while
/// fading (Move), then hands itself to callback.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class Flyword_bingo : MonoBehaviour
{
    private const float SCALE_TIME = 0.15f;
    private const float MOVE_TIME = 0.7f;
    // Sideways drift over the move phase, in world units; it also rises half as much.
    private const float DRIFT = 1.2f;

    /// <summary>
    /// Sideways direction of the drift: -1 for a dodge of the player's side, 1 for a monster's.
    /// </summary>
    public float moveDir = 1f;
    /// <summary>
    /// Called with this word's GameObject when the animation is over.
    /// </summary>
    public OnCallBack callback;

    private bool m_bShow = true;
    private eFlyword_bingo m_state = eFlyword_bingo.None;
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
        if (m_state == eFlyword_bingo.None)
        {
            m_startScale = transform.localScale;
        }
        m_state = eFlyword_bingo.Scale;
        m_time = 0f;
        m_startPosition = transform.position;
        transform.localScale = Vector3.zero;
        SetAlpha(1f);
    }

    void Update()
    {
        if (m_state == eFlyword_bingo.None)
        {
            return;
        }
        m_time += TimerEx.DeltaTime;
        if (m_state == eFlyword_bingo.Scale)
        {
            transform.localScale = m_startScale * Mathf.Clamp01(m_time / SCALE_TIME);
            if (m_time >= SCALE_TIME)
            {
                m_state = eFlyword_bingo.Move;
                m_time = 0f;
            }
            return;
        }
        float t = Mathf.Clamp01(m_time / MOVE_TIME);
        Vector3 side = transform.right * (moveDir * DRIFT * t);
        transform.position = m_startPosition + side + Vector3.up * (DRIFT * 0.5f * t);
        SetAlpha(1f - t);
        if (m_time < MOVE_TIME)
        {
            return;
        }
        m_state = eFlyword_bingo.None;
        transform.localScale = m_startScale;
        if (callback != null)
        {
            callback(gameObject);
        }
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
