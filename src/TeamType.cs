/// <summary>
/// The tabs of the team information window.
/// </summary>
public enum TeamType
{
    SoulInfo,
    PetInfo,
    PartnerInfo,
}
