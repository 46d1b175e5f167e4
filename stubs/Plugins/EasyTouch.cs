// Stand-in for the EasyTouch plug-in: its settings and the touch events, which the host part raises
// through RaiseTouch and RaiseSwipe (there is no touch screen).
using UnityEngine;

public static class EasyTouch
{
    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;
    public static event TouchDownHandler On_TouchDown;
    public static event TouchUpHandler On_TouchUp;

    static bool sEnabled = true;
    // Kept as set; only single taps are raised here and nothing is picked, so nothing reads them.
    static bool sTwoFingers = true;
    static Camera sCamera;

    public static void SetEnabled(bool enable) { sEnabled = enable; }
    public static void SetEnable2FingersGesture(bool enable) { sTwoFingers = enable; }
    public static void SetCamera(Camera cam) { sCamera = cam; }

    // A tap at a screen position: the mouse button for Input's readers, and On_TouchStart,
    // On_TouchDown, On_TouchUp while EasyTouch is enabled. Nothing is picked (there is no physics).
    public static void RaiseTouch(Vector2 position)
    {
        Input.Tap(position);
        if (!sEnabled) return;
        Gesture g = new Gesture { position = position, pickObject = null };
        if (On_TouchStart != null) On_TouchStart(g);
        if (On_TouchDown != null) On_TouchDown(g);
        if (On_TouchUp != null) On_TouchUp(g);
    }

    // A swipe: the thumb down at one screen position (On_TouchStart, On_TouchDown there) and up at
    // another (On_TouchUp).
    public static void RaiseSwipe(Vector2 from, Vector2 to)
    {
        Input.Tap(from);
        if (!sEnabled) return;
        Gesture g = new Gesture { position = from, pickObject = null };
        if (On_TouchStart != null) On_TouchStart(g);
        if (On_TouchDown != null) On_TouchDown(g);
        if (On_TouchUp != null) On_TouchUp(new Gesture { position = to, pickObject = null });
    }
}

public class Gesture
{
    public Vector2 position;
    public GameObject pickObject;
}
