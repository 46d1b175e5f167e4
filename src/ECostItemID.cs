/// <summary>
/// What a level costs to enter, as written in the cost-type column of the scene table
/// (CSceneLoader.GetCostType).
/// </summary>
public enum ECostItemID
{
    Vigor = 1,
}
