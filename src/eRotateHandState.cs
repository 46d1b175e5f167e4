/// <summary>
/// Rotate hand states None, Rotate and Retract, valued 0 to 2.
/// </summary>
public enum eRotateHandState
{
    None,
    Rotate,
    Retract,
}
