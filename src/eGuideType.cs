/// <summary>
/// Finish is declared last, so any new guide inserted before it raises Finish's value.
/// </summary>
public enum eGuideType
{
    None,
    BattleGuide,
    FirstHomeMain,
    FirstChapter,
    SecondHomeMain,
    JiuGuan,//酒馆
    FuLi,//福利
    MoLing,//魔灵
    Reiki,//大天使
    Pet,//宠物
    Convoy,//押镖
    Tower,//爬塔
    Arena,//竞技场
    Finish,
}
