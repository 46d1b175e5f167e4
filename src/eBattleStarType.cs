/// <summary>
/// Bit masks of the packed per-difficulty battle counts: 7 bits each, normal in bits 0-6 and elite
/// in bits 7-13 (hell is everything from bit 14 up).
/// </summary>
public enum eBattleStarType : uint
{
    Normal = 0x7F,
    elite = 0x3F80,
}
