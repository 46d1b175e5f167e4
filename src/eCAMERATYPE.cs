/// <summary>
/// The kind of a camera row (camera table, column 1).
/// </summary>
public enum eCAMERATYPE
{
    CAMERA_TYPE_DRAG,
    CAMERA_TYPE_DRAG_BACK,
    CAMERA_TYPE_LIGHTING,
    CAMERA_TYPE_SPECIAL_DESRIBE,
}
