/// <summary>
/// The tabs of the player information window.
/// </summary>
public enum RoleType
{
    CharacterInfo,
    EquipInfo,
    SkillInfo,
    TreasureInfo,
}
