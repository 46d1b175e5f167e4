/*
 * Sends the full avatar snapshot in one message: identity, name, currencies, progress counters,
 * timers and the partner collection. Write and Read list the same fields in the same order, and
 * each Write call takes its width from the field's declared type, so the two stay aligned only
 * while the order and the Read widths match the declarations. The only variable-length parts are
 * the player name, encoded by Utility, and the partner collection, sent as a 2-byte count followed
 * by ByteType entries. Everything after the collection is fixed width.
 */
using System;
using System.IO;
using System.Linq;
using Network;

namespace Protocol
{
    public class G2CSendAvatarInfo : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            // The two 8-byte ids come first, so the name always starts at byte 16.
            bw.Write(uiAccountId);
            bw.Write(uiPlayerId);
            // The name is the first variable-length field; every later offset depends on how many
            // bytes Utility writes for it, and the false flag must match the one passed to
            // ReadString.
            Utility.Write(szPlayerName, bw, false);
            // From here to the partner count come 55 fixed bytes: three 2-byte values, six 4-byte
            // ones, four 2-byte ones, four 4-byte ones and one byte.
            bw.Write(uiPlayerLevel);
            bw.Write(uiMaxVigor);
            bw.Write(uiCurVigor);
            bw.Write(uiPlayerJob);
            bw.Write(uiGoldCoin);
            bw.Write(uiDiamond);
            bw.Write(uiExp);
            bw.Write(uiPetID);
            bw.Write(uiSoulID);
            bw.Write(uiCurChapter);
            bw.Write(uiSummonExp);
            bw.Write(uiSmeltExp);
            bw.Write(uiEquipExtendBag);
            bw.Write(uiNormalBoxRemainTime);
            bw.Write(uiNormalRecruitRemainTime);
            bw.Write(uiServedPartnerId);
            bw.Write(uiCurQuestID);
            // IsFinishQuest is a byte, not a bool, so it goes out as one byte holding whatever
            // value it carries.
            bw.Write(IsFinishQuest);
            // The collection count is written mid-message, not at the end, so every later field
            // can be located only after all ByteType entries have been read; the count must fit in
            // 16 bits.
            bw.Write((UInt16)aPartnerCollection.Count);
            for (int i = 0; i < aPartnerCollection.Count; i++)
            {
                // Each ByteType writes itself; its size is defined by that type alone.
                aPartnerCollection[i].Write(bw);
            }
            bw.Write(uiTodayBuyVigorCount);
            bw.Write(uiGreatBoxRemainTime);
            bw.Write(uiLegendRecruitRemainTime);
            bw.Write(uiNormalBoxRemainNum);
            bw.Write(uiNormalRecruitRemainNum);
            bw.Write(uiTowerNum);
            bw.Write(uiSBossVigor);
            bw.Write(uiSBossVigorCount);
            bw.Write(uiGoldBuyCount);
            bw.Write(uiWildBattleID);
            // bIsFinishBattle is also a raw byte rather than a bool.
            bw.Write(bIsFinishBattle);
            bw.Write(uiRestartBattleTimes);
            bw.Write(uiEscortTimes);
            bw.Write(uiSkillPoint);
            bw.Write(uiAddSkillPointLeftTime);
            bw.Write(uiVipExp);
            bw.Write(uiTowerWideTimes);
            bw.Write(uiTowerAyerNum);
            bw.Write(uiConvoyPlunderCount);
            bw.Write(uiConvoyCount);
            bw.Write(uiConvoyId);
            bw.Write(uiReikiPlunderCount);
            bw.Write(uiReikiCount);
            bw.Write(uiReikiId);
            bw.Write(uiRaffleNormalFreeCount);
            bw.Write(uiRaffleNormalNextFreeTime);
            bw.Write(uiRaffleSeniorFreeCount);
            bw.Write(uiNextSevenSignTime);
            bw.Write(uiSevenSignCount);
            bw.Write(uiNextMonthSignTime);
            bw.Write(uiTrapMonthSignCount);
            bw.Write(uiTowerResetCount);
            bw.Write(uiDifficultRaidCount);
            bw.Write(uiNightmareRaidCount);
            bw.Write(uiPubIntegral);
            bw.Write(uiVipReachReward);
            bw.Write(uiVipNextDailyRewardTime);
            bw.Write(uiGuideStep);
            // Near the end the widths vary: a 2-byte PvP count, two single bytes for the union id
            // and contribution count, then 4-byte values with one more byte for the magic tower
            // count.
            bw.Write(uiPvpNumber);
            bw.Write(uiUnionId);
            bw.Write(uiContributionCount);
            bw.Write(uiContribution);
            bw.Write(uiTodayContribution);
            bw.Write(uiUnionSign);
            bw.Write(uiMagicTowerCount);
            bw.Write(uiMagicTowerMax);
            bw.Write(uiPvpIntegral);
            bw.Write(uiEscortMax);
            // uiLeaveUnionTime is the last field; appending new fields after it, on both sides,
            // keeps every existing offset unchanged.
            bw.Write(uiLeaveUnionTime);
        }

        public override void Read(BinaryReader br)
        {
            // Read mirrors Write field by field; a width that differs from Write, for example
            // ReadUInt32 for a UInt16 field, shifts every later field.
            uiAccountId = br.ReadUInt64();
            uiPlayerId = br.ReadUInt64();
            // ReadString must receive the same flag as the Write side so both agree on the name's
            // byte form.
            szPlayerName = Utility.ReadString(br, false);
            uiPlayerLevel = br.ReadUInt16();
            uiMaxVigor = br.ReadUInt16();
            uiCurVigor = br.ReadUInt16();
            // uiPlayerJob is 4 bytes on the wire even though the level and vigor values before it
            // are 2 bytes each.
            uiPlayerJob = br.ReadUInt32();
            uiGoldCoin = br.ReadUInt32();
            uiDiamond = br.ReadUInt32();
            uiExp = br.ReadUInt32();
            uiPetID = br.ReadUInt32();
            uiSoulID = br.ReadUInt32();
            uiCurChapter = br.ReadUInt16();
            uiSummonExp = br.ReadUInt16();
            uiSmeltExp = br.ReadUInt16();
            uiEquipExtendBag = br.ReadUInt16();
            uiNormalBoxRemainTime = br.ReadUInt32();
            uiNormalRecruitRemainTime = br.ReadUInt32();
            uiServedPartnerId = br.ReadUInt32();
            uiCurQuestID = br.ReadUInt32();
            IsFinishQuest = br.ReadByte();
            // A zero count skips the loop and leaves aPartnerCollection unchanged; otherwise each
            // entry is read and appended, so a fresh instance should be used per message.
            ushort size = br.ReadUInt16();
            for (ushort i = 0; i < size; i++)
            {
                ByteType info = new ByteType();
                info.Read(br);
                aPartnerCollection.Add(info);
            }
            // The fixed fields resume here, right after the last collection entry.
            uiTodayBuyVigorCount = br.ReadUInt16();
            uiGreatBoxRemainTime = br.ReadUInt32();
            uiLegendRecruitRemainTime = br.ReadUInt32();
            uiNormalBoxRemainNum = br.ReadUInt16();
            uiNormalRecruitRemainNum = br.ReadUInt16();
            uiTowerNum = br.ReadUInt32();
            uiSBossVigor = br.ReadUInt32();
            uiSBossVigorCount = br.ReadUInt16();
            uiGoldBuyCount = br.ReadUInt16();
            uiWildBattleID = br.ReadUInt32();
            // bIsFinishBattle comes back as the raw byte written, so any nonzero value is kept as
            // is.
            bIsFinishBattle = br.ReadByte();
            uiRestartBattleTimes = br.ReadUInt16();
            uiEscortTimes = br.ReadUInt16();
            uiSkillPoint = br.ReadUInt32();
            uiAddSkillPointLeftTime = br.ReadUInt32();
            uiVipExp = br.ReadUInt32();
            uiTowerWideTimes = br.ReadUInt32();
            uiTowerAyerNum = br.ReadUInt32();
            uiConvoyPlunderCount = br.ReadUInt32();
            uiConvoyCount = br.ReadUInt32();
            uiConvoyId = br.ReadUInt32();
            uiReikiPlunderCount = br.ReadUInt32();
            uiReikiCount = br.ReadUInt32();
            uiReikiId = br.ReadUInt32();
            uiRaffleNormalFreeCount = br.ReadUInt32();
            uiRaffleNormalNextFreeTime = br.ReadUInt32();
            uiRaffleSeniorFreeCount = br.ReadUInt32();
            uiNextSevenSignTime = br.ReadUInt32();
            uiSevenSignCount = br.ReadUInt32();
            uiNextMonthSignTime = br.ReadUInt32();
            uiTrapMonthSignCount = br.ReadUInt32();
            uiTowerResetCount = br.ReadUInt32();
            uiDifficultRaidCount = br.ReadUInt32();
            uiNightmareRaidCount = br.ReadUInt32();
            uiPubIntegral = br.ReadUInt32();
            uiVipReachReward = br.ReadUInt32();
            uiVipNextDailyRewardTime = br.ReadUInt32();
            uiGuideStep = br.ReadUInt32();
            uiPvpNumber = br.ReadUInt16();
            // uiUnionId is read as one byte, so union ids above 255 can't be carried by this
            // field.
            uiUnionId = br.ReadByte();
            uiContributionCount = br.ReadByte();
            uiContribution = br.ReadUInt32();
            uiTodayContribution = br.ReadUInt32();
            uiUnionSign = br.ReadUInt32();
            uiMagicTowerCount = br.ReadByte();
            uiMagicTowerMax = br.ReadUInt32();
            uiPvpIntegral = br.ReadUInt32();
            uiEscortMax = br.ReadUInt32();
            uiLeaveUnionTime = br.ReadUInt32();
        }

        /// <summary>
        /// These declarations fix the wire width of every Write call, since the overload chosen
        /// follows the declared type.
        /// </summary>
        public UInt64 uiAccountId;
        public UInt64 uiPlayerId;
        public String szPlayerName;
        public UInt16 uiPlayerLevel;
        public UInt16 uiMaxVigor;
        public UInt16 uiCurVigor;
        public UInt32 uiPlayerJob;
        public UInt32 uiGoldCoin;
        public UInt32 uiDiamond;
        public UInt32 uiExp;
        public UInt32 uiPetID;
        public UInt32 uiSoulID;
        public UInt16 uiCurChapter;
        public UInt16 uiSummonExp;
        public UInt16 uiSmeltExp;
        public UInt16 uiEquipExtendBag;   //装备背包格子数
        public UInt32 uiNormalBoxRemainTime;
        public UInt32 uiNormalRecruitRemainTime;
        public UInt32 uiServedPartnerId;
        public UInt32 uiCurQuestID;
        public Byte IsFinishQuest;
        public UInt16 uiTodayBuyVigorCount;//当天已经购买体力的次数
        public UInt32 uiGreatBoxRemainTime;
        public UInt32 uiLegendRecruitRemainTime;
        public UInt16 uiNormalBoxRemainNum;
        public UInt16 uiNormalRecruitRemainNum;
        public UInt32 uiTowerNum; //通天塔的层数
        public UInt32 uiSBossVigor;//boss活动的体力
        public UInt16 uiSBossVigorCount;//boss活动的体力购买次数
        public UInt16 uiGoldBuyCount;  //金币购买挑战次数
        public UInt32 uiWildBattleID;//打野挑战战斗ID
        public Byte bIsFinishBattle; //是否完成挑战
        public UInt16 uiRestartBattleTimes;//是否重新挑战
        public UInt16 uiEscortTimes;
        public UInt32 uiSkillPoint;     //技能点
        public UInt32 uiAddSkillPointLeftTime;
        public UInt32 uiVipExp;
        public UInt32 uiTowerWideTimes;//开塔的购买次数
        public UInt32 uiTowerAyerNum;
        public UInt32 uiConvoyPlunderCount;        //护送剩余劫持次数
        public UInt32 uiConvoyCount;        //已经护送过的次数
        public UInt32 uiConvoyId;        //化境结的ID
        public UInt32 uiReikiPlunderCount;        //灵气剩余次数
        public UInt32 uiReikiCount;        //已经领取过的次数
        public UInt32 uiReikiId;        //灵气结的ID
        public UInt32 uiRaffleNormalFreeCount;        //普通抽奖免费次数
        public UInt32 uiRaffleNormalNextFreeTime;        //普通抽奖下次免费的时间
        public UInt32 uiRaffleSeniorFreeCount;        //高级抽奖免费次数
        public UInt32 uiNextSevenSignTime;        //领取下次七日签到的时间
        public UInt32 uiSevenSignCount;        //七日签到领取的次数
        public UInt32 uiNextMonthSignTime;        //领取下次每月签到时间
        public UInt32 uiTrapMonthSignCount;        //每月签到领取的次数
        public UInt32 uiTowerResetCount;        //重置通天塔可增加扫荡层数次数
        public UInt32 uiDifficultRaidCount;        //困难副本次数
        public UInt32 uiNightmareRaidCount;        //噩梦副本次数
        public UInt32 uiPubIntegral;        // 公会战 战绩
        public UInt32 uiVipReachReward;        //已领取过的vip达成奖励
        public UInt32 uiVipNextDailyRewardTime;        //下次领取vip每日奖励时间
        public UInt32 uiGuideStep;
        public UInt16 uiPvpNumber;      //1v1战斗次数
        public Byte uiUnionId;          // 加入的公会id
        public Byte uiContributionCount;        // 捐献次数
        public UInt32 uiContribution;       // 剩余贡献值
        public UInt32 uiTodayContribution;  // 今日活跃度
        public UInt32 uiUnionSign;           //公会签到
        public Byte uiMagicTowerCount;  //魔塔已挑战次数
        public UInt32 uiMagicTowerMax;  //魔塔已达最快关卡
        public UInt32 uiPvpIntegral;    //1v1当前积分
        public UInt32 uiEscortMax;      // 最大护送次数
        public UInt32 uiLeaveUnionTime;     //离开公会时间
        public ByteArray aPartnerCollection = new ByteArray();//图鉴信息, 用1bit表示, 某一位为1则激活, 0则未激活, 对应的位数为伙伴的id从1到N, 长度为byte的长度
    }
}
