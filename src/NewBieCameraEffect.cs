using UnityEngine;
using XLua;

/// <summary>
/// The veil a newbie guide step lays over the screen of a camera, leaving a hole over the button
/// the step points at. The hole is the button's collider rectangle on screen, sized by scale and
/// moved by offset (screen pixels); the veil has the given colour.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class NewBieCameraEffect
{
    // Just in front of the near plane, so the veil covers the whole view.
    private const float VEIL_DISTANCE = 0.01f;

    private GameObject m_veil;

    public NewBieCameraEffect(Camera camera, Vector2 scale, Vector2 offset, Color color, CButton target)
    {
        if (camera == null)
        {
            MyLog.LogError("NewBieCameraEffect: no camera");
            return;
        }
        m_veil = GameObject.CreatePrimitive(PrimitiveType.Quad);
        m_veil.name = "NewBieCameraEffect";
        Collider collider = m_veil.GetComponent<Collider>();
        if (collider != null)
        {
            // The veil shows; it must not take the touches meant for the button.
            Object.Destroy(collider);
        }
        m_veil.layer = camera.gameObject.layer;
        Transform veil = m_veil.transform;
        veil.parent = camera.transform;
        float distance = camera.nearClipPlane + VEIL_DISTANCE;
        Vector3 bottomLeft = camera.ScreenToWorldPoint(new Vector3(0f, 0f, distance));
        Vector3 topRight = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, distance));
        Vector3 localBottomLeft = camera.transform.InverseTransformPoint(bottomLeft);
        Vector3 localTopRight = camera.transform.InverseTransformPoint(topRight);
        veil.localPosition = (localBottomLeft + localTopRight) * 0.5f;
        veil.localRotation = Quaternion.identity;
        veil.localScale = new Vector3(Mathf.Abs(localTopRight.x - localBottomLeft.x), Mathf.Abs(localTopRight.y - localBottomLeft.y), 1f);

        Material material = new Material(DynamicShader.GetShader(DEFINE.SHADER_VERTLIT_FULL_SCREEN));
        material.color = color;
        material.SetVector("_Hole", HoleRect(camera, scale, offset, target));
        Renderer renderer = m_veil.GetComponent<Renderer>();
        if (renderer != null)
        {
            renderer.material = material;
        }
    }

    /// <summary>
    /// Takes the veil away.
    /// </summary>
    public void Release()
    {
        if (m_veil != null)
        {
            Object.Destroy(m_veil);
            m_veil = null;
        }
    }

    // The hole as (x, y, width, height) in screen pixels, from the bottom left.
    private static Vector4 HoleRect(Camera camera, Vector2 scale, Vector2 offset, CButton target)
    {
        if (target == null || target.ElementObj == null)
        {
            return new Vector4(0f, 0f, 0f, 0f);
        }
        Transform button = target.ElementObj.transform;
        Vector3 size = Vector3.zero;
        BoxCollider box = target.ElementObj.GetComponent<BoxCollider>();
        if (box != null)
        {
            size = box.size;
        }
        Vector3 centre = camera.WorldToScreenPoint(button.position);
        Vector3 corner = camera.WorldToScreenPoint(button.TransformPoint(size * 0.5f));
        float width = Mathf.Abs(corner.x - centre.x) * 2f * scale.x;
        float height = Mathf.Abs(corner.y - centre.y) * 2f * scale.y;
        return new Vector4(centre.x + offset.x - width / 2f, centre.y + offset.y - height / 2f, width, height);
    }
}
