/// <summary>
/// 创角时获取到的角色
/// </summary>
public class CCharacterInfo
{
    /// <summary>
    /// 账号ID
    /// </summary>
    public ulong uiAccountId;

    /// <summary>
    /// Player ID, separate from the account ID.
    /// </summary>
    public ulong uiPlayerId;

    public ushort uiPlayerLevel;

    /// <summary>
    /// Player job, the profession value of the character.
    /// </summary>
    public uint uiPlayerJob;

    /// <summary>
    /// 武器id
    /// </summary>
    public uint uiWeaponId;

    /// <summary>
    /// 衣服id
    /// </summary>
    public uint uiClothesId;

    /// <summary>
    /// 玩家姓名
    /// </summary>
    public string strPlayerName;
}
