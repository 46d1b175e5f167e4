using UnityEngine;
using XLua;

/// <summary>
/// On the camera of the chapter map: dragging a finger across the map pans the camera over the
/// ground (the map follows the finger), kept inside the box set by SetBounds. Touches that start
/// on the interface are left to it.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class EasyDragCamera : MonoBehaviour
{
    // World units the camera pans per screen pixel dragged.
    private const float UNITS_PER_PIXEL = 0.05f;

    private bool m_hasBounds;
    private Vector3 m_min;
    private Vector3 m_max;
    private bool m_dragging;
    private Vector2 m_lastPosition;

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

    /// <summary>
    /// The camera's x and z stay within center +- size / 2 (height is free).
    /// </summary>
    public void SetBounds(Vector3 center, Vector3 size)
    {
        m_min = new Vector3(center.x - size.x / 2f, 0f, center.z - size.z / 2f);
        m_max = new Vector3(center.x + size.x / 2f, 0f, center.z + size.z / 2f);
        m_hasBounds = true;
        Clamp();
    }

    private void On_TouchStart(Gesture gesture)
    {
        m_dragging = !SingletonObject<UIManager>.GetInst().MouseInNGUI();
        m_lastPosition = gesture.position;
    }

    private void On_TouchDown(Gesture gesture)
    {
        if (!m_dragging)
        {
            return;
        }
        Vector2 delta = gesture.position - m_lastPosition;
        m_lastPosition = gesture.position;
        if (delta.x == 0f && delta.y == 0f)
        {
            return;
        }
        // The screen's right and up, laid flat on the ground.
        Vector3 right = transform.right;
        right.y = 0f;
        Vector3 forward = transform.forward;
        forward.y = 0f;
        Vector3 move = right.normalized * delta.x + forward.normalized * delta.y;
        transform.position -= move * UNITS_PER_PIXEL;
        Clamp();
    }

    private void On_TouchUp(Gesture gesture)
    {
        m_dragging = false;
    }

    private void Clamp()
    {
        if (!m_hasBounds)
        {
            return;
        }
        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(pos.x, m_min.x, m_max.x);
        pos.z = Mathf.Clamp(pos.z, m_min.z, m_max.z);
        transform.position = pos;
    }
}
