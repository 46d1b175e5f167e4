/// <summary>
/// Only the values 2 and 3 are named; 0 and 1 match no member.
/// </summary>
public enum eOpenType
{
    ShowUI = 2,   //开启界面
    HideUI = 3,   //关闭界面    
}
