using System;
using System.Collections.Generic;
using XLua;

/// <summary>
/// Runs the loading in progress (the start-up tables, a scene change) as a list of steps. Update
/// runs the next step once LoadHelp has nothing left in loading, so each step finds what the
/// steps before it loaded; a step's process (0 to 1) is the progress the loading screen shows
/// once it has run. Starting a new loading drops the old one, and so does Release, which
/// ClientMain calls on every change to a state other than LOADING.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CLoadingManager
{
    private List<stSceneStep> m_steps = new List<stSceneStep>();
    private int m_next;
    private float m_progress;

    /// <summary>
    /// Starts a new loading; with bShowLoading the game goes to the LOADING state, which closes
    /// the windows and shows the loading screen.
    /// </summary>
    public void StartLoading(bool bShowLoading)
    {
        m_steps.Clear();
        m_next = 0;
        m_progress = 0f;
        if (bShowLoading)
        {
            SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.LOADING);
        }
    }

    public void AddStep(float process, SceneLoadingCallback callback)
    {
        stSceneStep step = new stSceneStep();
        step.process = process;
        step.callback = callback;
        m_steps.Add(step);
    }

    public void Update()
    {
        SingletonObject<CUILoading>.GetInst().Update();

        while (m_next < m_steps.Count && !LoadHelp.IsSomethingInLoading())
        {
            stSceneStep step = m_steps[m_next];
            m_next++;
            m_progress = step.process;
            if (m_next == m_steps.Count)
            {
                // the last step may start the next loading itself
                m_steps.Clear();
                m_next = 0;
            }
            if (step.callback == null)
            {
                continue;
            }
            try
            {
                step.callback();
            }
            catch (Exception e)
            {
                MyLog.LogError("loading step failed: " + e);
            }
        }
    }

    public float GetProgress()
    {
        return m_progress;
    }

    public void Release()
    {
        m_steps.Clear();
        m_next = 0;
        m_progress = 0f;
    }
}
