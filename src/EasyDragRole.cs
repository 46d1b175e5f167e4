using UnityEngine;
using XLua;

/// <summary>
/// On the stage of the role selection: a sideways swipe turns the stage to the next role, as the
/// arrow buttons do (a swipe to the left brings the role on the right to the front).
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class EasyDragRole : MonoBehaviour
{
    // The shortest swipe, in screen pixels, that turns the stage.
    private const float MIN_SWIPE = 50f;

    private bool m_touching;
    private Vector2 m_startPosition;

    void OnEnable()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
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
        EasyTouch.On_TouchUp -= On_TouchUp;
    }

    private void On_TouchStart(Gesture gesture)
    {
        m_touching = !SingletonObject<UIManager>.GetInst().MouseInNGUI();
        m_startPosition = gesture.position;
    }

    private void On_TouchUp(Gesture gesture)
    {
        if (!m_touching)
        {
            return;
        }
        m_touching = false;
        float dx = gesture.position.x - m_startPosition.x;
        if (Mathf.Abs(dx) < MIN_SWIPE)
        {
            return;
        }
        // TweenRotationLeft turns the stage +90 degrees, which carries the front role to the left.
        if (dx < 0f)
        {
            SingletonObject<LoginScene>.GetInst().TweenRotationLeft();
        }
        else
        {
            SingletonObject<LoginScene>.GetInst().TweenRotationRight();
        }
    }
}
