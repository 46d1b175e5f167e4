using System.Collections.Generic;
using XLua;

/// <summary>
/// Keeps the models shown inside windows (StageLoading and its kinds) acting: ClientMain ticks it
/// every frame, and it ticks the animator of each stage put up (Add) until it is taken down
/// (Remove), so their actions end and run their callbacks as a scene's models do.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class RenderAvatarMgr : SingletonObject<RenderAvatarMgr>
{
    private List<StageLoading> m_stages = new List<StageLoading>();

    public void Add(StageLoading stage)
    {
        if (stage != null && !m_stages.Contains(stage))
        {
            m_stages.Add(stage);
        }
    }

    public void Remove(StageLoading stage)
    {
        m_stages.Remove(stage);
    }

    public void Update()
    {
        for (int i = 0; i < m_stages.Count; i++)
        {
            CAnimator animator = m_stages[i].myAnimator;
            if (animator != null)
            {
                animator.Update();
            }
        }
    }
}
