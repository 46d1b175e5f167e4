using UnityEngine;
using XLua;

/// <summary>
/// The battle side of the newbie guide. A guide step pauses the battle until the player does the
/// action it teaches; releasing the pause reports that action to the guide (GuideHandler), and a
/// guided move is reported once the avatar has arrived. Behavior says how free the player's
/// control is meanwhile.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class BattleGuide : SingletonObject<BattleGuide>
{
    public delegate void MoveFinished();

    // How near (seen from above) the avatar must come to a guided move's target.
    private const float MOVE_ARRIVE_DISTANCE = 1f;

    private eGuideBehavior m_behavior = eGuideBehavior.Free;
    private GuideStateHandler m_guideHandler;
    private bool m_bPaused = false;
    private bool m_bMoving = false;
    private Vector3 m_moveTarget = Vector3.zero;
    private MoveFinished m_onMoveFinished;

    public eGuideBehavior Behavior
    {
        get { return m_behavior; }
        set { m_behavior = value; }
    }

    /// <summary>
    /// Told of the next completed guide action; each step of the guide sets it anew.
    /// </summary>
    public GuideStateHandler GuideHandler
    {
        get { return m_guideHandler; }
        set { m_guideHandler = value; }
    }

    /// <summary>
    /// pause: stops the battle for the step teaching target (with charge the avatar keeps going, so
    /// it can charge). Releasing: the battle runs on and, if a step was paused, its action is
    /// reported; a move is reported on arrival instead.
    /// </summary>
    public void Pause(eGuidTarget target, bool pause, bool charge)
    {
        BattleScene scene = SingletonObject<BattleScene>.GetInst();
        if (pause)
        {
            m_bPaused = true;
            scene.Pause(true, charge);
            return;
        }
        bool wasPaused = m_bPaused;
        m_bPaused = false;
        scene.Pause(false);
        if (!wasPaused)
        {
            return;
        }
        if (target == eGuidTarget.Move && m_bMoving)
        {
            return;
        }
        Report(target);
    }

    /// <summary>
    /// The guided move: onFinished is called when the avatar reaches target.
    /// </summary>
    public void SetMove(MoveFinished onFinished, Vector3 target)
    {
        m_onMoveFinished = onFinished;
        m_moveTarget = target;
        m_bMoving = true;
    }

    public void Update()
    {
        if (!m_bMoving || m_bPaused)
        {
            return;
        }
        Vector3 position = SingletonObject<Avatar>.GetInst().GetPosition();
        if (Common.GetHorizontalDis(position, m_moveTarget) > MOVE_ARRIVE_DISTANCE)
        {
            return;
        }
        m_bMoving = false;
        MoveFinished onFinished = m_onMoveFinished;
        m_onMoveFinished = null;
        if (onFinished != null)
        {
            onFinished();
        }
        Report(eGuidTarget.Move);
    }

    // One report per step: the handler is dropped once told.
    private void Report(eGuidTarget target)
    {
        GuideStateHandler handler = m_guideHandler;
        m_guideHandler = null;
        if (handler != null)
        {
            handler(target);
        }
    }
}
