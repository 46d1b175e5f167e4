/*
 * Defines the binary wire layouts of game records: bosses, rankings, accounts, friends, shops,
 * mines, plunder reports, convoys, rewards and PVP fighters. Each record is a CBaseMsg subclass
 * whose Write and Read move its fields through a BinaryWriter or BinaryReader in one fixed order.
 * Numbers use BinaryWriter's fixed-width little-endian encoding, strings go through
 * Network.Utility.Write and ReadString, and nested records call the child's own Write or Read. A
 * variable-length collection is framed by a ushort element count, and Read loops that many times,
 * creating and appending a new element each pass. No field name or tag is sent, so each type's
 * Write and Read must list the same fields in the same order with the same widths. The List
 * subclasses only give names to collection types.
 */
namespace Protocol
{
    /// <summary>
    /// Named collection of IntType with no Write or Read of its own. The records below that carry
    /// lists write the ushort count and each element themselves.
    /// </summary>
    public class IntArray : System.Collections.Generic.List<IntType>
    {
    }

    /// <summary>
    /// Holds a single unsigned 64-bit value. Write emits exactly 8 bytes and Read consumes 8, the
    /// same byte layout as UInt64Type.
    /// </summary>
    public class Int64Type : CBaseMsg
    {
        public ulong uiValue;

        public Int64Type()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            // BinaryWriter picks the 8-byte overload from the field's ulong type, so changing the
            // field's type silently changes the record's size.
            bw.Write(uiValue);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiValue = br.ReadUInt64();
        }
    }

    public class Int64Array : System.Collections.Generic.List<Int64Type>
    {
    }

    /// <summary>
    /// Same 8-byte unsigned layout as Int64Type; only the field name differs, so the bytes of one
    /// decode correctly as the other.
    /// </summary>
    public class UInt64Type : CBaseMsg
    {
        public ulong uiInt64Value;

        public UInt64Type()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiInt64Value);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiInt64Value = br.ReadUInt64();
        }
    }

    /// <summary>
    /// Holds a 4-byte unsigned value. For example, 1 goes out as bytes 01 00 00 00 because
    /// BinaryWriter writes least significant byte first.
    /// </summary>
    public class UInt32Type : CBaseMsg
    {
        public uint uiInt32Value;

        public UInt32Type()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiInt32Value);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiInt32Value = br.ReadUInt32();
        }
    }

    public class UInt64Array : System.Collections.Generic.List<UInt64Type>
    {
    }

    public class UInt32Array : System.Collections.Generic.List<UInt32Type>
    {
    }

    /// <summary>
    /// Wraps one string. Its byte layout, including how length and null are encoded, comes entirely
    /// from Network.Utility.Write and ReadString, so this record has no fixed size.
    /// </summary>
    public class StringType : CBaseMsg
    {
        public string strValue;

        public StringType()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            Network.Utility.Write(strValue, bw);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            strValue = Network.Utility.ReadString(br);
        }
    }

    public class StrArray : System.Collections.Generic.List<StringType>
    {
    }

    //Boss Data
    public class BossInfo : CBaseMsg
    {
        /// <summary>
        /// BossInfo layout: 4-byte GUID, the finder-name string, then 4 + 4 + 4 + 2 bytes, so 18
        /// fixed bytes plus the string's encoding.
        /// </summary>
        public uint uiBossGuid;                       //Boss GUID
        public string szFindPlayerName;               //发现者名字
        public uint uiBossIndex;                      //Boss在表中CSV列数
        public uint uiBossRemainTime;                 //Boss剩余时间
        /// <summary>
        /// This is the record's only signed field: it is written and read as Int32, so a negative
        /// remaining HP round-trips unchanged.
        /// </summary>
        public int uiBossRemainHp;                    //Boss剩余血量
        public ushort uiVigor;                        //击杀者获得体力值
        public BossInfo()
        {
        }

        /// <summary>
        /// This order is the wire order. The string sits second, so the reader finds the next three
        /// numbers only after fully consuming it.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiBossGuid);
            Network.Utility.Write(szFindPlayerName, bw);
            bw.Write(uiBossIndex);
            bw.Write(uiBossRemainTime);
            bw.Write(uiBossRemainHp);
            bw.Write(uiVigor);
        }

        /// <summary>
        /// Reads in the same order as Write. A width change, for example turning uiVigor into a
        /// uint, must be made on both sides, or the reader consumes 2 bytes belonging to the next
        /// record.
        /// </summary>
        public override void Read(System.IO.BinaryReader br)
        {
            uiBossGuid = br.ReadUInt32();
            szFindPlayerName = Network.Utility.ReadString(br);
            uiBossIndex = br.ReadUInt32();
            uiBossRemainTime = br.ReadUInt32();
            uiBossRemainHp = br.ReadInt32();
            uiVigor = br.ReadUInt16();
        }
    }
    /// <summary>
    /// Adds only an empty constructor; it has no count framing of its own.
    /// </summary>
    public class BossInfoList : System.Collections.Generic.List<BossInfo>
    {
        public BossInfoList()
        { }
    }
    //BossHp排行榜使用结构
    public class PlayerBossRankInfo : CBaseMsg
    {
        /// <summary>
        /// PlayerBossRankInfo layout: the name string first, then 2 + 4 + 4 = 10 fixed bytes for
        /// level, fight points and damage.
        /// </summary>
        public string szPlayerName;                   //玩家名称
        public ushort uiLevel;                        //玩家等级
        public uint uiFightPoints;                    //玩家战力
        public uint uiDamage;                         //玩家伤害
        public PlayerBossRankInfo()
        { }

        public override void Write(System.IO.BinaryWriter bw)
        {
            Network.Utility.Write(szPlayerName, bw);
            bw.Write(uiLevel);
            bw.Write(uiFightPoints);
            bw.Write(uiDamage);
        }

        /// <summary>
        /// Since the string leads, a reader cannot reach uiLevel until ReadString has consumed
        /// however many bytes the name takes.
        /// </summary>
        public override void Read(System.IO.BinaryReader br)
        {
            szPlayerName = Network.Utility.ReadString(br);
            uiLevel = br.ReadUInt16();
            uiFightPoints = br.ReadUInt32();
            uiDamage = br.ReadUInt32();
        }
    }

    public class PlayerBossRankInfoList : System.Collections.Generic.List<PlayerBossRankInfo>
    { }

    //Boss奖励数据
    public class stBossAward : CBaseMsg
    {        
        /// <summary>
        /// stBossAward is a fixed 26-byte record: 4 (rank) + 8 (player id) + 4 + 4 + 4 + 2 (boss
        /// index), with no strings.
        /// </summary>
        public uint uiRankId;                         //奖励队伍
        public ulong uiPlayerId;                      //奖励玩家ID
        public uint uiDiamond;                        //奖励钻石
        public uint uiGold;                           //奖励金币
        public uint uiExpireTime;                     //Boss结束时间
        /// <summary>
        /// This boss index is 2 bytes, while BossInfo carries its index as 4 bytes, so the two
        /// fields cannot be decoded with the same read.
        /// </summary>
        public ushort uiBossIndex;                    //Boss索引
        public stBossAward()
        {}

        public override void Write(System.IO.BinaryWriter bw)
        {
            // The 8-byte player id comes second, at offset 4, so the diamond count begins at
            // offset 12 and the gold count at offset 16.
            bw.Write(uiRankId);
            bw.Write(uiPlayerId);
            bw.Write(uiDiamond);
            bw.Write(uiGold);
            bw.Write(uiExpireTime);
            bw.Write(uiBossIndex);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiRankId = br.ReadUInt32();
            uiPlayerId = br.ReadUInt64();
            uiDiamond = br.ReadUInt32();
            uiGold = br.ReadUInt32();
            uiExpireTime = br.ReadUInt32();
            uiBossIndex = br.ReadUInt16();
        }
    }

    //GameServer与CenterServer数据交换用宏BOSS数据库数据
    public class BossDBData : CBaseMsg
    {
        /// <summary>
        /// BossDBData puts its five 4-byte numbers first (20 bytes) and the finder string last,
        /// unlike BossInfo, which puts its string second.
        /// </summary>
        public uint BossID;
        public uint BossIndex;
        /// <summary>
        /// Unsigned here, while BossInfo's remaining HP is signed Int32. Both take 4 bytes, so
        /// values from 0 to 2,147,483,647 read the same in either.
        /// </summary>
        public uint RemainHp;
        public uint AppearTime;
        public uint ExpireTime;
        public string FinderName;
        public BossDBData()
        { }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(BossID);
            bw.Write(BossIndex);
            bw.Write(RemainHp);
            bw.Write(AppearTime);
            bw.Write(ExpireTime);
            // The string comes last, so every numeric field sits at a fixed offset: ExpireTime at
            // 16, with the name starting at 20.
            Network.Utility.Write(FinderName, bw);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            BossID = br.ReadUInt32();
            BossIndex = br.ReadUInt32();
            RemainHp = br.ReadUInt32();
            AppearTime = br.ReadUInt32();
            ExpireTime = br.ReadUInt32();
            FinderName = Network.Utility.ReadString(br);
        }
    }
    public class BossDBDataList : System.Collections.Generic.List<BossDBData>
    { }

    //GameServer与CenterServer数据交换用玩家挑战BOSS伤害数据库数据
    public class BossDamageDBData : CBaseMsg
    {
        /// <summary>
        /// BossDamageDBData is a fixed 18-byte record: 4 (boss) + 8 (player) + 4 (damage) + 2
        /// (fight times).
        /// </summary>
        public uint BossID;
        public ulong PlayerID;
        public uint Damage;
        public ushort FightTimes;
        public BossDamageDBData()
        { }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(BossID);
            bw.Write(PlayerID);
            bw.Write(Damage);
            bw.Write(FightTimes);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            BossID = br.ReadUInt32();
            PlayerID = br.ReadUInt64();
            Damage = br.ReadUInt32();
            FightTimes = br.ReadUInt16();
        }
    }
    public class BossDamageDBDataList : System.Collections.Generic.List<BossDamageDBData>
    { }

    
    //服务器列表
    public class ServerStruct : CBaseMsg
    {
        /// <summary>
        /// The whole record is this one 4-byte unsigned ID, so a ServerStruct is always exactly 4
        /// bytes.
        /// </summary>
        public uint ServerID;//服务器ID
        public ServerStruct()
        { }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(ServerID);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            ServerID = br.ReadUInt32();
        }
    }
    public class ServerStructList : System.Collections.Generic.List<ServerStruct>
    { }

    // Account 读档时候ACC信息结构定义
    public class AccountMessage : CBaseMsg
    {
        /// <summary>
        /// AccountMessage layout: 24 fixed bytes (8 + 8 + 4 + 4), the name string, then 22 fixed
        /// bytes (2 for level, four 4-byte skills, two 1-byte ids, 2 for tower count).
        /// </summary>
        public ulong uiPhoneNum;
        public ulong uiPlayerID;
        public uint uiUpdateTime;
        public uint uiFightValue;
        public string scPlayerName;
		public ushort uiLevel;
        public uint uiSkillA;
        public uint uiSkillB;
        public uint uiSkillC;
        public uint uiSkillD;
        /// <summary>
        /// Armor and weapon ids are single bytes on the wire, limiting them to 0-255; Read matches
        /// with ReadByte.
        /// </summary>
        public byte uiArmorID;
        public byte uiWeaponID;
        public ushort uiTowerNum;
		public AccountMessage()
		{}

        /// <summary>
        /// The write order follows the field declarations one to one. Inserting a field anywhere
        /// shifts every field written after it for the reader.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiPhoneNum);
            bw.Write(uiPlayerID);
            bw.Write(uiUpdateTime);
            bw.Write(uiFightValue);
            Network.Utility.Write(scPlayerName, bw);
			bw.Write(uiLevel);
            bw.Write(uiSkillA);
            bw.Write(uiSkillB);
            bw.Write(uiSkillC);
            bw.Write(uiSkillD);
            bw.Write(uiArmorID);
            bw.Write(uiWeaponID);
            bw.Write(uiTowerNum);
        }

        /// <summary>
        /// Each read width mirrors the matching write: ReadUInt64 for the two ulongs, ReadUInt16
        /// for the ushorts, ReadByte for the byte ids.
        /// </summary>
        public override void Read(System.IO.BinaryReader br)
        {
            uiPhoneNum = br.ReadUInt64();
            uiPlayerID = br.ReadUInt64();
            uiUpdateTime = br.ReadUInt32();
            uiFightValue = br.ReadUInt32();
            scPlayerName = Network.Utility.ReadString(br);
			uiLevel = br.ReadUInt16();
            uiSkillA = br.ReadUInt32();
            uiSkillB = br.ReadUInt32();
            uiSkillC = br.ReadUInt32();
            uiSkillD = br.ReadUInt32();
            uiArmorID = br.ReadByte();
            uiWeaponID = br.ReadByte();
            uiTowerNum = br.ReadUInt16();
        }
    }

    public class AccountMessageList : System.Collections.Generic.List<AccountMessage>
    { }

    public class FriendInfo : CBaseMsg
    {
        /// <summary>
        /// FriendInfo starts like AccountMessage without uiUpdateTime: 20 fixed bytes, the name
        /// string, then 2 + 16 + 1 + 1 and two more bytes for the daily counters, 22 after the
        /// name.
        /// </summary>
        public ulong uiPhoneNum;
        public ulong uiPlayerID;
        public uint uiFightValue;
        public string scPlayerName;
        public ushort uiLevel;
        public uint uiSkillA;
        public uint uiSkillB;
        public uint uiSkillC;
        public uint uiSkillD;
        public byte uiArmorID;
        public byte uiWeaponID;
        /// <summary>
        /// One byte each, so each daily counter travels in the range 0-255.
        /// </summary>
        public byte todayGiveVigor;
        public byte todayAssist;
        public FriendInfo()
        { }

        /// <summary>
        /// This order must stay in step with Read below. The two daily counters are the last two
        /// bytes of the record.
        /// </summary>
        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiPhoneNum);
            bw.Write(uiPlayerID);
            bw.Write(uiFightValue);
            Network.Utility.Write(scPlayerName, bw);
            bw.Write(uiLevel);
            bw.Write(uiSkillA);
            bw.Write(uiSkillB);
            bw.Write(uiSkillC);
            bw.Write(uiSkillD);
            bw.Write(uiArmorID);
            bw.Write(uiWeaponID);
            bw.Write(todayGiveVigor);
            bw.Write(todayAssist);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiPhoneNum = br.ReadUInt64();
            uiPlayerID = br.ReadUInt64();
            uiFightValue = br.ReadUInt32();
            scPlayerName = Network.Utility.ReadString(br);
            uiLevel = br.ReadUInt16();
            uiSkillA = br.ReadUInt32();
            uiSkillB = br.ReadUInt32();
            uiSkillC = br.ReadUInt32();
            uiSkillD = br.ReadUInt32();
            uiArmorID = br.ReadByte();
            uiWeaponID = br.ReadByte();
            todayGiveVigor = br.ReadByte();
            todayAssist = br.ReadByte();
        }
    }

    public class FriendInfoList : System.Collections.Generic.List<FriendInfo>
    { }

    public class AllRankInfo : CBaseMsg
    {
        /// <summary>
        /// AllRankInfo layout: 4-byte rank, name string, then 2 + 4 + 4 = 10 bytes for level,
        /// profession and capacity.
        /// </summary>
        public uint uiRank;                 //排行
        public string szName;               //玩家名称
        public ushort uiLevel;              //玩家等级
        public uint uiProfessionId;         //玩家职业
        public uint m_uiCapacity;           //玩家战力
        public AllRankInfo()
        { }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiRank);
            Network.Utility.Write(szName, bw);
            bw.Write(uiLevel);
            bw.Write(uiProfessionId);
            bw.Write(m_uiCapacity);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiRank = br.ReadUInt32();
            szName = Network.Utility.ReadString(br);
            uiLevel = br.ReadUInt16();
            uiProfessionId = br.ReadUInt32();
            m_uiCapacity = br.ReadUInt32();
        }
    }

    public class AllRankInfoList : System.Collections.Generic.List<AllRankInfo>
    { }

    public class stBoxItemInfo : CBaseMsg
    {
        /// <summary>
        /// stBoxItemInfo is a fixed 6-byte record: 2-byte type then 4-byte id. Swapping the read
        /// order would split those 6 bytes differently and yield wrong values on both fields.
        /// </summary>
        public ushort uiItemType;                       //物品类型
        public uint uiItemId;                           //物品编号
        public stBoxItemInfo()
        { }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiItemType);
            bw.Write(uiItemId);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiItemType = br.ReadUInt16();
            uiItemId = br.ReadUInt32();
        }
    }

    public class BoxItemList : System.Collections.Generic.List<stBoxItemInfo>
    { }

    //商店
    public class ShopElement : CBaseMsg
    {
        /// <summary>
        /// ShopElement is a fixed 20-byte record: 2 + 4 + 4 + 2 + 4 + 4, with no strings, so n
        /// elements take 20n bytes before any framing the sender adds.
        /// </summary>
        public ushort uiIndex;
        public uint uiItemID;
        public uint uiItemNum;
        public ushort uiItemQuality;
        public uint uiPrice;
        public uint uiConsumeItemID;
        public ShopElement()
        { }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiIndex);
            bw.Write(uiItemID);
            bw.Write(uiItemNum);
            bw.Write(uiItemQuality);
            bw.Write(uiPrice);
            bw.Write(uiConsumeItemID);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiIndex = br.ReadUInt16();
            uiItemID = br.ReadUInt32();
            uiItemNum = br.ReadUInt32();
            uiItemQuality = br.ReadUInt16();
            uiPrice = br.ReadUInt32();
            uiConsumeItemID = br.ReadUInt32();
        }
    }

    public class ShopElementList : System.Collections.Generic.List<ShopElement>
    { }

    //排行榜数据
    public class stRankingData : CBaseMsg
    {
        /// <summary>
        /// stRankingData: 30 fixed bytes (8 + four 4-byte ids and power + 2 + 4) come before the
        /// name. After it come seven 4-byte stats and two 8-byte doubles, 44 bytes.
        /// </summary>
        public ulong uiPlayerId;                //玩家角色Id
        public uint uiJobId;                    //职业Id
        public uint uiFightPower;               //战斗力
        public uint uiClothesId;                //衣服Id
        public uint uiWeaponId;                 //武器Id
        public ushort uiLevel;                  //等级
        public uint uiExp;                      //经验
        public string szName;                   //名字
        public uint uiHp;
        public uint uiMp;
        public uint uiAtt;
        public uint uiDef;
        public uint uiHit;
        public uint uiDodge;
        public uint uiCrit;
        /// <summary>
        /// Each double takes 8 bytes and is read back with ReadDouble, so the value round-trips bit
        /// for bit.
        /// </summary>
        public double fCritHurt;
        public double fSpeed;
        public stRankingData()
        { }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            bw.Write(uiJobId);
            bw.Write(uiFightPower);
            bw.Write(uiClothesId);
            bw.Write(uiWeaponId);
            bw.Write(uiLevel);
            bw.Write(uiExp);
            // The name sits between the experience value and the stat block, so every stat's
            // position depends on the string's encoded length.
            Network.Utility.Write(szName, bw);
            bw.Write(uiHp);
            bw.Write(uiMp);
            bw.Write(uiAtt);
            bw.Write(uiDef);
            bw.Write(uiHit);
            bw.Write(uiDodge);
            bw.Write(uiCrit);
            bw.Write(fCritHurt);
            bw.Write(fSpeed);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            uiJobId = br.ReadUInt32();
            uiFightPower = br.ReadUInt32();
            uiClothesId = br.ReadUInt32();
            uiWeaponId = br.ReadUInt32();
            uiLevel = br.ReadUInt16();
            uiExp = br.ReadUInt32();
            szName = Network.Utility.ReadString(br);
            uiHp = br.ReadUInt32();
            uiMp = br.ReadUInt32();
            uiAtt = br.ReadUInt32();
            uiDef = br.ReadUInt32();
            uiHit = br.ReadUInt32();
            uiDodge = br.ReadUInt32();
            uiCrit = br.ReadUInt32();
            fCritHurt = br.ReadDouble();
            fSpeed = br.ReadDouble();
        }
    }

    public class RankingDataList : System.Collections.Generic.List<stRankingData>
    { }
    //排行榜简报数据
    public class stRankBriefData : CBaseMsg
    {
        /// <summary>
        /// stRankBriefData: 18 fixed bytes (8 + 4 + 2 + 4) before the name, then four 4-byte ids
        /// and four 1-byte ids, 20 bytes after it.
        /// </summary>
        public ulong uiPlayerId;                //角色Id
        public uint uiFightPower;               //战斗力
        public ushort uiLevel;                  //等级
        public uint uiVip;                      //Vip
        public string szName;                //名字
        public uint uiPetId;                    //幻兽Id
        public uint uiMountId;                  //坐骑Id
        public uint uiPartnerId;                //守护者
        public uint uiPartnerFight;             //守护者战斗力
        /// <summary>
        /// Clothes, weapon and model ids are single bytes on the wire, while the pet, mount and
        /// partner ids above take 4 bytes.
        /// </summary>
        public byte uiClothesId;                //衣服
        public byte uiWeaponId;                 //武器
        public byte uiPetModelId;               //幻兽模型
        public byte uiMountModelId;             //坐骑模型
        public stRankBriefData()
        { }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            bw.Write(uiFightPower);
            bw.Write(uiLevel);
            bw.Write(uiVip);
            Network.Utility.Write(szName, bw);
            bw.Write(uiPetId);
            bw.Write(uiMountId);
            bw.Write(uiPartnerId);
            bw.Write(uiPartnerFight);
            bw.Write(uiClothesId);
            bw.Write(uiWeaponId);
            bw.Write(uiPetModelId);
            bw.Write(uiMountModelId);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            uiFightPower = br.ReadUInt32();
            uiLevel = br.ReadUInt16();
            uiVip = br.ReadUInt32();
            szName = Network.Utility.ReadString(br);
            uiPetId = br.ReadUInt32();
            uiMountId = br.ReadUInt32();
            uiPartnerId = br.ReadUInt32();
            uiPartnerFight = br.ReadUInt32();
            uiClothesId = br.ReadByte();
            uiWeaponId = br.ReadByte();
            uiPetModelId = br.ReadByte();
            uiMountModelId = br.ReadByte();
        }
    }

    public class RankingBriefDataList : System.Collections.Generic.List<stRankBriefData>
    { }

    //战斗者技能
    public class SkillCell : CBaseMsg
    {
        /// <summary>
        /// SkillCell is a fixed 8-byte record: unsigned 4-byte ID, then signed 4-byte Level, read
        /// with ReadInt32 so negative levels survive.
        /// </summary>
        public uint ID;
        public int Level;
        public SkillCell()
        { }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(ID);
            bw.Write(Level);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            ID = br.ReadUInt32();
            Level = br.ReadInt32();
        }
    }

    public class SkillCellList : System.Collections.Generic.List<SkillCell>
    { }

    public class PartnerMsgInfo : CBaseMsg
    {
        /// <summary>
        /// PartnerMsgInfo: 12 fixed bytes (4 + 4 + 2 + 2) followed by the counted passive-skill
        /// block.
        /// </summary>
        public uint uiPartnerId;        //守护者Id
        public uint uiPartnerExp;       //守护者经验
        public ushort uiPartnerLv;       //守护者等级
        public ushort uiStar;			//守护者星级

        /// <summary>
        /// Created with the instance so Write always has a list to count. Read adds to it without
        /// clearing, so decoded skills land after any entries already present.
        /// </summary>
        public PetPassiveSkillList passiveSkillList = new PetPassiveSkillList();

        public PartnerMsgInfo()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiPartnerId);
            bw.Write(uiPartnerExp);
            bw.Write(uiPartnerLv);
            bw.Write(uiStar);

            // The count prefix is 2 bytes and the cast keeps only its low 16 bits, while the loop
            // still writes every element, so the list must stay at 65535 entries or fewer for Read
            // to see the same number. For example, with 2 skills the block is 02 00 followed by
            // each skill's own bytes.
            bw.Write((ushort)passiveSkillList.Count);

            for (int i = 0; i < passiveSkillList.Count; ++i)
            {
                passiveSkillList[i].Write(bw);
            }
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiPartnerId = br.ReadUInt32();
            uiPartnerExp = br.ReadUInt32();
            uiPartnerLv = br.ReadUInt16();
            uiStar = br.ReadUInt16();

            // The count drives the loop. A count of 0 adds nothing and leaves the reader at the
            // byte after the prefix.
            ushort uiPassiveSkillCount = br.ReadUInt16();
            for (ushort i = 0; i < uiPassiveSkillCount; ++i)
            {
                PetPassiveSkill skill = new PetPassiveSkill();
                skill.Read(br);
                passiveSkillList.Add(skill);
            }
        }   
    }

    /// <summary>
    /// Wire order is partner ID, skill block, then iCapacity last. This differs from the
    /// declaration order, and Read follows the wire order.
    /// </summary>
    public class ProtocolGarrisonInfo : CBaseMsg
    {
        public uint uiPartnerID;
        public int iCapacity;
        public CSkillValueVec skillDataVec = new CSkillValueVec();
       
        
        public ProtocolGarrisonInfo()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiPartnerID);
            // Same 2-byte count framing as the partner's passive skills: it must not exceed 65535
            // for the reader to stay aligned.
            bw.Write((ushort)skillDataVec.Count);
            for (int i = 0; i < skillDataVec.Count; ++i)
            {
                skillDataVec[i].Write(bw);
            }
            // Written after the skills, so the reader reaches this int only after consuming every
            // skill entry.
            bw.Write(iCapacity);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiPartnerID = br.ReadUInt32();
            ushort usCount = br.ReadUInt16();
            for (ushort i = 0; i < usCount; ++i)
            {
                CSkillValue skillData = new CSkillValue();
                skillData.Read(br);
                skillDataVec.Add(skillData);
            }
            // Read last, to match Write. With 0 skills, the 4 bytes right after the 00 00 count
            // are the capacity.
            iCapacity = br.ReadInt32();
        }      
    }

    /// <summary>
    /// Adds only an empty constructor over a plain list.
    /// </summary>
    public class ProtocolGarrisonInfoList : System.Collections.Generic.List<ProtocolGarrisonInfo>
    {
        public ProtocolGarrisonInfoList()
        { }
    }

    /// <summary>
    /// OccupyMineData: 18 fixed bytes (2 + 4 + 4 + 4 + 2 + 2), then a counted list of garrison
    /// records, each carrying its own nested skill list.
    /// </summary>
    public class OccupyMineData : CBaseMsg
    {
        /// <summary>
        /// Signed 2-byte index, read with ReadInt16, so it travels in the range -32768 to 32767.
        /// </summary>
        public short iIndex;
        public int iProduct;  // 产出累积
        public int iProductPerHour; // 每小时产出
        public int iLeftSeconds; // 离产出满格还有多少秒
        public short iType; // 1:金矿 2: 将魂矿 3: 兵团矿
        public short iSubType;   // 金矿个数 l   地球:普通/高级/龙子将魂矿  冰火:地球同原  兵团矿节点ID
        public ProtocolGarrisonInfoList sGarrisonInfoList = new ProtocolGarrisonInfoList();

        public OccupyMineData()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(iIndex);
            bw.Write(iProduct);
            bw.Write(iProductPerHour);
            bw.Write(iLeftSeconds);
            bw.Write(iType);
            bw.Write(iSubType);
            // The count is cast to ushort like the other list prefixes. The records are then
            // written back to back, with no per-record length.
            bw.Write((ushort)sGarrisonInfoList.Count);
            for (int i = 0; i < sGarrisonInfoList.Count; ++i)
            {
                sGarrisonInfoList[i].Write(bw);
            }
        }

        public override void Read(System.IO.BinaryReader br)
        {
            iIndex = br.ReadInt16();
            iProduct = br.ReadInt32();
            iProductPerHour = br.ReadInt32();
            iLeftSeconds = br.ReadInt32();
            iType = br.ReadInt16();
            iSubType = br.ReadInt16();
            // Each garrison entry is decoded in full, including its skills and trailing capacity,
            // before the next one begins, because nothing marks where an entry ends.
            ushort usCount = br.ReadUInt16();
            for (ushort i = 0; i < usCount; ++i)
            {
                ProtocolGarrisonInfo garrisonInfo = new ProtocolGarrisonInfo();
                garrisonInfo.Read(br);
                sGarrisonInfoList.Add(garrisonInfo);
            }
        }
    }

    public class PartnerMsgInfoVec : System.Collections.Generic.List<PartnerMsgInfo>
    { }

    ///资源占领信息列表
    public class OccupyMineList : System.Collections.Generic.List<OccupyMineData>
    {        
    }

    ///玩家资源信息 
    public class PlayerMineInfo : CBaseMsg
    {
        /// <summary>
        /// PlayerMineInfo: five 4-byte ints (20 bytes), then the mine list. Counted lists nest
        /// three deep beneath it: mines, their garrisons, and the garrisons' skills.
        /// </summary>
        public int iMaxPlunder;//本日最大被掠夺数量
        public int iLeftPlunder;//本日剩余被掠夺次数 本日获得量的千分之X
        public int iMaxMine;  //最多资源点

        public int iCurMine;  // 已经占领的资源点

        public int iSearchCostGold;//搜索掠夺花费的金币

        public OccupyMineList vecOccupyMine = new OccupyMineList();                 

        public PlayerMineInfo()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(iMaxPlunder);
            bw.Write(iLeftPlunder);  
            bw.Write(iMaxMine);  
            bw.Write(iCurMine);  


            bw.Write(iSearchCostGold);    //搜索掠夺花费的金币

            // Mines are prefixed with a 2-byte count. Each one's size varies with its garrison and
            // skill lists, so only a full decode finds where the next begins.
            bw.Write((ushort)vecOccupyMine.Count);  
            for (int i = 0; i < vecOccupyMine.Count; ++i)
            {
                vecOccupyMine[i].Write(bw);
            }
        }

        public override void Read(System.IO.BinaryReader br)
        {
            iMaxPlunder = br.ReadInt32();
            iLeftPlunder = br.ReadInt32();
            iMaxMine = br.ReadInt32();
            iCurMine = br.ReadInt32();

            iSearchCostGold = br.ReadInt32();
            // The list is appended to without clearing, as in the other Read methods here.
            ushort usCount = br.ReadUInt16();
            for (ushort i = 0; i < usCount; ++i)
            {
                OccupyMineData occupyMine = new OccupyMineData();
                occupyMine.Read(br);
                vecOccupyMine.Add(occupyMine);
            }
        }
    }

    public class BeingPlunderedInfo : CBaseMsg
    {
        /// <summary>
        /// Signed 2-byte result code, written first.
        /// </summary>
        public short iBattleResult;//&节点失守  成功掠夺  掠夺失败  无战斗

        public string strEnemyName; // 进攻方名称
        public uint uiEnemyID;
        /// <summary>
        /// Two bytes signed, unlike ServerStruct's ServerID, which is a 4-byte uint.
        /// </summary>
        public short iServerID;
        public string strEnemyPartyName;   // 进攻方公会名称
        public uint uiEnemyPartyID;

        /// <summary>
        /// Declared before the list but placed after it on the wire: Write and Read both put this
        /// 4-byte time last, after the lost-resource entries.
        /// </summary>
        public int iBattleTIme;  //战斗时间

        public ResourceList vecLostResource = new ResourceList();
        public BeingPlunderedInfo()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(iBattleResult);

            // Two strings are interleaved with fixed fields, so the offsets of uiEnemyID and
            // everything after depend on both encoded names.
            Network.Utility.Write(strEnemyName, bw);
            bw.Write(uiEnemyID);
            bw.Write(iServerID);
            Network.Utility.Write(strEnemyPartyName, bw);
            bw.Write(uiEnemyPartyID);

            // A 2-byte count precedes the lost resources, each written by its own Write.
            bw.Write((ushort)vecLostResource.Count);
            for (int i = 0; i < vecLostResource.Count; ++i)
            {
                vecLostResource[i].Write(bw);
            }

            bw.Write(iBattleTIme);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            iBattleResult = br.ReadInt16();
            strEnemyName = Network.Utility.ReadString(br);
            uiEnemyID = br.ReadUInt32(); 
            iServerID = br.ReadInt16();
            strEnemyPartyName = Network.Utility.ReadString(br);
            uiEnemyPartyID = br.ReadUInt32(); 
            ushort usCount = br.ReadUInt16();
            for (ushort i = 0; i < usCount; ++i)
            {
                ResourceInfo resourceInfo = new ResourceInfo();
                resourceInfo.Read(br);
                vecLostResource.Add(resourceInfo);
            }

            iBattleTIme = br.ReadInt32();
        }
    }

    public class BeingPlunderedInfoList : System.Collections.Generic.List<BeingPlunderedInfo>
    {
        public BeingPlunderedInfoList()
        { }
    }

    public class ConvoyInfo : CBaseMsg
    {
        /// <summary>
        /// ConvoyInfo: 8-byte player id, name string, then 4 + 1 + 2 + 1 + 4 + 4 = 16 fixed bytes.
        /// </summary>
        public ulong uiPlayerId;//玩家PlayerID
        public string strPlayerName;
        public uint uiFightCapacity;//战力
        /// <summary>
        /// Level and plunder count each travel as one byte, capping them at 255.
        /// </summary>
        public byte uiPlayerLv;//玩家等级
        public ushort uiConvoyId;//运输的CSV数值
        public byte uiplunderedCount;//被掠夺次数
        public uint uiEndTime;	//运输结束时间戳
        public uint uiProtectTime;  //保护时间戳

        public ConvoyInfo()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            Network.Utility.Write(strPlayerName, bw);
            bw.Write(uiFightCapacity);
            bw.Write(uiPlayerLv);
            bw.Write(uiConvoyId);
            bw.Write(uiplunderedCount);
            bw.Write(uiEndTime);
            bw.Write(uiProtectTime);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            strPlayerName = Network.Utility.ReadString(br);
            uiFightCapacity = br.ReadUInt32();
            uiPlayerLv = br.ReadByte();
            uiConvoyId = br.ReadUInt16();
            uiplunderedCount = br.ReadByte();
            uiEndTime = br.ReadUInt32();
            uiProtectTime = br.ReadUInt32();
        }
    }

    public class ConvoyInfoVec : System.Collections.Generic.List<ConvoyInfo>
    {
        public ConvoyInfoVec()
        { }
    }

    public class ShowReward : CBaseMsg
    {
        /// <summary>
        /// ShowReward is a fixed 8-byte record: 4-byte id then 4-byte count.
        /// </summary>
        public uint id;
        public uint count;//个数
        /// <summary>
        /// Zeroing both fields here gives the same values C# already gives unset uint fields.
        /// </summary>
        public ShowReward()
        {
            id = 0;
            count = 0;
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(id);
            bw.Write(count);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            id = br.ReadUInt32();
            count = br.ReadUInt32();
        }
    }

    public class ShowRewardVec : System.Collections.Generic.List<ShowReward>
    {
        public ShowRewardVec()
        { }
    }

    //玩家PVP战斗信息
    public class PVPData : CBaseMsg
    {
        /// <summary>
        /// PVPData wire order differs from declaration order: the two ids, the nested partner, four
        /// 8-byte pet and mount ids, the skill block, the attribute block, then challengeRst,
        /// level, name and the three 4-byte appearance ids.
        /// </summary>
        public ulong uiOtherAccountID;//对手玩家ACCID
        public ulong uiOtherPlayerID;//对手玩家PlayerID

        public ulong uiOutPetID;//出战的PetID
        public ulong uiOutMountID;//出战的MountID

        public ulong uiPetModelID;//Pet的模型
        public ulong uiMountModelID;//坐骑的模型

        public byte challengeRst;//战斗结果  0 玩家胜利 1表示玩家输了


        public ushort uiLv;//玩家等级
        public string uiName;//玩家姓名
        public uint uiJob;//玩家职业ID
        public uint uiEquipID;//衣服的ID
        public uint uiWeaponID;//武器的ID

        /// <summary>
        /// Created with the instance, so Write can call it directly. Read swaps in a fresh
        /// PartnerMsgInfo before decoding, so earlier passive skills do not mix in, whereas
        /// skillDataVec and attrVec are appended to in place.
        /// </summary>
        public PartnerMsgInfo partner = new PartnerMsgInfo();

        public CSkillValueVec skillDataVec = new CSkillValueVec();//技能的信息哦

        public CAttrValueVec attrVec = new CAttrValueVec();//玩家的一号属性列表
        
        
        public PVPData()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiOtherAccountID);
            bw.Write(uiOtherPlayerID);


            // The partner follows the two ids and writes its own 12 bytes plus its passive-skill
            // block, so every later offset depends on how many passive skills it has.
            partner.Write(bw);//守护兽

            bw.Write(uiOutPetID);

            bw.Write(uiOutMountID);

            bw.Write(uiPetModelID);

            bw.Write(uiMountModelID);


            // Skills and then attributes each get their own 2-byte count. Both lists must stay at
            // 65535 entries or fewer for the counts to match the entries written.
            bw.Write((ushort)skillDataVec.Count);
            for (int i = 0; i < skillDataVec.Count; ++i)
            {
                skillDataVec[i].Write(bw);
            }

            bw.Write((ushort)attrVec.Count);
            for(int i = 0; i < attrVec.Count; ++i)
            {
                attrVec[i].Write(bw);
            }


            // The result byte comes after both counted blocks, so a reader must finish both loops
            // before reaching it.
            bw.Write(challengeRst);
            bw.Write(uiLv);
            Network.Utility.Write(uiName, bw);
            bw.Write(uiJob);
            bw.Write(uiEquipID);
            bw.Write(uiWeaponID);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiOtherAccountID = br.ReadUInt64();
            uiOtherPlayerID = br.ReadUInt64();

            // A new instance, so the nested passive-skill list starts empty for this decode.
            partner = new PartnerMsgInfo();
            partner.Read(br);


            uiOutPetID = br.ReadUInt64();

            uiOutMountID = br.ReadUInt64();

            uiPetModelID = br.ReadUInt64();

            uiMountModelID = br.ReadUInt64();


            ushort usCount = br.ReadUInt16();
            for (ushort i = 0; i < usCount; ++i)
            {
                CSkillValue skillData = new CSkillValue();
                skillData.Read(br);
                skillDataVec.Add(skillData);
            }


            // A separate counter for the attribute block. For example, with 3 skills and 0
            // attributes the stream holds 03 00, three skill entries, then 00 00.
            ushort usCount1 = br.ReadUInt16();
            for(ushort i = 0; i < usCount1; ++i)
            {
                CAttrValue attrValue = new CAttrValue();
                attrValue.Read(br);
                attrVec.Add(attrValue);
            }


            challengeRst = br.ReadByte();
            uiLv =  br.ReadUInt16();
            uiName = Network.Utility.ReadString(br);
            uiJob = br.ReadUInt32();
            uiEquipID = br.ReadUInt32();
            uiWeaponID = br.ReadUInt32();
        }
    }

    /// <summary>
    /// Same layout as PVPData without the leading account id and the challengeRst byte: player id,
    /// partner, four 8-byte ids, skills, attributes, then level, name and three 4-byte ids.
    /// </summary>
    public class PVPFightPlayerInfo : CBaseMsg
    {
        public ulong uiOtherPlayerID;//对手玩家PlayerID

        public ulong uiOutPetID;//出战的PetID
        public ulong uiOutMountID;//出战的MountID

        public ulong uiPetModelID;//Pet的模型
        public ulong uiMountModelID;//坐骑的模型

        public ushort uiLv;//玩家等级
        public string uiName;//玩家姓名
        public uint uiJob;//玩家职业ID
        public uint uiEquipID;//衣服的ID
        public uint uiWeaponID;//武器的ID

        public PartnerMsgInfo partner = new PartnerMsgInfo();

        public CSkillValueVec skillDataVec = new CSkillValueVec();//技能的信息哦

        public CAttrValueVec attrVec = new CAttrValueVec();//玩家的一号属性列表

        public PVPFightPlayerInfo()
        {
        }

        public override void Write(System.IO.BinaryWriter bw)
        {
            bw.Write(uiOtherPlayerID);

            partner.Write(bw);//守护兽

            bw.Write(uiOutPetID);

            bw.Write(uiOutMountID);

            bw.Write(uiPetModelID);

            bw.Write(uiMountModelID);


            bw.Write((ushort)skillDataVec.Count);
            for (int i = 0; i < skillDataVec.Count; ++i)
            {
                skillDataVec[i].Write(bw);
            }

            bw.Write((ushort)attrVec.Count);
            for (int i = 0; i < attrVec.Count; ++i)
            {
                attrVec[i].Write(bw);
            }

            bw.Write(uiLv);
            Network.Utility.Write(uiName, bw);
            bw.Write(uiJob);
            bw.Write(uiEquipID);
            bw.Write(uiWeaponID);
        }

        public override void Read(System.IO.BinaryReader br)
        {
            uiOtherPlayerID = br.ReadUInt64();

            // Replaced before decoding, as in PVPData, so the nested passive-skill list starts
            // empty for each Read.
            partner = new PartnerMsgInfo();
            partner.Read(br);


            uiOutPetID = br.ReadUInt64();

            uiOutMountID = br.ReadUInt64();

            uiPetModelID = br.ReadUInt64();

            uiMountModelID = br.ReadUInt64();


            ushort usCount = br.ReadUInt16();
            for (ushort i = 0; i < usCount; ++i)
            {
                CSkillValue skillData = new CSkillValue();
                skillData.Read(br);
                skillDataVec.Add(skillData);
            }


            ushort usCount1 = br.ReadUInt16();
            for (ushort i = 0; i < usCount1; ++i)
            {
                CAttrValue attrValue = new CAttrValue();
                attrValue.Read(br);
                attrVec.Add(attrValue);
            }

            // With no result byte here, level follows straight after the attribute block, so this
            // record cannot be decoded with PVPData's Read.
            uiLv = br.ReadUInt16();
            uiName = Network.Utility.ReadString(br);
            uiJob = br.ReadUInt32();
            uiEquipID = br.ReadUInt32();
            uiWeaponID = br.ReadUInt32();
        }
    }
}
