/// <summary>
/// Reads a drop object's pickup radius (entry 2), its adsorb mode (entry 3, a byte cast to
/// eDropObjectAdsorbMode) and its dead script ID (entry 4).
/// </summary>
public class CDropObjectLoader :CBaseLoader
{
    float m_radius;
    byte m_byAdsorbMode;
    uint m_deadScript;


    public float GetRadius()
    {
        return GetSingle(ref m_radius, list[2]);
    }
    public eDropObjectAdsorbMode GetAdsorbMode()
    {
        return (eDropObjectAdsorbMode)GetByte(ref m_byAdsorbMode, list[3]);
    }
    public uint GetDeadScript()
    {
        return GetUInt32(ref m_deadScript, list[4]);
    }
}
