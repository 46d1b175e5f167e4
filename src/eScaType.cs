/// <summary>
/// 中间状态枚举
/// </summary>
public enum eScaType
{
    move,
    idle,
}
