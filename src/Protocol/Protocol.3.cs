namespace Protocol
{
	/// <summary>
    /// 玩家信息更新类型
    /// </summary>
    public enum EnumUpdateAvatarType
    {
        /// <summary>
        /// Values are wire codes shared with the server, so never renumber or reuse one; add new
        /// kinds after the highest value (50).
        /// </summary>
        UpdateAvatarType_Level = 0,
        UpdateAvatarType_MaxVigor = 1,
        UpdateAvatarType_CurVigor = 2,
        UpdateAvatarType_GoldCoin = 3,
        UpdateAvatarType_Diamond = 4,
        UpdateAvatarType_Exp = 5,
        UpdateAvatarType_CurChapter = 6,
        UpdateAvatarType_ServedPartnerId = 7,
        UpdateAvatarType_ExtendBagNum = 8,
        UpdateAvatarType_RecoverAtFive = 9,
        UpdateAvatarType_BossVigor = 10,
        UpdateAvatarType_SkillPoint = 11,
        UpdateAvatarType_NextTowerAwardTime = 12,
        UpdateAvatarType_VipExp = 13,
        UpdateAvatarType_ConvoyId = 14,
        UpdateAvatarType_ReikiId = 15,
        UpdateAvatarType_ConvoyCount = 16,
        UpdateAvatarType_ReikiCount = 17,
        UpdateAvatarType_ConvoyPlunderCount = 18,
        UpdateAvatarType_ReikiPlunderCount = 19,
        UpdateAvatarType_RaffleNormalFreeCount = 20,
        UpdateAvatarType_RaffleNormalNextFreeTime = 21,
        UpdateAvatarType_RaffleSeniorFreeCount = 22,
        UpdateAvatarType_NextSevenSignTime = 23,
        UpdateAvatarType_SevenSignCount = 24,
        UpdateAvatarType_NextMonthSignTime = 25,
        UpdateAvatarType_TrapMonthSignCount = 26,
        UpdateAvatarType_TowerResetCount = 27,
        UpdateAvatarType_TowerWideTimes = 28,
        UpdateAvatarType_DifficultRaidCount = 29,
        UpdateAvatarType_NightmareRaidCount = 30,
        UpdateAvatarType_PubIntegral = 31,
        UpdateAvatarType_VipReachReward = 32,
        UpdateAvatarType_VipNextDailyRewardTime = 33,
        UpdateAvatarType_QuestID = 34,
        UpdateAvatarType_CurQuestState = 35,
        UpdateAvatarType_TodayBuyVigorCount = 36,
        UpdateAvatarType_AtUnion = 37,
        UpdateAvatarType_Contribution = 38,
        UpdateAvatarType_ContributionCount = 39,
        UpdateAvatarType_TodayContribution = 40,
        UpdateAvatarType_UnionSign = 41,
        UpdateAvatarType_MagicTowerCount = 42,
        UpdateAvatarType_MagicTowerMax = 43,
        UpdateAvatarType_EscortTimes = 44,
        UpdateAvatarType_EscortMax = 45,
        UpdateAvatarType_LeaveUnionTime = 46,
        UpdateAvatarType_PvpIntegral = 47,
        UpdateAvatarType_Smelt = 48,
        UpdateAvatarType_Fight = 49,
        UpdateAvatarType_MaxVigor600AddCoin = 50,
    }
    /// <summary>
	/// 批量上传
	/// </summary>
	public enum EnumUploading
	{
		/// <summary>
		/// Zero means success; the non-zero values tell apart the cases where nothing was stored.
		/// </summary>
		EnumUploading_Success = 0, //成功		
		EnumUploading_NotBind = 1, //没有绑定	
		EnumUploading_Empty = 2,  //请求数据为空	
	}
	
	/// <summary>
    /// 升级被动技能
    /// </summary>
    public enum EnumUpgradePassiveSkill
    {
        /// <summary>
        /// Result codes sit in the 5020 block, apart from the tower sweep's 5000 block, so a single
        /// code names both the operation and the outcome; keep new codes inside this block.
        /// </summary>
        EnumUpgradePassiveSkill_Success = 5020, //成功
        EnumUpgradePassiveSkill_SkillErr = 5021,       //该技能不存在
        EnumUpgradePassiveSkill_NotEnoughBook = 5022,      //升级技能书不足
        EnumUpgradePassiveSkill_MaxLv = 5023,          //已达到最高等级
        EnumUpgradePassiveSkill_PlayerLvLimit = 5024,          //人物等级限制
        
    }
	/// <summary>
	/// 升级宠物结果
	/// </summary>
    public enum EnumUpgradePetResult
    {
        /// <summary>
        /// Unlike the passive-skill and tower results, success here is 0, so a check for success
        /// must compare against this enum's own member and not a shared constant.
        /// </summary>
        EnumUpgradePetResult_Success = 0,   //成功                       
        EnumUpgradePetResult_NoPlayer = 1,  //没有该玩家数据             
        EnumUpgradePetResult_NoItemID = 2,  //没有该物品                 
        EnumUpgradePetResult_NotEnought = 3,//没有足够的物品为降低       
        /// <summary>
        /// This member carries another enum's prefix, yet its value 4 belongs to this enum;
        /// renaming it breaks callers but leaves the wire value unchanged.
        /// </summary>
        EnumInsertPetData_LevelLimilt = 4,  //等级限制              
        EnumUpgradePetResult_MapLimilt = 5, //地图限制                   
        EnumUpgradePetResult_ConsumeItemFaild = 6, //消费物品失败         
        EnumUpgradePetResult_MaxLv = 7,			//达到上限
      
    }

	/// <summary>
	/// 爬塔扫荡
	/// </summary>
    public enum EnumWideTower
    {
        /// <summary>
        /// Sweep codes take the 5000 to 5003 range; a new result must stay clear of the
        /// passive-skill codes that begin at 5020.
        /// </summary>
        EnumWideTower_Success = 5000,    //成功
        EnumWideTower_NotEnoughTimes = 5001,    //扫荡次数不足
        EnumWideTower_AyerNotPass = 5002,   //前一层未通关
        EnumWideTower_RewardCountErr = 5003,    //物品空间不足
    }

	/// <summary>
	/// 邮件状态
	/// </summary>
    public enum MailStatus
    {
        /// <summary>
        /// A stored status moves from 0 to 1 to 2; keep the numbers, since saved mail records hold
        /// them.
        /// </summary>
        MailStatus_Init = 0,                          //初始状态
        MailStatus_Read = 1,                          //已读状态
        MailStatus_Delete = 2,                        //删除状态
    }
    /// <summary>
	/// 邮件类型
	/// </summary>
    public enum MailType
    {
        /// <summary>
        /// Sender and receiver map the kind by its number, so a new kind takes the next free value
        /// (15).
        /// </summary>
        MailType_Friend = 0,                      //好友邮件
        MailType_GiveVigor = 1,                   //体力邮件
        MailType_AssistBattle = 2,                //助战邮件
        MailType_System = 3,                      //系统邮件
        MailType_ArenaPrize = 4,                  //竞技场排名奖励
        MailType_Notice = 5,                      //公告
        MailType_Tower = 6,                       //无尽之塔奖励
        MailType_HistArena = 7,                   //竞技场排行奖励
        MailType_BindPhone = 8,                   //激活码邮件
        MailType_SysItem = 9,                     //拳皇硬币邮件
        MailType_BossAward = 10,                  //世界Boss排名奖励
        MailType_Gift = 11,                       //系统赠送钻石，金币	
        MailType_EnterUnion = 12,                 //入会通知
        MailType_RefuseUnion = 13,                //批量拒绝入会通知
        MailType_Recharge = 14,                   //Vip领取系统补偿钻石			
    }
    public enum OfflineDataOperation
    {
        /// <summary>
        /// The server sorts offline requests by this number; keep the order and the values fixed.
        /// </summary>
        RANK_DATA = 0,//排行榜数据包
        BATTLE_DATA = 1,//玩家战斗阵容
        FRIEND_DATA = 2,//添加好友白名单
        FIGHT_RANK_DATA = 3,//获取战斗力排行榜数据包
    }
}
