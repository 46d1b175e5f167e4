/// <summary>
/// Condition relations: And = 0 and Or = 1.
/// </summary>
public enum eTriggerRelation
{
    And,
    Or,
}
