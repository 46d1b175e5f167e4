using Protocol;

/// <summary>
/// Sign-in refusals (SignManager), as the server's EnumErrorType numbers them; 0 is success.
/// </summary>
public enum NetErrorCode
{
    ERROR_SIGN_ALREADY = (int)EnumErrorType.EnumErrorType_Signed,
    ERROR_SIGN_NOTSUFFICIENT = (int)EnumErrorType.EnumErrorType_TrapSignCountNotEnough,
    // The day has no sign row on the server.
    ERROR_SIGN_NOTFIND = (int)EnumErrorType.EnumErrorType_ConfigError,
    // A newcomer's first day is no re-sign date.
    ERROR_SIGN_BUFIRSTDAYFORNOOPEN = (int)EnumErrorType.EnumErrorType_NotNeedTrapSign,
}
