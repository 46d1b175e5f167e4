/// <summary>
/// Command kinds RunTo, Turning and UseSkill, valued 0 to 2.
/// </summary>
public enum eCommandType
{
    RunTo,
    Turning,
    UseSkill,
}
