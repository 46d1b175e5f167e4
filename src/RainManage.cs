using UnityEngine;
using XLua;

/// <summary>
/// One kind of falling weather (rain or snow) of a scene: OpenRain loads its effect, which then
/// stays over the followed object (the player) until CloseRain. m_rainRange sets how wide the
/// effect spreads, m_density how many effect copies fall together (at least one) and m_speed how
/// fast they fall (the effect's height above the followed object is covered in one second at
/// that speed).
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class RainManage : MonoBehaviour
{
    public enum eRainRange
    {
        Small,
        Middle,
        Large,
    }

    public float m_density = 1f;
    public float m_speed = 10f;
    public eRainRange m_rainRange = eRainRange.Small;

    private bool m_open;
    private Transform m_follow;
    private Transform m_camera;
    private CObject[] m_effects = new CObject[0];

    public bool Open
    {
        get { return m_open; }
    }

    public void OpenRain(Transform follow, Transform cam, string effectPath)
    {
        CloseRain();
        m_open = true;
        ResetTransform(follow, cam);
        int count = Mathf.Max(1, Mathf.RoundToInt(m_density));
        m_effects = new CObject[count];
        for (int i = 0; i < count; i++)
        {
            CObject effect = new CObject(effectPath);
            effect.ObjectType = eObjectType.Particle;
            effect.IsMemoryFactory = true;
            effect.Layer = gameObject.layer;
            effect.CallBack = LoadEffectCompleted;
            effect.Args = new object[] { i };
            m_effects[i] = effect;
            effect.LoadObject();
        }
    }

    public void CloseRain()
    {
        m_open = false;
        for (int i = 0; i < m_effects.Length; i++)
        {
            m_effects[i].DestroyGameObject(eObjectDestroyType.Memory);
        }
        m_effects = new CObject[0];
    }

    public void ResetTransform(Transform follow, Transform cam)
    {
        m_follow = follow;
        m_camera = cam;
    }

    private void LoadEffectCompleted(GameObject o, params object[] args)
    {
        if (o == null)
        {
            return;
        }
        o.transform.parent = transform;
        float spread = RangeScale();
        o.transform.localScale = new Vector3(spread, 1f, spread);
        o.SetActive(m_open);
        Follow(o.transform, (int)args[0]);
    }

    private void Update()
    {
        if (!m_open)
        {
            return;
        }
        for (int i = 0; i < m_effects.Length; i++)
        {
            GameObject o = m_effects[i].GetObj();
            if (o != null)
            {
                Follow(o.transform, i);
            }
        }
    }

    // Each copy stands over the followed object, the copies spread around it, turned the way the
    // camera looks.
    private void Follow(Transform effect, int index)
    {
        Transform target = m_follow != null ? m_follow : m_camera;
        if (target == null)
        {
            return;
        }
        float spread = RangeScale();
        float angle = index * Mathf.PI * 2f / Mathf.Max(1, m_effects.Length);
        Vector3 offset = index == 0 ? Vector3.zero : new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * spread;
        effect.position = target.position + offset + Vector3.up * Mathf.Max(m_speed, 0f);
        if (m_camera != null)
        {
            effect.rotation = Quaternion.Euler(0f, m_camera.eulerAngles.y, 0f);
        }
    }

    private float RangeScale()
    {
        switch (m_rainRange)
        {
            case eRainRange.Large:
                return 3f;
            case eRainRange.Middle:
                return 2f;
            default:
                return 1f;
        }
    }
}
