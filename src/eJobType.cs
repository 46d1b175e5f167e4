/// <summary>
/// Job kinds; Error is 0, so an unset job reads as Error.
/// </summary>
public enum eJobType
{
    Error,
    Assassin,
    Warrior,
    Wizard,
    Summoner,
}
