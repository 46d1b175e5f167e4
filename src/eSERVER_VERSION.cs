/// <summary>
/// Chinese and SIMPLE_CHINESE are 0, so a default-initialised field reads as both.
/// </summary>
public enum eSERVER_VERSION
{
    Chinese = 0,
    SIMPLE_CHINESE = Chinese
}
