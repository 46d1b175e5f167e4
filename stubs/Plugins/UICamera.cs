// Stand-in for NGUI's UICamera (the event system: touch state, Notify, and the click path, which the
// host part drives through SimulateClick) and UIEventListener (delegates called from those events).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always }

    public class MouseOrTouch
    {
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public Vector2 totalDelta = Vector2.zero;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    public LayerMask eventReceiverMask = -1;
    public bool allowMultiTouch = true;

    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static int currentTouchID = -1;
    public static GameObject hoveredObject;

    // Sends the message to every script on the object, if it is active.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // There is no physics: nothing is ever under the pointer.
    public static bool Raycast(Vector3 inPos, out RaycastHit hit)
    {
        hit = new RaycastHit();
        return false;
    }

    // A mouse click on `target` as NGUI delivers it: OnPress(true), OnPress(false) to whatever is
    // pressed by then, and OnClick unless a handler cancelled the click. False if nothing could be clicked.
    public static bool SimulateClick(GameObject target)
    {
        if (target == null || !target.activeInHierarchy) return false;
        MouseOrTouch touch = new MouseOrTouch { current = target, pressed = target };
        currentTouch = touch;
        currentTouchID = -1;
        hoveredObject = target;
        Notify(target, "OnPress", true);
        Notify(touch.pressed, "OnPress", false);
        if (touch.clickNotification != ClickNotification.None && touch.pressed == target)
            Notify(target, "OnClick", null);
        touch.pressed = null;
        return true;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
