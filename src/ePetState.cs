/// <summary>
/// None is 0, the empty state before any behaviour runs.
/// </summary>
public enum ePetState
{
    None, //空状态
    Wander, //徘徊
    Follow, //跟随
    Skill,  //释放技能
    Blink,  //眨眼
    Town   //进入城镇跟随状态
}
