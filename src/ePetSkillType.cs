/// <summary>
/// Pet skill kinds None, Atttack, Behit and Roll, valued 0 to 3.
/// </summary>
public enum ePetSkillType
{
    None,
    Atttack,
    Behit,
    Roll
}
