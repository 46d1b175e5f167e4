/// <summary>
/// Platform modes: NONE = 0 and SELF = 100, with nothing in between.
/// </summary>
public enum ePlatformMode
{
    PlatformMode_NONE = 0, 
    PlatformMode_SELF = 100,        //自己新游戏
}
