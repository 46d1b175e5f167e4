/// <summary>
/// What an arena or plunder opponent looks like: name, level, job and equipment.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class stArenaAvatarInfo
{
    public string szPlayerName = string.Empty;
    public ushort uiPlayerLevel;
    public uint uiJob;
    public uint uiWeaponID;
    public uint uiClothesID;
}
