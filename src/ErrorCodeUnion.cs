using Protocol;

/// <summary>
/// Union refusals in a G2CErrorResult, as the server's EnumErrorType numbers them.
/// </summary>
public enum ErrorCodeUnion
{
    EC_UNION_GOLD_NOT_ENOUGH = (int)EnumErrorType.EnumErrorType_GoldNotEnough,
    EC_UNION_FULL = (int)EnumErrorType.EnumErrorType_UnionMemberLimit,
    EC_UNION_NO_AUTHORITY = (int)EnumErrorType.EnumErrorType_DutyLimit,
    // The donation refusal other than missing gold: the gold donations of the day are used up.
    EC_UNION_GOLD_BAG_NOT_ENOUGH = (int)EnumErrorType.EnumErrorType_GoldDonorLimit,
}
