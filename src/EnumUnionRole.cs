using Protocol;

/// <summary>
/// The duty named in an "appointed" union notice. The notice shows DpChief as the left leader,
/// ViceChief as the right leader and Chief as the vice chairman (ChatRoomManager), so each takes
/// that EnumUnionDuty value.
/// </summary>
public enum EnumUnionRole
{
    EnumUnionRole_DpChief = (int)EnumUnionDuty.EnumUnionDuty_LeftLead,
    EnumUnionRole_ViceChief = (int)EnumUnionDuty.EnumUnionDuty_RightLead,
    EnumUnionRole_Chief = (int)EnumUnionDuty.EnumUnionDuty_ViceChairman,
}
