/*
 * Holds the player's soul state (current soul ID, skin, experience, passive skills and owned
 * skins) and updates it from server messages. Full info and skin-change results refresh the soul
 * UI when it is open and reload the soul model on the player. Skin pushes merge into the owned
 * list. Upgrade requests go out through SoulUpgradeReq. Each upgrade result plays the growth
 * animation and, while auto level-up is on, schedules the next LevelUp one second later through
 * one tracked callback. The chain therefore runs until a failure code cancels it. GetSoulGS sums
 * selected config property values for the player's job.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;
using Network;
using System.IO;
using XLua;


    [LuaCallCSharp(GenFlag.No)]
    [Hotfix(HotfixFlag.Stateless)]
    public class SoulManager:SingletonObject<SoulManager>
    {
        public uint CurSoulID;
        /// <summary>
        /// Default skin, used before any info arrives and whenever the server reports skin 0.
        /// </summary>
        public uint CurSoulSkinID = 11100001;
        public uint CurSoulExp = 0;
		/// <summary>
		/// True after result code 100 and false after a normal success; it is set before the growth
		/// tween starts.
		/// </summary>
		public bool IsCrit = false;
		public PetPassiveSkillList CurPassiveSkill = new PetPassiveSkillList();

        /// <summary>
        /// Accumulates skin IDs from NotifySkinDataChanged. Entries are added but never removed.
        /// </summary>
        public List<uint> SkinList = new List<uint>();

        /// <summary>
        /// Handle of the pending auto level-up callback; 0 means none is scheduled.
        /// </summary>
        private uint m_callbackIndex = 0;

        /// <summary>
        /// 消息注册
        /// </summary>
        public void RegisteMessages(NetworkClient pClient)
        {
            pClient.AddOnMessageHandler((int)EGameCommand.SendMountsInfo, GetSoulInfo, false);
            pClient.AddOnMessageHandler((int)EGameCommand.UpgradeMounts_Result, SoulUpgradeAck, true);
            pClient.AddOnMessageHandler((int)EGameCommand.UpgradeMountsPassiveSkill_Result, SoulUpgradeSkillAck, true);
            pClient.AddOnMessageHandler((int)EGameCommand.ChangeSkinResult, SoulChangeSkinResult, true);
            pClient.AddOnMessageHandler((int)EGameCommand.NotifySkinDataChanged, SkinDataChange, false);
        }

        /// <summary>
        /// 升级返回
        /// </summary>
        private void SoulUpgradeAck(BinaryReader br)
        {
            G2CUpgradeMountsResult msg=new G2CUpgradeMountsResult();
            msg.Read(br);
			// The collider is re-enabled on every result, before the code is inspected.
			SingletonObject<SoulMediator>.GetInst().AbleCollider(true);
			// Code 100 is handled outside the switch. It follows the same tween and callback path
			// as a normal success but sets IsCrit.
			if (msg.uiResult == 100)
			{
				IsCrit = true;
                SingletonObject<SoulMediator>.GetInst().DoGrowthTween(CurSoulExp);
                // Removing the previous callback first keeps at most one delayed LevelUp pending,
                // so results arriving close together do not trigger several level-ups.
                if (m_callbackIndex != 0)
                {
                    SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_callbackIndex);
                    m_callbackIndex = 0;
                }
                // AutoLevelUp is read when the callback fires one second later, so turning it off
                // in between stops the chain.
                m_callbackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, args =>
                {
                    if (SingletonObject<SoulMediator>.GetInst().AutoLevelUp)
                    {
                        SingletonObject<SoulMediator>.GetInst().LevelUp();
                    }
                    
                });
			}
            switch((EnumUpgradePetResult)msg.uiResult)
            {
                case EnumUpgradePetResult.EnumUpgradePetResult_Success:
					IsCrit = false;
                    SingletonObject<SoulMediator>.GetInst().DoGrowthTween(CurSoulExp);
                    // Same single-callback rule as the code 100 path above.
                    if (m_callbackIndex != 0)
                    {
                        SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_callbackIndex);
                        m_callbackIndex = 0;
                    }
                    m_callbackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, args =>
                    {
                        if (SingletonObject<SoulMediator>.GetInst().AutoLevelUp)
                        {
                            SingletonObject<SoulMediator>.GetInst().LevelUp();
                        }

                    });
                    break;
                case EnumUpgradePetResult.EnumInsertPetData_LevelLimilt:
                    {
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999028), Color.red);
                        break;
                    }
                case EnumUpgradePetResult.EnumUpgradePetResult_NoPlayer:
                    {
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999029), Color.red);
                        break;
                    }
                case EnumUpgradePetResult.EnumUpgradePetResult_NoItemID:
                    {
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999020), Color.red);
                        break;
                    }
                case EnumUpgradePetResult.EnumUpgradePetResult_NotEnought:
                    {
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999030), Color.red);
                        break;
                    }
                case EnumUpgradePetResult.EnumUpgradePetResult_MapLimilt:
                    {
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999031), Color.red);
                        break;
                    }
                case EnumUpgradePetResult.EnumUpgradePetResult_ConsumeItemFaild:
                    {
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999023), Color.red);
                        break;
                    }
            }
            // Only codes 0 and 100 keep auto level-up running. Any other code, including ones with
            // no message in the switch, cancels it.
            if (msg.uiResult != 0 && msg.uiResult != 100)
            {
                SingletonObject<SoulMediator>.GetInst().CancleAutoLevelUp();
            }
            // In the MoLing guide, the next upgrade result moves the guide to the team info
            // control and marks the guide finished, so this block runs once.
            if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.MoLing)
            {
                SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0f, 0f, 0f), new Vector3(0.7f, 1.2f, 1), new Vector3(0, 0, 0f));
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<TeamInfoCommonMediator>.GetInst().GetKeyValue(), SingletonObject<TeamInfoCommonMediator>.GetInst(), false, false, 3);
                SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
            }
        }

        /// <summary>
        /// 获得灵兽信息
        /// </summary>
        private void GetSoulInfo(BinaryReader br)
        {
            G2CSendMountsInfo msg =new G2CSendMountsInfo();
            msg.Read(br);

            CurSoulSkinID = msg.uiMountsSkin;
            // A skin of 0 is replaced with the default and logged.
            if (CurSoulSkinID == 0)
            {
                CurSoulSkinID = 11100001;
                Debug.LogError("CurSoulSkinID is 0");
            }
            CurSoulID = msg.uiMountsID;
            // Called before CurSoulExp is overwritten, so the mediator still sees the previous
            // experience if it reads it from this manager.
            SingletonObject<SoulMediator>.GetInst().SetPreTotalExp();
            CurSoulExp = msg.uiMountsExp;
            CurPassiveSkill = msg.uiPassiveSkill;

			CPlayer _Player = SingletonObject<CPlayer>.GetInst();
			stHomeAvatarInfo _AvatarInfo = _Player.GetHomeAvatarInfo();
			// The avatar's soul field receives the skin ID, not the soul ID.
			_AvatarInfo.uiSoulID = CurSoulSkinID;

            if (SingletonObject<SoulMediator>.GetInst().IsOpen)
            {
                SingletonObject<SoulMediator>.GetInst().upDataAvatar(CurSoulID, CurSoulSkinID, CurPassiveSkill, false);
            }
            // The model reload happens whether or not the soul UI is open.
            SingletonObject<CPlayer>.GetInst().ReLoadSoul(CurSoulSkinID);
        }

        /// <summary>
        /// 技能升级
        /// </summary>
        private void SoulUpgradeSkillAck(BinaryReader br)
        {
            G2CUpgradeMountsPassiveSkillResult msg = new G2CUpgradeMountsPassiveSkillResult();
            msg.Read(br);
            // Success refreshes the skill view only when the soul UI is open. Failures show a red
            // tip, and codes with no case do nothing.
            switch ((EnumUpgradePassiveSkill)msg.uiResult)
            {
                case EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_Success:
                    {
                        if (SingletonObject<SoulMediator>.GetInst().IsOpen)
                        {
                            SingletonObject<SoulMediator>.GetInst().UpdataSkill();
                        }
                        break;
                    }
                case EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_SkillErr:
                    {
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999024), Color.red);
                        break;
                    }
                case EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_PlayerLvLimit:
                    {
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999025), Color.red);
                        break;
                    }
                case EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_NotEnoughBook:
                    {
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999026), Color.red);
                        break;
                    }
                case EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_MaxLv:
                    {
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999027), Color.red);
                        break;
                    }
            }
        }

        /// <summary>
        /// 灵兽换肤消息发送
        /// </summary>
        public void SoulChangeSkinReq(uint skinId)
        {
            // The reply is handled by SoulChangeSkinResult.
            C2GChangeSkin mgs = new C2GChangeSkin();
            mgs.uiSkinId = skinId;
            NetworkClient.GetNetworkClient().SendMessageNoResend((int)EGameCommand.ChangeSkinRequest, (int)EGameCommand.ChangeSkinResult, mgs);
        }

        /// <summary>
        /// 灵兽换肤接收消息处理
        /// </summary>
        private void SoulChangeSkinResult(BinaryReader br)
        {
            G2CErrorResult msg = new G2CErrorResult();
            msg.Read(br);
            EnumErrorType errType = (EnumErrorType)msg.uiResult;
            switch (errType)
            {
                // The refresh uses CurSoulSkinID, which this handler does not change; within this
                // class it is set only in GetSoulInfo.
                case EnumErrorType.EnumErrorType_Success:
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip("换肤成功", Color.green);
                    if (SingletonObject<SoulMediator>.GetInst().IsOpen)
                    {
                        SingletonObject<SoulMediator>.GetInst().upDataAvatar(CurSoulID, CurSoulSkinID, CurPassiveSkill, false);
                        SingletonObject<SoulMediator>.GetInst().HideUseSkinBtn();
                    }
                    SingletonObject<CPlayer>.GetInst().ReLoadSoul(CurSoulSkinID);
                    break;
                case EnumErrorType.EnumErrorType_NoThisSkin:
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip("没有该皮肤", Color.red);
                    break;
                case EnumErrorType.EnumErrorType_SkinTypeErr:
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip("皮肤类型错误", Color.red);
                    break;
            }
        }

        /// <summary>
        /// 皮肤改变，由服务器主动通知消息处理
        /// </summary>
        private void SkinDataChange(BinaryReader br)
        {
            G2CNotifySkinDataChanged msg = new G2CNotifySkinDataChanged();
            msg.Read(br);
            // Merges the pushed skin IDs into SkinList and skips ones already present. Each
            // Contains call is a linear scan of the list.
            for (int i = 0; i < msg.skinVec.Count; i++)
            {
                if (!SkinList.Contains(msg.skinVec[i].uiInt32Value))
                {
                    SkinList.Add(msg.skinVec[i].uiInt32Value);
                }
            }
        }

        /// <summary>
        /// 请求灵兽升級
        /// </summary>
        public void SoulUpgradeReq()
        {
            // The upgrade request carries no body; the reply arrives in SoulUpgradeAck.
            NetworkClient.GetNetworkClient().SendMessageNoResend((int)EGameCommand.UpgradeMounts_Request, (int)EGameCommand.UpgradeMounts_Result, null);
        }

        /// <summary>
        /// 发送技能升级消息
        /// </summary>
        public void SoulUpgradeSkillReq(uint id)
        {
            C2GUpgradeMountsPassiveSkill msg = new C2GUpgradeMountsPassiveSkill();
            msg.uiPassiveSkillID = id;
            // The reply arrives in SoulUpgradeSkillAck.
            NetworkClient.GetNetworkClient().SendMessageNoResend((int)EGameCommand.UpgradeMountsPassiveSkill_Request, (int)EGameCommand.UpgradeMountsPassiveSkill_Result, msg);
        }

        /// <summary>
        /// 获得战力
        /// </summary>
        public int GetSoulGS(uint soulid)
        {
            // ID 0 is logged and scores 0 without a config lookup.
            if (soulid == 0)
            {
                MyLog.LogError("Partner id is " + soulid + "please check");
                return 0;
            }
            // The job index selects both the property table and which rows are summed. Indexes
            // outside 0 to 3 match no case and give 0.
            int changeJob = Common.GetJobIndex(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob);
            CSoulsLoader data = SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().GetStaticInfo(soulid);
            float GS = 0f;
            // Each case adds the third value of five property rows. Jobs 0 and 1 use rows 0, 1, 2,
            // 4 and 5, while jobs 2 and 3 use row 3 in place of row 1. The float total is rounded,
            // so 10.4, 20, 5, 3.3 and 1 sum to 39.7 and return 40.
            switch (changeJob)
            {
				case 0:
				case 1:
                    GS += data.soulsProperty[changeJob][0][2];
                    GS += data.soulsProperty[changeJob][1][2];
                    GS += data.soulsProperty[changeJob][2][2];
                    GS += data.soulsProperty[changeJob][4][2];
                    GS += data.soulsProperty[changeJob][5][2];
                    break;
				case 2:
				case 3:
                    GS += data.soulsProperty[changeJob][0][2];
                    GS += data.soulsProperty[changeJob][3][2];
                    GS += data.soulsProperty[changeJob][2][2];
                    GS += data.soulsProperty[changeJob][4][2];
                    GS += data.soulsProperty[changeJob][5][2];
                    break;
            }
            return Mathf.RoundToInt(GS);
        }
    }
