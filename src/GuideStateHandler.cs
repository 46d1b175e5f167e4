/// <summary>
/// Told by BattleGuide which guided action the player has just completed.
/// </summary>
[XLua.CSharpCallLua]
public delegate void GuideStateHandler(eGuidTarget state);
