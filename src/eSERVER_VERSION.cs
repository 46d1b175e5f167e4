/// <summary>
/// Chinese is the only member and is 0, so a default-initialised field reads as Chinese.
/// </summary>
public enum eSERVER_VERSION
{
    Chinese = 0
}
