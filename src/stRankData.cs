/// <summary>
/// Ranking entry: player id, job, fight power, level, VIP flag, name, pet, mount and partner ids
/// and partner fight, plus outfit and model ids.
/// </summary>
public struct stRankData
{
    public ulong uiPlayerId;
    public uint uiJobId;
    public uint uiFightPower;
    public ushort uiLevel;
    public bool uiVip;
    public string szName;
    public uint uiPetId;
    public uint uiMountId;
    public uint uiPartnerId;
    public uint uiPartnerFight;
    public uint uiClothesId;
    public uint uiWeaponId;

    public uint uiPetModelId;
    public uint uiMountModelId;
}
