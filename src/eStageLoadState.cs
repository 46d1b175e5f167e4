/// <summary>
/// The parts of a display stage whose loading is tracked: the model itself and its animator.
/// </summary>
public enum eStageLoadState
{
    stageLoad,
    moduleLoad,
}
