using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// The mark that shows where the screen was touched: each touch puts a copy of the touch effect
/// (Resources/TouchEffect/toucheffect) at the touched point for EFFECT_TIME seconds. The marks live
/// on their own layer (DEFINE.TOUCHEFFECT), drawn over everything by their own camera, one unit a
/// screen pixel. ClientMain calls ForUpdate every frame.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class TouchEffect2 : SingletonObject<TouchEffect2>
{
    private const string EFFECT_PATH = "TouchEffect/toucheffect";
    private const float EFFECT_TIME = 0.5f;
    // Above the UI rigs, whose cameras go up to depth 65.
    private const float CAMERA_DEPTH = 100f;
    // Far from every scene and UI rig, so the camera sees only the marks.
    private static readonly Vector3 CAMERA_POSITION = new Vector3(0f, -10000f, 0f);

    private class Mark
    {
        public GameObject obj;
        public float endTime;
    }

    private bool m_initDone;
    private Camera m_camera;
    private GameObject m_template;
    private List<Mark> m_marks = new List<Mark>();

    public void ForUpdate()
    {
        if (!m_initDone)
        {
            Init();
        }
        if (m_template == null)
        {
            return;
        }
        float now = Time.realtimeSinceStartup;
        for (int i = 0; i < m_marks.Count; i++)
        {
            Mark mark = m_marks[i];
            if (mark.obj != null && mark.obj.activeSelf && now >= mark.endTime)
            {
                mark.obj.SetActive(false);
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            Show(Input.mousePosition, now);
        }
    }

    private void Init()
    {
        m_initDone = true;
        m_template = Resources.Load(EFFECT_PATH) as GameObject;
        if (m_template == null)
        {
            MyLog.LogWarning("TouchEffect2: no touch effect at Resources/" + EFFECT_PATH);
            return;
        }
        GameObject cameraObj = new GameObject("TouchEffectCamera");
        Object.DontDestroyOnLoad(cameraObj);
        cameraObj.layer = DEFINE.TOUCHEFFECT;
        cameraObj.transform.position = CAMERA_POSITION;
        m_camera = cameraObj.AddComponent<Camera>();
        m_camera.orthographic = true;
        m_camera.orthographicSize = Screen.height / 2f;
        m_camera.nearClipPlane = -10f;
        m_camera.farClipPlane = 10f;
        m_camera.clearFlags = CameraClearFlags.Depth;
        m_camera.cullingMask = 1 << DEFINE.TOUCHEFFECT;
        m_camera.depth = CAMERA_DEPTH;
    }

    private void Show(Vector3 screenPosition, float now)
    {
        Mark mark = null;
        for (int i = 0; i < m_marks.Count; i++)
        {
            if (m_marks[i].obj != null && !m_marks[i].obj.activeSelf)
            {
                mark = m_marks[i];
                break;
            }
        }
        if (mark == null)
        {
            mark = new Mark();
            mark.obj = Object.Instantiate(m_template) as GameObject;
            mark.obj.name = m_template.name;
            Common.SetObjectAlllayer(mark.obj, DEFINE.TOUCHEFFECT);
            mark.obj.transform.parent = m_camera.transform;
            m_marks.Add(mark);
        }
        // Screen pixels from the centre of the screen.
        mark.obj.transform.localPosition = new Vector3(screenPosition.x - Screen.width / 2f, screenPosition.y - Screen.height / 2f, 0f);
        mark.obj.SetActive(false);
        mark.obj.SetActive(true);
        mark.endTime = now + EFFECT_TIME;
    }
}
