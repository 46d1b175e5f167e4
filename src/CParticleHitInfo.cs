// 飞行特效碰到目标的回调信息，切技能时移除

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CParticleHitInfo
{
    /// <summary>
    /// Pairs a skill loader key with the hit callback; flying effects pass the key back to the
    /// callback on each hit report.
    /// </summary>
    public CParticleHitInfo(uint key, ParticleHitCallback callback)
    {
        this.skillLoaderKey = key;
        this.hitCallback = callback;
    }

    public readonly uint skillLoaderKey;        // 技能库中对特效的索引
    public readonly ParticleHitCallback hitCallback;    // 回调函数
}
