/// <summary>
/// How the scene camera follows the object given with a camera effect.
/// </summary>
public enum eCAMERAFOLLOW
{
    NONE,
    DIRECT,
}
