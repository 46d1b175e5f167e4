/// <summary>
/// 资源加载信息
/// One entry per distinct atlas path a panel uses; bUse marks that the atlas has been queued for
/// loading and not yet released.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CPanelAtlasInfo
{
    // 资源路径
    public string atlasPath;

    // 是否使用
    public bool bUse;
}
