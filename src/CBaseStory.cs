using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// One step of a story being played (a row of the story table, CSceneStoryLoader): it waits its
/// delay, then plays for its time. A dialogue step (TALK) shows its lines (ids of the dialogue
/// table) one after another in the dialogue window and lasts until the last one is tapped away.
/// When a step ends it starts the triggers it names. IsInGameStory is true while any story plays.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CBaseStory
{
    private enum eStepState
    {
        Wait,
        Play,
        Done,
    }

    private CSceneStoryLoader m_info;
    private Timer m_timer = new Timer();
    private eStepState m_state = eStepState.Wait;
    private List<string> m_lines;
    private int m_line;
    private bool m_lineShown;
    private bool m_opening;

    public static bool IsInGameStory { get; set; }

    public CBaseStory(CSceneStoryLoader info)
    {
        m_info = info;
        m_timer.SetTimer(info.GetDelayTime());
    }

    public CSceneStoryLoader Info
    {
        get { return m_info; }
    }

    public bool IsDone
    {
        get { return m_state == eStepState.Done; }
    }

    public void Update()
    {
        switch (m_state)
        {
            case eStepState.Wait:
                if (m_timer.IsExpired())
                {
                    Begin();
                }
                break;
            case eStepState.Play:
                if (m_info.GetStoryType() == eCameraStoryType.TALK ? UpdateTalk() : m_timer.IsExpired())
                {
                    Finish();
                }
                break;
        }
    }

    /// <summary>
    /// Ends the step at once; a dialogue still on screen is closed.
    /// </summary>
    public void Stop()
    {
        if (m_state == eStepState.Play && m_info.GetStoryType() == eCameraStoryType.TALK)
        {
            SingletonObject<TaskMediator>.GetInst().Close();
        }
        m_state = eStepState.Done;
    }

    private void Begin()
    {
        m_state = eStepState.Play;
        m_timer.SetTimer(m_info.GetLastTime());
        if (m_info.GetStoryType() == eCameraStoryType.TALK)
        {
            m_lines = m_info.GetExtraArgToSingleList();
            m_line = 0;
            m_lineShown = false;
        }
    }

    // true once every line has been shown and closed
    private bool UpdateTalk()
    {
        TaskMediator dialogue = SingletonObject<TaskMediator>.GetInst();
        if (m_lineShown)
        {
            if (dialogue.IsOpen)
            {
                return false;
            }
            m_lineShown = false;
            m_line++;
        }
        while (m_line < m_lines.Count)
        {
            uint talkID;
            CTalkContentLoader talk = uint.TryParse(m_lines[m_line], out talkID)
                ? SingletonObject<CStaticDownload<CTalkContentLoader>>.GetInst().GetStaticInfo(talkID) : null;
            if (talk == null)
            {
                m_line++;
                continue;
            }
            if (!dialogue.IsOpen)
            {
                // the window may still be loading; the line is shown once it is open
                if (!m_opening)
                {
                    m_opening = true;
                    dialogue.Open();
                }
                if (!dialogue.IsOpen)
                {
                    return false;
                }
            }
            m_opening = false;
            dialogue.InitPanel(talk.GetNpcID(), talk.GetTalkText(), string.Empty, eDialogType.Normal, true);
            m_lineShown = true;
            return false;
        }
        return true;
    }

    private void Finish()
    {
        m_state = eStepState.Done;
        List<uint> triggers = m_info.GetTirgger();
        List<uint> ids = new List<uint>();
        for (int i = 0; i < triggers.Count; i++)
        {
            if (triggers[i] != 0)
            {
                ids.Add(triggers[i]);
            }
        }
        if (ids.Count > 0)
        {
            SingletonObject<TriggerManager>.GetInst().ActiveTriggers(ids);
        }
    }
}
