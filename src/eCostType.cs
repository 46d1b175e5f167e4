/// <summary>
/// 技能的花费类型
/// </summary>
public enum eCostType
{
    None,
    CostMp,
    JudgeMp,
}
