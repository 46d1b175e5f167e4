/*
 * Runs delayed callbacks keyed by ids from AddCallBack. Each manager Update first applies a
 * pending clear, then removes ids queued for destruction, then updates every callback; a callback
 * whose delay has passed queues its event and its own id, and the queued events are invoked at the
 * end of the same Update. Removal waits for the next Update because callbacks report themselves
 * while the dictionary is being enumerated.
 */
using System;
using System.Collections.Generic;
using XLua;
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class stCallBackEvent
{
    public RegisterEvent m_event;
    public object[] m_args;
    /// <summary>
    /// Set once the event has been invoked so it runs only once.
    /// </summary>
    public bool bDoIt;
}


[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class UnityCallBack
{
    uint m_dwCallBackID;
    float m_fStartTime;
    float m_fLastTime;
    RegisterEvent m_event;
    object[] m_args;
    bool m_bFinish;

    public UnityCallBack(uint dwCallBackID, float fTime, RegisterEvent eve, params object[] args)
    {
        m_dwCallBackID = dwCallBackID;
        m_fLastTime = fTime;
        // The delay is measured from TimerEx.CurTime at construction.
        m_fStartTime = TimerEx.CurTime;
        m_event = eve;
        m_args = args;
        m_bFinish = false;
    }

    public RegisterEvent GetEvent()
    {
        return m_event;
    }

    public void Update()
    {
        if (m_bFinish)
            return;

        // Delay 1.5 created at CurTime 10 fires on the first Update with CurTime at 11.5 or later,
        // then never again.
        if (TimerEx.CurTime - m_fStartTime >= m_fLastTime)
        {
            m_bFinish = true;

            stCallBackEvent e = new stCallBackEvent();
            e.m_event = m_event;
            e.m_args = m_args;
            e.bDoIt = false;

            // Removing itself directly would change the dictionary the manager is enumerating, so
            // the removal is queued instead.
            SingletonObject<UnityCallBackManager>.GetInst().AddEventList(e);
            SingletonObject<UnityCallBackManager>.GetInst().AddDestroyList(m_dwCallBackID);
        }
    }
}

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class UnityCallBackManager : SingletonObject<UnityCallBackManager>
{
    bool m_bClear;
    uint m_uiCurrIndex;

    Dictionary<uint, UnityCallBack> m_CallBackDict = new Dictionary<uint, UnityCallBack>();
    List<uint> m_DestroyList = new List<uint>();
    List<stCallBackEvent> m_EventList = new List<stCallBackEvent>();



    //--------------------------------------------- private method start --------------------------------------------

    private uint GetEmptyIndex()
    {
        // Ids count up from 1.
        m_uiCurrIndex++;
        return m_uiCurrIndex;
    }

    //---------------------------------------------- private method end ---------------------------------------------


    //--------------------------------------------- public method start ---------------------------------------------

    public uint AddCallBack(float fTime, RegisterEvent eve, params object[] args)
    {
        uint dwIndex = GetEmptyIndex();

        UnityCallBack timer = new UnityCallBack(dwIndex, fTime, eve, args);

        if (!m_CallBackDict.ContainsKey(dwIndex))
        {
            m_CallBackDict.Add(dwIndex, timer);
        }

        return dwIndex;
    }

    public void RemoveCallBack(uint dwIndex)
    {
        if (m_CallBackDict.ContainsKey(dwIndex))
        {
            m_CallBackDict.Remove(dwIndex);
        }
    }

    public void ClearCallBack()
    {
        // The clear is applied on the next Update, which discards all callbacks and queued events
        // and returns without running any that frame.
        m_bClear = true;
    }

    public void AddDestroyList(uint dwIndex)
    {
        if (!m_DestroyList.Contains(dwIndex))
        {
            m_DestroyList.Add(dwIndex);
        }
    }

    public void AddEventList(stCallBackEvent eve)
    {
        if (!m_EventList.Contains(eve))
        {
            m_EventList.Add(eve);
        }
    }
    //---------------------------------------------- public method end ----------------------------------------------


    
    public void Release()
    {
        m_CallBackDict.Clear();
        m_DestroyList.Clear();
        m_EventList.Clear();
    }

    public void Update()
    {
        if (m_bClear)
        {
            Release();
            m_bClear = false;
            return;
        }

        // These ids were queued by callbacks that fired during the previous Update.
        int nDestroySum = m_DestroyList.Count;

        if (nDestroySum > 0)
        {
            for (int i = 0; i < nDestroySum; i++)
                RemoveCallBack(m_DestroyList[i]);

            m_DestroyList.Clear();
        }

        if (m_CallBackDict.Count > 0)
        {
            foreach (var kv in m_CallBackDict)
                kv.Value.Update();
        }


        // 处理callback
        nDestroySum = m_EventList.Count;
        if (nDestroySum > 0)
        {
            for (int i = 0; i < nDestroySum; i++)
            {
                if (!m_EventList[i].bDoIt)
                {
                    m_EventList[i].m_event(m_EventList[i].m_args);
                    m_EventList[i].bDoIt = true;
                }
            }

            m_EventList.Clear();
        }
    }
}
