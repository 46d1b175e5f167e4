/// <summary>
/// Two equipment box tiers: normalBox = 0 and advancedBox = 1.
/// </summary>
public enum eEquipBoxType
{
    normalBox,
    advancedBox,
}
