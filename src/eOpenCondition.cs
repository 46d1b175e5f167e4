/// <summary>
/// There is no member with value 0, so a default-initialised field matches no member.
/// </summary>
public enum eOpenCondition
{
    Level = 1,   //等级达到X级
    CompleteQuest = 2,  //完成某个任务
    GetQuest = 3,  //接收该任务
    PassMap = 4,  //通过某个地图
    EnterMap = 5,  //进入某个地图
}
