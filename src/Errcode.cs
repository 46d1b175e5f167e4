using Protocol;

/// <summary>
/// Result codes of G2CErrorResult, of the name answer and of the battle answer.
/// </summary>
public enum Errcode
{
    ERROR_SUCCESEE = (int)EnumErrorType.EnumErrorType_Success,
    ERROR_INNER = (int)EnumErrorType.EnumErrorType_ServerSystemBug,
    ERROR_REPEAT_NAME = (int)EnumErrorType.EnumErrorType_NameRepeat,
    ERROR_INVALID_NAME = (int)EnumErrorType.EnumErrorType_StringBad,
    // The name is taken by a master or an operator account: the next free codes of the band.
    ERROR_REPEAT_MASTER_NAME = 337,
    ERROR_REPEAT_OPERATOR_NAME = 338,
    // The battle answer's code for a report refused as made with a third-party tool; the client
    // then leaves the battle (CPlayer.CheckThirdPartyToolCallback).
    ERROR_REALNAME = (int)EnumBattleResult.EnumBattleResult_ThirdTools,
}
