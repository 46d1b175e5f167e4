using XLua;

/// <summary>
/// The equipment the player wears: slots 0 to 5, the slot being the equipment type.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class RoleEquipManager : BaseItem
{
    public RoleEquipManager() : base() { }
}
