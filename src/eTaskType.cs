public enum eTaskType
{
    None,
    LevelCompleted,//完成关卡
    DialogueTask,//进行对话
    OperatingTask,//操作玩家
}
