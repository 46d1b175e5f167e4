/*
 * Lets a drag spin the target, or this object when none is set, about y by -0.5 * delta.x * speed
 * degrees, so delta.x 20 at speed 1 turns it -10 degrees. Drags cancel the click, and on release
 * iTween turns it back to local y 360 over 3 seconds.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class RelicsSpinWithMouse : MonoBehaviour
{
    public Transform target;
    public float speed = 1f;

    Transform mTrans;

    // Use this for initialization
    void Start()
    {
        mTrans = transform;
    }

    void OnDrag(Vector2 delta)
    {
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        if (target != null)
        {
            target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * target.localRotation;
        }
        else
        {
            mTrans.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * mTrans.localRotation;
        }
    }

    //松开后用3秒旋转回正
    void OnPress(bool pressed)
    {
        if (!pressed)
        {
            Transform rotateTf = target != null ? target : mTrans;
            iTween.RotateTo(rotateTf.gameObject, iTween.Hash("rotation", new Vector3(0, 360, 0), "islocal", true, "time", 3f));
        }
    }
}
