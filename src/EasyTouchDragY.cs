using UnityEngine;
using XLua;

/// <summary>
/// On the arena camera: dragging up and down moves the camera along y over the models of the
/// arena stage (what it carries moves along), kept between the lowest and highest of them.
/// Touches that start on the interface are left to it.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class EasyTouchDragY : MonoBehaviour
{
    // World units the camera moves per screen pixel dragged.
    private const float UNITS_PER_PIXEL = 0.02f;

    private bool m_dragging;
    private Vector2 m_lastPosition;
    private bool m_hasRange;
    private float m_minY;
    private float m_maxY;

    void OnEnable()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
    }

    void OnDisable()
    {
        Unsubscribe();
    }

    void OnDestroy()
    {
        Unsubscribe();
    }

    private void Unsubscribe()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
    }

    private void On_TouchStart(Gesture gesture)
    {
        m_dragging = !SingletonObject<UIManager>.GetInst().MouseInNGUI();
        m_lastPosition = gesture.position;
        if (m_dragging)
        {
            m_hasRange = FindRange(out m_minY, out m_maxY);
        }
    }

    private void On_TouchDown(Gesture gesture)
    {
        if (!m_dragging)
        {
            return;
        }
        float dy = gesture.position.y - m_lastPosition.y;
        m_lastPosition = gesture.position;
        if (dy == 0f)
        {
            return;
        }
        // The stage follows the finger, so the camera moves the other way.
        Vector3 pos = transform.position;
        pos.y -= dy * UNITS_PER_PIXEL;
        if (m_hasRange)
        {
            pos.y = Mathf.Clamp(pos.y, m_minY, m_maxY);
        }
        transform.position = pos;
    }

    private void On_TouchUp(Gesture gesture)
    {
        m_dragging = false;
    }

    // Lowest and highest object of the camera's stage, the camera's own objects left out.
    private bool FindRange(out float min, out float max)
    {
        min = float.MaxValue;
        max = float.MinValue;
        Transform root = transform.root;
        Transform[] all = root.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < all.Length; i++)
        {
            Transform t = all[i];
            if (t == root || IsUnder(t, transform))
            {
                continue;
            }
            min = Mathf.Min(min, t.position.y);
            max = Mathf.Max(max, t.position.y);
        }
        return min <= max;
    }

    private static bool IsUnder(Transform t, Transform ancestor)
    {
        for (; t != null; t = t.parent)
        {
            if (t == ancestor)
            {
                return true;
            }
        }
        return false;
    }
}
