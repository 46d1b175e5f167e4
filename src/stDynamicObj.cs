/// <summary>
/// Pairs a uint id with a CObject.
/// </summary>
public struct stDynamicObj
{
    public uint m_uiID;
    public CObject m_obj;
}
