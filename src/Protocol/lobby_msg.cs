/*
 * Defines lobby-protocol records, each a CBaseMsg that writes its fields to a BinaryWriter in
 * Write and restores them from a BinaryReader in Read, in one fixed order that both sides must
 * share. Scalars go through BinaryWriter and BinaryReader at their declared widths. Strings go
 * through Network.Utility.Write and Network.Utility.ReadString with the flag false, and nested
 * records go through their own Write and Read. Embedded lists are sent as a UInt16 count followed
 * by each element. The List subclasses have no serialization of their own and only name a
 * collection type.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Protocol
{
    //实时pvp使用的玩家数据
    public class RealTimePVPData : CBaseMsg
    {
        /// <summary>
        /// Fields are not sent in declaration order: Write puts uiPid first, then both vectors,
        /// then uiName and the other scalars. The wire layout is set by Write and Read, not by this
        /// field list.
        /// </summary>
        public ulong uiPid;
        public string uiName;
        public ushort uiLv;
        public uint uiJob;
        public uint uiEquipID;
        public uint uiWeaponID;
        public CSkillValueVec skillDataVec = new CSkillValueVec();
        public CAttrValueVec attrVec = new CAttrValueVec();
        public RealTimePVPData()
        {
        }

        /// <summary>
        /// Each vector goes out as a UInt16 count and then each element's own Write, so it must
        /// hold at most 65535 entries for Read to get them all back, since the cast keeps only the
        /// low 16 bits. The order here must match Read step for step, because nothing in the stream
        /// marks where one field ends.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiPid);
            bw.Write((UInt16)skillDataVec.Count);
            for (int i = 0; i < skillDataVec.Count; ++i)
            {
                skillDataVec[i].Write(bw);
            }
            bw.Write((UInt16)attrVec.Count);
            for (int i = 0; i < attrVec.Count; ++i)
            {
                attrVec[i].Write(bw);
            }
            Network.Utility.Write(uiName, bw, false);
            bw.Write(uiLv);
            bw.Write(uiJob);
            bw.Write(uiEquipID);
            bw.Write(uiWeaponID);
        }

        /// <summary>
        /// Mirrors Write exactly. Decoded skills and attributes are appended to skillDataVec and
        /// attrVec without clearing them, so reading into an instance that already holds entries
        /// leaves old and new entries together; a freshly constructed object starts empty.
        /// </summary>
        override public void Read(BinaryReader br)
        {
            uiPid = br.ReadUInt64();
            UInt16 uiSkillDataVecSize = br.ReadUInt16();
            for (uint i = 0; i < uiSkillDataVecSize; ++i)
            {
                CSkillValue val = new CSkillValue();
                val.Read(br);
                skillDataVec.Add(val);
            }
            UInt16 uiAttrVecSize = br.ReadUInt16();
            for (uint i = 0; i < uiAttrVecSize; ++i)
            {
                CAttrValue val = new CAttrValue();
                val.Read(br);
                attrVec.Add(val);
            }
            uiName = Network.Utility.ReadString(br, false);
            uiLv = br.ReadUInt16();
            uiJob = br.ReadUInt32();
            uiEquipID = br.ReadUInt32();
            uiWeaponID = br.ReadUInt32();
        }
    }

    /// <summary>
    /// Has no Write or Read of its own, so a record holding this list must write the count and the
    /// elements itself, as RealTimePVPData does for its vectors.
    /// </summary>
    public class RealTimePVPDataVec : List<RealTimePVPData>
    {
        public RealTimePVPDataVec() { }
    }

    //押镖xlog
    public class ConvoyLog : CBaseMsg
    {
        /// <summary>
        /// The wire order is uiID, the two player ids, the two names, uiConvoyId, the reward list,
        /// then uiType and uiTime, so the last two fields follow the variable-length rewards.
        /// </summary>
        public UInt32 uiID;
        public UInt64 uiAttackPid;
        public UInt64 uiDefenderPid;
        public string strAttackName;
        public string strDefendeName;
        public UInt32 uiConvoyId;
        public UInt32 uiType;
        public UInt32 uiTime;
        public ShowRewardVec vecReward = new ShowRewardVec();
        public ConvoyLog()
        {
        }

        /// <summary>
        /// For a log with two rewards the stream holds 4 bytes of uiID, 8 and 8 for the pids, the
        /// two encoded names, 4 for uiConvoyId, a UInt16 of 2, two ShowReward records, then 4 bytes
        /// each of uiType and uiTime.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiID);
            bw.Write(uiAttackPid);
            bw.Write(uiDefenderPid);
            Network.Utility.Write(strAttackName, bw, false);
            Network.Utility.Write(strDefendeName, bw, false);
            bw.Write(uiConvoyId);
            bw.Write((UInt16)vecReward.Count);
            for (int i = 0; i < vecReward.Count; ++i)
            {
                vecReward[i].Write(bw);
            }
            bw.Write(uiType);
            bw.Write(uiTime);
        }

        /// <summary>
        /// Reads in the same order as Write; rewards are appended to vecReward, which is not
        /// cleared first.
        /// </summary>
        override public void Read(BinaryReader br)
        {
            uiID = br.ReadUInt32();
            uiAttackPid = br.ReadUInt64();
            uiDefenderPid = br.ReadUInt64();
            strAttackName = Network.Utility.ReadString(br, false);
            strDefendeName = Network.Utility.ReadString(br, false);
            uiConvoyId = br.ReadUInt32();
            UInt16 uiRewardSize = br.ReadUInt16();
            for (uint i = 0; i < uiRewardSize; ++i)
            {
                ShowReward val = new ShowReward();
                val.Read(br);
                vecReward.Add(val);
            }
            uiType = br.ReadUInt32();
            uiTime = br.ReadUInt32();
        }
    }

    public class ConvoyLogVec : List<ConvoyLog>
    {
        public ConvoyLogVec() { }
    }

    //好友信息
    public class FriendInfoBrief : CBaseMsg
    {
        public ulong uiPlayerId;
        public string strName;
        public uint uiFight;
        public uint uiJob;
        public uint uiVip;
        public UInt16 uiLv;
        /// <summary>
        /// uiGive and uiAssist are single bytes on the wire, so only values 0 to 255 survive the
        /// round trip.
        /// </summary>
        public byte uiGive;
        public byte uiAssist;
        public FriendInfoBrief()
        {
        }

        /// <summary>
        /// After the 8-byte uiPlayerId and the name, the fixed tail is 4+4+4+2+1+1 = 16 bytes.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            Network.Utility.Write(strName, bw, false);
            bw.Write(uiFight);
            bw.Write(uiJob);
            bw.Write(uiVip);
            bw.Write(uiLv);
            bw.Write(uiGive);
            bw.Write(uiAssist);
        }

        override public void Read(BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            strName = Network.Utility.ReadString(br, false);
            uiFight = br.ReadUInt32();
            uiJob = br.ReadUInt32();
            uiVip = br.ReadUInt32();
            uiLv = br.ReadUInt16();
            uiGive = br.ReadByte();
            uiAssist = br.ReadByte();
        }
    }

    public class FriendInfoBriefVec : List<FriendInfoBrief>
    {
        public FriendInfoBriefVec() { }
    }

    public class SignData : CBaseMsg
    {
        public UInt16 uiDay;
        public UInt16 uiSign;
        public SignData()
        {
        }

        /// <summary>
        /// Always 4 bytes: two UInt16 values, little-endian as BinaryWriter writes them.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiDay);
            bw.Write(uiSign);
        }

        override public void Read(BinaryReader br)
        {
            uiDay = br.ReadUInt16();
            uiSign = br.ReadUInt16();
        }
    }

    public class SignDataVec : List<SignData>
    {
        public SignDataVec() { }
    }

    public class TaskData : CBaseMsg
    {
        public UInt32 uiId;
        public UInt32 uiCount;
        public TaskData()
        {
        }

        /// <summary>
        /// Always 8 bytes, uiId then uiCount.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiId);
            bw.Write(uiCount);
        }

        override public void Read(BinaryReader br)
        {
            uiId = br.ReadUInt32();
            uiCount = br.ReadUInt32();
        }
    }

    public class TaskDataVec : List<TaskData>
    {
        public TaskDataVec() { }
    }

    public class ActivityData : CBaseMsg
    {
        public UInt32 uiId;
        public UInt32 uiGetTimes;
        public UInt32 uiInitTime;
        public ActivityData()
        {
        }

        /// <summary>
        /// Always 12 bytes: three UInt32 values in field order.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiId);
            bw.Write(uiGetTimes);
            bw.Write(uiInitTime);
        }

        override public void Read(BinaryReader br)
        {
            uiId = br.ReadUInt32();
            uiGetTimes = br.ReadUInt32();
            uiInitTime = br.ReadUInt32();
        }
    }

    public class ActivityDataVec : List<ActivityData>
    {
        public ActivityDataVec() { }
    }

    public class NoticeData : CBaseMsg
    {
        public String title;
        public String comment;
        public uint begin;
        public NoticeData()
        {
        }

        /// <summary>
        /// Both strings come before begin, so begin can only be read after both have been consumed.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            Network.Utility.Write(title, bw, false);
            Network.Utility.Write(comment, bw, false);
            bw.Write(begin);
        }

        override public void Read(BinaryReader br)
        {
            title = Network.Utility.ReadString(br, false);
            comment = Network.Utility.ReadString(br, false);
            begin = br.ReadUInt32();
        }
    }

    public class NoticeDataVec : List<NoticeData>
    {
        public NoticeDataVec() { }
    }

    //军团自动管理数据结构定义
    public class UnionAutoData : CBaseMsg
    {
        /// <summary>
        /// The widths are 1, 2, 1 and 4 bytes, so the record is 8 bytes, and Read must use the same
        /// ReadByte, ReadUInt16, ReadByte, ReadUInt32 sequence.
        /// </summary>
        public byte uiAutoAgree;
        public UInt16 uiLimitLv;
        public byte uiLimitVip;
        public uint uiLimitFight;
        public UnionAutoData()
        {
        }

        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiAutoAgree);
            bw.Write(uiLimitLv);
            bw.Write(uiLimitVip);
            bw.Write(uiLimitFight);
        }

        override public void Read(BinaryReader br)
        {
            uiAutoAgree = br.ReadByte();
            uiLimitLv = br.ReadUInt16();
            uiLimitVip = br.ReadByte();
            uiLimitFight = br.ReadUInt32();
        }
    }
    //军团数据结构定义
    public class UnionData : CBaseMsg
    {

        public byte uiId;
        public byte uiLv;
        public byte uiMemberNum;
        /// <summary>
        /// Embedded inline with no length prefix, so its 8 bytes sit between uiMemberNum and
        /// uiContribution.
        /// </summary>
        public UnionAutoData sUnionAutoData = new UnionAutoData();
        public uint uiContribution;
        public string strName;
        public string strManifesto;
        public string strChairmanName;
        public string strViceChairmanName;
        public string strRightLeadName;
        public string strLeftLeadName;
        /// <summary>
        /// Sent as 8 bytes, unlike the 4-byte uiFight in UnionMemberData and UnionApplyData.
        /// </summary>
        public ulong uiFight;
        public UnionData()
        {
        }

        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiId);
            bw.Write(uiLv);
            bw.Write(uiMemberNum);
            sUnionAutoData.Write(bw);
            bw.Write(uiContribution);
            Network.Utility.Write(strName, bw, false);
            Network.Utility.Write(strManifesto, bw, false);
            Network.Utility.Write(strChairmanName, bw, false);
            Network.Utility.Write(strViceChairmanName, bw, false);
            Network.Utility.Write(strRightLeadName, bw, false);
            Network.Utility.Write(strLeftLeadName, bw, false);
            bw.Write(uiFight);
        }

        /// <summary>
        /// Replaces sUnionAutoData with a new instance before reading into it, unlike the
        /// list-holding records, which append into their existing lists.
        /// </summary>
        override public void Read(BinaryReader br)
        {
            uiId = br.ReadByte();
            uiLv = br.ReadByte();
            uiMemberNum = br.ReadByte();
            sUnionAutoData = new UnionAutoData();
            sUnionAutoData.Read(br);
            uiContribution = br.ReadUInt32();
            strName = Network.Utility.ReadString(br, false);
            strManifesto = Network.Utility.ReadString(br, false);
            strChairmanName = Network.Utility.ReadString(br, false);
            strViceChairmanName = Network.Utility.ReadString(br, false);
            strRightLeadName = Network.Utility.ReadString(br, false);
            strLeftLeadName = Network.Utility.ReadString(br, false);
            uiFight = br.ReadUInt64();
        }
    }

    public class UnionDataVec : List<UnionData>
    {
        public UnionDataVec() { }
    }

    //军团成员数据
    public class UnionMemberData : CBaseMsg
    {
        public ulong uiPlayerId;
        public uint uiJob;
        public string strName;
        /// <summary>
        /// uiDuty and uiLv are bytes here, so a level above 255 cannot be carried, while
        /// FriendInfoBrief sends uiLv as a UInt16.
        /// </summary>
        public byte uiDuty;
        public byte uiLv;
        public uint uiFight;
        public uint uiContribution;
        public uint uiLogoutTime;
        public UnionMemberData()
        {
        }

        /// <summary>
        /// The name sits between uiJob and uiDuty, so every field after it can only be found once
        /// the name has been read.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            bw.Write(uiJob);
            Network.Utility.Write(strName, bw, false);
            bw.Write(uiDuty);
            bw.Write(uiLv);
            bw.Write(uiFight);
            bw.Write(uiContribution);
            bw.Write(uiLogoutTime);
        }

        override public void Read(BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            uiJob = br.ReadUInt32();
            strName = Network.Utility.ReadString(br, false);
            uiDuty = br.ReadByte();
            uiLv = br.ReadByte();
            uiFight = br.ReadUInt32();
            uiContribution = br.ReadUInt32();
            uiLogoutTime = br.ReadUInt32();
        }
    }

    public class UnionMemberDataVec : List<UnionMemberData>
    {
        public UnionMemberDataVec() { }
    }
    //军团申请成员数据
    public class UnionApplyData : CBaseMsg
    {
        public ulong uiPlayerId;
        public uint uiJob;
        public string strName;
        public byte uiLv;
        public uint uiFight;
        public UnionApplyData()
        {
        }

        /// <summary>
        /// Same layout as UnionMemberData up to uiLv, but without uiDuty, and it ends at uiFight.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            bw.Write(uiJob);
            Network.Utility.Write(strName, bw, false);
            bw.Write(uiLv);
            bw.Write(uiFight);
        }

        override public void Read(BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            uiJob = br.ReadUInt32();
            strName = Network.Utility.ReadString(br, false);
            uiLv = br.ReadByte();
            uiFight = br.ReadUInt32();
        }
    }

    public class UnionApplyDataVec : List<UnionApplyData>
    {
        public UnionApplyDataVec() { }
    }

    //玩家申请的军团数据
    public class PlayerUnionApplyData : CBaseMsg
    {
        /// <summary>
        /// One byte wide, the same width as uiId in UnionData.
        /// </summary>
        public byte uiUid;
        public uint uiTime;
        public PlayerUnionApplyData()
        {
        }

        /// <summary>
        /// Always 5 bytes: the byte uiUid, then the UInt32 uiTime.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiUid);
            bw.Write(uiTime);
        }

        override public void Read(BinaryReader br)
        {
            uiUid = br.ReadByte();
            uiTime = br.ReadUInt32();
        }
    }

    public class PlayerUnionApplyDataVec : List<PlayerUnionApplyData>
    {
        public PlayerUnionApplyDataVec() { }
    }


    /// <summary>
    /// Plain element lists with no serialization here; the suffix gives the element width of 64,
    /// 32, 16 or 8 bits.
    /// </summary>
    public class Uint64Vec : List<UInt64>
    {
        public Uint64Vec() { }
    }


    public class Uint32Vec : List<UInt32>
    {
        public Uint32Vec() { }
    }


    public class Uint16Vec : List<UInt16>
    {
        public Uint16Vec() { }
    }


    public class Uint8Vec : List<byte>
    {
        public Uint8Vec() { }
    }


    public class PvpNumberData : CBaseMsg
    {
        public ulong uiPid;
        public UInt16 uiPvpNumber;
        public uint uiFight;
        public string strName;
        public PvpNumberData()
        {
        }

        /// <summary>
        /// The name is written last, so the fixed 14 bytes of uiPid, uiPvpNumber and uiFight can be
        /// read before the string.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiPid);
            bw.Write(uiPvpNumber);
            bw.Write(uiFight);
            Network.Utility.Write(strName, bw, false);
        }

        override public void Read(BinaryReader br)
        {
            uiPid = br.ReadUInt64();
            uiPvpNumber = br.ReadUInt16();
            uiFight = br.ReadUInt32();
            strName = Network.Utility.ReadString(br, false);
        }
    }

    public class PvpNumberDataVec : List<PvpNumberData>
    {
        public PvpNumberDataVec() { }
    }

    /// <summary>
    /// Holds the same element type as PvpNumberDataVec; the two differ only in name.
    /// </summary>
    public class PvpNumberDataPtrVec : List<PvpNumberData>
    {
        public PvpNumberDataPtrVec() { }
    }

    public class RechargeData : CBaseMsg
    {
        public uint uiPayFee;
        public byte uiCount;
        public uint uiProductId;
        public uint uiTime;
        public RechargeData()
        {
        }

        /// <summary>
        /// Always 13 bytes: uiPayFee (4), the byte uiCount (1), uiProductId (4) and uiTime (4), so
        /// a uiCount above 255 cannot be represented.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiPayFee);
            bw.Write(uiCount);
            bw.Write(uiProductId);
            bw.Write(uiTime);
        }

        override public void Read(BinaryReader br)
        {
            uiPayFee = br.ReadUInt32();
            uiCount = br.ReadByte();
            uiProductId = br.ReadUInt32();
            uiTime = br.ReadUInt32();
        }
    }

    public class RechargeDataVec : List<RechargeData>
    {
        public RechargeDataVec() { }
    }

    public class EscortAssistData : CBaseMsg
    {
        public ulong uiPlayerId;
        public byte uiCount;
        public EscortAssistData()
        {
        }

        /// <summary>
        /// Always 9 bytes: 8 for uiPlayerId and 1 for uiCount.
        /// </summary>
        override public void Write(BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            bw.Write(uiCount);
        }

        override public void Read(BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            uiCount = br.ReadByte();
        }
    }

    public class EscortAssistDataVec : List<EscortAssistData>
    {
        public EscortAssistDataVec() { }
    }
}
