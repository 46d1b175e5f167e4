/*
 * Defines the record types that game messages carry, each pairing public fields with a Write/Read
 * override of CBaseMsg that puts them on a BinaryWriter and takes them back off a BinaryReader in
 * the same sequence. Flat records write their fields directly; AOIBasic calls its children's
 * Write/Read inline, and the records holding lists send a 16-bit element count followed by each
 * element. The List-derived classes add only a constructor and have no Write of their own, so a
 * list reaches the stream through a record that loops over it. Strings go through Utility with a
 * false flag in both directions.
 */
using System.Collections.Generic;
using System.IO;
using Network;

namespace Protocol
{
    
    /// <summary>
    /// 8 bytes on the wire: an unsigned 4-byte ID, then a signed 4-byte count, so negative counts
    /// round-trip intact.
    /// </summary>
    public class ResourceInfo : CBaseMsg
    {
        public uint ID;
        public int iCount;

        public ResourceInfo()
        {

        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(ID);
            bw.Write(iCount);
        }

        public override void Read(BinaryReader br)
        {
            ID = br.ReadUInt32();
            iCount = br.ReadInt32();
        }

    };  // 资源信息

    /// <summary>
    /// Adds no members to List; its elements get serialized only by code that loops over them, as
    /// the counted-list records below do.
    /// </summary>
    public class ResourceList : List<ResourceInfo>
    {
        public ResourceList() { }
    }  // 资源列表消息

    /// <summary>
    /// Three 16-bit values, 6 bytes per attribute.
    /// </summary>
    public class EquipAttr : CBaseMsg
    {
        public ushort uiAttrType;
        public ushort uiAttrAddMode;
        public ushort uiValue;

        public EquipAttr()
        { }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAttrType);
            bw.Write(uiAttrAddMode);
            bw.Write(uiValue);
        }

        public override void Read(BinaryReader br)
        {
            uiAttrType = br.ReadUInt16();
            uiAttrAddMode = br.ReadUInt16();
            uiValue = br.ReadUInt16();
        }
    };  // 装备属性

    public class EquipAttrVec : List<EquipAttr>
    {
        public EquipAttrVec() { }
    }; // 装备属性列表

    /// <summary>
    /// A 10-byte head (2-byte index, two 4-byte values) followed by two counted TrebleValue lists,
    /// base first, then random. Both lists share an element type and nothing in the bytes marks
    /// which is which, so their order must be the same in Write and Read.
    /// </summary>
    public class PackItemInfo : CBaseMsg
    {
        public ushort uiIndex;
        public uint uiItemId;
        public uint uiItemNum;
        /// <summary>
        /// Both lists are created with the object, so Write on a new instance sees Count 0 for each
        /// and writes two zero prefixes.
        /// </summary>
        public TrebleValueVec uiBaseAtt = new TrebleValueVec();
        public TrebleValueVec uiRandAtt = new TrebleValueVec();

        public PackItemInfo()
        { }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiIndex);
            bw.Write(uiItemId);
            bw.Write(uiItemNum);
            // Each list gets its own 16-bit prefix; e.g. 2 base and 0 random entries write 2, the
            // two elements, then 0.
            bw.Write((ushort)uiBaseAtt.Count);
            for (int i = 0; i < uiBaseAtt.Count; ++i)
            {
                uiBaseAtt[i].Write(bw);
            }
            bw.Write((ushort)uiRandAtt.Count);
            for (int i = 0; i < uiRandAtt.Count; ++i)
            {
                uiRandAtt[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            uiIndex = br.ReadUInt16();
            uiItemId = br.ReadUInt32();
            uiItemNum = br.ReadUInt32();
            // size and i are reused for the second list; resetting i to 0 is what lets the random
            // list be read in full.
            ushort size = br.ReadUInt16();
            ushort i = 0;
            while (i < size)
            {
                TrebleValue value = new TrebleValue();
                value.Read(br);
                // Appends to the existing lists, so an instance that already holds entries keeps
                // them ahead of the ones read here.
                uiBaseAtt.Add(value);
                ++i;
            }
            size = br.ReadUInt16();
            i = 0;
            while (i < size)
            {
                TrebleValue value = new TrebleValue();
                value.Read(br);
                uiRandAtt.Add(value);
                ++i;
            }
        }
    }

    public class PackItemInfoVec : List<PackItemInfo>
    {
        public PackItemInfoVec() { }
    };  // 背包物品列表

    /// <summary>
    /// 6 bytes: a 4-byte id followed by two single bytes.
    /// </summary>
    public class SkillInfo : CBaseMsg
    {
        public uint uiSkillId;
        public byte uiSkillType;
        public byte uiSkillLevel;

        public SkillInfo()
        { }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiSkillId);
            bw.Write(uiSkillType);
            bw.Write(uiSkillLevel);
        }

        public override void Read(BinaryReader br)
        {
            uiSkillId = br.ReadUInt32();
            uiSkillType = br.ReadByte();
            uiSkillLevel = br.ReadByte();
        }
    };  // 技能信息


    /// <summary>
    /// Three 4-byte floats in X, Y, Z order, 12 bytes per position.
    /// </summary>
    public class POSITION : CBaseMsg
    {
        public float fPositionX;
        public float fPositionY;
        public float fPositionZ;
        public POSITION()
        { }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(fPositionX);
            bw.Write(fPositionY);
            bw.Write(fPositionZ);
        }

        public override void Read(BinaryReader br)
        {
            fPositionX = br.ReadSingle();
            fPositionY = br.ReadSingle();
            fPositionZ = br.ReadSingle();
        }

    };  // 坐标位置

    public class PositionList : List<POSITION>
    {
        public PositionList()
        { }
    }; // 坐标位置列表

    /// <summary>
    /// The name string comes first, before the 8-byte account id; the six values after it are
    /// single bytes, so each is limited to 0 through 255.
    /// </summary>
    public class AOIAvatarInfo : CBaseMsg
    {
        public string szPlayerName;
        public ulong uiAccountID;
        public byte uiJob;
        public byte uiLevel;
        public byte uiClothesID;
        public byte uiWeaponID;
        public byte uiPetID;
        public byte uiSoulID;

        public AOIAvatarInfo()
        {

        }

        public override void Write(BinaryWriter bw)
        {
            // The string's encoded length decides where the account id starts, so Read has to take
            // it first as well.
            Utility.Write(szPlayerName, bw, false); 

            bw.Write(uiAccountID);
            bw.Write(uiJob);
            bw.Write(uiLevel);
            bw.Write(uiClothesID);
            bw.Write(uiWeaponID);
            bw.Write(uiPetID);
            bw.Write(uiSoulID);
        }

        public override void Read(BinaryReader br)
        {
            szPlayerName = Utility.ReadString(br, false);
            uiAccountID = br.ReadUInt64();
            uiJob = br.ReadByte();
            uiLevel = br.ReadByte();
            uiClothesID = br.ReadByte();
            uiWeaponID = br.ReadByte();
            uiPetID = br.ReadByte();
            uiSoulID = br.ReadByte();
        }
    };

    /// <summary>
    /// Joins two records back to back with no count or length between them; Read relies on
    /// AOIAvatarInfo consuming exactly what it wrote before POSITION begins.
    /// </summary>
    public class AOIBasic : CBaseMsg
    {
        public AOIAvatarInfo sAOIAvatarinfo = new AOIAvatarInfo();
        public POSITION sCurPos = new POSITION();

        public AOIBasic()
        {

        }

        public override void Write(BinaryWriter bw)
        {
            sAOIAvatarinfo.Write(bw);
            sCurPos.Write(bw);
        }

        public override void Read(BinaryReader br)
        {
            // Read replaces both children with new instances instead of reusing the ones built at
            // construction.
            sAOIAvatarinfo = new AOIAvatarInfo();
            sAOIAvatarinfo.Read(br);
            sCurPos = new POSITION();
            sCurPos.Read(br);
        }
    };

    public class AOIBasicList : List<AOIBasic>
    {
        public AOIBasicList()
        {
        }
    }; // Player的基本信息


    /// <summary>
    /// A counted list of AOIBasic entries; an empty list writes only the 2-byte zero count.
    /// </summary>
    public class AOIInfo : CBaseMsg
    {
        public AOIBasicList aoiInfoList = new AOIBasicList();

        public AOIInfo()
        {

        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write((ushort)aoiInfoList.Count);
            for (int i = 0; i < aoiInfoList.Count; ++i)
            {
                aoiInfoList[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            // i holds the 16-bit count and j the running index, so at most 65535 entries are read.
            ushort i = br.ReadUInt16();
            int j = 0;
            while (j < i)
            {
                AOIBasic info = new AOIBasic();
                info.Read(br);
                aoiInfoList.Add(info);
                ++j;
            }
        }
    };

    /// <summary>
    /// A list of AOIInfo, each of which holds its own counted list of AOIBasic entries.
    /// </summary>
    public class AOIInfoList : List<AOIInfo>
    {
        public AOIInfoList() { }
    };

    /// <summary>
    /// Two unsigned 64-bit values, 16 bytes.
    /// </summary>
    public class CKeyValue : CBaseMsg
    {
        public ulong uiKey;
        public ulong uiValue;

        public CKeyValue()
        { }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiKey);
            bw.Write(uiValue);
        }

        public override void Read(BinaryReader br)
        {
            uiKey = br.ReadUInt64();
            uiValue = br.ReadUInt64();
        }
    };

    public class CKeyValueVec : List<CKeyValue>
    {
        public CKeyValueVec()
        { }
    };

    /// <summary>
    /// uiValue is a double, written as 8 bytes, so the record is 12 bytes and Read must use
    /// ReadDouble to stay aligned.
    /// </summary>
    public class CAttrValue : CBaseMsg //attr
    {
        public uint uiKey;
        public double uiValue;

        public CAttrValue()
        { }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiKey);
            bw.Write(uiValue);
        }

        public override void Read(BinaryReader br)
        {
            uiKey = br.ReadUInt32();
            uiValue = br.ReadDouble();
        }
    };

    public class CAttrValueVec : List<CAttrValue>
    {
        public CAttrValueVec()
        { }

    };

    /// <summary>
    /// 8 bytes: a 4-byte id, then two 16-bit fields.
    /// </summary>
    public class CSkillValue : CBaseMsg //skill
    {
        public uint uiSkillID;
        public ushort uiLvl;
        public ushort uiPos;

        public CSkillValue()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiSkillID);
            bw.Write(uiLvl);
            bw.Write(uiPos);
        }

        public override void Read(BinaryReader br)
        {
            uiSkillID = br.ReadUInt32();
            uiLvl = br.ReadUInt16();
            uiPos = br.ReadUInt16();
        }
    };

    public class CSkillValueVec : List<CSkillValue>
    {
        public CSkillValueVec()
        {
        }

    };

    /// <summary>
    /// Two 4-byte unsigned values, 8 bytes; SPetDBData and SMountsDBData both use it as their list
    /// element.
    /// </summary>
    public class PetPassiveSkill : CBaseMsg//skill
    {
        public uint uiSkillId;
        public uint uiSkillLv;

        public PetPassiveSkill()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiSkillId);
            bw.Write(uiSkillLv);
        }

        public override void Read(BinaryReader br)
        {
            uiSkillId = br.ReadUInt32();
            uiSkillLv = br.ReadUInt32();
        }
    };

    public class PetPassiveSkillList : List<PetPassiveSkill>
    {
        public PetPassiveSkillList()
        {
        }

    };


    /// <summary>
    /// A 16-byte head (8-byte player id, two 4-byte values) then a counted PetPassiveSkill list;
    /// e.g. 3 skills serialize to 16 + 2 + 3 × 8 = 42 bytes.
    /// </summary>
    public class SPetDBData : CBaseMsg
    {
        public ulong uiPlayerId;
        public uint uiPetID;
        public uint uiPetExp;
        public PetPassiveSkillList uiPetPassiveSkill = new PetPassiveSkillList();

        public SPetDBData()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            bw.Write(uiPetID);
            bw.Write(uiPetExp);
            // Same 16-bit prefix rule as the other lists: it matches the element count only up to
            // 65535.
            bw.Write((ushort)uiPetPassiveSkill.Count);
            for (int i = 0; i < uiPetPassiveSkill.Count; ++i)
            {
                uiPetPassiveSkill[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            uiPetID = br.ReadUInt32();
            uiPetExp = br.ReadUInt32();
            // A zero count skips the loop and leaves the list unchanged.
            ushort i = br.ReadUInt16();
            int j = 0; 

            while (j < i)
            {
                PetPassiveSkill info = new PetPassiveSkill();
                info.Read(br);
                uiPetPassiveSkill.Add(info);
                ++j;
            }
        }
    };

    /// <summary>
    /// Same layout as SPetDBData field for field, including the PetPassiveSkill list, so the bytes
    /// alone do not tell the two apart.
    /// </summary>
    public class SMountsDBData : CBaseMsg
    {
         public ulong uiPlayerId;
        public uint uiMountID;
        public uint uiMountExp;
        public PetPassiveSkillList uiMountPassiveSkill = new PetPassiveSkillList();

        public SMountsDBData()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            bw.Write(uiMountID);
            bw.Write(uiMountExp);
            bw.Write((ushort)uiMountPassiveSkill.Count);
            for (int i = 0; i < uiMountPassiveSkill.Count; ++i)
            {
                uiMountPassiveSkill[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            uiMountID = br.ReadUInt32();
            uiMountExp = br.ReadUInt32();
            ushort i = br.ReadUInt16();
            int j = 0;

            while (j < i)
            {
                PetPassiveSkill info = new PetPassiveSkill();
                info.Read(br);
                uiMountPassiveSkill.Add(info);
                ++j;
            }
        }
    };

    /// <summary>
    /// 10 bytes: an 8-byte player id and two single bytes.
    /// </summary>
    public class FriendCDInfo : CBaseMsg
    {
        public ulong uiPlayerId;
        public byte todayGiveVigor;
        public byte todayAssist;

        public FriendCDInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            bw.Write(todayGiveVigor);
            bw.Write(todayAssist);
        }

        public override void Read(BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            todayGiveVigor = br.ReadByte();
            todayAssist = br.ReadByte();
        }
    };

    public class FriendCDList : List<FriendCDInfo>
    {
        public FriendCDList()
        {
        }
    };


    /// <summary>
    /// 6 bytes: a 4-byte id followed by a 16-bit count.
    /// </summary>
    public class stPartnerDBData : CBaseMsg
    {
        public uint uiPartnerID;
        public ushort uiCount;


        public stPartnerDBData()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiPartnerID);
            bw.Write(uiCount);
        }

        public override void Read(BinaryReader br)
        {
            uiPartnerID = br.ReadUInt32();
            uiCount = br.ReadUInt16();
        }
    };


    public class PartnerDBDataList : List<stPartnerDBData>
    {
        public PartnerDBDataList()
        {
        }
    };



    /// <summary>
    /// Two 64-bit ids, the name string, a 16-bit level, then six 4-byte values; uiName holds a
    /// string and goes through Utility like the other strings.
    /// </summary>
    public class CArenaBasicInfo : CBaseMsg
    {
        public ulong uiAccountID;
        public ulong uiPlayerID;
        public string uiName;
        public ushort uiLvl;
        public uint uiNum;
        public uint uiJob;
        public uint uiFightCapacity;
        public uint uiEquipID;
        public uint uiWeaponID;
        public uint uiPartnerID;

        public CArenaBasicInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAccountID);
            bw.Write(uiPlayerID);
            Utility.Write(uiName, bw, false);
            bw.Write(uiLvl);
            bw.Write(uiNum);
            bw.Write(uiJob);
            bw.Write(uiFightCapacity);
            bw.Write(uiEquipID);
            bw.Write(uiWeaponID);
            bw.Write(uiPartnerID);

        }

        public override void Read(BinaryReader br)
        {
            uiAccountID = br.ReadUInt64();
            uiPlayerID = br.ReadUInt64();
            uiName = Utility.ReadString(br, false);
            uiLvl = br.ReadUInt16();
            uiNum = br.ReadUInt32();
            uiJob = br.ReadUInt32();
            uiFightCapacity = br.ReadUInt32();
            uiEquipID = br.ReadUInt32();
            uiWeaponID = br.ReadUInt32();
            uiPartnerID = br.ReadUInt32();

        }
    };

    public class CArenaBasicInfoList : List<CArenaBasicInfo>
    {
        public CArenaBasicInfoList()
        { }
    }; // 进武馆的基本信息


    /// <summary>
    /// 8 bytes: two 16-bit fields then a 4-byte value.
    /// </summary>
    public class stGemHole : CBaseMsg
    {
        public ushort uiType;
        public ushort uiLevel; // 等级
        public uint uiCurExp;	// 当前经验值

        public stGemHole()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiType);
            bw.Write(uiLevel);
            bw.Write(uiCurExp);
        }

        public override void Read(BinaryReader br)
        {
            uiType = br.ReadUInt16();
            uiLevel = br.ReadUInt16();
            uiCurExp = br.ReadUInt32();
        }
    };

    public class stGemHoleList : List<stGemHole>
    {
        public stGemHoleList()
        {
        }

    };



    /// <summary>
    /// The trailing byte comes after the counted hole list, so its position depends on the hole
    /// count: with 2 holes it sits at 4 + 2 + 2 × 8 = 22 bytes in.
    /// </summary>
    public class stReliceInfo : CBaseMsg
    {
        public uint uiReliceId;
        public stGemHoleList sGemHoleList = new stGemHoleList();
        public byte bActiveAttr;

        public stReliceInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiReliceId);
            // The list sits between two fixed fields, so Read must consume exactly this many holes
            // before reading bActiveAttr.
            bw.Write((ushort)sGemHoleList.Count);
            for (int i = 0; i < sGemHoleList.Count; ++i)
            {
                sGemHoleList[i].Write(bw);
            }
            bw.Write(bActiveAttr);
        }

        public override void Read(BinaryReader br)
        {
            uiReliceId = br.ReadUInt32();
            ushort i = br.ReadUInt16();
            int j = 0;

            while (j < i)
            {
                stGemHole info = new stGemHole();
                info.Read(br);
                sGemHoleList.Add(info);
                ++j;
            }
            bActiveAttr = br.ReadByte();
        }
    };

    public class stReliceList : List<stReliceInfo>
    {
        public stReliceList()
        {
        }
    };


    /// <summary>
    /// 6 bytes: a 4-byte id and a 16-bit number.
    /// </summary>
    public class stGemConsumeInfo : CBaseMsg
    {
        public uint uiGemId;
        public ushort uiNum;

        public stGemConsumeInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiGemId);
            bw.Write(uiNum);
        }

        public override void Read(BinaryReader br)
        {
            uiGemId = br.ReadUInt32();
            uiNum = br.ReadUInt16();
        }
    };

    public class stGemConsumeList : List<stGemConsumeInfo>
    {
        public stGemConsumeList()
        {
        }
    };

    /// <summary>
    /// Two groups, one per side, each an 8-byte id, a string and a 4-byte value, then three 4-byte
    /// values; the two strings make the record variable-length.
    /// </summary>
    public class CArenaLogInfo : CBaseMsg
    {
        public ulong challengerid;
        public string challengername;
        public uint challengernum;
        public ulong bechallengerid;
        public string bechallengername;
        public uint bechallengernum;
        public uint challengeRst;
        public uint uiTime;
        public uint uiOpFight;

        public CArenaLogInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(challengerid);
            Utility.Write(challengername, bw, false);
            bw.Write(challengernum);
            bw.Write(bechallengerid);
            Utility.Write(bechallengername, bw, false);
            bw.Write(bechallengernum);
            bw.Write(challengeRst);
            bw.Write(uiTime);
            bw.Write(uiOpFight);
        }

        public override void Read(BinaryReader br)
        {
            challengerid = br.ReadUInt64();
            challengername = Utility.ReadString(br, false);
            challengernum = br.ReadUInt32();
            bechallengerid = br.ReadUInt64();
            bechallengername = Utility.ReadString(br, false);
            bechallengernum = br.ReadUInt32();
            challengeRst = br.ReadUInt32();
            uiTime = br.ReadUInt32();
            uiOpFight = br.ReadUInt32();
        }
    };

    public class CArenaLogInfoList : List<CArenaLogInfo>
    {
        public CArenaLogInfoList()
        {
        }
    };


    /// <summary>
    /// 8 bytes: two 4-byte values.
    /// </summary>
    public class MailItemInfo : CBaseMsg
    {
        public uint uiItemId;
        public uint uiItemNum;

        public MailItemInfo()
        { }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiItemId);
            bw.Write(uiItemNum);
        }

        public override void Read(BinaryReader br)
        {
            uiItemId = br.ReadUInt32();
            uiItemNum = br.ReadUInt32();
        }
    };

    public class MailItemInfoVec : List<MailItemInfo>
    {
        public MailItemInfoVec()
        { }
    };

    /// <summary>
    /// Three strings spread through a long fixed sequence, ending with a counted item list.
    /// bHasItems is its own byte and is never compared with vecItem.Count in Write or Read, so the
    /// two travel independently.
    /// </summary>
    public class MailMsgInfo : CBaseMsg
    {
        public ulong uiMailId;              // 邮件ID
        public ulong uiReceiverId;          // 收件人ID
        public ushort uiMailType;            // 邮件类型
        public ushort uiStatus;             // 邮件状态
        public string szTitle;
        public string szBody;
        public uint uiDeliverTime;          // 邮件发送时间
        public uint uiExpireTime;           // 邮件过期时间
        public uint uiMoney;
        public uint uiExp;
        public uint uiVigor;
        public uint uiDiamond;
        public string szSenderName;          // 发送人名字
        public byte bHasItems;              // 是否有物品
        public uint uiExpireRemainTime;     // 邮件剩余保存时间  
        public MailItemInfoVec vecItem = new MailItemInfoVec();

        public MailMsgInfo()
        { }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiMailId);
            bw.Write(uiReceiverId);
            bw.Write(uiMailType);
            bw.Write(uiStatus);
            Utility.Write(szTitle, bw, false);
            Utility.Write(szBody, bw, false);
            bw.Write(uiDeliverTime);
            bw.Write(uiExpireTime);
            bw.Write(uiMoney);
            bw.Write(uiExp);
            bw.Write(uiVigor);
            bw.Write(uiDiamond);
            Utility.Write(szSenderName, bw, false);
            bw.Write(bHasItems);
            bw.Write(uiExpireRemainTime);
            // The item list is the last thing written, so nothing fixed follows it that Read would
            // need to locate.
            bw.Write((ushort)vecItem.Count);
            for (int i = 0; i < vecItem.Count; ++i)
            {
                vecItem[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            uiMailId = br.ReadUInt64();
            uiReceiverId = br.ReadUInt64();
            uiMailType = br.ReadUInt16();
            uiStatus = br.ReadUInt16();
            szTitle = Utility.ReadString(br, false);
            szBody = Utility.ReadString(br, false);
            uiDeliverTime = br.ReadUInt32();
            uiExpireTime = br.ReadUInt32();
            uiMoney = br.ReadUInt32();
            uiExp = br.ReadUInt32();
            uiVigor = br.ReadUInt32();
            uiDiamond = br.ReadUInt32();
            szSenderName = Utility.ReadString(br, false);
            bHasItems = br.ReadByte();
            uiExpireRemainTime = br.ReadUInt32();
            // i is the item count, j the index; items append to vecItem as read.
            ushort i = br.ReadUInt16();
            int j = 0;

            while (j < i)
            {
                MailItemInfo info = new MailItemInfo();
                info.Read(br);
                vecItem.Add(info);
                ++j;
            }
        }
    };


    public class MailMsgInfoVec : List<MailMsgInfo>
    {
        public MailMsgInfoVec()
        { }
    }; // 邮件信息列表

    /// <summary>
    /// An 8-byte unsigned value followed by a string.
    /// </summary>
    public class AddressBookInfo : CBaseMsg
    {
        public ulong uiPhoneNumber;
        public string szName;

        public AddressBookInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiPhoneNumber);
            Utility.Write(szName, bw, false);
        }

        public override void Read(BinaryReader br)
        {
            uiPhoneNumber = br.ReadUInt64();
            szName = Utility.ReadString(br, false);
        }
    };

    public class AddressBookList : List<AddressBookInfo>
    {
        public AddressBookList()
        { }
    };

    /// <summary>
    /// 8 bytes: a 4-byte id, two single bytes, then a 16-bit parameter.
    /// </summary>
    public class Achieve : CBaseMsg
    {
        public uint uiAchieveID;	// 成就ID
        public byte uiType;			// 成就类型
        public byte uiFlag;			// 达成标志	1 达成， 0 未达成
        public ushort uiParam;		// 具体成就参数

        public Achieve()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAchieveID);
            bw.Write(uiType);
            bw.Write(uiFlag);
            bw.Write(uiParam);
        }

        public override void Read(BinaryReader br)
        {
            uiAchieveID = br.ReadUInt32();
            uiType = br.ReadByte();
            uiFlag = br.ReadByte();
            uiParam = br.ReadUInt16();
        }
    };

    public class AchieveList : List<Achieve>
    {
        public AchieveList()
        {
        }
    };

    /// <summary>
    /// A 4-byte rank, a string, a 4-byte value, and the 8-byte id last.
    /// </summary>
    public class TowerInfo : CBaseMsg
    {
        public uint uiRank;
        public string sName;
        public uint uiNum;
        public ulong uiPlayerid;

        public TowerInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiRank);
            Utility.Write(sName, bw, false);
            bw.Write(uiNum);
            bw.Write(uiPlayerid);
        }

        public override void Read(BinaryReader br)
        {
            uiRank = br.ReadUInt32();
            sName = Utility.ReadString(br, false);
            uiNum = br.ReadUInt32();
            uiPlayerid = br.ReadUInt64();
        }
    };

    public class TowerInfoList : List<TowerInfo>
    {
        public TowerInfoList()
        {
        }
    };


    /// <summary>
    /// An 8-byte id, a string, a 16-bit level, a 4-byte value, one byte, then another 4-byte value.
    /// </summary>
    public class PlayerBriefInfo : CBaseMsg
    {
        public ulong uiPlayerId;		//playerid
        public string szPlayerName;
        public ushort uiLevel;
        public uint uiFightPoints;
        public byte bFriend;
        public uint uiDamage;

        public PlayerBriefInfo()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiPlayerId);
            Utility.Write(szPlayerName, bw, false);
            bw.Write(uiLevel);
            bw.Write(uiFightPoints);
            bw.Write(bFriend);
            bw.Write(uiDamage);
        }

        public override void Read(BinaryReader br)
        {
            uiPlayerId = br.ReadUInt64();
            szPlayerName = Utility.ReadString(br, false);
            uiLevel = br.ReadUInt16();
            uiFightPoints = br.ReadUInt32();
            bFriend = br.ReadByte();
            uiDamage = br.ReadUInt32();
        }
    };

    public class PlayerBriefInfoList : List<PlayerBriefInfo>
    {
        public PlayerBriefInfoList()
        {
        }
    };


    /// <summary>
    /// A single unsigned 4-byte value, 4 bytes on the wire.
    /// </summary>
    public class IntType : CBaseMsg
    {
        public uint uiIntValue;

        public IntType()
        {
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiIntValue);
        }

        public override void Read(BinaryReader br)
        {
            uiIntValue = br.ReadUInt32();
        }
    };




}
