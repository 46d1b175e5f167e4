/// <summary>
/// Names the state a relic level-up state object stands for (BaseRelicsUpLevelState.GetState).
/// </summary>
public enum RelicesUpLevelState
{
}
