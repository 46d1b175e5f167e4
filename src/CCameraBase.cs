/*
 * A camera effect runs as a small state machine driven by Update, and Init must run first: it
 * reads the type, delay, last time and offset from the loader and the followed object from args.
 * In NONE, Update counts down the delay and then calls SetState(ENTER), which runs Enter and moves
 * to UPDATE unless Enter already changed the state. In UPDATE, each frame calls UpdateMovement and
 * then counts down the last time. SetState(LEAVE) runs Leave only if the effect was running and
 * fires the callback once; Stop ends the effect the same way without the callback. Pause saves the
 * current state and restores it on resume.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One camera effect (camera table row): it waits its delay, enters, runs for its last time (0 or
/// less: until it is replaced or left) and leaves, then calls back. The plain effect places the
/// camera: with a followed object (given in the effect's args: the object, how to follow, whether
/// at once) it keeps the camera at the row's offset ("x~y~z", default behind and above) from the
/// object, looking at it; without one it keeps the camera where it is.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CCameraBase
{
    /// <summary>
    /// Used when the row has fewer than three extra args, and always for DRAG_BACK and LIGHTING
    /// types; for example, an object at (2,0,5) gives a camera goal of (2,8,-3).
    /// </summary>
    private static readonly Vector3 DefaultOffset = new Vector3(0f, 8f, -8f);
    /// <summary>
    /// Units per second for the smooth follow. It is scaled by TimerEx.DeltaTime, not by the dt
    /// passed to Update.
    /// </summary>
    private const float FollowSpeed = 8f;

    /// <summary>
    /// Stays DRAG when Init gets a null loader.
    /// </summary>
    protected eCAMERATYPE m_CameraType = eCAMERATYPE.CAMERA_TYPE_DRAG;
    protected bool m_bSpecialEffect;
    /// <summary>
    /// When true, Update counts delay and last time in real time instead of scaled time; the code
    /// shown here never sets it.
    /// </summary>
    protected bool m_ignoreTimeScale;
    protected CCameraLoader m_pCameraInfo;
    protected GameObject m_pCameraObj;

    private eCameraState m_state = eCameraState.CAMERA_STATE_NONE;
    /// <summary>
    /// The state that Pause(false) goes back to.
    /// </summary>
    private eCameraState m_pauseState = eCameraState.CAMERA_STATE_NONE;
    private RegisterEvent m_callback;
    private object[] m_args;
    private float m_fDelayLeft;
    /// <summary>
    /// A value of -1 means no time limit: the effect runs until Stop or SetState(LEAVE).
    /// </summary>
    private float m_fLastLeft;
    private Transform m_followTrans;
    private eCAMERAFOLLOW m_follow = eCAMERAFOLLOW.NONE;
    private bool m_bSnap;
    private Vector3 m_offset = DefaultOffset;
    /// <summary>
    /// A value of -1 means no distance has been measured yet, so the first UpdateMovement never
    /// reports forward.
    /// </summary>
    private float m_fLastDistance = -1f;
    private bool m_bForward;
    private object m_lockObj;

    public eCAMERATYPE CameraType
    {
        get { return m_CameraType; }
    }

    public object LockObject
    {
        get { return m_lockObj; }
        set { m_lockObj = value; }
    }

    public virtual void Init(CCameraLoader pInfo, GameObject cameraObj, RegisterEvent callback, params object[] args)
    {
        m_pCameraInfo = pInfo;
        m_pCameraObj = cameraObj;
        if (pInfo != null)
        {
            m_CameraType = pInfo.GetCameraType();
        }
        m_callback = callback;
        m_args = args;
        // Resetting to NONE makes a reused instance wait its delay again.
        m_state = eCameraState.CAMERA_STATE_NONE;
        // A delay of zero or less enters on the first Update.
        m_fDelayLeft = pInfo != null ? pInfo.GetDelayTime() : 0f;
        // For example, a last time of 3 gives 3 seconds, and 0 gives -1, which means unlimited.
        m_fLastLeft = pInfo != null && pInfo.GetLastTime() > 0f ? pInfo.GetLastTime() : -1f;

        if (args != null && args.Length > 0)
        {
            GameObject followObj = args[0] as GameObject;
            // A first arg that is not a GameObject leaves no target, and UpdateMovement then does
            // nothing.
            m_followTrans = followObj != null ? followObj.transform : null;
            // A missing or non-enum second arg means DIRECT.
            m_follow = args.Length > 1 && args[1] is eCAMERAFOLLOW ? (eCAMERAFOLLOW)args[1] : eCAMERAFOLLOW.DIRECT;
            // Snaps only when the third arg is a boxed true.
            m_bSnap = args.Length > 2 && args[2] is bool && (bool)args[2];
        }
        if (pInfo != null)
        {
            List<string> extra = pInfo.GetExtraArgToSingleList();
            if (m_CameraType != eCAMERATYPE.CAMERA_TYPE_DRAG_BACK && m_CameraType != eCAMERATYPE.CAMERA_TYPE_LIGHTING && extra.Count >= 3)
            {
                // For example, extra args "0","5","-10" give an offset of (0,5,-10).
                m_offset = new Vector3(MyConvert_Convert.ToSingle(extra[0]), MyConvert_Convert.ToSingle(extra[1]), MyConvert_Convert.ToSingle(extra[2]));
            }
        }
    }

    /// <summary>
    /// For a following camera: true while it closes in on the object it follows.
    /// </summary>
    public bool IsForward()
    {
        return m_bForward;
    }

    public void SetState(eCameraState state)
    {
        // Repeating a state is ignored, so the side effects of ENTER and LEAVE run once per
        // change.
        if (state == m_state)
        {
            return;
        }
        if (state == eCameraState.CAMERA_STATE_ENTER)
        {
            m_state = eCameraState.CAMERA_STATE_ENTER;
            Enter();
            // Enter is virtual and may itself change the state, for example by leaving; UPDATE is
            // set only if it did not.
            if (m_state == eCameraState.CAMERA_STATE_ENTER)
            {
                m_state = eCameraState.CAMERA_STATE_UPDATE;
            }
            return;
        }
        if (state == eCameraState.CAMERA_STATE_LEAVE)
        {
            // An effect still waiting its delay leaves without Leave, because Enter never ran.
            bool bRunning = m_state == eCameraState.CAMERA_STATE_UPDATE || m_state == eCameraState.CAMERA_STATE_PAUSE;
            m_state = eCameraState.CAMERA_STATE_LEAVE;
            if (bRunning)
            {
                Leave();
            }
            // The callback is taken and cleared before the call, so it fires at most once even if
            // the call leads back here.
            RegisterEvent callback = m_callback;
            m_callback = null;
            if (callback != null)
            {
                // Callers always get an array, never null.
                callback(m_args ?? new object[0]);
            }
            return;
        }
        m_state = state;
    }

    /// <summary>
    /// Ends the effect without its callback (it was replaced).
    /// </summary>
    public void Stop()
    {
        if (m_state == eCameraState.CAMERA_STATE_UPDATE || m_state == eCameraState.CAMERA_STATE_PAUSE)
        {
            Leave();
        }
        m_callback = null;
        m_state = eCameraState.CAMERA_STATE_LEAVE;
    }

    public void Pause(bool bPause)
    {
        // Pausing from NONE also freezes the delay, because Update acts only in NONE and UPDATE.
        if (bPause && m_state != eCameraState.CAMERA_STATE_PAUSE && m_state != eCameraState.CAMERA_STATE_LEAVE)
        {
            m_pauseState = m_state;
            m_state = eCameraState.CAMERA_STATE_PAUSE;
        }
        else if (!bPause && m_state == eCameraState.CAMERA_STATE_PAUSE)
        {
            m_state = m_pauseState;
        }
    }

    public bool IsOver
    {
        get { return m_state == eCameraState.CAMERA_STATE_LEAVE; }
    }

    public void Update(float scaledDelta, float realDelta)
    {
        float dt = m_ignoreTimeScale ? realDelta : scaledDelta;
        switch (m_state)
        {
            case eCameraState.CAMERA_STATE_NONE:
                m_fDelayLeft -= dt;
                if (m_fDelayLeft <= 0f)
                {
                    SetState(eCameraState.CAMERA_STATE_ENTER);
                }
                break;
            case eCameraState.CAMERA_STATE_UPDATE:
                UpdateMovement();
                // The state is checked again because UpdateMovement is virtual and may have ended
                // the effect.
                if (m_state == eCameraState.CAMERA_STATE_UPDATE && m_fLastLeft > 0f)
                {
                    // For example, with a last time of 2 and dt of 0.5, the effect leaves on the
                    // fourth Update.
                    m_fLastLeft -= dt;
                    if (m_fLastLeft <= 0f)
                    {
                        SetState(eCameraState.CAMERA_STATE_LEAVE);
                    }
                }
                break;
        }
    }

    protected virtual void Enter()
    {
        // Without snap, the first UpdateMovement moves the camera instead.
        if (m_followTrans != null && m_pCameraObj != null && m_bSnap)
        {
            m_pCameraObj.transform.position = m_followTrans.position + m_offset;
            m_pCameraObj.transform.LookAt(m_followTrans);
        }
    }

    protected virtual void Leave()
    {
    }

    protected virtual void UpdateMovement()
    {
        if (m_followTrans == null || m_pCameraObj == null || m_follow == eCAMERAFOLLOW.NONE)
        {
            return;
        }
        Transform cam = m_pCameraObj.transform;
        Vector3 goal = m_followTrans.position + m_offset;
        // This is measured before moving, from the camera to the object itself rather than to the
        // goal.
        float distance = Vector3.Distance(cam.position, m_followTrans.position);
        if (m_follow == eCAMERAFOLLOW.DIRECT)
        {
            cam.position = goal;
        }
        else
        {
            Vector3 delta = goal - cam.position;
            float step = FollowSpeed * TimerEx.DeltaTime;
            // For example, at 8 units per second and a delta time of 0.02 the step is 0.16, so a
            // camera 10 units off moves 0.16 toward the goal; once it is within one step it lands
            // exactly on the goal.
            cam.position = delta.magnitude <= step ? goal : cam.position + delta.normalized * step;
        }
        cam.LookAt(m_followTrans);
        // True when the camera to object distance shrank since the last frame.
        m_bForward = m_fLastDistance >= 0f && distance < m_fLastDistance;
        m_fLastDistance = distance;
    }
}
