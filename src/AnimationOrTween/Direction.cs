/*
 * Enums for animation direction, enable and disable conditions, and trigger events.
 * DisableCondition uses Direction's signs (-1 reverse, 0 none, 1 forward), so the same int matches
 * across both enums. Trigger members run from 0 to 13.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse  = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }

    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}
