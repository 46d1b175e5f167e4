/// <summary>
/// Damage flyword phases: None = 0, then Scale, Stay and FadeOut at 1 to 3.
/// </summary>
public enum eFlyword_damage
{
    None,
    Scale,
    Stay,
    FadeOut,
}
