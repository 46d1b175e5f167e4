using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The camera of the scenes and its effects. A scene hands over its own camera when it loads
/// (EnterScene) and takes it back when it leaves; in between, and before any scene, the game's own
/// camera stands in, so there is always a camera. Camera effects (camera table rows) run one per
/// kind: a new effect of a kind replaces the running one. While locked, only effects started with
/// the lock's key run.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CCamera
{
    private GameObject m_defaultCameraObj;
    private GameObject m_cameraObj;
    private Camera m_camera;
    private List<CCameraBase> m_effectList = new List<CCameraBase>();
    private object m_lockObj;
    private bool m_bPauseAllNpc;
    private float m_fLastRealTime = -1f;

    public void Init()
    {
        if (m_defaultCameraObj == null)
        {
            // The camera hangs under a rig that the scenes place (WorldMapScene resets the parent).
            GameObject rig = new GameObject("Main Camera Rig");
            Object.DontDestroyOnLoad(rig);
            m_defaultCameraObj = new GameObject("Main Camera");
            m_defaultCameraObj.AddComponent<Camera>();
            m_defaultCameraObj.transform.parent = rig.transform;
        }
        m_defaultCameraObj.SetActive(true);
        UseCamera(m_defaultCameraObj);
    }

    public GameObject GetCameraObj()
    {
        if (m_cameraObj == null)
        {
            Init();
        }
        return m_cameraObj;
    }

    public Camera GetCamera()
    {
        if (m_camera == null)
        {
            Init();
        }
        return m_camera;
    }

    /// <summary>
    /// Set while a story holds the units; the player's input waits.
    /// </summary>
    public bool PauseAllNpc
    {
        get { return m_bPauseAllNpc; }
        set { m_bPauseAllNpc = value; }
    }

    public bool IsLock
    {
        get { return m_lockObj != null; }
    }

    public void Lock(object lockObj)
    {
        m_lockObj = lockObj;
    }

    public void Unlock()
    {
        m_lockObj = null;
    }

    /// <summary>
    /// The scene's camera takes over (cameraID, the scene's camera row, is not needed for that).
    /// </summary>
    public void EnterScene(GameObject sceneCamera, uint cameraID)
    {
        StopAllEffects();
        if (sceneCamera == null)
        {
            UseCamera(GetDefaultCamera());
            return;
        }
        if (m_defaultCameraObj != null && m_defaultCameraObj != sceneCamera)
        {
            m_defaultCameraObj.SetActive(false);
        }
        UseCamera(sceneCamera);
    }

    public void LeaveScene()
    {
        StopAllEffects();
        m_lockObj = null;
        GameObject def = GetDefaultCamera();
        def.SetActive(true);
        UseCamera(def);
    }

    public void SetEasyTouch(GameObject cameraObj)
    {
        if (cameraObj == null)
        {
            return;
        }
        Camera cam = cameraObj.GetComponent<Camera>();
        if (cam != null)
        {
            EasyTouch.SetCamera(cam);
        }
        EasyTouch.SetEnabled(true);
    }

    /// <summary>
    /// Starts the camera effect of the camera row. The callback runs (with args) when the effect
    /// has run its course, or at once when it cannot run (no such row, or the camera is locked by
    /// another key). args may carry the object to follow, how, and whether at once.
    /// </summary>
    public void SetCameraEffect(uint cameraID, object lockObj = null, RegisterEvent callback = null, params object[] args)
    {
        CCameraLoader info = SingletonObject<CStaticDownload<CCameraLoader>>.GetInst().GetStaticInfo(cameraID);
        if (info == null || (IsLock && lockObj != m_lockObj))
        {
            if (info == null && cameraID != 0)
            {
                MyLog.LogWarning("CCamera: camera effect " + cameraID + " is not in the camera table");
            }
            if (callback != null)
            {
                callback(args ?? new object[0]);
            }
            return;
        }
        CCameraBase effect = CreateEffect(info.GetCameraType());
        effect.Init(info, GetCameraObj(), callback, args);
        effect.LockObject = lockObj;

        for (int i = m_effectList.Count - 1; i >= 0; i--)
        {
            if (m_effectList[i].CameraType == effect.CameraType)
            {
                m_effectList[i].Stop();
                m_effectList.RemoveAt(i);
            }
        }
        m_effectList.Add(effect);
        if (info.GetDelayTime() <= 0f)
        {
            effect.SetState(eCameraState.CAMERA_STATE_ENTER);
        }
    }

    public CCameraBase GetExistEffect(eCAMERATYPE type)
    {
        for (int i = 0; i < m_effectList.Count; i++)
        {
            if (m_effectList[i].CameraType == type && !m_effectList[i].IsOver)
            {
                return m_effectList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Pauses the running effects of the kind (only those of the lock's key when one is given).
    /// </summary>
    public void ForcePauseCameraEffect(eCAMERATYPE type, object lockObj)
    {
        for (int i = 0; i < m_effectList.Count; i++)
        {
            if (m_effectList[i].CameraType == type && (lockObj == null || m_effectList[i].LockObject == lockObj))
            {
                m_effectList[i].Pause(true);
            }
        }
    }

    /// <summary>
    /// Pauses every running effect that is not of the kind and not started with the lock's key.
    /// </summary>
    public void PauseOtherCameraEffect(eCAMERATYPE type, object lockObj)
    {
        for (int i = 0; i < m_effectList.Count; i++)
        {
            if (m_effectList[i].CameraType != type && (lockObj == null || m_effectList[i].LockObject != lockObj))
            {
                m_effectList[i].Pause(true);
            }
        }
    }

    public void Update()
    {
        float now = TimerEx.CurTime;
        float realDelta = m_fLastRealTime < 0f ? 0f : now - m_fLastRealTime;
        m_fLastRealTime = now;
        float scaledDelta = TimerEx.DeltaTime;

        // effects may start others from their callbacks, so walk a copy
        List<CCameraBase> effects = new List<CCameraBase>(m_effectList);
        for (int i = 0; i < effects.Count; i++)
        {
            effects[i].Update(scaledDelta, realDelta);
        }
        for (int i = m_effectList.Count - 1; i >= 0; i--)
        {
            if (m_effectList[i].IsOver)
            {
                m_effectList.RemoveAt(i);
            }
        }
    }

    private CCameraBase CreateEffect(eCAMERATYPE type)
    {
        switch (type)
        {
            case eCAMERATYPE.CAMERA_TYPE_DRAG_BACK:
                return new CDrakEffect();
            case eCAMERATYPE.CAMERA_TYPE_LIGHTING:
                return new CLightingEffect();
            default:
                return new CCameraBase();
        }
    }

    private void StopAllEffects()
    {
        for (int i = 0; i < m_effectList.Count; i++)
        {
            m_effectList[i].Stop();
        }
        m_effectList.Clear();
    }

    private GameObject GetDefaultCamera()
    {
        if (m_defaultCameraObj == null)
        {
            Init();
        }
        return m_defaultCameraObj;
    }

    private void UseCamera(GameObject cameraObj)
    {
        m_cameraObj = cameraObj;
        m_camera = cameraObj.GetComponent<Camera>();
        if (m_camera == null)
        {
            m_camera = cameraObj.AddComponent<Camera>();
        }
    }
}
