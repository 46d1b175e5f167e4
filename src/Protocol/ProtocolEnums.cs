namespace Protocol{



public enum EnumAchieveAward
{
	EnumAchieveAward_Success = 700,	//领取成功
	EnumAchieveAward_IDError = 701,	//ID不存在
	EnumAchieveAward_NoReach = 702,	//成就未达到
	EnumAchieveAward_AlreadyDelivery = 703,	//奖励已经领取
	EnumAchieveAward_BagFull = 704,	//背包已满
}

/// <summary>
/// These values act as indexes into a per-attribute table. ATTR_NUM, 30, is the count of attributes
/// and not an attribute itself, so new ones go just before it and ATTR_NUM rises with them.
/// </summary>
public enum EnumAttr
{
	ATTR_HP = 0,	//HP
	ATTR_MP = 1,	//MP
	ATTR_ATTACK = 2,	//物理攻击力
	ATTR_DEFENSE = 3,	//物理防御力
	ATTR_HIT = 4,	//物理命中值
	ATTR_HITRATE = 5,	//物理命中
	ATTR_DODGE = 6,	//物理闪避值
	ATTR_DODGERATE = 7,	//物理闪避
	ATTR_CRIT = 8,	//物理暴击值
	ATTR_CRITRATE = 9,	//物理暴击
	ATTR_SPEED = 10,	//移动速度
	ATTR_HPRECOVER = 11,
	ATTR_MPRECOVER = 12,
	ATTR_CRITHURT = 13,	//暴击伤害
	ATTR_HURTREDUCE = 14,	//减少伤害
	ATTR_HURTADD = 15,	//增加伤害
	ATTR_SUCKBLOOD = 16,	//吸血
	ATTR_DAMAGERETURN = 17,	//反弹伤害
	ATTR_MAGICATTACK = 18,	//魔法攻击
	ATTR_MAGTICDEFENSE = 19,	//魔法防御
	
	
	 //以下不需要客户端计算
	ATTR_TENACITY = 20,	//韧性
	ATTR_STRENGTH = 21,	//力量
	ATTR_INTEL = 22,	//智力
	ATTR_PHYSIQUE = 23,	//体力
	ATTR_SPIRIT = 24,	//精神
	ATTR_DARKRESISTANCE = 25,	//暗抗性
	ATTR_LIGHTRESISTANCE = 26,	//光抗性
	ATTR_FIRERESISTANCE = 27,	//火抗性
	ATTR_ICERESISTANCE = 28,	//冰抗性
	ATTR_BRIGHTRESISTANCE = 29,	//闪雷
	ATTR_NUM = 30,	//属性个数
}

public enum EnumAuthCode
{
	/// <summary>
	/// Invalid is 0, the default of an unset int field, so a missing value reads as an invalid
	/// code. EnumConfirmAuthCode is the other way round: its 0 means success.
	/// </summary>
	EnumAuthCode_Invalid = 0,	//非法验证码
	EnumAuthCode_Success = 1,	//验证成功
	EnumAuthCode_ReBind = 2,	//重新绑定
}

public enum EnumBattleOper
{
	EnumBattleOper_Open = 1,
	EnumBattleOper_Enter = 2,	//进入战斗
	EnumBattleOper_Exit = 3,	//退出战斗
	EnumBattleOper_KillMonster = 4,	//操作怪物死亡
	EnumBattleOper_CompleteReport = 5,	//战斗完成并上报
	EnumBattleOper_TowerReport = 6,	//上报
	EnumBattleOper_Revive = 7,	//复活
	EnumBattleOper_Escort = 8,	//押镖战斗
	EnumBattleOper_Restart = 9,	//再次挑战
	EnumBattleOper_Activity = 10,	//活动关卡
	EnumBattleOper_MagicTower = 11,	//boss关卡
}

public enum EnumBattleOperData
{
	EnumBattleOperData_EXP = 1,
	EnumBattleOperData_GOLD = 2,
	EnumBattleOperData_BOX = 3,
}

public enum EnumBattleResult
{
	EnumBattleResult_SUCCESS = 1100,	//操作成功
	EnumBattleResult_NoGetThisBattleQuest = 1101,	//没有领取该副本任务
	EnumBattleResult_NotEnoughKey = 1102,	//钥匙不足
	EnumBattleResult_NoThisKey = 1103,	//没有这种钥匙
	EnumBattleResult_ServerInnerError = 1104,	//服务器错误
	EnumBattleResult_PlayerNotExist = 1105,	//玩家不存在
	EnumBattleResult_NOBATTLE = 1106,	//没有副本数据
	EnumBattleResult_AlreadyInBattle = 1107,	//已经在副本中了
	EnumBattleResult_CHEAT = 1108,	//副本怪物检查失败
	EnumBattleResult_EXCEPTION = 1109,	//服务器异常
	EnumBattleResult_NotOpen = 1110,	//副本未开启
	EnumBattleResult_ItemNotEnough = 1111,	//道具不足
	EnumBattleResult_NotEnoughVigor = 1112,	//体力不足
	EnumBattleResult_NumErr = 1113,	//行动数量错误
	EnumBattleResult_NotEnoughDiamond = 1114,	//钻石不足
	EnumBattleResult_NoDefineOper = 1115,	//操作未定义
	EnumBattleResult_NotFriend = 1116,	//对方不是你的好友
	EnumBattleResult_InCD = 1117,	//CD中
	EnumBattleResult_BagFull = 1118,	//背包已满
	EnumBattleResult_LeaveBattle = 1119,	//出战中不能操作
	EnumBattleResult_NotEnoughWide = 1120,	//通缉令不足
	EnumBattleResult_NotEnoughTowerTimes = 1121,	//无限塔挑战次数不足
	EnumBattleResult_NotAlreadyThrough = 1122,	//副本未通关
	EnumBattleResult_NotOpenEscort = 1123,	//副本未开启
	EnumBattleResult_EscortNum = 1124,	//没有押镖信息
	EnumBattleResult_ParamError = 1125,	//参数错误
	EnumBattleResult_ThirdTools = 1126,	//使用第三方工具
	EnumBattleResult_DifficultRaidCountLimit = 1127,	//达到挑战次数上限
	EnumBattleResult_NightmareRaidCountLimit = 1128,	//达到挑战次数上限
	EnumBattleResult_RaidCountLimit = 1129,	//达到挑战次数上限
	EnumBattleResult_NotOpenTime = 1130,	//未到开放时间
}

public enum EnumBoxItemType
{
	BoxItemType_Item = 0,	//道具
	BoxItemType_Equip = 1,	//装备
	BoxItemType_Partner = 2,	//伙伴
}

public enum EnumBoxType
{
	BoxType_NormalBox = 0,	//普通宝箱
	BoxType_GreatBox = 1,	//超级宝箱
	BoxType_NormalTenBox = 2,	//普通十连宝箱
	BoxType_GreatTenBox = 3,	//超级十连宝箱
	BoxType_SilverBox = 4,	//白银宝箱
}

public enum EnumBuySkillPointResult
{
	/// <summary>
	/// Here 0 means success, unlike most result enums in this file, whose success values fall
	/// inside their own bands.
	/// </summary>
	EnumBuySkillPointResult_SUCCESS = 0,	//购买成功
	EnumBuySkillPointResult_FAIL = 1,	//失败
	EnumBuySkillPointResult_PlayerNotExist = 2,	//玩家信息不存在
	EnumBuySkillPointResult_DiamondNotEnough = 3,	//钻石不足
	EnumBuySkillPointResult_SkillPointFull = 4,	//技能点数已达上限
}

public enum EnumChallegeErr
{
	EnumChallegeErr_Success = 2100,	//挑战成功
	EnumChallegeErr_Fail = 2101,	//挑战失败
	EnumChallegeErr_TowBeat = 2102,	//挑战过于频繁
	EnumChallegeErr_NomoreTimes = 2103,	//无挑战次数
	EnumChallegeErr_NotEnoughGold = 2104,	//金币不足
	EnumChallegeErr_NotEnoughDiamond = 2105,	//钻石不足
	EnumChallegeErr_ParamErr = 2106,	//参数错误
	EnumChallegeErr_LevelLimit = 2107,	//等级限制
	EnumChallegeErr_CD = 2108,	//CD
	EnumChallegeErr_NPC = 2109,	//NPC
	EnumChallegeErr_NeedFresh = 2110,	//需要刷新对手
	EnumChallegeErr_TimeButCountLimit = 2111,	//开放时间,实际达到次数限制
	EnumChallegeErr_NotEligible = 2112,	//没有资格
}

public enum EnumConfirmAuthCode
{
	EnumConfirmAuthCode_Success = 0,	//验证成功
	EnumConfirmAuthCode_Error = 1,	//验证失败
	EnumConfirmAuthCode_Timeout = 2,	//验证超时
	EnumConfirmAuthCode_AlreadyBind = 3,	//已经绑定
}

public enum EnumConvoy
{
	/// <summary>
	/// Refresh codes run 5040 to 5043, start codes 5044 to 5046 and plunder codes 5047 to 5052, all
	/// inside one enum.
	/// </summary>
	EnumConvoyRefresh_Success = 5040,	//刷新成功
	EnumConvoyRefresh_HighestQuanlity = 5041,	//已达到最高级
	EnumConvoyRefresh_ItemNotEnough = 5042,	//道具不足
	EnumConvoyRefresh_ErrorType = 5043,	//错误的类型
	EnumConvoyStart_CountLimit = 5044,	//超过个数限制
	EnumConvoyStart_Convoying = 5045,	//已经护送
	EnumConvoyStart_Success = 5046,	//开始护送
	EnumConvoyPlunder_Success = 5047,	//掠夺成功
	EnumConvoyPlunder_ErrConvoy = 5048,	//护送记录出错
	EnumConvoyPlunder_TimeOver = 5049,	//超过掠夺时间
	EnumConvoyPlunder_CountLimit = 5050,	//掠夺达到次数限制
	EnumConvoyPlunder_Protect = 5051,	//保护中,改日再来
	EnumConvoyPlunder_PlunderFull = 5052,	//掠夺列表满
}

public enum EnumConvoyLogType
{
	/// <summary>
	/// The convoy log codes share 5060 to 5062 with EnumShowReward_Convoy, ConvoyItem and
	/// ConvoyPlunder.
	/// </summary>
	EnumConvoyLogType_ConvoyFinish = 5060,
	EnumConvoyLogType_Plunder = 5061,
	EnumConvoyLogType_Plundered = 5062,
}

public enum EnumConvoyType
{
	EnumConvoyType_supplies = 1,	//粮草
	EnumConvoyType_reiki = 2,	//灵气
}


public enum EnumDeliveryQuest
{
	EnumDeliveryQuest_Success = 900,	//成功
	EnumDeliveryQuest_PackNotEnough = 901,	//交付道具数量不足
	EnumDeliveryQuest_NoFinish = 902,	//任务未完成
	EnumDeliveryQuest_NoQuest = 903,	//没有任务信息
	/// <summary>
	/// The range jumps from 903 to 1000 here, and 1001 is also EnumLoginResult_Succeed.
	/// </summary>
	EnumDeliveryQuest_TypeError = 1000,	//任务类型需要采用其他接收任务方式
	EnumDeliveryQuest_NotifySuccess = 1001,	//与NPC对话成功
	EnumDeliveryQuest_Other = 1002,	//未知错误
}

public enum EnumEnterHomeResult
{
	EnumEnterHomeResult_Success = 4000,	//进入成功
	EnumEnterHomeResult_AlreyInHome = 4001,	//已经进入家园
	EnumEnterHomeResult_NoName = 4002,
}

public enum EnumEnterWildBattle
{
	EnumEnterWildBattle_Success = 100,	//进入成功
	EnumEnterWildBattle_VigorNotEnough = 101,	//体力不足
	EnumEnterWildBattle_LevelNotEnough = 102,	//关卡等级不足
	EnumEnterWildBattle_NotOpen = 103,	//关卡未开启
	EnumEnterWildBattle_CantSkip = 104,	//关卡不允许跳过
	EnumEnterWildBattle_AlreadyChllenged = 105,	//已经挑战通关
	EnumEnterWildBattle_BattleNotExist = 106,	//关卡不存在
	EnumEnterWildBattle_NoMatched = 107,	//没有战点匹配
}

public enum EnumErrorType
{
	/// <summary>
	/// The codes are grouped by area in bands: 100 to 109 for fragments, 110 to 129 for boxes, 200
	/// to 236 for general and social errors, and 300 to 336 for server, matching and union errors.
	/// Start and end markers such as FragmentStart and BoxEng close off each band.
	/// </summary>
	EnumErrorType_Success = 0,	//操作成功！
	EnumErrorType_ServerSystemBug = 1,	//服务器系统BUG
	EnumErrorType_NoPlayerData = 2,
	EnumErrorType_FragmentStart = 100,
	EnumErrorType_FragmentNotEnought = 101,
	EnumErrorType_FragmentEng = 109,
	EnumErrorType_BoxStart = 110,
	EnumErrorType_Box_EquipFull = 111,	//背包已满
	EnumErrorType_Box_MaterialFull = 112,	//材料背包满
	EnumErrorType_Box_PetConsumeFull = 113,	//宠物背包满
	EnumErrorType_Box_MountsConsumeFull = 114,	//坐骑背包满
	/// <summary>
	/// This is returned when a ten-pull box is opened but the bag has fewer free slots than one
	/// ten-pull needs.
	/// </summary>
	EnumErrorType_Box_EquipNotEnoughForTenBox = 115,	//十连抽召唤时背包剩余空间不足一次十连抽控件时的提示
	EnumErrorType_BoxEng = 129,
	EnumErrorType_ItemNotEnough = 200,
	EnumErrorType_MercenaryShopErrorId = 201,
	EnumErrorType_MercenaryShopLvLimit = 202,
	EnumErrorType_MercenaryTimesLimit = 203,
	EnumErrorType_NotExitPlayer = 204,	//玩家不存在
	EnumErrorType_FullFriend = 205,	//该玩家的好友已满
	EnumErrorType_AlreadyFriend = 206,	//该玩家已经是你的好友
	EnumErrorType_OtherFullFriend = 207,	//你的好友已满
	EnumErrorType_FriendSelf = 208,	//你不能加自己为好友
	EnumErrorType_ApplyRepeat = 209,	//你已添加过该好友
	EnumErrorType_ApplyExpired = 210,	//该好友申请已过期
	EnumErrorType_NotFriend = 211,	//非好友关系
	EnumErrorType_VigorGived = 212,	//体力已赠送过
	EnumErrorType_SearchNullString = 213,	//不允许为空字符串
	EnumErrorType_SearchTooLong = 214,	//字符串过长
	EnumErrorType_ClientParamError = 215,	//提交表单过程中参数错误
	EnumErrorType_ClientParamErrorOrConfigError = 216,	//表单中邀请码无效/领取邀请奖励过程中配置表错误
	EnumErrorType_HasBroughtAwards = 217,	//已经领取过推荐多级奖励
	EnumErrorType_CannotBring = 218,	//不可兑换某资源
	EnumErrorType_ConfigError = 219,	//配置表错误
	EnumErrorType_Signed = 220,	//已签到
	EnumErrorType_DiamondNotEnough = 221,	//钻石不足
	EnumErrorType_GoldNotEnough = 222,	//金币不足
	EnumErrorType_NotNeedTrapSign = 223,	//非补签日期不需要补签
	EnumErrorType_TrapSignCountNotEnough = 224,	//补签次数不足
	EnumErrorType_VigorBuyCountLimit = 225,	//体力购买次数超过限制
	EnumErrorType_TowerResetCountLimit = 226,	//无限塔重置次数已用完
	EnumErrorType_TowerNotNeedReset = 227,	//未通过不需要重置无限塔
	EnumErrorType_AlreadyGetVipReachReward = 228,	//已经领取
	EnumErrorType_VipLvLimit = 229,	//vip等级不足
	EnumErrorType_AlreadyGetVipDailyReward = 230,	//今日已领取
	EnumErrorType_SynthesisFailed = 231,	//合成失败
	EnumErrorType_CanNotSell = 232,	//不可出售
	EnumErrorType_RankLow = 233,	//我的排名比对方还低
	EnumErrorType_CheckConditionFaided = 234,	//领奖条件检查失败
	EnumErrorType_GetRewardTimesLimit = 235,	//领奖次数已达上限
	EnumErrorType_ActivityNotStart = 236,	//活动未开始
	EnumErrorType_TooBusy = 300,	//数据库处理不过来
	EnumErrorType_ServerNotOpen = 301,	//服务器未开启该功能
	EnumErrorType_LongTime = 302,	//登录时间过长
	EnumErrorType_InvalidCode = 303,	//无效验证码
	EnumErrorType_ShopDataError = 304,	//购买数据有误
	EnumErrorType_AlreadyRecharge = 305,	//该笔单号已使用过
	EnumErrorType_AlreadyInMatchQueue = 306,	//你已在匹配队列
	EnumErrorType_NotInMatchQueue = 307,	//你不在匹配队列
	EnumErrorType_AlreadyInBattle = 308,	//你已在战斗中
	EnumErrorType_NoBattle = 309,	//对方对战未开始
	EnumErrorType_NoThisSkin = 310,	//你没有这个皮肤
	EnumErrorType_SkinTypeErr = 311,	//试图使用的皮肤不匹配你的当前职业
	EnumErrorType_AlreadyHaveSkin = 312,	//你已经拥有这个皮肤
	EnumErrorType_AtUnion = 313,	//已在联盟中
	EnumErrorType_NameRepeat = 314,	//名称重复
	EnumErrorType_NotExitUnion = 315,	//该联盟已解散
	EnumErrorType_UnionApplyLimit = 316,	//该联盟申请已满
	EnumErrorType_PlayerUnionApplyLimit = 317,	//超过加入联盟上限
	EnumErrorType_NoApplyUnion = 318,	//没有加入联盟记录
	EnumErrorType_UnionMemberLimit = 319,	//联盟人数已满
	EnumErrorType_StringBad = 320,	//包含屏蔽字
	EnumErrorType_NotAtUnion = 321,	//未加入联盟
	EnumErrorType_DutyLimit = 322,	//权限不足
	EnumErrorType_AlreadyDuty = 323,	//已是目标职位
	EnumErrorType_GoldDonorLimit = 324,	//金钱建设次数达到上限
	EnumErrorType_UnionLvLimit = 325,	//等级不足
	EnumErrorType_SkillNotExist = 326,	//技能不存在
	EnumErrorType_SkillMax = 327,	//技能已满级
	EnumErrorType_Wagesed = 328,	//今日已领取
	EnumErrorType_NotPassMagicTower = 329,	//没有通关
	EnumErrorType_MagicTowered = 330,	//已经扫荡
	EnumErrorType_NotPassEscort = 331,	//没有通关
	EnumErrorType_Escorted = 332,	//已经押镖
	/// <summary>
	/// A union application is refused inside the waiting interval while activity is below 100.
	/// </summary>
	EnumErrorType_ApplyTimeWait = 333,	//申请间隔不允许,活跃度<100
	EnumErrorType_ChapterBoxGot = 334,	//宝箱已领取
	EnumErrorType_StarLimit = 335,	//挑战星数不足
	EnumErrorType_Worshiped = 336,	//已膜拜
}

public enum EnumFriendState
{
	EnumFriendState_apply = 1,	//请求
	EnumFriendState_Agree = 2,	//同意
	EnumFriendState_Refuse = 3,	//拒绝
}

public enum EnumGemHoleType
{
	/// <summary>
	/// Gem holes are numbered from zero, so GemHoleType_1 has the value 0.
	/// </summary>
	GemHoleType_1 = 0,
	GemHoleType_2 = 1,
	GemHoleType_3 = 2,
}

public enum EnumGiveVigorResult
{
	EnumGiveVigorResult_Success = 300,	//赠送成功
	EnumGiveVigorResult_Fail = 301,	//赠送失败
	EnumGiveVigorResult_NotFriend = 302,	//对方不是你的好友
	EnumGiveVigorResult_InCDTime = 303,	//在冷却时间内
	EnumGiveVigorResult_IsSelf = 304,	//不能赠送自己
}

public enum EnumIsDo
{
	/// <summary>
	/// The values are single bits, 1, 2, 4, 8 and 16, so several done-flags can be combined in one
	/// integer; a new flag needs the next power of two, 32.
	/// </summary>
	EnumIsDo_Sign = 1,	//签到
	EnumIsDo_Wages = 2,	//工资
	EnumIsDo_MagicTower = 4,	//魔塔
	EnumIsDo_Escort = 8,	//押镖
	EnumIsDo_Worship = 16,	//膜拜
}

public enum EnumItemBagMax
{
	/// <summary>
	/// The maximums pair by name with the starting slots in EnumItemBagRange: a bag covers Begin up
	/// to Begin plus Max minus 1. For example, the equipment bag uses slots 1000 to 1199, and the
	/// worn-equipment bag uses 0 to 5 (5+1).
	/// </summary>
	EnumItemBagRange_EquipOnMax = 6,	//体上背包最大个数(5+1)
	EnumItemBagRange_EquipBagMax = 200,	//装备背包最大个数
	EnumItemBagRange_MaterialMax = 200,	//材料背包最大个数
	EnumItemBagRange_PetConsumeMax = 3,	//宠物消耗背包
	EnumItemBagRange_MountsConsumeMax = 3,	//坐骑消耗背包
	EnumItemBagRange_PartnerMax = 200,	//伙伴背包
	/// <summary>
	/// The hidden-weapon bag, starting at 6000, holds three slots: 6000 to 6002.
	/// </summary>
	EnumItemBagRange_ArtifactMax = 3,	//暗器背包最大个数
}

public enum EnumItemBagRange
{
	/// <summary>
	/// Each bag starts 1000 slots after the last, and every maximum in EnumItemBagMax is at most
	/// 200. A slot index therefore names a single bag, and slot divided by 1000 gives that bag, so
	/// 2015 falls in the material bag.
	/// </summary>
	EnumItemBagRange_EquipOnBegin = 0,	//玩家装备栏背包
	EnumItemBagRange_EquipBagBegin = 1000,	//装备背包
	EnumItemBagRange_MaterialBegin = 2000,	//材料背包
	EnumItemBagRange_PetConsumeBegin = 3000,	//宠物消耗背包
	EnumItemBagRange_MountsConsumeBegin = 4000,	//坐骑消耗背包
	EnumItemBagRange_PartnerBegin = 5000,	//伙伴
	EnumItemBagRange_ArtifactBegin = 6000,	//暗器背包开始
}

public enum EnumItemErr
{
	ItemErr_Success = 1050,	//成功
	ItemErr_Full = 1051,	//背包已满
	ItemErr_ItemNotExist = 1052,	//道具不存在
	ItemErr_DropItemNotExist = 1053,	//掉落道具不存在
	ItemErr_ItemNotFind = 1054,	//背包道具
	ItemErr_ErrItemCount = 1055,	//道具数量
	ItemErr_ErrItemIndex = 1056,	//道具位置
	ItemErr_IsNotEquip = 1057,	//不是装备
	ItemErr_PlayerNotExist = 1058,	//玩家信息不存在
	ItemErr_ErrUseType = 1059,	//使用类型不匹配
	ItemErr_NotSuitProfession = 1060,	//不匹配的职业
	ItemErr_ErrScriptId = 1061,	//脚本id没有对应条目
	ItemErr_ErrSellCount = 1062,	//出售数量错误
	ItemErr_LevelNotEnough = 1063,	//等级不足
	ItemErr_ErrDropType = 1064,	//掉落道具类型错误
	ItemErr_EquipOnCanNotRemove = 1065,	//装备身上不可卸载
	ItemErr_ItemNotEnough = 1066,	//物品不足
	ItemErr_CanNotEquip = 1067,	//不可装备
	ItemErr_ErrEquipPos = 1068,	//装备部位错误不可穿戴
	ItemErr_CanNotUnEquip = 1069,	//不可卸载
	ItemErr_StrengthenTopLevel = 1070,	//装备已强化满级
	ItemErr_CanNotStrengthen = 1071,	//装备不可强化
	ItemErr_NotEnoughGold = 1072,	//金币不足
	ItemErr_NotEnoughDiamond = 1073,	//钻石不足
	ItemErr_EquipOnCanNotSmelt = 1074,	//体上装备不可洗炼
	ItemErr_CanNotOpenBoxFree = 1075,	//宝箱不免费打开
	ItemErr_SmeltExpNotEnough = 1076,	//锻造经验不足
	ItemErr_GetRandItemFailed = 1077,	//随机产生物品失败
	ItemErr_CanNotSmelt = 1078,	//装备不可锻造
	ItemErr_CanNotTakeMoreGold = 1079,	//不可取出更多金币
	ItemErr_VigorEnough = 1080,	//体力已满
	ItemErr_StrenthenLevelNotEnough = 1081,	//先提升装备等级
	ItemErr_BossVigorEnough = 1082,	//boss战精力已满
	/// <summary>
	/// ItemErr_UnknownErr sits at 2000, apart from the 1050 to 1082 run, so new item errors can
	/// take 1083 upward without reaching it.
	/// </summary>
	ItemErr_UnknownErr = 2000,	//未知错误
}

public enum EnumLoginResult
{
	/// <summary>
	/// This one enum carries the results of several steps: login, client check, account and role
	/// creation, server selection, role queries, user settings and reconnect. Each step uses its
	/// own band of numbers, with gaps at 1013 to 1014, 1019 to 1029 and 1045.
	/// </summary>
	EnumLoginResult_Succeed = 1001,	//登录成功
	EnumLoginResult_UserNotExist = 1002,	//用户不存在
	EnumLoginResult_PwdWrong = 1003,	//密码错误
	EnumLoginResult_AlreadyConn = 1004,	//该账号已登录
	EnumLoginResult_QueryFailed = 1005,	//服务器内部错误
	EnumLoginResult_NotFindGameServer = 1006,	//没找到这个游戏服务器,该请求是非法请求
	EnumClientCheckResult_Success = 1007,	//验证成功
	EnumClientCheckResult_Relogin = 1008,	//请重新登录
	EnumClientCheckResult_WaitSaveData = 1009,	//保存数据中
	EnumCreateAccountResult_Success = 1010,	//注册成功
	EnumCreateAccountResult_AlreadyExist = 1011,	//账号已存在
	EnumCreateAccountResult_Failed = 1012,	//注册失败
	EnumQueryRoleResult_Succeed = 1015,	//查询角色成功
	EnumQueryRoleResult_NotFound = 1016,	//未找到账号对应角色
	EnumSelectGameServerResult_Succeed = 1017,	//成功选择服务器
	EnumSelectGameServerResult_Failed = 1018,	//未找到这个游戏服务器
	EnumQueryPlayerInfoResult_Succeed = 1030,	//玩家信息查询成功
	EnumQueryPlayerInfoResult_Failed = 1031,	//玩家信息查询失败
	EnumCreateResult_Success = 1032,	//创建账号成功
	EnumCreateResult_Fail = 1033,	//创建账号失败
	EnumRoleCheckResult_Exception = 1034,	//角色检测异常
	EnumRoleCheckResult_Exist = 1035,	//角色存在
	EnumRoleCheckResult_None = 1036,	//角色不存在
	EnumCreateRoleResult_Exception = 1037,	//角色创建异常
	EnumCreateRoleResult_Success = 1038,	//角色创建成功
	EnumCreateRoleResult_BeOccupied = 1039,	//昵称已被占用
	EnumCreateRoleResult_OverNum = 1040,	//角色个数超过上限
	EnumCreateRoleResult_JobAlreadyExist = 1041,	//职业已经存在
	EnumDeleteRoleResult_Exception = 1042,	//删除角色异常
	EnumDeleteRoleResult_Success = 1043,	//删除角色成功
	EnumDeleteRoleResult_Fail = 1044,	//删除角色失败
	EnumSaveRoleInfoResult_Success = 1046,	//保存角色信息成功
	EnumSaveRoleInfoResult_Failed = 1047,	//保存角色信息失败
	EnumQueryRoleAvatarResult_Exception = 1048,	//查询角色形象异常
	EnumQueryRoleAvatarResult_Success = 1049,	//查询角色形象成功
	EnumSetUserResult_Success = 1090,	//设置成功
	EnumSetUserResult_Failed = 1091,	//设置失败
	EnumSetUserResult_BeOccupied = 1092,	//已被占用
	EnumSetUserResult_TooLong = 1093,	//字符串过长
	/// <summary>
	/// EnumSetUserResult_StrBad has the same value, 1093, as EnumSetUserResult_TooLong, so a
	/// received 1093 cannot be told apart by value, and Enum.ToString or a switch on the value sees
	/// only one of the two names.
	/// </summary>
	EnumSetUserResult_StrBad = 1093,	//字符串存在屏蔽字
	EnumDisconnectBack_Success = 1094,	//断线返回主界面成功
	EnumDisconnectBack_TimeOut = 1095,	//超时
	EnumLoginResult_PwdExpired = 1096,	//验证超时
	EnumLoginResult_ServerBusy = 1097,	//数据库处理不过来
}

public enum EnumMailErr
{
	MailErr_Success = 2510,
	MailErr_ReqMailFail = 2511,
	MailErr_MailNotExist = 2512,
	MailErr_MailExpire = 2513,
}

public enum EnumMineResult
{
	/// <summary>
	/// 0 means success here as well, so a zero-initialised result field reads as success.
	/// </summary>
	EnumMineResult_SUCCESS = 0,	//成功请求
	EnumMineResult_FAIL = 1,	//失败了
	EnumMineResult_PlayerDataNotExist = 2,	//玩家信息不存在
	EnumMineResult_ServerSystemBug = 3,	//服务器系统BUG
	EnumMineResult_OwnMineFull = 4,	//玩家拥有矿点太多
	EnumMineResult_PartnerNotExist = 5,	//伙伴不存在
	EnumMineResult_PartnerAlreadyGarrison = 6,	//伙伴已驻守
	EnumMineResult_MoneyNotEnought = 7,	//金钱不足
	EnumMineResult_NoValidMineRunning = 8,
	/// <summary>
	/// A plunder can only happen while the opponent is online.
	/// </summary>
	EnumMineResult_PlunderMineOutDate = 9,	//掠夺必须趁着对手在线
	/// <summary>
	/// A plunder request must be sent within half an hour after the plunder begins.
	/// </summary>
	EnumMineResult_PlunderAttackTooLate = 10,	//掠夺开始掠夺后的半个小时内必须发请求
}

public enum EnumMountsData
{
	EnumQueryMountsData_Success = 0,	//请求成功
	EnumQueryMountsData_None = 1,	//玩家不在数据库存在数据
	EnumQueryMountsData_Faild = 2,	//数据不存在
	EnumInsertMountsData_Success = 3,	//插入数据成功
	EnumInsertMountsData_Faild = 4,	//插入数据失败
	EnumUpdateMountsData_Success = 5,	//数据修改成功
	EnumUpdateMountsData_Faild = 6,	//数据修改失败
}

public enum EnumNotice
{
	EnumNotice_Union = 1,	//广播
	EnumNotice_UnionMember = 2,	//成员公告
	EnumNotice_UnionApply = 3,
}

public enum EnumOpenBattleBox
{
	EnumOpenBattleBox_Success = 200,	//宝箱打开成功
	EnumOpenBattleBox_NotFinishBattle = 201,	//没有完成战斗
}

public enum EnumOperItemResult
{
	/// <summary>
	/// 1080 to 1082 are also ItemErr_VigorEnough, ItemErr_StrenthenLevelNotEnough and
	/// ItemErr_BossVigorEnough, so item result codes can only be read against the message type.
	/// </summary>
	EnumSaveAddItemResult_Success = 1080,	//保存物品信息成功
	EnumSaveAddItemResult_Fail = 1081,	//保存物品信息异常
	EnumQueryItemInfoResult_Success = 1082,	//查询物品信息成功
	EnumQueryItemInfoResult_Fail = 1083,	//查询物品信息失败
	EnumSaveItemInfoResult_Success = 1084,	//保存物品信息成功
	EnumSaveItemInfoResult_Fail = 1085,	//保存物品信息失败
}

public enum EnumPartnerDBRescult
{
	EnumSavePartner_Success = 2200,	//信息保存成功
	EnumSavePartner_Faild = 2201,	//信息保存失败
	EnumQueryPartner_Success = 2202,	//伙伴信息查询成功
	EnumQueryPartner_Failed = 2203,	//伙伴信息查询失败
}

public enum EnumPartnerErr
{
	/// <summary>
	/// PartnerErr codes 2100 to 2112 share their numbers with EnumChallegeErr, where 2100 also
	/// means success, and they must be kept apart by message.
	/// </summary>
	PartnerErr_Success = 2100,	//伙伴操作成功
	PartnerErr_CanNotRecruitFree = 2101,	//不能免费招募
	PartnerErr_ErrPartnerCount = 2102,	//伙伴数量错误
	PartnerErr_PartnerNotExist = 2103,	//伙伴不存在
	PartnerErr_RecruitException = 2104,	//伙伴招募异常
	PartnerErr_SummonMaterialNotEnough = 2105,	//伙伴招募物品不足
	PartnerErr_MoneyNotEnough = 2106,	//金钱不足
	PartnerErr_CanNotRecycleServedPartner = 2107,	//不能回收已经上阵的伙伴
	PartnerErr_CanNotStarUp = 2108,	//伙伴不能升星
	PartnerErr_StarUpMaterialNotEnough = 2109,	//伙伴升星材料不足
	PartnerErr_PartnerCanNotQualityUp = 2110,	//伙伴不能提升品阶
	PartnerErr_QualityUpMaterialNotEnough = 2111,	//伙伴提升品阶材料不足
	PartnerErr_SkillNotExist = 2112,	//伙伴技能不存在
	PartnerErr_PartnerSkillMaxLevel = 2113,	//伙伴技能满级
	PartnerErr_SkillPointNotEnough = 2114,	//伙伴升级技能点不足
	PartnerErr_PlayerLvLimit = 2115,	//升级时玩家等级限制
	PartnerErr_PartnerAlreadyOwn = 2116,	//拥有的伙伴
	PartnerErr_LevelUpItemError = 2117,	//经验道具错误
	PartnerErr_PartnerLevelLimit = 2118,	//伙伴等级限制
	PartnerErr_ItemNotEnough = 2119,	//道具不足
}

public enum EnumPetData
{
	EnumQueryPetData_Success = 0,	//请求成功
	EnumQueryPetData_None = 1,	//玩家不在数据库存在数据
	EnumQueryPetData_Faild = 2,	//数据不存在
	EnumInsertPetData_Success = 3,	//插入数据成功
	EnumInsertPetData_Faild = 4,	//插入数据失败
	EnumUpdatePetData_Success = 5,	//数据修改成功
	EnumUpdatePetData_Faild = 6,	//数据修改失败
}

public enum EnumPlatform
{
	/// <summary>
	/// Channel numbers go over the wire and may be stored, so existing values must keep their
	/// numbers; new channels take 34 and up.
	/// </summary>
	EnumPlatform_debug = 1,	//DEBUG渠道
	EnumPlatform_185sy = 2,	//来自185sy渠道的用户
	EnumPlatform_360 = 3,	//来自360渠道的用户
	EnumPlatform_am = 4,	//来自am渠道的用户
	EnumPlatform_anzhi = 5,	//来自anzhi渠道的用户
	EnumPlatform_apple = 6,	//来自apple渠道的用户
	EnumPlatform_baidu = 7,	//来自baidu渠道的用户
	EnumPlatform_cc = 8,	//来自cc渠道的用户
	EnumPlatform_coolpad = 9,	//来自coolpad渠道的用户
	EnumPlatform_dangle = 10,	//来自dangle渠道的用户
	EnumPlatform_egame = 11,	//来自egame渠道的用户
	EnumPlatform_guopan = 12,	//来自guopan渠道的用户
	EnumPlatform_huawei = 13,	//来自huawei渠道的用户
	EnumPlatform_ios_7659 = 14,	//来自ios_7659渠道的用户
	EnumPlatform_ios_hm = 15,	//来自ios_hm渠道的用户
	EnumPlatform_ios_i4 = 16,	//来自ios_i4渠道的用户
	EnumPlatform_ios_pp = 17,	//来自ios_pp渠道的用户
	EnumPlatform_ios_sky = 18,	//来自ios_sky渠道的用户
	EnumPlatform_ios_tbt = 19,	//来自ios_tbt渠道的用户
	EnumPlatform_lenovo = 20,	//来自lenovo渠道的用户
	EnumPlatform_mi = 21,	//来自mi渠道的用户
	EnumPlatform_muzhitong = 22,	//来自muzhitong渠道的用户
	EnumPlatform_mz = 23,	//来自mz渠道的用户
	EnumPlatform_oppo = 24,	//来自oppo渠道的用户
	EnumPlatform_qq = 25,	//来自qq渠道的用户
	EnumPlatform_tt = 26,	//来自tt渠道的用户
	EnumPlatform_uc = 27,	//来自uc渠道的用户
	EnumPlatform_vivo = 28,	//来自vivo渠道的用户
	EnumPlatform_wdj = 29,	//来自wdj渠道的用户
	EnumPlatform_youku = 30,	//来自youku渠道的用户
	EnumPlatform_zy = 31,	//来自zy渠道的用户
	EnumPlatform_google = 32,	//来自google渠道的用户
	EnumPlatform_mycard = 33,	//来自mycard渠道的用户CHT
}

public enum EnumPrivateChatResult
{
	EnumPrivateResult_Success = 100,	//发送私聊成功
	EnumPrivateResult_Logout = 101,	//玩家不在线
	EnumPrivateResult_NotInHome = 102,	//未进入家园
	EnumPrivateResult_IsSelf = 103,	//不能自聊
	/// <summary>
	/// A private chat message of plain text is limited to 2000.
	/// </summary>
	EnumPrivateResult_TooLong = 104,	//纯文本2000
}

public enum EnumPvpShopErr
{
	EnumPvpShopErr_Success = 2300,	//兑换成功
	EnumPvpShopErr_NotHaveThisItem = 2301,	//没有这个物品
	EnumPvpShopErr_NotEnoughItem = 2302,	//材料不足
	EnumPvpShopErr_NotOpen = 2303,	//商品没开放
	EnumPvpShopErr_NotEnoughHonor = 2304,	//功勋不足
}

public enum EnumQuanlity
{
	/// <summary>
	/// Quality starts at 1, so a value of 0 is not a valid quality.
	/// </summary>
	EnumQuanlity_White = 1,	//白色
	EnumQuanlity_Green = 2,	//绿色
	EnumQuanlity_Blue = 3,	//深蓝
	EnumQuanlity_Purple = 4,	//紫色
	EnumQuanlity_Orange = 5,	//橙色
}

public enum EnumQueryBattleInfoResult
{
	/// <summary>
	/// 1107 and 1108 are also EnumBattleResult_AlreadyInBattle and EnumBattleResult_CHEAT, and 1109
	/// and 1110 in EnumSaveBattleInfoResult reuse EXCEPTION and NotOpen; pick the enum from the
	/// message type before reading the value.
	/// </summary>
	EnumQueryBattleInfoResult_SUCCESS = 1107,	//查询副本信息成功
	EnumQueryBattleInfoResult_FAIL = 1108,	//查询副本信息失败
}

public enum EnumQueryFriendResult
{
	/// <summary>
	/// The values jump from 201 to 203, and 202 is unused.
	/// </summary>
	EnumQueryFriendResult_TooOften = 200,	//刷新过于频繁
	EnumQueryFriendResult_Sending = 201,	//达到等待应答数量限额
	EnumQueryFriendResult_Finish = 203,	//达到好友数量限额
	EnumQueryFriendResult_NoFriend = 204,	//没有符合条件的好友
	EnumQueryFriendResult_NotBind = 205,	//只有绑定了手机才能发送请求
}

public enum EnumQueryRoleAttrResult
{
	EnumQueryRoleAttrResult_Success = 3500,	//查询属性成功
	EnumQueryRoleAttrResult_Fail = 3501,	//查询属性失败
}


public enum EnumReliceErr
{
	/// <summary>
	/// ReliceErr 2300 to 2304 take the same numbers as EnumPvpShopErr, where 2300 also means
	/// success.
	/// </summary>
	ReliceErr_Success = 2300,	//圣器操作成功
	ReliceErr_NotOpenRelice = 2301,	//未开启圣器系统
	ReliceErr_NotOpenGemHole = 2302,	//未开启宝石槽
	ReliceErr_ReliceNotExist = 2303,	//圣器不存在
	ReliceErr_GemHoleNotExist = 2304,	//宝石槽位不存在
	ReliceErr_NotSuitForHole = 2305,	//放入槽位的宝石不符合槽位
	ReliceErr_TopLevel = 2306,	//已经达到最高
	ReliceErr_HaveNoRelice = 2307,	//穿戴圣器的伙伴没有圣器
	ReliceErr_QuerryFailed = 2308,	//查询失败
}

public enum EnumRestartBattle
{
	EnumRestartBattle_Success = 300,	//再次挑战成功
	EnumRestartBattle_NotEnoughTimes = 301,	//次数不够
}

public enum EnumSaveBattleInfoResult
{
	EnumSaveBattleInfoResult_SUCCESS = 1109,	//保存副本信息成功
	EnumSaveBattleInfoResult_FAIL = 1110,	//保存副本信息失败
}

public enum EnumSelectPartnerErr
{
	EnumSelectPartnerErr_Success = 2400,	//请求上阵成功
	EnumSelectPartnerErr_PartnerNotExist = 2401,	//伙伴不存在
	EnumSelectPartnerErr_PartnerIndexErr = 2402,	//伙伴下标错误
}

public enum EnumServerErr
{
	EnumServerErr_configError = 10001,	//表错误
}

public enum EnumShopErr
{
	ShopErr_Success = 2500,	//购买成功
	ShopErr_NotExist = 2501,	//购买道具不存在
}

public enum EnumShowReward
{
	/// <summary>
	/// Zero means no reward display. The other values start at 5060 and go up by one for each
	/// source of reward.
	/// </summary>
	EnumShowReward_None = 0,	//空
	EnumShowReward_Convoy = 5060,	//护送
	EnumShowReward_ConvoyItem = 5061,	//护送道具
	EnumShowReward_ConvoyPlunder = 5062,	//掠夺
	EnumShowReward_RaffleNormalOnce = 5063,	//普通抽奖一次
	EnumShowReward_RaffleNormalTenTimes = 5064,	//普通抽奖10次
	EnumShowReward_RaffleSeniorOnce = 5065,	//高级抽奖一次
	EnumShowReward_RaffleSeniorTenTimes = 5066,	//高级抽奖10次
	EnumShowReward_MercenaryBuy = 5067,	//佣兵商店
	EnumShowReward_SevenSign = 5068,	//七日签到
	EnumShowReward_MonthSign = 5069,	//月签到
	EnumShowReward_TotalSign = 5070,	//累计签到
	EnumShowReward_Integral = 5071,	//积分商店
	EnumShowReward_Recharge = 5072,	//充值
	EnumShowReward_VipReachReward = 5073,	//vip达到奖励
	EnumShowReward_VipDailyReward = 5074,	//vip每日奖励
	EnumShowReward_Synthesis = 5075,	//合成
	EnumShowReward_ArenaReward = 5076,	//竞技场奖励
	EnumShowReward_Achievement = 5077,	//成就奖励
	EnumShowReward_ArenaYesReward = 5078,	//竞技场排名昨日奖励
	EnumShowReward_ActivityReward = 5079,	//社交赠品
	EnumShowReward_QuestReward = 5080,	//任务奖励
	EnumShowReward_GiftCode = 5081,	//礼品码
	EnumShowReward_Mail = 5082,	//邮件
	EnumShowReward_UnionDonor = 5083,	//联盟技能捐献增加属性奖励
	EnumShowReward_UnionSign = 5084,	//联盟技能签到获得贡献奖励
	EnumShowReward_UnionWages = 5085,	//联盟技能领取工资奖励
	EnumShowReward_UnionMagicTower = 5086,	//联盟技能boss战奖励
	EnumShowReward_UnionEscort = 5087,	//联盟技能押镖战奖励
	EnumShowReward_Smelt = 5088,	//装备锻造
	EnumShowReward_ChapterBox = 5089,	//章节宝箱领取
	EnumShowReward_Worship = 5090,	//膜拜
}

public enum EnumSkillQueryResult
{
	EnumSkillQueryResult_SUCCESS = 1098,	//查询技能信息成功
	EnumSkillQueryResult_FAIL = 1099,	//查询技能信息失败
	/// <summary>
	/// The player-not-exist code, 10002, lies outside the 1098 to 1099 run, next to
	/// EnumServerErr_configError, which is 10001.
	/// </summary>
	EnumSkillQueryResult_PlayerNotExist = 10002,	//玩家信息不存在
}

public enum EnumSkillResult
{
	EnumSkillResult_SUCCESS = 1086,	//技能操作成功
	EnumSkillResult_FAIL = 1087,	//技能操作失败
	EnumSkillResult_PlayerNotExist = 1088,	//玩家不存在
	EnumSkillResult_PlayerNotHaveThisSkill = 1089,	//没有这个技能
	EnumSkillResult_MaxLvl = 1090,	//LvlMax
	EnumSkillResult_PlayerLvlLimit = 1091,	//不够等级
	EnumSkillResult_NotEnoughMoney = 1092,	//钱不够
	EnumSkillResult_NotEnoughDiamond = 1093,	//钻石不够
	EnumSkillResult_IsOn = 1094,	//技能已经装配
	EnumSkillResult_PosAlreadyHaveSkill = 1095,	//装配栏已经有技能
	EnumSkillResult_SkillPointNotEnough = 1096,	//技能点数不足
	EnumSkillResult_ItemNotEnough = 1097,	//道具不足
	/// <summary>
	/// EnumSkillResult_ServerSystemBug is 1098, which is also EnumSkillQueryResult_SUCCESS; codes
	/// from different enums overlap, so a raw number means something only together with the message
	/// it arrived in.
	/// </summary>
	EnumSkillResult_ServerSystemBug = 1098,	//服务器BUG
}

public enum EnumSkillSaveResult
{
	/// <summary>
	/// These save results, 1095 to 1097, reuse the numbers of EnumSkillResult_PosAlreadyHaveSkill,
	/// SkillPointNotEnough and ItemNotEnough, so casting a raw code into the wrong enum gives a
	/// wrong but valid-looking name.
	/// </summary>
	EnumSkillSaveResult_SUCCESS = 1095,	//保存技能信息成功
	EnumSkillSaveResult_FAIL = 1096,	//保存技能信息失败
	EnumSkillSaveResult_PlayerNotExist = 1097,	//玩家信息不存在
}

public enum EnumTowerErr
{
	EnumTowerErr_Suc = 2610,	//操作成功
	EnumTowerErr_Fail = 2611,	//操作失败
}

public enum EnumUnionDuty
{
	/// <summary>
	/// Vice chairman and chairman are the bits 8 and 16, while member and the two leaders are the
	/// plain values 1 to 3, so ranks 8 and 16 can be tested with a bit mask but 1 to 3 cannot.
	/// </summary>
	EnumUnionDuty_Member = 1,	//普通成员
	EnumUnionDuty_LeftLead = 2,	//左统领
	EnumUnionDuty_RightLead = 3,	//右统领
	EnumUnionDuty_ViceChairman = 8,	//副会长
	EnumUnionDuty_Chairman = 16,	//会长
}

public enum EnumUnionFunc
{
	EnumUnionFunc_Wages = 1,	//工资
	EnumUnionFunc_Tech = 2,	//科技
	EnumUnionFunc_Shop = 3,	//商店
	EnumUnionFunc_Boss = 4,	//boss
	EnumUnionFunc_Tower = 5,	//无限塔
	EnumUnionFunc_Escort = 6,	//押镖
	EnumUnionFunc_PVP = 7,	//竞技
}

public enum EnumUnionNoticeType
{
	EnumUnionNoticeType_Appointed = 1,	//任命
	EnumUnionNoticeType_Recall = 2,	//卸任
	EnumUnionNoticeType_Exit = 3,	//离开
	EnumUnionNoticeType_Successor = 4,	//传位
	EnumUnionNoticeType_Kick = 5,	//踢出
	EnumUnionNoticeType_Enter = 6,	//加入
}

public enum EnumUpdateArena
{
	EnumUpdateArena_CD = 0,	//CD
	EnumUpdateArena_times = 1,	//挑战书
	EnumUpdateArena_record = 2,	//挑战记录
	EnumUpdateArena_buytimes = 3,	//购买次数
}

}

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
