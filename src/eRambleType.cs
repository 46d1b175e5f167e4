/// <summary>
/// Six ramble directions, from Forward = 0 through Back = 5.
/// </summary>
public enum eRambleType
{
    Forward,
    Left,
    LeftForward,
    Right,
    RightForward,
    Back,
}
