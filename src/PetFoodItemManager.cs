using XLua;

/// <summary>
/// The pet-food bag (slots from 3000).
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class PetFoodItemManager : BaseItem
{
    public PetFoodItemManager() : base() { }
}
