/// <summary>
/// 进入场景时用于标记我们到底是因为什么进入世界地图的
/// </summary>
public enum eWorldMapType
{
    Normal,
    BattleToWorld,
    TaskToWorld,
}
