/*
 * Holds one player's account snapshot as a flat set of public fields and turns it into a binary
 * stream and back through the CBaseMsg Write/Read overrides. Write emits every field in a fixed
 * sequence with BinaryWriter, and Read consumes the same sequence with matching BinaryReader
 * calls, so the two method bodies together define the wire layout. The variable-length parts are
 * the two strings, handled by Utility, and aPartnerCollection, which travels as a 16-bit count
 * followed by each element's own encoding. A field added, removed or retyped must change both
 * methods at the same position, or every later field is read from the wrong offset.
 */
using System.IO;
using Network;

namespace Protocol
{
	public class AvatarData : CBaseMsg
	{
		/// <summary>
		/// Declaration order here has no effect on the bytes; only the call order inside Write and
		/// Read does.
		/// </summary>
		public ulong					uiAccountId;
        public ulong                    uiPlayerId;
        public string                   szPlayerName;
        public ushort                   uiPlayerLevel;
        public uint                     uiPlayerJob;
        public string                   szCreateTime;
        public uint                     uiLastLogoutTime;
        public ushort                   uiMaxVigor;
        public ushort                   uiCurVigor;
        public uint                     uiGoldCoin;
        public uint                     uiDiamond;
        public uint                     uiExp;
        public ushort                   uiCurChapter;
        public uint                     uiPartnerSummonExp;
        public uint                     uiNormalRecruitEndTime;
        public uint                     uiNormalBoxEndTime;
        public uint                     uiEquipSmeltExp;
        public uint                     uiLastAddVigorTime;
        public uint                     uiServedPartnerId;
		/// <summary>
		/// Created together with the instance, so Write can take Count straight away, and Read
		/// appends into this same object.
		/// </summary>
		public ByteArray				aPartnerCollection = new ByteArray();
        public uint                     uiCurQuestID;
        public byte                     IsFinishQuest;
        public ushort                   uiTodayBuyVigorCount;
        public uint                     uiTowerTimes;
        public ulong                    uiTowerDate;
        public uint                     uiGreatBoxEndTime;
        public ushort                   uiNormalBoxRemainNum;
        public uint                     uiLegendRecruitEndTime;
        public ushort                   uiNormalRecruitRemainNum;
        public ushort                   uiBossLuckyPoints;
        public uint                     uiFightCapacity;
        public uint                     uiSBossVigor;
        public ushort                   uiSBossVigorCount;
        public ushort                   uiGoldBuyCount;
        public byte                     uiSBossFixTimeCount;
        public byte                     uiSBossBattleCount;
        public ushort                   uiRefreshBossHour;
        public uint                     uiWildBattleID;
        public byte                     bIsFinishBattle;
        public ushort                   uiRestartBattleTimes;
        public ushort                   uiEscortTimes;
        public ulong                    uiEscortData;
        public uint                     uiSkillPoint;
        public uint                     uiLastAddSkillPointTime;
        public uint                     uiVipExp;
        public uint                     uiConvoyPlunderCount;
        public uint                     uiConvoyCount;
        public uint                     uiConvoyId;
        public uint                     uiReikiPlunderCount;
        public uint                     uiReikiCount;
        public uint                     uiReikiId;
        public uint                     uiRaffleNormalFreeCount;
        public uint                     uiRaffleNormalNextFreeTime;
        public uint                     uiRaffleSeniorFreeCount;
        public uint                     uiNextSevenSignTime;
        public uint                     uiSevenSignCount;
        public uint                     uiNextMonthSignTime;

        public AvatarData()
        { }

        /// <summary>
        /// BinaryWriter writes each value little-endian at its declared width: ulong 8 bytes, uint
        /// 4, ushort 2, byte 1. So the message always opens with 16 bytes for the two 64-bit ids,
        /// then the name string.
        /// </summary>
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAccountId);
            bw.Write(uiPlayerId);
            // Both strings pass false to Utility here, and Read passes the same false to
            // Utility.ReadString; the flag must agree on both sides for the following bytes to
            // line up.
            Utility.Write(szPlayerName, bw, false);
            bw.Write(uiPlayerLevel);
            bw.Write(uiPlayerJob);
            Utility.Write(szCreateTime, bw, false);
            bw.Write(uiLastLogoutTime);
            bw.Write(uiMaxVigor);
            bw.Write(uiCurVigor);
            bw.Write(uiGoldCoin);
            bw.Write(uiDiamond);
            bw.Write(uiExp);
            bw.Write(uiCurChapter);
            bw.Write(uiPartnerSummonExp);
            bw.Write(uiNormalRecruitEndTime);
            bw.Write(uiNormalBoxEndTime);
            bw.Write(uiEquipSmeltExp);
            bw.Write(uiLastAddVigorTime);
            bw.Write(uiServedPartnerId);
            // The count is cast to 16 bits to match ReadUInt16 in Read; it equals the real Count
            // only while Count is at most 65535, e.g. 65536 entries would be announced as 0 while
            // all 65536 elements are still written.
            bw.Write((ushort)aPartnerCollection.Count);
            for (int i = 0; i < aPartnerCollection.Count; ++i)
            {
                // Each element writes itself, so the bytes per entry come from the element type,
                // not from this class.
                aPartnerCollection[i].Write(bw);
            }
            // From here on, field offsets depend on how long the collection before them was.
            bw.Write(uiCurQuestID);
            bw.Write(IsFinishQuest);
            bw.Write(uiTodayBuyVigorCount);
            bw.Write(uiTowerTimes);
            bw.Write(uiTowerDate);
            bw.Write(uiGreatBoxEndTime);
            bw.Write(uiNormalBoxRemainNum);
            bw.Write(uiLegendRecruitEndTime);
            bw.Write(uiNormalRecruitRemainNum);
            bw.Write(uiBossLuckyPoints);
            bw.Write(uiFightCapacity);
            bw.Write(uiSBossVigor);
            bw.Write(uiSBossVigorCount);
            bw.Write(uiGoldBuyCount);
            bw.Write(uiSBossFixTimeCount);
            bw.Write(uiSBossBattleCount);
            bw.Write(uiRefreshBossHour);
            bw.Write(uiWildBattleID);
            bw.Write(bIsFinishBattle);
            bw.Write(uiRestartBattleTimes);
            bw.Write(uiEscortTimes);
            bw.Write(uiEscortData);
            bw.Write(uiSkillPoint);
            bw.Write(uiLastAddSkillPointTime);
            bw.Write(uiVipExp);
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
        }

        /// <summary>
        /// Must mirror Write step for step; if the stream ends early, BinaryReader throws
        /// EndOfStreamException partway through, leaving the fields read so far already assigned.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            uiAccountId = br.ReadUInt64();
            uiPlayerId = br.ReadUInt64();
            szPlayerName = Utility.ReadString(br, false);
            uiPlayerLevel = br.ReadUInt16();
            uiPlayerJob = br.ReadUInt32();
            szCreateTime = Utility.ReadString(br, false);
            uiLastLogoutTime = br.ReadUInt32();
            uiMaxVigor = br.ReadUInt16();
            uiCurVigor = br.ReadUInt16();
            uiGoldCoin = br.ReadUInt32();
            uiDiamond = br.ReadUInt32();
            uiExp = br.ReadUInt32();
            uiCurChapter = br.ReadUInt16();
            uiPartnerSummonExp = br.ReadUInt32();
            uiNormalRecruitEndTime = br.ReadUInt32();
            uiNormalBoxEndTime = br.ReadUInt32();
            uiEquipSmeltExp = br.ReadUInt32();
            uiLastAddVigorTime = br.ReadUInt32();
            uiServedPartnerId = br.ReadUInt32();
            // size is the 16-bit prefix that Write produced; zero skips the loop and leaves the
            // collection as it was.
            ushort size = br.ReadUInt16();
            ushort i = 0;
            while (i < size)
            {
                // A fresh ByteType per entry keeps each slot a separate object. Entries are
                // appended to whatever aPartnerCollection already holds, so reading into a reused
                // instance keeps earlier entries ahead of the new ones.
                ByteType value = new ByteType();
                value.Read(br);
                aPartnerCollection.Add(value);
                ++i;
            }
            uiCurQuestID = br.ReadUInt32();
            // One byte, matching the single-byte write of the same field.
            IsFinishQuest = br.ReadByte();
            uiTodayBuyVigorCount = br.ReadUInt16();
            uiTowerTimes = br.ReadUInt32();
            // uiTowerDate, and uiEscortData further down, are 64-bit, so they need ReadUInt64 to
            // consume the full 8 bytes Write put out.
            uiTowerDate = br.ReadUInt64();
            uiGreatBoxEndTime = br.ReadUInt32();
            uiNormalBoxRemainNum = br.ReadUInt16();
            uiLegendRecruitEndTime = br.ReadUInt32();
            uiNormalRecruitRemainNum = br.ReadUInt16();
            uiBossLuckyPoints = br.ReadUInt16();
            uiFightCapacity = br.ReadUInt32();
            uiSBossVigor = br.ReadUInt32();
            uiSBossVigorCount = br.ReadUInt16();
            uiGoldBuyCount = br.ReadUInt16();
            // These two counters are single bytes while their neighbours are 16- or 32-bit; a
            // width mismatch here shifts every field after it.
            uiSBossFixTimeCount = br.ReadByte();
            uiSBossBattleCount = br.ReadByte();
            uiRefreshBossHour = br.ReadUInt16();
            uiWildBattleID = br.ReadUInt32();
            bIsFinishBattle = br.ReadByte();
            uiRestartBattleTimes = br.ReadUInt16();
            uiEscortTimes = br.ReadUInt16();
            uiEscortData = br.ReadUInt64();
            uiSkillPoint = br.ReadUInt32();
            uiLastAddSkillPointTime = br.ReadUInt32();
            uiVipExp = br.ReadUInt32();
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
        }
	};
}
