public enum eTargetGotoType
{
    //课加新的跳转界面类型
    None = 0, //无
    GotoDayLevel = 1,     //每日副本
    GotoTower = 2,     //试炼之塔
    GotoMatch = 3,    //竞技场
    GotoCard = 4,  //YongBingPackageUI
    GotoEliteLevel = 5,    //精英副本 
    GotoEscort = 6,   //押镖
    GotoMoor = 7,   //荒原 
    GotoMining = 8,   //采矿
    GotoLevel = 9,   //跳转章节地图
}
