/// <summary>
/// Chest kinds: None = 0, One = 1, Ten = 2; the member Ten has value 2, not 10.
/// </summary>
public enum eRandomChestType
{
    None,
    One,
    Ten,
}
