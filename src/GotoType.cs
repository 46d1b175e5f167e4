/// <summary>
/// Go-to types of a target row beyond the screens of eTargetGotoType. BtnNoPress shares 0 with
/// eTargetGotoType.None: a target with nowhere to go shows no go-to button.
/// </summary>
public enum GotoType
{
    BtnNoPress = 0,
}
