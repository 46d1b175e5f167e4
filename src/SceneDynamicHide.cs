/*
 * Pauses the legacy Animation and particle emission on this object while its renderer is seen by
 * no camera, and resumes both when it becomes visible again.
 */
using UnityEngine;
using XLua;
/// <summary>
/// 场景动态隐藏,当不在摄像机范围里面就会停止这个对象身上的动画播放
/// </summary>
[LuaCallCSharp]
[Hotfix]
public class SceneDynamicHide : MonoBehaviour
{
    private Animation m_animation;
    private ParticleSystem m_ps;

    void Awake()
    {
        m_animation = GetComponent<Animation>();
        m_ps = GetComponent<ParticleSystem>();
    }

    private void OnBecameVisible()
    {
        SetAniEnable(true);
    }

    private void OnBecameInvisible()
    {
        SetAniEnable(false);
    }

    private void SetAniEnable(bool enable)
    {
 
        if (m_animation != null)
        {
            m_animation.enabled = enable;
        }
 
        if (m_ps != null)
        {
            // Only new emission stops; particles already alive keep simulating.
            m_ps.enableEmission = enable;
        }
    }
}
