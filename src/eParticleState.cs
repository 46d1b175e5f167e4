/// <summary>
/// The states are 0 to 3 and follow the particle's life from waiting to deletion.
/// </summary>
public enum eParticleState
{
    Wait, //等待创建
    Create,//创建
    Update,//更新
    WaitToDelete//等待删除
}
