/// <summary>
/// Equipment slot numbers as the equipment screen counts them (0 weapon, 1 armour, then the four
/// parts). Byte constants, because the slot is held as a byte.
/// </summary>
public static class EM_ITEM_TYPE
{
    public const byte ITEM_JIALI = 2;
    public const byte ITEM_XIE = 3;
    public const byte ITEM_JIEZHI = 4;
    public const byte ITEM_XIANGLIAN = 5;
}
