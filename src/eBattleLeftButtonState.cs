/// <summary>
/// Who the battle's left-hand buttons (mount, pet) currently act for. Avatar is 0, the state of an
/// unset field.
/// </summary>
public enum eBattleLeftButtonState
{
    Avatar,
    partner,
    Mount,
    Pet,
}
