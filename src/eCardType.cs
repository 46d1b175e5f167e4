/// <summary>
/// Card display kinds in three prefix groups (Pack, ChouKa, YongBing), with implicit values 0 to
/// 13.
/// </summary>
public enum eCardType
{
    PackItem,
    PackEquip,
    PackPartner,
    PackPartnerSuiPian,
    ChouKaItem,
    ChouKaEquip,
    ChouKaPartner,
    ChouKaPartnerSuiPian,
    YongBingActive,
    YongBingUnactive,
    YongBingActived,
    YongBingChuZhan,
    YongBingUpdatePartner,
    YongBingUpdateSuiPian,
}
