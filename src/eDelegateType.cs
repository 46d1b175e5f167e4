/// <summary>
/// Callback kinds for click, checkbox click and state change, valued 0 to 2.
/// </summary>
public enum eDelegateType
{
    Click,
    CheckboxClick,
    OnStateChange,
}
