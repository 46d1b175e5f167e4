using UnityEngine;
using XLua;

/// <summary>
/// The curves the interface tweens run on, by name.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public static class AnimationCurveTool
{
    public enum CurveBaseType
    {
        // Starts slow and speeds up (value = time squared).
        AddCurve,
        // Even speed from start to end.
        ConstantCurve,
        // Slow at both ends, fastest in the middle.
        VariableCurve,
    }

    /// <summary>
    /// A new curve from time 0 to 1 and value 0 to 1 of the given shape.
    /// </summary>
    public static AnimationCurve BaseCurve(CurveBaseType type)
    {
        switch (type)
        {
            case CurveBaseType.AddCurve:
                return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 0.0625f), new Keyframe(0.5f, 0.25f),
                    new Keyframe(0.75f, 0.5625f), new Keyframe(1f, 1f));
            case CurveBaseType.VariableCurve:
                return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 0.125f), new Keyframe(0.5f, 0.5f),
                    new Keyframe(0.75f, 0.875f), new Keyframe(1f, 1f));
            default:
                return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        }
    }
}
