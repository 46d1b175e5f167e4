using Protocol;

/// <summary>
/// What a G2CNotifyNewNotice tells the client to fetch again (EnumNotice).
/// </summary>
public enum Union_Type
{
    Emun_Union_Notice = (int)EnumNotice.EnumNotice_Union,
    Emun_Union_MemberList = (int)EnumNotice.EnumNotice_UnionMember,
    Emun_Union_ApplyList = (int)EnumNotice.EnumNotice_UnionApply,
}
