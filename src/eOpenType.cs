/// <summary>
/// ShowUI and HideUI are kinds of entry (open table, column 2); 0 and 1 match no member. The
/// *Open values are the open table's ids of features reached from the home town's NPCs.
/// </summary>
public enum eOpenType
{
    ShowUI = 2,   //开启界面
    HideUI = 3,   //关闭界面    
    WineryOpen = 20510, //酒馆
    BabelOpen = 20520,  //爬塔
    ArenaOpen = 20530,  //竞技场
}
