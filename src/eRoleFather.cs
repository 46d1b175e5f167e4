/// <summary>
/// The player jobs by job id (uiPlayerJob): 11000001 assassin, 11000002 warrior, 11000003 mage,
/// 11000004 berserker.
/// </summary>
public enum eRoleFather
{
    CICI = 11000001,
    FIGHTER = 11000002,
    MAGICION = 11000003,
    SWORDER = 11000004,
}
