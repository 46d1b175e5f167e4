/// <summary>
/// Bingo flyword phases None, Scale and Move, valued 0 to 2.
/// </summary>
public enum eFlyword_bingo
{
    None,
    Scale,
    Move
}
