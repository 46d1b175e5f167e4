/// <summary>
/// The client version as the login server judged it; noneVersion until it has answered.
/// </summary>
public enum VersionInfo
{
    noneVersion,
    olderVersion,
    lastestVersion,
}
