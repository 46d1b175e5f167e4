/// <summary>
/// Skill and Partner come after Finish, so Finish keeps its value.
/// </summary>
public enum eGuideType
{
    None,
    Null = None,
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
    Skill,//技能
    Partner,//伙伴
}
