using UnityEngine;

/// <summary>
/// Sits on a UI rig's camera and relates the design size of the UI (suitableUI_width x
/// suitableUI_height, 1136 x 640) to the real screen.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class AnchorCamera : MonoBehaviour
{
    public enum AnchorModel
    {
        // The design height fills the screen height; the width follows the screen's aspect.
        Tall,
    }

    public AnchorModel Model = AnchorModel.Tall;
    public float suitableUI_width = 1136f;
    public float suitableUI_height = 640f;
    /// <summary>
    /// True when the camera renders an NGUI tree (under a UIRoot), where sizes are in the camera's
    /// world units; otherwise a world unit is a screen pixel.
    /// </summary>
    public bool isNGUIHierarchy = true;

    private Camera m_camera;

    private Camera MyCamera
    {
        get
        {
            if (m_camera == null)
            {
                m_camera = GetComponent<Camera>();
            }
            return m_camera;
        }
    }

    private Rect ScreenRect
    {
        get
        {
            return MyCamera != null ? MyCamera.pixelRect : new Rect(0f, 0f, Screen.width, Screen.height);
        }
    }

    /// <summary>
    /// Screen pixels per design unit: 1.5 when a 640-high design fills a 960-pixel screen.
    /// </summary>
    public float resolutionScale
    {
        get
        {
            switch (Model)
            {
                case AnchorModel.Tall:
                default:
                    return suitableUI_height > 0f ? ScreenRect.height / suitableUI_height : 1f;
            }
        }
    }

    /// <summary>
    /// Width and height of the whole screen in world units at this camera (z is 0), e.g. for a
    /// full-screen collider once WorldScaleToLoaclScale has brought it into the collider's space.
    /// </summary>
    public Vector3 GetFullScreenScale()
    {
        Rect rect = ScreenRect;
        Camera cam = MyCamera;
        if (!isNGUIHierarchy || cam == null)
        {
            return new Vector3(rect.width, rect.height, 0f);
        }
        float aspect = rect.height > 0f ? rect.width / rect.height : 1f;
        // An orthographic camera sees 2 * orthographicSize; a perspective one is measured one unit
        // in front of it.
        float height = cam.orthographic
            ? 2f * cam.orthographicSize
            : 2f * (float)System.Math.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        return new Vector3(height * aspect, height, 0f);
    }

    /// <summary>
    /// A world-space size expressed in the local space of parent (divided by its accumulated scale).
    /// </summary>
    public Vector3 WorldScaleToLoaclScale(Transform parent, Vector3 worldScale)
    {
        Vector3 scale = Vector3.one;
        for (Transform t = parent; t != null; t = t.parent)
        {
            Vector3 s = t.localScale;
            scale = new Vector3(scale.x * s.x, scale.y * s.y, scale.z * s.z);
        }
        return new Vector3(scale.x != 0f ? worldScale.x / scale.x : 0f,
                           scale.y != 0f ? worldScale.y / scale.y : 0f,
                           scale.z != 0f ? worldScale.z / scale.z : 0f);
    }
}
