/// <summary>
/// The page transitions of the character window: from the character page to the equipment,
/// skill or treasure page (PlayerInfoCommonMediator closes the attribute view with one of them).
/// </summary>
public enum TransformEffect
{
    CharacterToEquip,
    CharacterToSkill,
    CharacterToTreasure,
}
