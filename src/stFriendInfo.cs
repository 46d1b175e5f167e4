public struct stFriendInfo
{
    public ulong uiPhoneNum;
    public ulong uiPlayerID;
    public uint uiFightValue;
    public string scPlayerName;
    public ushort uiLevel;
    public uint uiSkillA;
    public uint uiSkillB;
    public uint uiSkillC;
    public uint uiSkillD;
    public uint uiClothesID;
    public uint uiWeaponID;
    /// <summary>
    /// 1 means a vigor gift was sent today, 0 means none was sent.
    /// </summary>
    public byte todayGiveVigor;//1 tody give other vigor 0 not give
    /// <summary>
    /// The flag is a byte, so only the codes 0 and 1 are given meaning here.
    /// </summary>
    public byte todayAssist;//0 help other or ohter help 1 help future// 0 no help 1 help 
    public string friendIcon;
    public uint uiJob;
    public uint uiVip;
};
