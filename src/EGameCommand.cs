using Protocol;

/// <summary>
/// Skill and soul (mounts protocol) message ids of SkillManager and SoulManager, numbered as the
/// ProCG skill and mounts codes.
/// </summary>
public enum EGameCommand
{
    SkillLearnUpRequest = (int)ProCG.CLIENT_REQUEST_SKILL_LEVELUP,
    SkillLevelUpResult = (int)ProCG.GAME_ACK_SKILL_LEVELUP,
    SkillLearnRequest = (int)ProCG.CLIENT_REQUEST_LEARN_SKILL,
    SkillLearnResult = (int)ProCG.GAME_ACK_LEARN_SKILL,
    SkillInfoResult = (int)ProCG.GAME_SEND_CLIENT_SKILL,
    SendMountsInfo = (int)ProCG.GAME_SEND_CLIENT_MOUNTSINFO,
    UpgradeMounts_Request = (int)ProCG.CLIENT_REQUEST_GAME_UPGRADE_MOUNTS,
    UpgradeMounts_Result = (int)ProCG.GAME_ACK_CLIENT_UPGRADE_MOUNTS,
    UpgradeMountsPassiveSkill_Request = (int)ProCG.CLIENT_REQUEST_UPGRADE_MOUNTS_PASSIVE_SKILL,
    UpgradeMountsPassiveSkill_Result = (int)ProCG.GAME_ACK_CLIENT_UPGRADE_MOUNTS_PASSIVE_SKILL,
    ChangeSkinRequest = (int)ProCG.CLIENT_REQUEST_CHANGE_MOUNT_SKIN,
    ChangeSkinResult = (int)ProCG.GAME_ACK_CHANGE_MOUNT_SKIN_RESULT,
    NotifySkinDataChanged = (int)ProCG.GAME_NOTIFY_SKIN_DATA_CHANGEED,
}
