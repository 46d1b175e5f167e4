/// <summary>
/// What a home-town avatar shows: account, name, level, job and the ids of its equipment, pet and
/// soul. One instance is shared by the avatar and everyone who reads it, so a change made through
/// GetHomeAvatarInfo() is seen by the avatar.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class stHomeAvatarInfo
{
    public ulong m_llAccountID;
    public string szPlayerName = string.Empty;
    public ushort uiPlayerLevel;
    public uint uiPlayerJob;
    public uint uiWeaponID;
    public uint uiClothesID;
    public uint uiPetID;
    public uint uiSoulID;
}
