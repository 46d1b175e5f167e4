public enum eSkillRange
{
    None,
    Arc,//扇形
    FlyParticleSingle,//单体飞行
    FlyParticleAoe,//范围飞行
    MagicCircle,//魔法阵
    Rect,//方形
    RandomCircle,//随机圆形
    /// <summary>
    /// ComplexArc is set to 8, so 7 is not used and every later member counts up from 8.
    /// </summary>
    ComplexArc = 8,//双扇形
    RemoveBind,
    TargetCircle,//目标为圆心的圆形
    SingleTaget,//单体命中
    CurrentTarget,//当前目标
    ForwardArc,//前方扇形
}
