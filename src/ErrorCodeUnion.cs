using Protocol;

/// <summary>
/// Union refusals in a G2CErrorResult, as the server's EnumErrorType numbers them.
/// </summary>
public enum ErrorCodeUnion
{
    // "Gold" is the diamonds here, "gold bag" the gold coins: their tips are the two the helper and
    // blessing screens show for missing diamonds (9999320) and missing gold (9999321).
    EC_UNION_GOLD_NOT_ENOUGH = (int)EnumErrorType.EnumErrorType_DiamondNotEnough,
    EC_UNION_FULL = (int)EnumErrorType.EnumErrorType_UnionMemberLimit,
    EC_UNION_NO_AUTHORITY = (int)EnumErrorType.EnumErrorType_DutyLimit,
    EC_UNION_GOLD_BAG_NOT_ENOUGH = (int)EnumErrorType.EnumErrorType_GoldNotEnough,
}
