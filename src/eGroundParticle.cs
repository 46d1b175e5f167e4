/// <summary>
/// Ground particle kinds: LocationType = 0 and ChasetType = 1.
/// </summary>
public enum eGroundParticle
{
    LocationType,
    ChasetType,
}
