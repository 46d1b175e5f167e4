using XLua;

/// <summary>
/// A relic (its model, CReliceLoader.GetModle) on a display stage.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class WELRETECLoading : StageLoading
{
    public WELRETECLoading(bool bLoop, bool bLimit = true) : base(bLoop, bLimit)
    {
        StageType = eObjectType.WELRETEC;
    }

    public void InitWELRETEC(CReliceLoader loader)
    {
        if (loader == null)
        {
            return;
        }
        Init(loader.GetKey());
        LoadModel(loader.GetModle(), loader.GetReliceName(), null);
    }
}
