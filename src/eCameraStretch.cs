/// <summary>
/// Camera stretch states NONE, DRGA and BACK, valued 0 to 2.
/// </summary>
public enum eCameraStretch
{
    NONE,
    DRGA,
    BACK,
}
