using System;
using System.Collections.Generic;
using XLua;

/// <summary>
/// Plays the stories of the story table: a story starts at its first step, and each step that
/// ends starts the steps it names next, until a step marked as the end finishes or no step is
/// left. Then the callbacks given with the story run. A story started while another plays runs
/// alongside it and ends with it.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CStoryManage
{
    private List<CBaseStory> m_steps = new List<CBaseStory>();
    private List<SceneLoadingCallback> m_callbacks = new List<SceneLoadingCallback>();

    public void Init()
    {
        StopAll();
        m_callbacks.Clear();
    }

    public void SetInitStoryEffect(uint storyID, SceneLoadingCallback callback = null)
    {
        if (callback != null)
        {
            m_callbacks.Add(callback);
        }
        if (!StartStep(storyID) && m_steps.Count == 0)
        {
            // nothing to play: whoever waits for the story goes on at once
            End();
        }
    }

    public void Update()
    {
        if (m_steps.Count == 0)
        {
            return;
        }
        CBaseStory[] steps = m_steps.ToArray();
        for (int i = 0; i < steps.Length; i++)
        {
            CBaseStory step = steps[i];
            step.Update();
            if (!step.IsDone)
            {
                continue;
            }
            m_steps.Remove(step);
            if (step.Info.GetEndStory())
            {
                StopAll();
                break;
            }
            List<uint> next = step.Info.GetNextStoryEffect();
            for (int n = 0; n < next.Count; n++)
            {
                StartStep(next[n]);
            }
        }
        if (m_steps.Count == 0)
        {
            End();
        }
    }

    /// <summary>
    /// Skips the rest of the story playing now.
    /// </summary>
    public void Jump()
    {
        if (m_steps.Count == 0)
        {
            return;
        }
        StopAll();
        End();
    }

    /// <summary>
    /// Called when a scene is entered: a story left over from the scene before is dropped, and so
    /// is what was waiting for it.
    /// </summary>
    public void CheckState()
    {
        StopAll();
        m_callbacks.Clear();
        CBaseStory.IsInGameStory = false;
    }

    private bool StartStep(uint storyID)
    {
        if (storyID == 0)
        {
            return false;
        }
        CSceneStoryLoader info = SingletonObject<CStaticDownload<CSceneStoryLoader>>.GetInst().GetStaticInfo(storyID);
        if (info == null)
        {
            MyLog.LogError("CStoryManage: no story " + storyID);
            return false;
        }
        m_steps.Add(new CBaseStory(info));
        CBaseStory.IsInGameStory = true;
        return true;
    }

    private void StopAll()
    {
        for (int i = 0; i < m_steps.Count; i++)
        {
            m_steps[i].Stop();
        }
        m_steps.Clear();
    }

    private void End()
    {
        CBaseStory.IsInGameStory = false;
        SceneLoadingCallback[] callbacks = m_callbacks.ToArray();
        m_callbacks.Clear();
        for (int i = 0; i < callbacks.Length; i++)
        {
            try
            {
                callbacks[i]();
            }
            catch (Exception e)
            {
                MyLog.LogError("story callback failed: " + e);
            }
        }
    }
}
