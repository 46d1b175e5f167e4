/// <summary>
/// 牵引方向
/// </summary>
public enum eGrabDirection
{
    AnyDir,
    UpRightDir,
    UpLeftDir,
    BottomLeftDir,
    BottomRightDir,//以上是斜线方向
    UpDir = 12,
    DownDir = 34,//开口方向，牵引对象向后飘
}
