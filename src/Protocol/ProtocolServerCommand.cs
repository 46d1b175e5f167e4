/*
 * Defines message classes that derive from CBaseMsg, along with BuyGoldInfo and the
 * BuyGoldInfoList collection. Each class overrides Write to put its public fields onto a
 * BinaryWriter in a fixed order, and overrides Read to take them back from a BinaryReader in the
 * same order. A list field goes on the wire as a 16-bit count followed by each element's own
 * Write. Read loops that many times, builds a new element each time, lets it read itself and
 * appends it. Nothing on the wire marks where a field ends, so each Write and its Read must stay
 * exact mirrors. A field added to one must be added to the other at the same position. The classes
 * share no state, and each call works only on its own instance and the stream it is given.
 */
namespace Protocol
{
    using System.IO;
    using System.Collections.Generic;
    using Network;

    /// <summary>
    /// Carries a 2-byte result followed by two separately counted lists. The layout is uiResult,
    /// partner count, partner entries, item count, then item entries. With both lists empty the
    /// payload is 6 bytes: 2 for uiResult and 2 for each zero count.
    /// </summary>
    public class G2CAckRecruitTenPartnerResult : CBaseMsg
    {
        public ushort uiResult;

        /// <summary>
        /// Both lists are created with the object, so Write can take Count without a null check and
        /// Read can append straight away.
        /// </summary>
        public IntArray vecPartnerList = new IntArray();

        public PackItemInfoVec ItemInfoVec = new PackItemInfoVec();

        public G2CAckRecruitTenPartnerResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write((ushort)this.vecPartnerList.Count);
            for (int i = 0; i < this.vecPartnerList.Count; i++)
            {
                // Each element serializes itself. The decoder relies on element Write and Read
                // consuming the same number of bytes, because no length separates one entry from
                // the next.
                this.vecPartnerList[i].Write(bw);
            }
            // The second count follows the last partner entry. The reader can only reach it after
            // consuming every partner element.
            bw.Write((ushort)this.ItemInfoVec.Count);
            for (int j = 0; j < this.ItemInfoVec.Count; j++)
            {
                this.ItemInfoVec[j].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            // Read appends to the existing lists and does not clear them. A fresh instance should
            // be used for each decode, or earlier entries stay in front of the new ones.
            ushort cnt = br.ReadUInt16();
            // The ushort loop variable matches the ushort count, so it cannot wrap before reaching
            // cnt. A count of 0 skips the loop entirely.
            for (ushort i = 0; i < cnt; i++)
            {
                // A new element is built for every entry, so each list slot holds its own object
                // rather than one shared instance.
                IntType obj = new IntType();
                obj.Read(br);
                this.vecPartnerList.Add(obj);
            }
            // The order here must match Write: the item count is read only after all cnt partner
            // entries have been consumed.
            ushort cnt2 = br.ReadUInt16();
            for (ushort j = 0; j < cnt2; j++)
            {
                PackItemInfo obj2 = new PackItemInfo();
                obj2.Read(br);
                this.ItemInfoVec.Add(obj2);
            }
        }
    }

    /// <summary>
    /// The whole payload is one 4-byte unsigned value. Write and Read are symmetric, so a round
    /// trip returns the same uiBossGuid.
    /// </summary>
    public class G2CNotifyBossDie : CBaseMsg
    {
        public uint uiBossGuid;

        public G2CNotifyBossDie()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiBossGuid);
        }

        public override void Read(BinaryReader br)
        {
            this.uiBossGuid = br.ReadUInt32();
        }
    }

    /// <summary>
    /// Same 4-byte layout as G2CNotifyBossDie, so the bytes alone cannot tell the two apart. Only
    /// the class chosen by the caller decides how they are interpreted.
    /// </summary>
    public class C2GReqBossDamageRank : CBaseMsg
    {
        public uint uiBossGuid;

        public C2GReqBossDamageRank()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiBossGuid);
        }

        public override void Read(BinaryReader br)
        {
            this.uiBossGuid = br.ReadUInt32();
        }
    }

    /// <summary>
    /// The header is 7 bytes: a 1-byte bResult, a 4-byte uiBossGuid and a 2-byte count, followed by
    /// the rank entries.
    /// </summary>
    public class G2CAckBossDamageRank : CBaseMsg
    {
        public byte bResult;

        public uint uiBossGuid;

        public PlayerBossRankInfoList vecRankInfo = new PlayerBossRankInfoList();

        public G2CAckBossDamageRank()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.bResult);
            bw.Write(this.uiBossGuid);
            bw.Write((ushort)this.vecRankInfo.Count);
            for (int i = 0; i < this.vecRankInfo.Count; i++)
            {
                this.vecRankInfo[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.bResult = br.ReadByte();
            this.uiBossGuid = br.ReadUInt32();
            // The rank list is appended to vecRankInfo, so a reused instance keeps rank entries
            // from a previous decode.
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                PlayerBossRankInfo obj = new PlayerBossRankInfo();
                obj.Read(br);
                this.vecRankInfo.Add(obj);
            }
        }
    }

    public class C2GRequestAttr : CBaseMsg
    {
        public ulong uiPlayerID;

        public C2GRequestAttr()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPlayerID);
        }

        public override void Read(BinaryReader br)
        {
            this.uiPlayerID = br.ReadUInt64();
        }
    }

    /// <summary>
    /// One 4-byte goal id, written and read symmetrically.
    /// </summary>
    public class G2CNotifyReachGoal : CBaseMsg
    {
        public uint uiGoalID;

        public G2CNotifyReachGoal()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiGoalID);
        }

        public override void Read(BinaryReader br)
        {
            this.uiGoalID = br.ReadUInt32();
        }
    }

    /// <summary>
    /// Unlike most ids in this file, uiGoalType is a 2-byte ushort, so the payload is 2 bytes.
    /// </summary>
    public class C2GrequestGoalAward : CBaseMsg
    {
        public ushort uiGoalType;

        public C2GrequestGoalAward()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiGoalType);
        }

        public override void Read(BinaryReader br)
        {
            this.uiGoalType = br.ReadUInt16();
        }
    }

    /// <summary>
    /// uiStart is sent as a 4-byte unsigned value and is the only field, so the message is 4 bytes
    /// long.
    /// </summary>
    public class C2GReqAllRankList : CBaseMsg
    {
        public uint uiStart;

        public C2GReqAllRankList()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiStart);
        }

        public override void Read(BinaryReader br)
        {
            this.uiStart = br.ReadUInt32();
        }
    }

    /// <summary>
    /// The layout is a 4-byte uiSelfRank, a 2-byte count and then the entries. G2CAckFriendRankList
    /// uses the identical layout.
    /// </summary>
    public class G2CAckAllRankList : CBaseMsg
    {
        public uint uiSelfRank;

        public RankingBriefDataList sRankList = new RankingBriefDataList();

        public G2CAckAllRankList()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiSelfRank);
            // With 10 entries the header bytes are 4 for uiSelfRank plus 2 for the count value 10,
            // followed by ten stRankBriefData payloads.
            bw.Write((ushort)this.sRankList.Count);
            for (int i = 0; i < this.sRankList.Count; i++)
            {
                this.sRankList[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiSelfRank = br.ReadUInt32();
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                // Elements are stRankBriefData objects, the same type the list's indexer returns
                // to Write, so both sides agree on the element format.
                stRankBriefData obj = new stRankBriefData();
                obj.Read(br);
                this.sRankList.Add(obj);
            }
        }
    }

    /// <summary>
    /// The payload is a single 8-byte player id.
    /// </summary>
    public class C2GReqPlayerRankInfo : CBaseMsg
    {
        public ulong uiPlayerId;

        public C2GReqPlayerRankInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPlayerId);
        }

        public override void Read(BinaryReader br)
        {
            this.uiPlayerId = br.ReadUInt64();
        }
    }

    /// <summary>
    /// Same 4-byte layout as C2GReqAllRankList.
    /// </summary>
    public class C2GReqFriendRankList : CBaseMsg
    {
        public uint uiStart;

        public C2GReqFriendRankList()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiStart);
        }

        public override void Read(BinaryReader br)
        {
            this.uiStart = br.ReadUInt32();
        }
    }

    /// <summary>
    /// Same wire layout as G2CAckAllRankList: uiSelfRank, a 16-bit count, then the stRankBriefData
    /// entries.
    /// </summary>
    public class G2CAckFriendRankList : CBaseMsg
    {
        public uint uiSelfRank;

        public RankingBriefDataList sRankList = new RankingBriefDataList();

        public G2CAckFriendRankList()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiSelfRank);
            bw.Write((ushort)this.sRankList.Count);
            for (int i = 0; i < this.sRankList.Count; i++)
            {
                this.sRankList[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiSelfRank = br.ReadUInt32();
            // Read appends to sRankList without clearing it.
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                stRankBriefData obj = new stRankBriefData();
                obj.Read(br);
                this.sRankList.Add(obj);
            }
        }
    }

    /// <summary>
    /// Fixed-size payload of 65 bytes: 1 for uiResult, 8 for uiPlayerId, 40 for the ten uint fields
    /// and 16 for the two doubles.
    /// </summary>
    public class G2CAckPlayerRankInfo : CBaseMsg
    {
        public byte uiResult;

        public ulong uiPlayerId;

        public uint uiExp;

        public uint uiClothesId;

        public uint uiWeaponId;

        public uint uiHp;

        public uint uiMp;

        public uint uiAtt;

        public uint uiDef;

        public uint uiHit;

        public uint uiDodge;

        public uint uiCrit;

        /// <summary>
        /// fCritHurt and fSpeed are doubles and take 8 bytes each on the wire. Read must use
        /// ReadDouble, not ReadSingle.
        /// </summary>
        public double fCritHurt;

        public double fSpeed;

        public G2CAckPlayerRankInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write(this.uiPlayerId);
            bw.Write(this.uiExp);
            bw.Write(this.uiClothesId);
            bw.Write(this.uiWeaponId);
            bw.Write(this.uiHp);
            bw.Write(this.uiMp);
            bw.Write(this.uiAtt);
            bw.Write(this.uiDef);
            bw.Write(this.uiHit);
            bw.Write(this.uiDodge);
            bw.Write(this.uiCrit);
            bw.Write(this.fCritHurt);
            bw.Write(this.fSpeed);
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadByte();
            this.uiPlayerId = br.ReadUInt64();
            this.uiExp = br.ReadUInt32();
            this.uiClothesId = br.ReadUInt32();
            this.uiWeaponId = br.ReadUInt32();
            this.uiHp = br.ReadUInt32();
            this.uiMp = br.ReadUInt32();
            this.uiAtt = br.ReadUInt32();
            this.uiDef = br.ReadUInt32();
            this.uiHit = br.ReadUInt32();
            this.uiDodge = br.ReadUInt32();
            this.uiCrit = br.ReadUInt32();
            this.fCritHurt = br.ReadDouble();
            this.fSpeed = br.ReadDouble();
        }
    }

    /// <summary>
    /// Three-byte payload: a 2-byte uiBoxType followed by the 1-byte bFree.
    /// </summary>
    public class C2GReqOpenBox : CBaseMsg
    {
        public ushort uiBoxType;

        public byte bFree;

        public C2GReqOpenBox()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiBoxType);
            bw.Write(this.bFree);
        }

        public override void Read(BinaryReader br)
        {
            this.uiBoxType = br.ReadUInt16();
            this.bFree = br.ReadByte();
        }
    }

    /// <summary>
    /// stBoxInfo is also embedded inside G2COpenBoxResult. There it is written inline with no count
    /// or length, so its 12 bytes (2 + 8 + 2) must be read in full before the next field.
    /// </summary>
    public class stBoxInfo : CBaseMsg
    {
        public ushort uiBoxType;

        public ulong uiFreeRemainTime;

        public ushort uiFreeNum;

        public stBoxInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiBoxType);
            bw.Write(this.uiFreeRemainTime);
            bw.Write(this.uiFreeNum);
        }

        public override void Read(BinaryReader br)
        {
            this.uiBoxType = br.ReadUInt16();
            this.uiFreeRemainTime = br.ReadUInt64();
            this.uiFreeNum = br.ReadUInt16();
        }
    }

    /// <summary>
    /// Holds a 2-byte result followed by three nested objects written back to back. Each nested
    /// Read must consume exactly what its Write produced.
    /// </summary>
    public class G2COpenBoxResult : CBaseMsg
    {
        public ushort uiResult;

        public stBoxItemInfo sBoxItemInfo = new stBoxItemInfo();

        public stBoxInfo sBoxInfo = new stBoxInfo();

        public PackItemInfo ItemInfo = new PackItemInfo();

        public G2COpenBoxResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            this.sBoxItemInfo.Write(bw);
            this.sBoxInfo.Write(bw);
            this.ItemInfo.Write(bw);
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            // Read replaces each nested object with a new instance before reading into it, so
            // nothing from an earlier decode survives. This differs from the list-bearing
            // messages, which append.
            this.sBoxItemInfo = new stBoxItemInfo();
            this.sBoxItemInfo.Read(br);
            this.sBoxInfo = new stBoxInfo();
            this.sBoxInfo.Read(br);
            this.ItemInfo = new PackItemInfo();
            this.ItemInfo.Read(br);
        }
    }

    /// <summary>
    /// The payload is the 2-byte uiOpenBoxType alone.
    /// </summary>
    public class C2GReqTenBox : CBaseMsg
    {
        public ushort uiOpenBoxType;

        public C2GReqTenBox()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiOpenBoxType);
        }

        public override void Read(BinaryReader br)
        {
            this.uiOpenBoxType = br.ReadUInt16();
        }
    }

    /// <summary>
    /// Two counted lists follow uiResult, with the same count-then-entries pattern as
    /// G2CAckRecruitTenPartnerResult but with box item entries first.
    /// </summary>
    public class G2CAckTenBoxResult : CBaseMsg
    {
        public ushort uiResult;

        public BoxItemList vecItemList = new BoxItemList();

        public PackItemInfoVec ItemInfoVec = new PackItemInfoVec();

        public G2CAckTenBoxResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write((ushort)this.vecItemList.Count);
            for (int i = 0; i < this.vecItemList.Count; i++)
            {
                this.vecItemList[i].Write(bw);
            }
            bw.Write((ushort)this.ItemInfoVec.Count);
            for (int j = 0; j < this.ItemInfoVec.Count; j++)
            {
                this.ItemInfoVec[j].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            // With cnt 10 and cnt2 0, ten stBoxItemInfo entries are read, then the second loop is
            // skipped and ItemInfoVec stays as it was.
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                stBoxItemInfo obj = new stBoxItemInfo();
                obj.Read(br);
                this.vecItemList.Add(obj);
            }
            ushort cnt2 = br.ReadUInt16();
            for (ushort j = 0; j < cnt2; j++)
            {
                PackItemInfo obj2 = new PackItemInfo();
                obj2.Read(br);
                this.ItemInfoVec.Add(obj2);
            }
        }
    }

    /// <summary>
    /// The payload is an 8-byte player id. C2GRefreshPvpShop, C2GOpenTowerShop and
    /// C2GRefreshTowerShop use the same layout.
    /// </summary>
    public class C2GOpenPvpShop : CBaseMsg
    {
        public ulong uiPlayerid;

        public C2GOpenPvpShop()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPlayerid);
        }

        public override void Read(BinaryReader br)
        {
            this.uiPlayerid = br.ReadUInt64();
        }
    }

    /// <summary>
    /// The layout is uiResult (2), uiTimes (2), count (2), then the ShopElement entries. With no
    /// elements the message is 6 bytes.
    /// </summary>
    public class G2COpenPvpShopResult : CBaseMsg
    {
        public ushort uiResult;

        public ushort uiTimes;

        public ShopElementList elements = new ShopElementList();

        public G2COpenPvpShopResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write(this.uiTimes);
            bw.Write((ushort)this.elements.Count);
            for (int i = 0; i < this.elements.Count; i++)
            {
                this.elements[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            this.uiTimes = br.ReadUInt16();
            // The count is read only after both ushort fields. Reading it earlier would take
            // uiTimes's bytes as the count.
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                ShopElement obj = new ShopElement();
                obj.Read(br);
                this.elements.Add(obj);
            }
        }
    }

    public class C2GRefreshPvpShop : CBaseMsg
    {
        public ulong uiPlayerid;

        public C2GRefreshPvpShop()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPlayerid);
        }

        public override void Read(BinaryReader br)
        {
            this.uiPlayerid = br.ReadUInt64();
        }
    }

    /// <summary>
    /// Identical wire layout to G2COpenPvpShopResult, so the two are interchangeable at the byte
    /// level.
    /// </summary>
    public class G2CRefreshPvpShopResult : CBaseMsg
    {
        public ushort uiResult;

        public ushort uiTimes;

        public ShopElementList elements = new ShopElementList();

        public G2CRefreshPvpShopResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write(this.uiTimes);
            bw.Write((ushort)this.elements.Count);
            for (int i = 0; i < this.elements.Count; i++)
            {
                this.elements[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            this.uiTimes = br.ReadUInt16();
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                ShopElement obj = new ShopElement();
                obj.Read(br);
                this.elements.Add(obj);
            }
        }
    }

    /// <summary>
    /// Fixed 18-byte payload: 8 for uiPlayerid, 2 for uiIndex, 4 for uiItemID and 4 for uiItemNum.
    /// </summary>
    public class C2GBuyPvpShop : CBaseMsg
    {
        public ulong uiPlayerid;

        public ushort uiIndex;

        public uint uiItemID;

        public uint uiItemNum;

        public C2GBuyPvpShop()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPlayerid);
            bw.Write(this.uiIndex);
            bw.Write(this.uiItemID);
            bw.Write(this.uiItemNum);
        }

        public override void Read(BinaryReader br)
        {
            this.uiPlayerid = br.ReadUInt64();
            this.uiIndex = br.ReadUInt16();
            this.uiItemID = br.ReadUInt32();
            this.uiItemNum = br.ReadUInt32();
        }
    }

    /// <summary>
    /// Unlike the open and refresh results, this layout has no uiTimes field: the count follows
    /// uiResult directly.
    /// </summary>
    public class G2CBuyPvpShopResult : CBaseMsg
    {
        public ushort uiResult;

        public ShopElementList elements = new ShopElementList();

        public G2CBuyPvpShopResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write((ushort)this.elements.Count);
            for (int i = 0; i < this.elements.Count; i++)
            {
                this.elements[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                ShopElement obj = new ShopElement();
                obj.Read(br);
                this.elements.Add(obj);
            }
        }
    }

    public class C2GOpenTowerShop : CBaseMsg
    {
        public ulong uiPlayerid;

        public C2GOpenTowerShop()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPlayerid);
        }

        public override void Read(BinaryReader br)
        {
            this.uiPlayerid = br.ReadUInt64();
        }
    }

    /// <summary>
    /// Same layout as G2COpenPvpShopResult: two ushorts, a count and the shop elements.
    /// </summary>
    public class G2COpenTowerShopResult : CBaseMsg
    {
        public ushort uiResult;

        public ushort uiTimes;

        public ShopElementList elements = new ShopElementList();

        public G2COpenTowerShopResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write(this.uiTimes);
            bw.Write((ushort)this.elements.Count);
            for (int i = 0; i < this.elements.Count; i++)
            {
                this.elements[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            this.uiTimes = br.ReadUInt16();
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                ShopElement obj = new ShopElement();
                obj.Read(br);
                this.elements.Add(obj);
            }
        }
    }

    public class C2GRefreshTowerShop : CBaseMsg
    {
        public ulong uiPlayerid;

        public C2GRefreshTowerShop()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPlayerid);
        }

        public override void Read(BinaryReader br)
        {
            this.uiPlayerid = br.ReadUInt64();
        }
    }

    /// <summary>
    /// Same layout as the other refresh results in this file.
    /// </summary>
    public class G2CRefreshTowerShopResult : CBaseMsg
    {
        public ushort uiResult;

        public ushort uiTimes;

        public ShopElementList elements = new ShopElementList();

        public G2CRefreshTowerShopResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write(this.uiTimes);
            bw.Write((ushort)this.elements.Count);
            for (int i = 0; i < this.elements.Count; i++)
            {
                this.elements[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            this.uiTimes = br.ReadUInt16();
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                ShopElement obj = new ShopElement();
                obj.Read(br);
                this.elements.Add(obj);
            }
        }
    }

    /// <summary>
    /// Same 18-byte field order as C2GBuyPvpShop.
    /// </summary>
    public class C2GBuyTowerShop : CBaseMsg
    {
        public ulong uiPlayerid;

        public ushort uiIndex;

        public uint uiItemID;

        public uint uiItemNum;

        public C2GBuyTowerShop()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPlayerid);
            bw.Write(this.uiIndex);
            bw.Write(this.uiItemID);
            bw.Write(this.uiItemNum);
        }

        public override void Read(BinaryReader br)
        {
            this.uiPlayerid = br.ReadUInt64();
            this.uiIndex = br.ReadUInt16();
            this.uiItemID = br.ReadUInt32();
            this.uiItemNum = br.ReadUInt32();
        }
    }

    /// <summary>
    /// Same layout as G2CBuyPvpShopResult, with no uiTimes field.
    /// </summary>
    public class G2CBuyTowerShopResult : CBaseMsg
    {
        public ushort uiResult;

        public ShopElementList elements = new ShopElementList();

        public G2CBuyTowerShopResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write((ushort)this.elements.Count);
            for (int i = 0; i < this.elements.Count; i++)
            {
                this.elements[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                ShopElement obj = new ShopElement();
                obj.Read(br);
                this.elements.Add(obj);
            }
        }
    }

    /// <summary>
    /// Eight-byte payload: a 4-byte uiId then a 4-byte uiItemNum.
    /// </summary>
    public class C2GBuyMercenaryShop : CBaseMsg
    {
        public uint uiId;

        public uint uiItemNum;

        public C2GBuyMercenaryShop()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiId);
            bw.Write(this.uiItemNum);
        }

        public override void Read(BinaryReader br)
        {
            this.uiId = br.ReadUInt32();
            this.uiItemNum = br.ReadUInt32();
        }
    }

    /// <summary>
    /// The message is only a counted list of DoubleValue entries. An empty list encodes as the
    /// 2-byte count 0.
    /// </summary>
    public class G2CMercenaryTimes : CBaseMsg
    {
        public DoubleValueVec vecMercenaryTimes = new DoubleValueVec();

        public G2CMercenaryTimes()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write((ushort)this.vecMercenaryTimes.Count);
            for (int i = 0; i < this.vecMercenaryTimes.Count; i++)
            {
                this.vecMercenaryTimes[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                DoubleValue obj = new DoubleValue();
                obj.Read(br);
                this.vecMercenaryTimes.Add(obj);
            }
        }
    }

    /// <summary>
    /// The message is only a counted list of CKeyValue entries.
    /// </summary>
    public class G2CAckTowerItems : CBaseMsg
    {
        public CKeyValueVec items = new CKeyValueVec();

        public G2CAckTowerItems()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write((ushort)this.items.Count);
            for (int i = 0; i < this.items.Count; i++)
            {
                this.items[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                CKeyValue obj = new CKeyValue();
                obj.Read(br);
                this.items.Add(obj);
            }
        }
    }

    // 发起wide battle
    public class C2GRequestWideBattle : CBaseMsg
    {
        /// <summary>
        /// uiBattleID and uiBattleType are 4 bytes each and uiWideType is 2 bytes.
        /// </summary>
        public uint uiBattleID;
        public uint uiBattleType;
        public ushort uiWideType;
        /// <summary>
        /// Initialized with the object so Write and Read can use it directly.
        /// </summary>
        public CBattleDataVec uiDataVec = new CBattleDataVec();

        public C2GRequestWideBattle()
        {
        }

        /// <summary>
        /// The fixed header is 12 bytes: 4 + 4 + 2 for the scalar fields plus 2 for the count. The
        /// CBattleData entries follow it.
        /// </summary>
        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiBattleID);
            bw.Write(this.uiBattleType);
            bw.Write(this.uiWideType);
            bw.Write((ushort)this.uiDataVec.Count);
            for (int i = 0; i < this.uiDataVec.Count; i++)
            {
                this.uiDataVec[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiBattleID = br.ReadUInt32();
            this.uiBattleType = br.ReadUInt32();
            this.uiWideType = br.ReadUInt16();
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                CBattleData obj = new CBattleData();
                obj.Read(br);
                this.uiDataVec.Add(obj);
            }
        }
    }

    /// <summary>
    /// Same layout as C2GRequestWideBattle, prefixed with a 4-byte uiRst, so the fixed header here
    /// is 16 bytes.
    /// </summary>
    public class G2CACKWideBattle : CBaseMsg
    {
        public uint uiRst;
        public uint uiBattleID;
        public uint uiBattleType;
        public ushort uiWideType;
        public CBattleDataVec DataVec = new CBattleDataVec();

        public G2CACKWideBattle()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiRst);
            bw.Write(this.uiBattleID);
            bw.Write(this.uiBattleType);
            bw.Write(this.uiWideType);
            bw.Write((ushort)this.DataVec.Count);
            for (int i = 0; i < this.DataVec.Count; i++)
            {
                this.DataVec[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            // uiRst comes first. If it were dropped from one side only, every later field would be
            // read from the wrong offset.
            this.uiRst = br.ReadUInt32();
            this.uiBattleID = br.ReadUInt32();
            this.uiBattleType = br.ReadUInt32();
            this.uiWideType = br.ReadUInt16();
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                CBattleData obj = new CBattleData();
                obj.Read(br);
                this.DataVec.Add(obj);
            }
        }
    }

    /// <summary>
    /// The payload is the 4-byte uiBattleID.
    /// </summary>
    public class C2GChallengeWildBattle : CBaseMsg
    {
        public uint uiBattleID;

        public C2GChallengeWildBattle()
        {

        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiBattleID);
        }

        public override void Read(BinaryReader br)
        {
            uiBattleID = br.ReadUInt32();
        }
    }

    /// <summary>
    /// The fixed-size prefix is 44 bytes (2 + 8 + 4 + 4 + 2 + 8 + 8 + 8). The player name,
    /// attribute list and skill list follow it.
    /// </summary>
    public class G2CAckWildBattlePlayerData : CBaseMsg
    {
        public ushort uiResult;
        /// <summary>
        /// 玩家的ID
        /// </summary>
        public ulong uiPlayerID;

        public uint uiWeaponId;

        public uint uiClothesId;

        public ushort uiLevel;

        /// <summary>
        /// uiMountId and uiPetID are 8-byte values, so each takes ReadUInt64 on the reading side.
        /// </summary>
        public ulong uiMountId;

        public ulong uiPartnerId;				// 玩家出战战将

        public ulong uiPetID;

        public string szPlayerName;

        public CAttrValueVec attrVec = new CAttrValueVec();

        public CSkillValueVec skillDataVec = new CSkillValueVec();

        public G2CAckWildBattlePlayerData()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write(uiPlayerID);
            bw.Write(uiWeaponId);
            bw.Write(uiClothesId);
            bw.Write(this.uiLevel);
            bw.Write(this.uiMountId);
            bw.Write(this.uiPartnerId);
            bw.Write(this.uiPetID);
            Utility.Write(this.szPlayerName, bw, false);
            // The attribute list comes before the skill list, each with its own 16-bit count. When
            // both are empty, the tail after the name is 4 bytes.
            bw.Write((ushort)attrVec.Count);
            for (int i = 0; i < attrVec.Count; i++)
            {
                attrVec[i].Write(bw);
            }
            bw.Write((ushort)skillDataVec.Count);
            for (int i = 0; i < skillDataVec.Count; i++)
            {
                skillDataVec[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiPlayerID = br.ReadUInt64();
            uiWeaponId = br.ReadUInt32();
            uiClothesId = br.ReadUInt32();
            this.uiLevel = br.ReadUInt16();
            this.uiMountId = br.ReadUInt64();
            this.uiPartnerId = br.ReadUInt64();
            this.uiPetID = br.ReadUInt64();
            szPlayerName = Utility.ReadString(br, false);
            // Lists are read only after the name. A name that decodes to the wrong length
            // misaligns both counts.
            ushort attrNum = br.ReadUInt16();
            for (ushort i = 0; i < attrNum; ++i)
            {
                CAttrValue obj = new CAttrValue();
                obj.Read(br);
                attrVec.Add(obj);
            }
            ushort skillNum = br.ReadUInt16();
            for (ushort i = 0; i < skillNum; ++i)
            {
                CSkillValue obj = new CSkillValue();
                obj.Read(br);
                skillDataVec.Add(obj);
            }
        }
    }

    /// <summary>
    /// Six-byte payload: a 4-byte uiBattleID and bSuccessed, which is a ushort and so travels as
    /// two bytes.
    /// </summary>
    public class C2GFinishWildBattle : CBaseMsg
    {
        public uint uiBattleID;

        public ushort bSuccessed;

        public C2GFinishWildBattle()
        {

        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiBattleID);
            bw.Write(this.bSuccessed);
        }

        public override void Read(BinaryReader br)
        {
            this.uiBattleID = br.ReadUInt32();
            this.bSuccessed = br.ReadUInt16();
        }
    }

    /// <summary>
    /// The payload is 2 + 4 + 1 bytes, then the nested stBoxItemInfo, then a 4-byte uiExp.
    /// </summary>
    public class G2CAckOpenBattleBox : CBaseMsg
    {
        public ushort uiResult;

        public uint uiWildBattleID;

        public byte bIsFinishBattle;

        public uint uiExp;

        public stBoxItemInfo sItemInfo = new stBoxItemInfo();

        public G2CAckOpenBattleBox()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write(this.uiWildBattleID);
            bw.Write(this.bIsFinishBattle);
            // Write order differs from declaration order: sItemInfo goes out before uiExp. Read
            // follows the Write order, so these calls, not the field list, fix the layout.
            this.sItemInfo.Write(bw);
            bw.Write(this.uiExp);
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            this.uiWildBattleID = br.ReadUInt32();
            this.bIsFinishBattle = br.ReadByte();
            // The nested item is replaced with a new instance before reading, so no earlier
            // contents carry over.
            this.sItemInfo = new stBoxItemInfo();
            this.sItemInfo.Read(br);
            this.uiExp = br.ReadUInt32();
        }
    }

    /// <summary>
    /// Fixed 9-byte payload: 2 for uiResult, 4 for uiWildBattleID, 1 for bIsFinishBattle and 2 for
    /// uiRestartBattleTimes.
    /// </summary>
    public class G2CAckRestartBattle : CBaseMsg
    {
        public ushort uiResult;
        public uint uiWildBattleID;
        public byte bIsFinishBattle;
        public ushort uiRestartBattleTimes;

        public G2CAckRestartBattle()
        {

        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write(this.uiWildBattleID);
            bw.Write(this.bIsFinishBattle);
            bw.Write(this.uiRestartBattleTimes);
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            this.uiWildBattleID = br.ReadUInt32();
            this.bIsFinishBattle = br.ReadByte();
            this.uiRestartBattleTimes = br.ReadUInt16();
        }
    }

    /// <summary>
    /// The payload is the single byte bSuccessiveBuy.
    /// </summary>
    public class C2GReqBuyGold : CBaseMsg
    {
        public byte bSuccessiveBuy;

        public C2GReqBuyGold()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.bSuccessiveBuy);
        }

        public override void Read(BinaryReader br)
        {
            this.bSuccessiveBuy = br.ReadByte();
        }
    }

    /// <summary>
    /// One entry is 8 bytes: a 4-byte uiGoldCount and a 4-byte float. These entries appear inside
    /// G2CAckBuyGold without per-entry lengths.
    /// </summary>
    public class BuyGoldInfo : CBaseMsg
    {
        public uint uiGoldCount;

        /// <summary>
        /// fMultiple is a float, written as 4 bytes and read back with ReadSingle, not ReadDouble.
        /// </summary>
        public float fMultiple;

        public BuyGoldInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiGoldCount);
            bw.Write(this.fMultiple);
        }

        public override void Read(BinaryReader br)
        {
            this.uiGoldCount = br.ReadUInt32();
            this.fMultiple = br.ReadSingle();
        }
    }

    /// <summary>
    /// A plain List subclass. It supplies the Count, indexer and Add that G2CAckBuyGold uses to
    /// write and read its entries.
    /// </summary>
    public class BuyGoldInfoList : List<BuyGoldInfo>
    {
    }

    /// <summary>
    /// With three entries the message is 28 bytes: 2 for uiResult, 2 for the count and 3 × 8 for
    /// the BuyGoldInfo entries.
    /// </summary>
    public class G2CAckBuyGold : CBaseMsg
    {
        public ushort uiResult;

        public BuyGoldInfoList vecBuyGoldInfo = new BuyGoldInfoList();

        public G2CAckBuyGold()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
            bw.Write((ushort)this.vecBuyGoldInfo.Count);
            for (int i = 0; i < this.vecBuyGoldInfo.Count; i++)
            {
                this.vecBuyGoldInfo[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt16();
            // Entries are appended to vecBuyGoldInfo, so a reused instance keeps entries from
            // earlier reads.
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                BuyGoldInfo obj = new BuyGoldInfo();
                obj.Read(br);
                this.vecBuyGoldInfo.Add(obj);
            }
        }
    }

    /// <summary>
    /// The payload is one 4-byte uiCount.
    /// </summary>
    public class C2GGMTower : CBaseMsg
    {
        public uint uiCount;

        public C2GGMTower()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiCount);
        }

        public override void Read(BinaryReader br)
        {
            this.uiCount = br.ReadUInt32();
        }
    }

    /// <summary>
    /// uiPartnerId is a 4-byte uint here, so the payload is 4 bytes.
    /// </summary>
    public class C2GStarUpPartner : CBaseMsg
    {
        public uint uiPartnerId;

        public C2GStarUpPartner()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPartnerId);
        }

        public override void Read(BinaryReader br)
        {
            this.uiPartnerId = br.ReadUInt32();
        }
    }

    /// <summary>
    /// The result here is a 4-byte uint, so Read uses ReadUInt32 rather than the ReadUInt16 used by
    /// most results in this file.
    /// </summary>
    public class G2CStarUpPartnerResult : CBaseMsg
    {
        public uint uiResult;

        public G2CStarUpPartnerResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt32();
        }
    }

    /// <summary>
    /// The layout is a 4-byte uiPartnerId, a 2-byte count, then the ItemPair entries. With no items
    /// the message is 6 bytes.
    /// </summary>
    public class C2GQualityUpPartner : CBaseMsg
    {
        public uint uiPartnerId;

        public ItemPairVec itemList = new ItemPairVec();

        public C2GQualityUpPartner()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPartnerId);
            bw.Write((ushort)this.itemList.Count);
            for (int i = 0; i < this.itemList.Count; i++)
            {
                this.itemList[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            // The count is read only after the partner id. Read appends each ItemPair to itemList
            // without clearing it.
            this.uiPartnerId = br.ReadUInt32();
            ushort cnt = br.ReadUInt16();
            for (ushort i = 0; i < cnt; i++)
            {
                ItemPair obj = new ItemPair();
                obj.Read(br);
                this.itemList.Add(obj);
            }
        }
    }

    /// <summary>
    /// Like G2CStarUpPartnerResult, the payload is one 4-byte result.
    /// </summary>
    public class G2CQualityUpPartnerResult : CBaseMsg
    {
        public uint uiResult;

        public G2CQualityUpPartnerResult()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiResult);
        }

        public override void Read(BinaryReader br)
        {
            this.uiResult = br.ReadUInt32();
        }
    }

    /// <summary>
    /// Eight-byte payload: a 4-byte uiPartnerId followed by a 4-byte uiSkillId, read back in the
    /// same order.
    /// </summary>
    public class C2GSkillUpPartner : CBaseMsg
    {
        public uint uiPartnerId;

        public uint uiSkillId;

        public C2GSkillUpPartner()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(this.uiPartnerId);
            bw.Write(this.uiSkillId);
        }

        public override void Read(BinaryReader br)
        {
            this.uiPartnerId = br.ReadUInt32();
            this.uiSkillId = br.ReadUInt32();
        }
    }
}
