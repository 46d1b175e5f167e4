/// <summary>
/// NPC sorts: None = 0 and Avatar = 1, counting up to AIEnemyPartner = 11.
/// </summary>
public enum eNpcSort
{
    None = 0,
    Avatar = 1,
    EnermyAvatar,
    Monster,
    Ally,
    Pet,
    AIFriend,
    SkillNpc,
    Mechanism,
    Soul,
    AIPartner,
    AIEnemyPartner,
}
