/// <summary>
/// The life of a camera effect: waiting for its delay, entered, running, paused, left.
/// </summary>
public enum eCameraState
{
    CAMERA_STATE_NONE,
    CAMERA_STATE_ENTER,
    CAMERA_STATE_UPDATE,
    CAMERA_STATE_PAUSE,
    CAMERA_STATE_LEAVE,
}
