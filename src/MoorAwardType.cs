/// <summary>
/// Kind of a moor reward, numbered like the reward types of Common.GetRewardTypeFromID
/// (1 equipment, 2 partner; anything else is an item).
/// </summary>
public enum MoorAwardType
{
    Equip = 1,
    Partner = 2,
    Item = 3,
}
