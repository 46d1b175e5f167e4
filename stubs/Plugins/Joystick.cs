// Stand-in for the NGUI joystick script of the game's battle screen: dragging it sets the static
// direction x, y (-1..1); releasing it centres it and raises count to 1 for the player to consume.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public static float x;
    public static float y;
    public static int count;

    public float radius = 60f;

    Vector2 mOffset;
    bool mHeld;

    void OnPress(bool pressed)
    {
        if (!enabled) return;
        if (pressed)
        {
            mHeld = true;
            mOffset = Vector2.zero;
        }
        else reset();
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabled || !mHeld) return;
        mOffset += delta;
        if (mOffset.magnitude > radius) mOffset *= radius / mOffset.magnitude;
        x = mOffset.x / radius;
        y = mOffset.y / radius;
    }

    public void reset()
    {
        if (mHeld || x != 0f || y != 0f) count = 1;
        mHeld = false;
        mOffset = Vector2.zero;
        x = 0f;
        y = 0f;
    }
}
