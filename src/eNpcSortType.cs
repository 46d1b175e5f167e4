/// <summary>
/// WorldBoss and RareMonster both equal 5, and no member holds 7 to 9.
/// </summary>
public enum eNpcSortType
{
    NormalMonster = 1,
    LeaderMonster = 2,
    EliteMonster = 3,
    ChapterBoss = 4,
    WorldBoss = 5,
    RareMonster = 5,
    Chest = 6,


    Ally = 10,
    Pet = 11,
    Mechanism = 12,
}
