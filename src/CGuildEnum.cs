using Protocol;

/// <summary>
/// Union constants: the duties match the server's EnumUnionDuty, the functions the GuildOpen
/// level of a union row (EnumUnionFunc), and OFFER is the guild-shop page of UnionShopMediator.
/// </summary>
public enum CGuildEnum
{
    MEMBER = (int)EnumUnionDuty.EnumUnionDuty_Member,
    ELITE = (int)EnumUnionDuty.EnumUnionDuty_LeftLead,
    DEACON = (int)EnumUnionDuty.EnumUnionDuty_RightLead,
    VICE_CHAIRMAN = (int)EnumUnionDuty.EnumUnionDuty_ViceChairman,
    CHAIRMAN = (int)EnumUnionDuty.EnumUnionDuty_Chairman,

    SKILL = (int)EnumUnionFunc.EnumUnionFunc_Tech,
    SHOP = (int)EnumUnionFunc.EnumUnionFunc_Shop,

    OFFER = 1,
}
