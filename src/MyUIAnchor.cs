using UnityEngine;

/// <summary>
/// Keeps its object at one of nine points of the screen (a corner, the middle of an edge or the
/// centre). UIManager gives every 2D rig camera one child per Anchor, named after it, and panels
/// are parented to the child their panel-table row names by index (column 3).
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class MyUIAnchor : MonoBehaviour
{
    /// <summary>
    /// In the order of NGUI's UIAnchor.Side, which the panel table's anchor column indexes:
    /// BottomLeft 0, Left 1, TopLeft 2, Top 3, TopRight 4, Right 5, BottomRight 6, Bottom 7,
    /// Center 8.
    /// </summary>
    public enum Anchor
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Anchor anchor = Anchor.Center;
    /// <summary>
    /// The rig whose screen area the anchor follows; when unset, the camera that draws the anchor
    /// is used.
    /// </summary>
    public AnchorCamera MyAnchorCamera;

    private Camera m_drawCamera;
    private Rect m_lastRect;
    private bool m_placed;

    void Start()
    {
        Place();
    }

    void Update()
    {
        // Only a changed screen area moves the anchor again.
        if (!m_placed || ScreenRect != m_lastRect)
        {
            Place();
        }
    }

    private Rect ScreenRect
    {
        get
        {
            Camera rectCamera = MyAnchorCamera != null ? MyAnchorCamera.GetComponent<Camera>() : DrawCamera;
            return rectCamera != null ? rectCamera.pixelRect : new Rect(0f, 0f, Screen.width, Screen.height);
        }
    }

    private Camera DrawCamera
    {
        get
        {
            if (m_drawCamera == null)
            {
                m_drawCamera = NGUITools.FindInParents<Camera>(transform);
            }
            return m_drawCamera;
        }
    }

    /// <summary>
    /// The anchor's point of the screen area, as a fraction of its width and height.
    /// </summary>
    private static Vector2 ScreenFraction(Anchor side)
    {
        switch (side)
        {
            case Anchor.BottomLeft: return new Vector2(0f, 0f);
            case Anchor.Left: return new Vector2(0f, 0.5f);
            case Anchor.TopLeft: return new Vector2(0f, 1f);
            case Anchor.Top: return new Vector2(0.5f, 1f);
            case Anchor.TopRight: return new Vector2(1f, 1f);
            case Anchor.Right: return new Vector2(1f, 0.5f);
            case Anchor.BottomRight: return new Vector2(1f, 0f);
            case Anchor.Bottom: return new Vector2(0.5f, 0f);
            default: return new Vector2(0.5f, 0.5f);
        }
    }

    private void Place()
    {
        Camera cam = DrawCamera;
        if (cam == null)
        {
            return;
        }
        Rect rect = ScreenRect;
        m_lastRect = rect;
        m_placed = true;
        Vector2 f = ScreenFraction(anchor);
        // Projected at the anchor's own depth in front of the camera, so it keeps that depth; only
        // x and y of its local position change.
        float depth = cam.transform.InverseTransformPoint(transform.position).z;
        Vector3 world = cam.ScreenToWorldPoint(new Vector3(rect.x + f.x * rect.width, rect.y + f.y * rect.height, depth));
        Transform parent = transform.parent;
        Vector3 local = parent != null ? parent.InverseTransformPoint(world) : world;
        transform.localPosition = new Vector3(local.x, local.y, transform.localPosition.z);
    }
}
