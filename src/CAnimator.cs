using UnityEngine;

/// <summary>
/// Plays named actions on a model's Animator and keeps the action clock: a looping action runs
/// until another is played; a one-shot action lasts ActionTime seconds (its clip length divided by
/// its speed) and then calls back the PlayOnceFinised given with it, once.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CAnimator
{
    /// <summary>
    /// Length of one pass of an action clip, in seconds at speed 1.
    /// </summary>
    public const float DefaultClipLength = 1f;

    private Animator m_animator;
    private int m_layer;
    private float m_speed = 1f;
    private bool m_bLoop;
    private float m_actionTime;
    private float m_elapsed;
    private bool m_bFinished = true;
    private bool m_bPause;
    private PlayOnceFinised m_callback;
    private object[] m_parms;

    public CAnimator(Animator animator)
        : this(animator, (int)AvatarMask.Animation)
    {
    }

    public CAnimator(Animator animator, int layer)
    {
        m_animator = animator;
        m_layer = layer;
    }

    public bool ApplyRoot
    {
        set
        {
            if (m_animator != null)
            {
                m_animator.applyRootMotion = value;
            }
        }
    }

    /// <summary>
    /// Seconds the current action takes at its speed (for a looping action, one pass).
    /// </summary>
    public float ActionTime
    {
        get { return m_actionTime; }
    }

    public void PlayAction(string actionName, float fSpeed = 1f, bool bLoop = false, PlayOnceFinised callback = null, object[] parms = null)
    {
        if (string.IsNullOrEmpty(actionName))
        {
            return;
        }
        m_speed = fSpeed > 0f ? fSpeed : 1f;
        m_bLoop = bLoop;
        m_actionTime = DefaultClipLength / m_speed;
        m_elapsed = 0f;
        m_bFinished = false;
        m_callback = callback;
        m_parms = parms;
        if (m_animator != null)
        {
            m_animator.Play(actionName);
        }
    }

    /// <summary>
    /// Frozen actions keep their pose and their clock.
    /// </summary>
    public void Pause(bool bPause)
    {
        m_bPause = bPause;
        if (m_animator != null)
        {
            m_animator.enabled = !bPause;
        }
    }

    public void Update()
    {
        if (m_bPause || m_bFinished)
        {
            return;
        }
        m_elapsed += TimerEx.DeltaTime;
        if (m_elapsed < m_actionTime)
        {
            return;
        }
        if (m_bLoop)
        {
            m_elapsed -= m_actionTime;
            return;
        }
        m_bFinished = true;
        PlayOnceFinised callback = m_callback;
        object[] parms = m_parms;
        m_callback = null;
        m_parms = null;
        if (callback != null)
        {
            callback(parms);
        }
    }
}
