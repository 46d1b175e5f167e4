/*
 * Keeps the client's pet state and handles the pet network messages; RegisteMessages must be
 * called on a NetworkClient before server replies reach the handlers. GetPetInfo stores the pet
 * ID, skin, experience and passive skills the server sends, then refreshes the pet panel if it is
 * open and reloads the player's pet model. The request methods send upgrade, skill and skin
 * messages, and their replies come back to UpgradePetAck, PetUpgradeSkillAck and
 * PetChangeSkinResult, which show a red text tip for most failure codes. GetPetGS sums a pet's
 * property values for the player's job, and stClimbData holds climb-mode state with a skill
 * cooldown map created on first use.
 */
using System.Collections.Generic;
using Protocol;
using Network;
using System.IO;
using UnityEngine;
using XLua;

[LuaCallCSharp, XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class PetManager : SingletonObject<PetManager>
{
    public uint CurPetID;
    /// <summary>
    /// Starts at the same default skin ID that GetPetInfo falls back to when the server sends 0.
    /// </summary>
    public uint CurPetSkinId = 11200001u;
    public uint CurPetExp;
    /// <summary>
    /// Handle of the pending delayed auto level-up callback; 0 means no callback is tracked.
    /// </summary>
    private uint m_callbackIndex;
    public PetPassiveSkillList CurPassiveSkill = new PetPassiveSkillList();
    public bool IsCrit;
    public PetManager()
    {

    }

    /// <summary>
    /// Routes each server reply ID to its handler. The three replies to the requests sent below
    /// pass true, and the pet info message passes false.
    /// </summary>
    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((int)MSG.MSG_PET_INFO_G2C, GetPetInfo, false);
        pClient.AddOnMessageHandler((int)MSG.MSG_UPGRADE_PET_G2C, UpgradePetAck, true);
        pClient.AddOnMessageHandler((int)MSG.MSG_PET_PASSIVE_SKILL_UPGRADE_G2C, PetUpgradeSkillAck, true);
        pClient.AddOnMessageHandler((int)MSG.MSG_CHANGE_SKIN_G2C, PetChangeSkinResult, true);
    }

    void GetPetInfo(BinaryReader br)
    {
        G2CSendPetInfo pInfo = new G2CSendPetInfo();

        pInfo.Read(br);
        CurPetSkinId = pInfo.uiPetSkinID;
        // A skin ID of 0 is replaced with the default skin and logged as an error, so ReLoadPet
        // never receives 0.
        if (CurPetSkinId == 0)
        {
            CurPetSkinId = 11200001u;
            Debug.LogError("CurPetSkinId is 0");
        }
        CurPetID = pInfo.uiPetID;

        // Runs while CurPetExp still holds the previous experience, before the new value is stored
        // on the next line.
        SingletonObject<PetNewMediator>.GetInst().SetPreTotalExp();
        CurPetExp = pInfo.uiPetExp;
        CurPassiveSkill = pInfo.uiPassiveSkill;
        stHomeAvatarInfo info = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo();
        // The home avatar info's uiPetID receives the skin ID, not the pet ID.
        info.uiPetID = CurPetSkinId;
        if (SingletonObject<PetNewMediator>.GetInst().IsOpen)
        {
            SingletonObject<PetNewMediator>.GetInst().upDataAvatar(CurPetID, CurPetSkinId, CurPassiveSkill, false);
        }
        SingletonObject<CPlayer>.GetInst().ReLoadPet(CurPetSkinId);
    }

    void UpgradePetAck(BinaryReader br)
    {
        G2CUpgradePetResult pInfo = new G2CUpgradePetResult();
        pInfo.Read(br);
        // The collider is enabled again on every reply, before the result is checked, so the panel
        // responds whatever the outcome.
        SingletonObject<PetNewMediator>.GetInst().AbleCollider(true);

        // Result 100 is handled like success, with the same growth tween and delayed auto
        // level-up, except that IsCrit becomes true.
        if (pInfo.uiResult == (uint)100)
        {
            IsCrit = true;
            SingletonObject<PetNewMediator>.GetInst().DoGrowthTween(CurPetExp);
            // Any earlier pending callback is removed first, so only one delayed level-up is
            // tracked and its handle is replaced by the new one.
            if (m_callbackIndex != 0)
            {
                SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_callbackIndex);
                m_callbackIndex = 0;
            }
            m_callbackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1.0f, (object[] args) =>
            {
                // AutoLevelUp is checked when the callback runs, not when it is scheduled, so
                // turning auto level-up off in between stops the LevelUp call.
                if (SingletonObject<PetNewMediator>.GetInst().AutoLevelUp)
                {
                    SingletonObject<PetNewMediator>.GetInst().LevelUp();
                }
            });

        }
        // Failure codes map to fixed text IDs shown as red tips; codes not listed show nothing.
        switch ((EnumUpgradePetResult)pInfo.uiResult)
        {
            case EnumUpgradePetResult.EnumUpgradePetResult_Success:
                IsCrit = false;
                SingletonObject<PetNewMediator>.GetInst().DoGrowthTween(CurPetExp);
                if (m_callbackIndex != 0)
                {
                    SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_callbackIndex);
                    m_callbackIndex = 0;
                }
                m_callbackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1.0f, (object[] args) =>
                {
                    if (SingletonObject<PetNewMediator>.GetInst().AutoLevelUp)
                    {
                        SingletonObject<PetNewMediator>.GetInst().LevelUp();
                    }
                });
                break;
            case EnumUpgradePetResult.EnumInsertPetData_LevelLimilt:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999018u), Color.red);
                break;
            case EnumUpgradePetResult.EnumUpgradePetResult_NoPlayer:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999019u), Color.red);
                break;
            case EnumUpgradePetResult.EnumUpgradePetResult_NoItemID:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999020u), Color.red);
                break;
            case EnumUpgradePetResult.EnumUpgradePetResult_NotEnought:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999021u), Color.red);
                break;
            case EnumUpgradePetResult.EnumUpgradePetResult_MapLimilt:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999022u), Color.red);
                break;
            case EnumUpgradePetResult.EnumUpgradePetResult_ConsumeItemFaild:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999023u), Color.red);
                break;
            default:
                break;
        }
        // Any result other than 0 or 100 turns auto level-up off.
        if (pInfo.uiResult != 0 && pInfo.uiResult != 100)
        {
            SingletonObject<PetNewMediator>.GetInst().CancleAutoLevelUp();
        }
        // During the pet guide, this reply moves the guide into the team info step with a fixed
        // effect placement, then marks the guide Finish so this runs once.
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Pet)
        {
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.7f, 1.2f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f));
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<TeamInfoCommonMediator>.GetInst().GetKeyValue(), SingletonObject<TeamInfoCommonMediator>.GetInst(), false, false, 3);
            SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
        }
    }

    void PetUpgradeSkillAck(BinaryReader br)
    {
        G2CUpgradePetPassiveSkillResult pInfo = new G2CUpgradePetPassiveSkillResult();
        pInfo.Read(br);
        // On success the skill list is refreshed only if the pet panel is open; each listed
        // failure shows its own red text tip, and other codes are ignored.
        switch ((EnumUpgradePassiveSkill)pInfo.uiResult)
        {
            case EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_Success:
                if (SingletonObject<PetNewMediator>.GetInst().IsOpen)
                {
                    SingletonObject<PetNewMediator>.GetInst().UpdataSkill();
                }
                break;
            case EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_SkillErr:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999024u), Color.red);
                break;
            case EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_PlayerLvLimit:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999025u), Color.red);
                break;
            case EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_NotEnoughBook:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999026u), Color.red);
                break;
            case EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_MaxLv:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999027u), Color.red);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The request has no body; its reply, MSG_UPGRADE_PET_G2C, is handled by UpgradePetAck.
    /// </summary>
    public void SendPetUpgradeReq()
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((int)MSG.MSG_UPGRADE_PET_C2G, (int)MSG.MSG_UPGRADE_PET_G2C, null);
    }

    /// <summary>
    /// The skin ID is sent to the server only; it is not stored in CurPetSkinId here.
    /// </summary>
    public void PetChangeSkinReq(uint skinId)
    {
        C2GChangeSkin msg = new C2GChangeSkin();
        msg.uiSkinId = skinId;

        NetworkClient.GetNetworkClient().SendMessageNoResend((int)MSG.MSG_CHANGE_SKIN_C2G, (int)MSG.MSG_CHANGE_SKIN_G2C, msg);        
    }

    void PetChangeSkinResult(BinaryReader br)
    {
        G2CErrorResult msg = new G2CErrorResult();
        msg.Read(br);
        // Only success and missing-skin are handled, so any other result gives no feedback. On
        // success the panel and model use the CurPetSkinId this manager already holds.
        switch ((EnumErrorType)msg.uiResult)
        {
            case EnumErrorType.EnumErrorType_Success:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip("换肤成功", Color.green);
                if (SingletonObject<PetNewMediator>.GetInst().IsOpen)
                {
                    SingletonObject<PetNewMediator>.GetInst().upDataAvatar(CurPetID, CurPetSkinId, CurPassiveSkill, false);
                    SingletonObject<PetNewMediator>.GetInst().HideUseSkinBtn();
                }
                SingletonObject<CPlayer>.GetInst().ReLoadPet(CurPetSkinId);
                
                break;
            case EnumErrorType.EnumErrorType_NoThisSkin:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip("没有该皮肤", Color.green);
                break;
        }
    }

    /// <summary>
    /// The reply, MSG_PET_PASSIVE_SKILL_UPGRADE_G2C, is handled by PetUpgradeSkillAck.
    /// </summary>
    public void PetUpgradeSkillReq(uint id)
    {
        C2GUpgradePetPassiveSkill pInfo = new C2GUpgradePetPassiveSkill();

        pInfo.uiPassiveSkillID = id;
        NetworkClient.GetNetworkClient().SendMessageNoResend((int)MSG.MSG_PET_PASSIVE_SKILL_UPGRADE_C2G, (int)MSG.MSG_PET_PASSIVE_SKILL_UPGRADE_G2C, pInfo);
    }

    /// <summary>
    /// Returns 0 for pet ID 0 without looking up static data. Otherwise it picks the property rows
    /// for the player's job and adds up the third value of each row.
    /// </summary>
    public int GetPetGS(uint petid)
    {
        if (petid == 0)
        {
            return 0;
        }
        // The player's job index selects which property list of the pet config is summed.
        int index = Common.GetJobIndex(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob);
        CPetLoader pInfo = SingletonObject<CStaticDownload<CPetLoader>>.GetInst().GetStaticInfo(petid);
        float result = 0;
        // Example: rows [1, 5, 10] and [2, 7, 25] add up to 10 + 25 = 35, which RoundToInt returns
        // unchanged.
        foreach (List<uint> item in pInfo.petProperty[index])
        {
            result = result + item[2];
        }
        return Mathf.RoundToInt(result);
    }
}

/// <summary>
/// Climb-mode state for the avatar and partner: whether climbing has started, mount and fly use,
/// life percentages, MP, death flags, trusteeship, attributes and skill cooldowns.
/// </summary>
public struct stClimbData
{
    public bool startClimb;
    public bool mountUsed;
    public bool flyUsed;
    public float avatarLifePercent;
    public float partnerLifePercent;
    public int mp;
    public bool isavatarDead;
    public bool ispartnerDead;

    public bool trusteeship;
    public stCharacterCard climbAttr;
    private Dictionary<uint, float> _skillCDs;
    /// <summary>
    /// A default struct holds null here, so the getter creates the map on first read. Struct copies
    /// made after that share the same map.
    /// </summary>
    public Dictionary<uint, float> skillCDs
    {
        get
        {
            if (_skillCDs == null)
            {
                _skillCDs = new Dictionary<uint, float>();
            }
            return _skillCDs;
        }

        set
        {
            _skillCDs = value;
        }
    }
    /// <summary>
    /// Clears every flag and number and assigns a new attribute card and a new cooldown map, rather
    /// than clearing the old map, so copies still holding the old map keep their entries.
    /// </summary>
    public void ResetClimbData()
    {
        startClimb = false;
        mountUsed = false;
        flyUsed = false;
        avatarLifePercent = 0;
        partnerLifePercent = 0;
        mp = 0;
        isavatarDead = false;
        ispartnerDead = false;
        trusteeship = false;
        climbAttr = new stCharacterCard();
        skillCDs = new Dictionary<uint, float>();
    }
}
