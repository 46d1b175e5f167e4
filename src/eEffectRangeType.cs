/// <summary>
/// Exactly two range kinds: JudgeType = 0 and HurtType = 1.
/// </summary>
public enum eEffectRangeType
{
    JudgeType,
    HurtType,
}
