/*
 * Shows a world boss on the background stage: the boss row names a monster, whose model path also
 * yields the animator controller path.
 */
using XLua;

/// <summary>
/// A world boss on a display stage: the monster of its boss row, on the background stage.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class BossLoading : StageLoading
{
    public BossLoading(bool bLoop, bool bLimit = true) : base(bLoop, bLimit)
    {
        StageType = eObjectType.Npc;
    }

    public void CreateBossWithBG(uint bossIndex)
    {
        Init(bossIndex);
        CreateStage(null);
        CBossInfoLoader bossLoader = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(bossIndex);
        CMonsterLoader monsterLoader = bossLoader != null
            ? SingletonObject<CStaticDownload<CMonsterLoader>>.GetInst().GetStaticInfo(bossLoader.GetMonsterId()) : null;
        if (monsterLoader == null)
        {
            MyLog.LogError("BossLoading: no monster for boss " + bossIndex);
            return;
        }
        string path = monsterLoader.GetPath();
        // The controller path is the model path with "_model" replaced by "_ctrl", so
        // "boss01_model" becomes "boss01_ctrl".
        LoadModel(path, bossLoader.GetBossName(), path.Replace("_model", "_ctrl"));
    }
}
