/*
 * Holds one opposing player's arena data as public fields on a MonoBehaviour; it has no logic, so
 * other code fills and reads it.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;

[LuaCallCSharp(Gen = GenFlag.No)]
[Hotfix(Flag = HotfixFlag.Stateless)]
public class EnemyInfoData :MonoBehaviour
{
    public ulong uiAccountID;    //玩家AccountID
    public ulong uiPlayerID;     //玩家PlayerID
    public string uiName;        //玩家昵称
    public ushort uiLvl;        //玩家等级
    public uint uiNum;         //玩家排名
    public uint uiJob;     //玩家职业
    public uint uiFightCapacity;//玩家战力
    public ulong uiExp;        //经验
    /// <summary>
    /// The skill list and partner card start as new objects, so readers see empty values rather
    /// than null before the fields are filled.
    /// </summary>
    public List<CSkillValue> uiSkillDataVec = new List<CSkillValue>(); //战斗技能
    public stCharacterCard uiOutcharacterCard = new stCharacterCard();        //战斗伙伴
    public uint uiWeaponID;    //武器
    public uint uiEquipID;  //衣服

    public uint uiOutPetID;   //战斗宠物id
    public uint uiOutMountID;   //是否出战坐骑

    //此处保存对面伙伴信息
    public PartnerSortItem partner;

    public eArenaSelectType arenaSelectType;
}
