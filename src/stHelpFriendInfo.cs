/*
 * Friend assist data: name, level, job, equipment and weapon ids, pet and mount ids, and skill and
 * attribute vectors. The struct carries XLua's LuaCallCSharp and Hotfix attributes.
 */
using Protocol;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public struct stHelpFriendInfo
{
    public string uiName;
    public ushort uiLv;
    public uint uiJob;
    public uint uiEquipID;
    public uint uiWeaponID;
    //下面是好友助阵需要的信息
    public uint uiOutPetID;
    public uint uiOutMountID;
    public uint uiPetModelID;
    public uint uiMountModelID;
    public CSkillValueVec skillValueVec;
    public CAttrValueVec attrValueVec;
}
