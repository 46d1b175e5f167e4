/// <summary>
/// Six equipment slots, from Weapon = 0 through Necklace = 5.
/// </summary>
public enum eChaarcterEquipType
{
    Weapon,
    Clothes,
    Headwear,
    Shoe,
    Ring,
    Necklace,
}
