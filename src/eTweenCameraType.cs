/// <summary>
/// Camera tween contexts, from None = 0 through FromMountFood = 6.
/// </summary>
public enum eTweenCameraType
{
    None,
    WorldTween,
    ClickPveTween,
    FromBattle,
    FromTask,//从任务页面进入
    FromPetFood,//从宠物口粮界面进入
    FromMountFood,//从坐骑口粮界面进入
}
