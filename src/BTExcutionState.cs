/// <summary>
/// Where a behaviour-tree node is in its run: INIT before the first Excute.
/// </summary>
public enum BTExcutionState
{
    INIT,
    WORKING,
    DONE,
    FAILED,
}
