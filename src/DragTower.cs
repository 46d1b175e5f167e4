using UnityEngine;
using XLua;

/// <summary>
/// Dragging the object this sits on (the tower picture of the tower screen) moves target (the
/// camera of the tower stage). dragMovement scales the drag per axis: a drag over the full screen
/// height moves the target dragMovement.y units. With restrictWithinPanel the target stays within
/// the height of the stage it looks at (the other objects under the same root); with
/// MomentumAndSpring it glides on after release and springs back inside.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class DragTower : MonoBehaviour
{
    public enum DragEffect
    {
        MomentumAndSpring,
    }

    public Transform target;
    public Vector3 dragMovement = Vector3.one;
    public bool restrictWithinPanel = false;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;

    // Per second: how fast the glide dies down and how fast the target springs back.
    private const float MOMENTUM_DAMPING = 9f;
    private const float SPRING_STRENGTH = 13f;

    private bool m_pressed;
    private Vector3 m_momentum = Vector3.zero;
    private bool m_hasRange;
    private float m_minY;
    private float m_maxY;

    void OnPress(bool pressed)
    {
        if (target == null)
        {
            return;
        }
        m_pressed = pressed;
        if (pressed)
        {
            m_momentum = Vector3.zero;
            m_hasRange = restrictWithinPanel && FindRange(out m_minY, out m_maxY);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!m_pressed || target == null)
        {
            return;
        }
        float height = Mathf.Max(1, Screen.height);
        Vector3 offset = new Vector3(delta.x / height * dragMovement.x, delta.y / height * dragMovement.y, 0f);
        target.position += offset;
        // The glide carries on at the speed of the last drag step.
        float dt = Mathf.Max(Time.deltaTime, 0.001f);
        m_momentum = offset / dt;
        Restrict(true);
    }

    void Update()
    {
        if (m_pressed || target == null)
        {
            return;
        }
        float dt = Time.deltaTime;
        if (m_momentum != Vector3.zero)
        {
            target.position += m_momentum * dt;
            m_momentum *= 1f - Mathf.Clamp01(MOMENTUM_DAMPING * dt);
            if (m_momentum.magnitude < 0.01f)
            {
                m_momentum = Vector3.zero;
            }
        }
        Restrict(false);
    }

    // Brings the target back into the stage's height: at once while dragging, by a spring after.
    private void Restrict(bool instant)
    {
        if (!m_hasRange)
        {
            return;
        }
        Vector3 pos = target.position;
        float y = Mathf.Clamp(pos.y, m_minY, m_maxY);
        if (y == pos.y)
        {
            return;
        }
        m_momentum = Vector3.zero;
        pos.y = instant ? y : Mathf.Lerp(pos.y, y, SPRING_STRENGTH * Time.deltaTime);
        target.position = pos;
    }

    // Lowest and highest object of the target's stage, the target's own objects left out.
    private bool FindRange(out float min, out float max)
    {
        min = float.MaxValue;
        max = float.MinValue;
        Transform[] all = target.root.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < all.Length; i++)
        {
            Transform t = all[i];
            if (t == target.root || IsUnder(t, target))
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
