/// <summary>
/// Four image effect kinds, from FastBlur = 0 through FogOfWar = 3.
/// </summary>
public enum eImageEffect
{
    FastBlur,
    DepthOfField,
    TiltShiftHdr,
    FogOfWar,
}
