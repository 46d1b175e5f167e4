/// <summary>
/// The parts of a companion on a display stage whose loading is tracked, used as int keys of
/// StageLoading's load states.
/// </summary>
public enum eLoadStageMode
{
    Model,
    Ctrl,
    LeftWeapon,
    RightWeapon,
}
