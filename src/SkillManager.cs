/*
 * Keeps the client-side list of the player's learned skills in step with server replies and
 * answers lookups against it. Learn and level-up requests disable the skill upgrade button and
 * send a message that expects a matching result command. The result handlers re-enable the button,
 * edit the list, refresh the player's learned-skill state and the skill UI, and pass failures to
 * SkillResultManage for a popup. A full skill info message rebuilds the list sorted by skill ID.
 * Skill IDs advance with level: a level-up result names the new ID, and the handler replaces the
 * entry whose ID is one lower.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;
using UnityEngine;
using Network;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class SkillManager : SingletonObject<SkillManager>
{
    public delegate void OnBuyFinished();
    public OnBuyFinished onBuyFinished;

	/// <summary>
	/// Entries are reference objects handed out by GetAllSkill and GetstSkillInfo, so changes made
	/// by callers show up here.
	/// </summary>
	private List<stSkillInfo> m_skillinfo = new List<stSkillInfo>();

    public UInt32 m_uiSkillPoint;
    public UInt32 m_uiAddSkillPointLeftTime;
    public Timer m_tTime;

    //消息注册
    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((Int32)EGameCommand.SkillInfoResult, ReceiveSkillInfo, false);
        pClient.AddOnMessageHandler((Int32)EGameCommand.SkillLearnResult, LearnSkillResult, true);
        pClient.AddOnMessageHandler((int)EGameCommand.SkillLevelUpResult, UpSkillResult, true);
    }


    //接收角色技能数据
    private void ReceiveSkillInfo(BinaryReader br)
    {
        // The list is cleared before the account check, so a message for another account leaves it
        // empty.
        m_skillinfo.Clear();

        G2CSkillInfoResult msg = new G2CSkillInfoResult();
        msg.Read(br);

        stHomeAvatarInfo homeavtarInfo = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo();
        if (msg.uiAccountId != homeavtarInfo.m_llAccountID)
        {
            return;
        }
        //先按技能ID排序
        msg.skillDataVec.Sort( delegate(CSkillValue a, CSkillValue b)
        {
            return a.uiSkillID.CompareTo(b.uiSkillID);
        });

        int count = msg.skillDataVec.Count;
        for (int i = 0; i < count; i++)
        {
            stSkillInfo skilldata = new stSkillInfo();
            skilldata.uiSkillID = msg.skillDataVec[i].uiSkillID;
            CSkillUpLoader staticData = SingletonObject <CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(skilldata.uiSkillID);

            skilldata.uiLvl = msg.skillDataVec[i].uiLvl;
            skilldata.uiPos = msg.skillDataVec[i].uiPos;
            // Position 0 means the skill is learned but not equipped; any other slot marks it as
            // carried.
            if (skilldata.uiPos == 0)
            {
                skilldata.isCarry = false;
            }
            else
            {
                skilldata.isCarry = true;
            }
            m_skillinfo.Add(skilldata);
        }

        // 技能加载后需要刷新CHomeAvatar的技能
        SingletonObject<CPlayer>.GetInst().SetLearnSkillState();
    }

    //接收技能学习信息
    private void LearnSkillResult(BinaryReader br)
    {

        // The button is re-enabled first on every result, undoing the disable done in
        // RequestLearnSkill.
        SingletonObject<SkillLearnMediator>.GetInst().UpgradeBtnEnable(true);
        // 获得消息
        G2CSkillLearnResult msg = new G2CSkillLearnResult();
        msg.Read(br);
        EnumSkillResult result = (EnumSkillResult)msg.uiResult;

        if (result == EnumSkillResult.EnumSkillResult_SUCCESS)
        {
            // A newly learned skill starts unequipped at position 0. It is appended without
            // looking for an existing entry with the same ID.
            stSkillInfo learnSkillData = new stSkillInfo();
            learnSkillData.uiSkillID = msg.uiSkillID;
            learnSkillData.uiLvl = (ushort)msg.uiSkillLVL;
            learnSkillData.uiPos = 0;
            learnSkillData.isCarry = false;
            m_skillinfo.Add(learnSkillData);

            SingletonObject<SkillLearnMediator>.GetInst().SetSkillInfo(msg.uiSkillID, (ushort)msg.uiSkillLVL);
            SingletonObject<CPlayer>.GetInst().SetLearnSkillState();

            SingletonObject<SkillLearnMediator>.GetInst().AutoLearnComplete();
 
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100115u), new Color(0.0f, 1.0f, 0.0f));
            // During the second home guide, step 6 moves the guide onto the learn control at once.
            // Any other step below 22 schedules GuideLearnSkill half a second later.
            if(SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.SecondHomeMain))
            {
                if (SingletonObject<BattleGuideManager>.GetInst().CurStep == 6)
                {
                    SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<SkillLearnMediator>.GetInst().GetKeyValue(), SingletonObject<SkillLearnMediator>.GetInst(), false,false, 1);
                }
                else if (SingletonObject<BattleGuideManager>.GetInst().CurStep < 22)
                {
                    SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.5f, GuideLearnSkill);
                }
            }
        }
        else
        {
            SkillResultManage(result);
        }
    }

    /// <summary>
    /// Delayed guide step: switches to a scroll gesture, places the guide effect and the finger
    /// marker, and points the guide at the skill control.
    /// </summary>
    public void GuideLearnSkill(params object[] args)
    {
        SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Scroll;
        SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0f, 0f, 0f), new Vector3(2.1f, 3.7f, 1), new Vector3(0, 0, 90f));
        SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<SkillLearnMediator>.GetInst().GetSkillKeyValue(), SingletonObject<SkillLearnMediator>.GetInst(), false, false, 1);
        SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(90f, -100f, 0f), 4);

       
    }

    //接收技能升级信息
    private void UpSkillResult(BinaryReader br)
    {
        SingletonObject<SkillLearnMediator>.GetInst().UpgradeBtnEnable(true);
        // 获得消息
        G2CSkillLevelUpResult msg = new G2CSkillLevelUpResult();
        msg.Read(br);
        EnumSkillResult result = (EnumSkillResult)msg.uiResult;

        // Every result passes through SkillResultManage, so on success the green tip is shown
        // there before the list is edited.
        SkillResultManage(result);
        if (result == EnumSkillResult.EnumSkillResult_SUCCESS)
        {
            //先删除旧skill信息
            stSkillInfo oldSkillData = null;
            // The previous level's entry has an ID one lower; for a result of 1002, entry 1001 is
            // removed. The removal is followed by break, so the loop never continues over shifted
            // indexes.
            for (int i = 0; i < m_skillinfo.Count;i++ )
            {
                if (m_skillinfo[i].uiSkillID == msg.uiSkillID - 1)
                {
                    oldSkillData = m_skillinfo[i];
                    m_skillinfo.Remove(m_skillinfo[i]);
                    break;
                }
            }
            //再更新
            stSkillInfo learnSkillData = new stSkillInfo();
            // Position and carry state are copied from the replaced entry when one was found.
            learnSkillData.uiSkillID = msg.uiSkillID;
            // When no previous entry is found, the new entry keeps the default position and carry
            // values.
            if (oldSkillData != null)
            {
                learnSkillData.uiPos = oldSkillData.uiPos;
                learnSkillData.isCarry = oldSkillData.isCarry;
            }

            learnSkillData.uiLvl = (ushort)msg.uiSkillLVL;
            m_skillinfo.Add(learnSkillData);

            SingletonObject<SkillLearnMediator>.GetInst().SetSkillInfo(msg.uiSkillID,(ushort)msg.uiSkillLVL);
            SingletonObject<CPlayer>.GetInst().SetLearnSkillState();

            SingletonObject<SkillLearnMediator>.GetInst().AutoLearnComplete();
        }
    }


    /// <summary>
    /// Disables the upgrade button until LearnSkillResult re-enables it. The account ID comes from
    /// the home avatar info.
    /// </summary>
    public void RequestLearnSkill(UInt32 skillId,Byte type)
    {
        stHomeAvatarInfo homeavtarInfo = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo();

        var msg = new C2GRequestSkillLearn();
        msg.uiAccountID = homeavtarInfo.m_llAccountID;
        msg.uiSkillID = skillId;
        msg.uiType = type;
        SingletonObject<SkillLearnMediator>.GetInst().UpgradeBtnEnable(false);
        NetworkClient.GetNetworkClient().SendMessageNoResend((int)EGameCommand.SkillLearnRequest, (int)EGameCommand.SkillLearnResult, msg);
    }

    /// <summary>
    /// Same flow as RequestLearnSkill, paired with the level-up result command and re-enabled by
    /// UpSkillResult.
    /// </summary>
    public void RequestUpSkill(UInt32 skillId, Byte type)
    {
        stHomeAvatarInfo homeavtarInfo = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo();

        var msg = new C2GRequestSkillLevelUp();
        msg.uiAccountID = homeavtarInfo.m_llAccountID;
        msg.uiSkillID = skillId;
        msg.uiType = type;
        SingletonObject<SkillLearnMediator>.GetInst().UpgradeBtnEnable(false);
        NetworkClient.GetNetworkClient().SendMessageNoResend((int)EGameCommand.SkillLearnUpRequest, (int)EGameCommand.SkillLevelUpResult, msg);
    }

    //根据返回的技能结果信息做相应操作
    private void SkillResultManage(EnumSkillResult result)
    {
        // Popup text is looked up per result code. Results with no case here keep the initial
        // text.
        string text = string.Empty;
        PopFrameType poptype = PopFrameType.singleOkButton;
        PopFrameMediator _PopFrameMediator = SingletonObject<PopFrameMediator>.GetInst();

        switch (result)
        {
            case EnumSkillResult.EnumSkillResult_FAIL:
                text = CGUITextLoader.GetText(9100065u);
                break;
            case Protocol.EnumSkillResult.EnumSkillResult_PlayerNotExist:
                text = CGUITextLoader.GetText(9100066u);
                break;
            case Protocol.EnumSkillResult.EnumSkillResult_PlayerNotHaveThisSkill:
                text = CGUITextLoader.GetText(9100067u);
                break;
            case Protocol.EnumSkillResult.EnumSkillResult_MaxLvl:
                text = CGUITextLoader.GetText(9100068u);
                break;
            case Protocol.EnumSkillResult.EnumSkillResult_PlayerLvlLimit:
                text = CGUITextLoader.GetText(9100069u);
                break;
            case Protocol.EnumSkillResult.EnumSkillResult_NotEnoughMoney:
                text = CGUITextLoader.GetText(9100070u);
                // The gold and diamond shortage cases register a popup callback before the popup
                // is shown.
                _PopFrameMediator.SetCallBack(new PopFrameCallBack(GoldNotEnough));
                break;
            case Protocol.EnumSkillResult.EnumSkillResult_NotEnoughDiamond:
                text = CGUITextLoader.GetText(9100071u);
                _PopFrameMediator.SetCallBack(new PopFrameCallBack(DiamondNotEnough));
                break;
            case Protocol.EnumSkillResult.EnumSkillResult_IsOn:
                text = CGUITextLoader.GetText(9100073u);
                break;
            case Protocol.EnumSkillResult.EnumSkillResult_PosAlreadyHaveSkill:
                text = CGUITextLoader.GetText(9100074u);
                break;
            case Protocol.EnumSkillResult.EnumSkillResult_SkillPointNotEnough:
                text = CGUITextLoader.GetText(9924008u);
                break;
            case Protocol.EnumSkillResult.EnumSkillResult_SUCCESS:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100116u), new Color(0.0f, 1.0f, 0.0f));
                break;
        }

        // IsOn results show no popup. Every other result, success included, calls SetPopFrameTips.
        if (result == EnumSkillResult.EnumSkillResult_IsOn)
        { }
        else
        {
            _PopFrameMediator.SetPopFrameTips(text, poptype);
        }
    }

    /// <summary>
    /// 主动装备技能
    /// </summary>
    private void UpdateInstallSkill(G2CSkillOnResult msg)
    {
        // Replaces the entry with the matching skill ID with fresh level and slot data. An ID not
        // in the list is ignored rather than added.
        stSkillInfo skillInfo = new stSkillInfo();
        skillInfo.uiSkillID = msg.uiSkillID;
        skillInfo.uiLvl = msg.uiLvl;
        skillInfo.uiPos = msg.uiPos;
        if (skillInfo.uiPos == 0)
        {
            skillInfo.isCarry = false;
        }
        else
        {
            skillInfo.isCarry = true;
        }
        for (int i = 0, icount = m_skillinfo.Count; i < icount;i++)
        {
            if (m_skillinfo[i].uiSkillID == skillInfo.uiSkillID)
            {
                m_skillinfo[i] = skillInfo;
                break;
            }
        }
    }

    private void GoldNotEnough()
    {
    }

    private void DiamondNotEnough()
    {
    }

	/// <summary>
	/// 获得自己的技能信息
	/// </summary>
	public List<stSkillInfo> GetAllSkill()
	{
		// Returns the list itself, not a copy.
		return m_skillinfo;
	}

    /// <summary>
    /// 通过skillis拿到技能的数据
    /// </summary>
    public stSkillInfo GetstSkillInfo(UInt32 skillId)
    {
        // Linear scan that returns the first entry with the ID, or null.
        for (int i = 0, icount = m_skillinfo.Count; i < icount; i++)
        {
            if (m_skillinfo[i].uiSkillID == skillId)
            {
				return m_skillinfo[i];
            }
        }
        return null;
    }

    //获得技能信息
    public CSkillUpLoader GetSkillInfo(UInt32 skillId)
    {
        // For a learned skill, the base ID's config gives the maximum level, and the ID is
        // advanced by the integer quotient of level over that maximum. With base 1001 and maximum
        // 10, level 5 stays at 1001 and level 10 becomes 1002. Skills not in the list fall back to
        // the config for the raw ID.
        CSkillUpLoader mSkillInfo = null;

        for (int i = 0, icount = m_skillinfo.Count; i < icount; i++)
        {
            if (m_skillinfo[i].uiSkillID == skillId)
            {
                mSkillInfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(m_skillinfo[i].uiSkillID);
                mSkillInfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(m_skillinfo[i].uiSkillID + m_skillinfo[i].uiLvl / mSkillInfo.GetSkillMostLevel());
                return mSkillInfo;
            }
        }

        mSkillInfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(skillId);

        return mSkillInfo;
    }
}
