using System.Collections.Generic;
using XLua;

/// <summary>
/// A piece of equipment (its first model) on a display stage.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class EquipLoading : StageLoading
{
    public EquipLoading(bool bLoop, bool bLimit = true) : base(bLoop, bLimit)
    {
        StageType = eObjectType.Weapon;
    }

    public void InitEquip(uint equipID)
    {
        Init(equipID);
        CEquipLoader loader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(equipID);
        List<string> paths = loader != null ? loader.GetPath() : null;
        if (paths == null || paths.Count == 0 || paths[0] == "0")
        {
            MyLog.LogError("EquipLoading: no model for equipment " + equipID);
            return;
        }
        // equipment has no animator
        LoadModel(paths[0], equipID.ToString(), null);
    }
}
