/// <summary>
/// Dialog styles; Normal is 0, which is the default for unset fields.
/// </summary>
public enum eDialogType
{
    Normal,
    BlackDialog,
    PlotWithoutDialog,
}
