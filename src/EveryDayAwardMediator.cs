/*
 * Shows a list of per-day award rows for one union event type, with a single claim-all button
 * whose state mirrors a bit in the player's uiUnionSign flags. Open(int) must run after AddEvent
 * has bound the widgets. It stores the type, rebuilds one row for each scene entry whose key
 * divided by 1000000 equals the type, then enables or disables the button. OnOneKeyClick sends the
 * claim request for the stored type only while that type's bit is clear. GetAwardSuccess switches
 * the button to its claimed look once the award has been granted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class EveryDayAwardMediator : BaseMediator
{
    private CButton m_btnOneKey;
    private CButton m_btnCloseMeiri;
    private CDynamicComponent m_cdyEveryDayAward;
    /// <summary>
    /// Event type from the last Open(int) call. OnOneKeyClick compares it with the two union event
    /// values, so any other value makes the button do nothing.
    /// </summary>
    private int m_type;
    public EveryDayAwardMediator()
        : base()
    {

    }

    /// <summary>
    /// Looks up the panel widgets by element name and wires the two buttons; these fields stay null
    /// until this runs.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        m_btnOneKey = panel.GetElementBase("(Button)onekeyget") as CButton;
        m_btnOneKey.SetClickDelegate(this.OnOneKeyClick );
        m_btnCloseMeiri = panel.GetElementBase("(Button)closemeiri") as CButton;
        m_btnCloseMeiri.SetClickDelegate(this.OnCloseMeiriClick);
        m_cdyEveryDayAward = panel.GetElementBase("(DynamicComponent)meiri") as CDynamicComponent;
    }

    private void OnCloseMeiriClick(CButton source = null)
    {
        Close();
    }

    private void OnOneKeyClick(CButton source = null)
    {
        // Mask 0x4 in uiUnionSign is the flag checked for this event type. The request is skipped
        // while the bit is set, so a click after claiming sends nothing.
        if(m_type == (int)Protocol.UNIONEVENT.UNIONEVENT_MAGICTOWER)
        {
            if((SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiUnionSign & (uint)0x00000004) == 0)
            {
                SingletonObject<UnionManager>.GetInst().RequestGetMagicTowerReward();
            }
        }
        // Mask 0x8 plays the same role for the other event type. The two checks are separate ifs,
        // but m_type can match at most one of them.
        if(m_type == (int)Protocol.UNIONEVENT.UNIONEVENT_APERATE)
        {
            if ((SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiUnionSign & (uint)0x00000008) == 0)
            {
                SingletonObject<UnionManager>.GetInst().RequestGetEscortReward();
            }
        }
        
    }

    /// <summary>
    /// Puts the button into the same state Open(int) uses when the flag bit is already set. It is
    /// disabled, gets the other sprite and gets a new label key, then Localize re-reads the text
    /// for that key.
    /// </summary>
    public void GetAwardSuccess()
    {
        m_btnOneKey.Enabled = false;
        m_btnOneKey.MySprite.spriteName = "anniu04a";
        m_btnOneKey.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "yilingqu";
        m_btnOneKey.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
    }

    public override void Open()
    {
        base.Open();
    }

    public void Open(int type)
    {
        base.Open();
        m_type = type;
        // Removes rows left from an earlier open before rebuilding, so reopening with another type
        // does not stack two lists.
        m_cdyEveryDayAward.ClearItem();
        Dictionary<uint, CSceneLoader> dict = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetDict();
        int i = 0;
        foreach(KeyValuePair<uint, CSceneLoader> kv in dict)
        {
            // The event type sits in the millions part of the key: a key of 3000005 divided by
            // 1000000 gives 3, so that entry is listed only when type is 3.
            if((((UInt64)kv.Key) / 1000000) == (UInt64)type)
            {
                // The component adds its own panel to m_cdyEveryDayAward in its constructor, so
                // the local is not used again. i counts only matched entries, so rows stack
                // without gaps.
                MagicTowerMeiriComponent comp = new MagicTowerMeiriComponent(m_cdyEveryDayAward, i, kv.Value);
                i++;
            }
        }
        // The button state reads the same bit OnOneKeyClick tests. For a type that is neither
        // event value, the button keeps whatever state an earlier open left.
        if(type == (int)Protocol.UNIONEVENT.UNIONEVENT_MAGICTOWER)
        {
            if((SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiUnionSign & (uint)0x00000004) != 0)
            {
                m_btnOneKey.Enabled = false;
                m_btnOneKey.MySprite.spriteName = "anniu04a";
                m_btnOneKey.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "yilingqu";
                m_btnOneKey.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
            }
            else
            {
                m_btnOneKey.Enabled = true;
                m_btnOneKey.MySprite.spriteName = "anniu04";
                m_btnOneKey.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "yijianlingqu";
                m_btnOneKey.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
            }
        }
        else if(type == (int)Protocol.UNIONEVENT.UNIONEVENT_APERATE)
        {
            if ((SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiUnionSign & (uint)0x00000008) != 0)
            {
                m_btnOneKey.Enabled = false;
                m_btnOneKey.MySprite.spriteName = "anniu04a";
                m_btnOneKey.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "yilingqu";
                m_btnOneKey.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
            }
            else
            {
                m_btnOneKey.Enabled = true;
                m_btnOneKey.MySprite.spriteName = "anniu04";
                m_btnOneKey.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "yijianlingqu";
                m_btnOneKey.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
            }
        }
    }
}
