using Protocol;

/// <summary>
/// A member's duty as the server sends and takes it (EnumUnionDuty).
/// </summary>
public enum UnionDuty
{
    Member = (int)EnumUnionDuty.EnumUnionDuty_Member,
    LeftMinister = (int)EnumUnionDuty.EnumUnionDuty_LeftLead,
    RightMinister = (int)EnumUnionDuty.EnumUnionDuty_RightLead,
    ViceLeader = (int)EnumUnionDuty.EnumUnionDuty_ViceChairman,
    Leader = (int)EnumUnionDuty.EnumUnionDuty_Chairman,
}
