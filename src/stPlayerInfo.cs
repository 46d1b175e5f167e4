/*
 * Holds a player's synced values (currencies, counters, timers and VIP data) as a plain struct,
 * plus helpers that derive limits from the VIP table. Each helper first computes the VIP level
 * from uiVipExp by scanning the CVIPLoader dictionary by index. It then reads a per-level field
 * such as tili or endlesstower from GetStaticInfo(vip). uiVipReach is a bit mask in which bit n-1
 * belongs to VIP level n.
 */
using System;
using Protocol;
public struct stPlayerInfo
{
    //SPlayerInfo
    public UInt64 uiPlayerId;              // 玩家GUID

    public UInt16 uiMaxVigor;            // 体力值上限
    public UInt16 uiCurVigor;            // 当前体力值

    public UInt32 uiGoldCoin;            // 游戏金币
    public UInt32 uiDiamond;             // 游戏钻石
    public UInt32 uiExp;                 // 人物经验

    public UInt16 uiCurChapter;          // 章节进度

    public UInt16 uiEquipExtendBag;      // 装备外扩数量

    public UInt32 uiSummonExp;           // 召唤令经验
    public UInt32 uiSmeltExp;            // 熔炼精华
    public UInt32 uiFightPartnerID;      // 出战伙伴
    public UInt32 uiQuestID;             //当前任务
    public byte uiQuestIsFinshed;

    public ByteArray uiPartnerByte;     // 伙伴激活字节
    public UInt16 uiTodayBuyVigorCount; // 今日购买体力

    public UInt32 uiNormalBoxRemainTime; // 免费抽奖倒计时
    public UInt16 uiNormalBoxRemainNum; // 免费抽奖剩余次数
    public UInt32 uiGreatBoxRemainTime; // 至宝抽奖倒计时

    public UInt32 uiLegendRecruitRemainTime;// 天元神将免费倒计时
    public UInt16 uiNormalRecruitRemainNum; // 免费神将抽奖剩余次数
    public UInt32 uiNormalRecruitRemainTime;// 免费神将倒计时

    public UInt32 uiTowerNum;               //当前爬塔层数
    public UInt32 uiEscortNum;              //当前镖车劫镖次数
    public UInt32 uiWildBattleID;           //野外战斗id
    public UInt16 bIsFinishBattle;          //是否完成野外爬塔
    public UInt32 uiRestartBattleTimes;     //野外爬塔重置次数

    public UInt32 uiSBossVigor;             //世界BOSS体力回复值
    public UInt16 uiSBossVigorCount;        //世界BOSS体力回复剩余次数
    public UInt16 uiGoldBuyCount;           //世界BOSS元宝挑战次数

    public Int64 uiTowerAwardTime;          //爬塔奖励领取时间戳
    public UInt32 uiTowerResetCount;         //爬塔重置剩余次数
    public UInt32 uiTowerWideTimes;
    public UInt32 uiTowerAyerNum;           //爬塔当前层数

    public UInt32 uiConvoyPlunderCount;     //劫镖剩余次数
    public UInt32 uiConvoyCount;            //运镖剩余次数
    public UInt32 uiConvoyId;               //运镖ID
    public UInt32 uiReikiPlunderCount;      //劫财剩余次数
    public UInt32 uiReikiCount;             //诸天万界当前剩余次数和
    public UInt32 uiReikiId;                //诸天万界当前层ID

    public UInt32 uiRaffleNormalFreeCount;  //免费珍宝占卜次数
    public UInt32 uiRaffleNormalNextFreeTime;  //免费珍宝占卜下次时间
    public UInt32 uiRaffleSeniorFreeCount;     //免费天机占卜次数
    public UInt32 uiNextSevenSignTime; //七日签到下次时间
    public UInt32 uiSevenSignCount;    //当月七日签到下次数
    public UInt32 uiNextMonthSignTime; //每月签到下次时间
    public UInt32 uiTrapMonthSignCount;   //当月签到下次数

    public UInt32 uiVipExp;             //玩家VIP经验
    /// <summary>
    /// The helpers below never read this field; they recompute the level from uiVipExp on every
    /// call.
    /// </summary>
    public UInt32 uiVipLevel;           
    public UInt32 uiPubIntegral;        //玩家公会积分
    
    public UInt32 uiVipReach;           //vip已领取奖励标志位
    public UInt32 uiVipNextRewardTime;  //vip下次奖励时间

    public UInt32 uiGuideStep;          //当前引导步骤

    public UInt16 uiPvpNumber;             //爬塔剩余次数

    public byte uiUnionId;              //玩家当前公会id

    public byte uiContributionCount;           //公会贡献今日剩余次数
    public UInt32 uiContribution;           //公会贡献
    public UInt32 uiTodayContribution;      //今日公会贡献
    public UInt32 uiUnionSign;              //公会签到
    

    public byte uiMagicTowerCount;      //魔塔剩余次数
    public UInt32 uiMagicTowerMax;      //魔塔保底次数
    public UInt32 uiPvpIntegral;        //比武场积分
    public UInt32 uiEscortMax;          //镖车获胜次数
    public UInt32 uiLeaveUnionTime;     //脱离公会时间

    /// <summary>
    /// Result is the current VIP row's tili minus the purchases already made today, so a tili of 5
    /// with uiTodayBuyVigorCount 2 gives 3.
    /// </summary>
    public UInt32 GetLeftBuyVigor()
    {
        uint exp = 0;
        uint nextexp = 0;
        uint vip = GetVipLevel(ref exp, ref nextexp);
        uint leftCount = SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetStaticInfo(vip).tili - uiTodayBuyVigorCount ;
        return leftCount;
    }

    /// <summary>
    /// Returns the VIP row's endlesstower value cast to Int32; unlike GetLeftBuyVigor, no used
    /// count is subtracted.
    /// </summary>
    public Int32 GetLeftResetTowerCount()
    {
        uint exp = 0;
        uint nextexp = 0;
        uint vip = GetVipLevel(ref exp, ref nextexp);
        Int32 leftCount =(Int32) SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetStaticInfo(vip).endlesstower;
        return leftCount;
    }

    /// <summary>
    /// Returns the VIP row's MagicTowerCount directly; the exp and nextexp outputs of GetVipLevel
    /// are filled but not used.
    /// </summary>
    public UInt32 GetMagicTowerCount()
    {
        uint exp = 0;
        uint nextexp = 0;
        uint vip = GetVipLevel(ref exp, ref nextexp);
        uint leftCount = SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetStaticInfo(vip).MagicTowerCount;
        return leftCount;
    }

    public UInt32 GetUnionProtectCount()
    {
        uint exp = 0;
        uint nextexp = 0;
        uint vip = GetVipLevel(ref exp, ref nextexp);
        uint leftCount = SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetStaticInfo(vip).UnionProtectCount;
        return leftCount;
    }
    /// <summary>
    /// Returns true exactly when the current VIP level's saodang value is 0.
    /// </summary>
    public bool GetNeedSweepQuan()
    {
        uint exp = 0;
        uint nextexp = 0;
        uint vip = GetVipLevel(ref exp, ref nextexp);
        uint leftCount = SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetStaticInfo(vip).saodang;
        if (leftCount == 0)
            return true;
        return false;
    }
    /// <summary>
    /// Reads entries at indices 0 through Count-1 and keeps the last one whose chongzhiliang is at
    /// or below uiVipExp, without stopping early. With thresholds 0, 100 and 500 and an exp of 120,
    /// the result is 1. An empty table gives 0.
    /// </summary>
    public uint GetVipLevel()
    {
        uint vip = 0;
        uint thisexp = uiVipExp;
        for (uint i = 0; i < SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetDict().Count; i++)
        {
            if(thisexp >= SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetDict()[i].chongzhiliang)
            {
                vip = i;
            }
        }
        return vip;
    }
    /// <summary>
    /// Runs the same scan but stops at the first threshold above uiVipExp. exp becomes the progress
    /// past the previous threshold, and nextexp becomes the amount still missing. With thresholds
    /// 0, 100 and 500 and uiVipExp 120, the loop breaks at index 2, giving vip 1, exp 20 and
    /// nextexp 380. If every threshold is reached, exp stays uiVipExp and nextexp keeps its
    /// incoming value.
    /// </summary>
    public uint GetVipLevel(ref uint exp , ref uint nextexp)
    {
        uint vip = 0;
        uint thisexp = uiVipExp;
        exp = uiVipExp;
        for (uint i = 0; i < SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetDict().Count; i++)
        {
            if (thisexp >= SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetDict()[i].chongzhiliang)
            {
                vip = i;
            }
            else
            {
                // Index 0 has no earlier threshold, so exp keeps the full uiVipExp.
                if (i > 0)
                {
                    exp -= SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetDict()[i - 1].chongzhiliang;
                }
                nextexp = SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetDict()[i].chongzhiliang - thisexp;
                break;
            }
        }
        return vip;
    }

    /// <summary>
    /// Tests the single bit for the current level: VIP 3 checks mask 4, and a clear bit returns
    /// true. Level 0 never qualifies.
    /// </summary>
    public bool CanGetVIPReach()
    {
        uint exp = 0;
        uint nextexp = 0;
        uint vip = GetVipLevel(ref exp, ref nextexp);
        if (vip == 0)
            return false;
        Int32 reach = 1 << ((Int32)vip - 1);
        if ((reach & uiVipReach) == 0)
            return true;
        return false;
    }

    /// <summary>
    /// Returns the lowest level from 1 to 10 whose bit in uiVipReach is clear, but only if that
    /// level does not exceed the current VIP level; otherwise it returns 0. With vip 3 and
    /// uiVipReach 0b011, bit 2 is clear, so the result is 3. With 0b111, the first clear bit is
    /// level 4, which is above vip, so the result is 0.
    /// </summary>
    public uint GetVIPReach()
    {
        uint exp = 0;
        uint nextexp = 0;
        uint vip = GetVipLevel(ref exp, ref nextexp);
        if (vip == 0)
            return 0;
        int maxCount = 10;
        for (int i = 1; i <= maxCount;i++ )
        {
            if((uiVipReach & (1 << (i - 1))) == 0)
            {
                if (i > vip)
                    return 0;
                return (uint)i;
            }
        }
        return 0;
    }
    
}
