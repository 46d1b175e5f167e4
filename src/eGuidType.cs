/// <summary>
/// Two guide kinds: Lock = 0 and UnLock = 1.
/// </summary>
public enum eGuidType
{
    Lock,
    UnLock,
}
