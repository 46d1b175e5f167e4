/// <summary>
/// What a behaviour-tree node does with its children: SELECTOR stops at the first that is done,
/// SEQUENCE at the first that fails; ACTION and CONDITION are leaves.
/// </summary>
public enum BTNodeType
{
    SELECTOR,
    SEQUENCE,
    ACTION,
    CONDITION,
}
