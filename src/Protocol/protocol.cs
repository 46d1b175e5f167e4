/*
 * Defines protocol message bodies, each a CBaseMsg whose Write and Read handle the same fields in
 * the same order and types, so changing one side means changing the other. Scalars go through
 * BinaryWriter and BinaryReader in little-endian, lists as a ushort count followed by the
 * elements, strings through Network.Utility, and nested structures through their own Write and
 * Read. Read appends to list fields without clearing them, so decoding into a fresh instance gives
 * just the received elements.
 */
using System.IO;
using XLua;

namespace Protocol
{
/// <summary>
/// The body is the 8-byte uiPid alone.
/// </summary>
public class C2GReqWorship : CBaseMsg
{ 
    public ulong	uiPid	=	0;

    public C2GReqWorship()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        bw.Write(uiPid);

    }
    public override void Read(BinaryReader br)
    {
        uiPid = br.ReadUInt64();
    }
}

public class G2CNotifyChanpterBoxChanged : CBaseMsg
{
    public Uint8Vec	sChapterData	=	new Uint8Vec();

    public G2CNotifyChanpterBoxChanged()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // The count is cast to ushort, so it must stay at or below 65535; e.g. three chapter bytes
        // encode as 03 00 and then the three bytes, five in all.
        bw.Write((ushort)sChapterData.Count);
        for(int i =0 ; i < sChapterData.Count ; ++i)
        {
            bw.Write((byte)sChapterData[i]);
        }
    }
    public override void Read(BinaryReader br)
    {
        // Elements are appended to the existing sChapterData, so Read expects a freshly
        // constructed instance.
        ushort len = br.ReadUInt16();
        for(int i =0 ; i < len ; ++i)
        {
            byte ele = 0;
            ele = br.ReadByte();
            sChapterData.Add(ele);
        }

    }
}

public class C2GGetChanpterBox : CBaseMsg
{
    public byte	uiChapter	=	0;
    public byte	uiIndex	=	0;

    public C2GGetChanpterBox()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // Two bytes, chapter then index; Read takes them in the same order.
        bw.Write(uiChapter);
        bw.Write(uiIndex);

    }
    public override void Read(BinaryReader br)
    {
        uiChapter = br.ReadByte();
        uiIndex = br.ReadByte();
    }
}

public class G2CNotifyAssistFriend : CBaseMsg
{
    public string	uiName;
    public ushort	uiLv	=	0;
    public uint	uiJob	=	0;
    public uint	uiEquipID	=	0;
    public uint	uiWeaponID	=	0;
    public uint	uiOutPetID	=	0;
    public uint	uiOutMountID	=	0;
    public uint	uiPetModelID	=	0;
    public uint	uiMountModelID	=	0;
    public CSkillValueVec	skillValueVec	=	new CSkillValueVec();
    public CAttrValueVec	attrValueVec	=	new CAttrValueVec();

    public G2CNotifyAssistFriend()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // The name goes through Network.Utility with the same false flag used in Read. After it
        // come a ushort and seven uints, 30 bytes, then the two counted lists.
        Network.Utility.Write(uiName , bw , false);
        bw.Write(uiLv);
        bw.Write(uiJob);
        bw.Write(uiEquipID);
        bw.Write(uiWeaponID);
        bw.Write(uiOutPetID);
        bw.Write(uiOutMountID);
        bw.Write(uiPetModelID);
        bw.Write(uiMountModelID);
        // Skills are written before attributes, each list as a ushort count followed by each
        // element's own Write.
        bw.Write((ushort)skillValueVec.Count);
        for(int i =0 ; i < skillValueVec.Count ; ++i)
        {
            skillValueVec[i].Write(bw);
        }
        bw.Write((ushort)attrValueVec.Count);
        for(int i =0 ; i < attrValueVec.Count ; ++i)
        {
            attrValueVec[i].Write(bw);
        }
    }
    public override void Read(BinaryReader br)
    {
        uiName = Network.Utility.ReadString(br, false);

        uiLv = br.ReadUInt16();

        uiJob = br.ReadUInt32();

        uiEquipID = br.ReadUInt32();

        uiWeaponID = br.ReadUInt32();

        uiOutPetID = br.ReadUInt32();

        uiOutMountID = br.ReadUInt32();

        uiPetModelID = br.ReadUInt32();

        uiMountModelID = br.ReadUInt32();
        ushort skillValueVec_len = br.ReadUInt16();
        for(int i =0 ; i < skillValueVec_len ; ++i)
        {
            // A new CSkillValue is created per entry so the list items do not share one object.
            CSkillValue ele = new CSkillValue();
            ele.Read(br);
            skillValueVec.Add(ele);
        }
        ushort attrValueVec_len = br.ReadUInt16();
        for(int i =0 ; i < attrValueVec_len ; ++i)
        {
            CAttrValue ele = new CAttrValue();
            ele.Read(br);
            attrValueVec.Add(ele);
        }

    }
}

public class G2CNotifyEscortAssistChanged : CBaseMsg
{
    public EscortAssistDataVec	sAssistDataVec	=	new EscortAssistDataVec();

    public G2CNotifyEscortAssistChanged()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // Uses the same counted-list layout, with each EscortAssistData writing itself.
        bw.Write((ushort)sAssistDataVec.Count);
        for(int i =0 ; i < sAssistDataVec.Count ; ++i)
        {
            sAssistDataVec[i].Write(bw);
        }
    }
    public override void Read(BinaryReader br)
    {
        ushort len = br.ReadUInt16();
        for(int i =0 ; i < len ; ++i)
        {
            EscortAssistData ele = new EscortAssistData();
            ele.Read(br);
            sAssistDataVec.Add(ele);
        }

    }
}

public class G2CNotifyTechChanged : CBaseMsg
{
    public PetPassiveSkillList	sPetPassiveSkillList	=	new PetPassiveSkillList();

    public G2CNotifyTechChanged()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        bw.Write((ushort)sPetPassiveSkillList.Count);
        for(int i =0 ; i < sPetPassiveSkillList.Count ; ++i)
        {
            sPetPassiveSkillList[i].Write(bw);
        }
    }
    public override void Read(BinaryReader br)
    {
        ushort len = br.ReadUInt16();
        for(int i =0 ; i < len ; ++i)
        {
            // PetPassiveSkill.Read owns the element layout, which must match its Write.
            PetPassiveSkill ele = new PetPassiveSkill();
            ele.Read(br);
            sPetPassiveSkillList.Add(ele);
        }

    }
}

public class C2GLevelupTech : CBaseMsg
{
    public uint	uiSkillId	=	0;

    public C2GLevelupTech()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // The body is the 4-byte uiSkillId.
        bw.Write(uiSkillId);

    }
    public override void Read(BinaryReader br)
    {
        uiSkillId = br.ReadUInt32();
    }
}

public class G2CNotifyDelMember : CBaseMsg
{
    public ulong	uiPlayerId	=	0;

    public G2CNotifyDelMember()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // The body is the 8-byte uiPlayerId, the same layout as C2GUnionKick.
        bw.Write(uiPlayerId);

    }
    public override void Read(BinaryReader br)
    {
        uiPlayerId = br.ReadUInt64();
    }
}

public class C2GUnionKick : CBaseMsg
{
    public ulong	uiPlayerId	=	0;

    public C2GUnionKick()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        bw.Write(uiPlayerId);

    }
    public override void Read(BinaryReader br)
    {
        uiPlayerId = br.ReadUInt64();
    }
}

public class C2GUnionDonor : CBaseMsg
{
    public byte	uiType	=	0;

    public C2GUnionDonor()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // The body is one byte.
        bw.Write(uiType);

    }
    public override void Read(BinaryReader br)
    {
        uiType = br.ReadByte();
    }
}

public class G2CNotifyNewNotice : CBaseMsg
{
    public byte	uiNoticeId	=	0;

    public G2CNotifyNewNotice()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        bw.Write(uiNoticeId);

    }
    public override void Read(BinaryReader br)
    {
        uiNoticeId = br.ReadByte();
    }
}

public class C2GModifyDuty : CBaseMsg
{
    public ulong	uiPid	=	0;
    public byte	uiDuty	=	0;

    public C2GModifyDuty()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // uiPid then uiDuty, 9 bytes; Read must use the same order or both fields come out wrong.
        bw.Write(uiPid);
        bw.Write(uiDuty);

    }
    public override void Read(BinaryReader br)
    {
        uiPid = br.ReadUInt64();
        uiDuty = br.ReadByte();
    }
}

public class G2CNotifyManifestoChanged : CBaseMsg
{
    public string	strManifesto;

    public G2CNotifyManifestoChanged()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // The body is only the string, encoded by Network.Utility in the same way as uiName in
        // G2CNotifyAssistFriend.
        Network.Utility.Write(strManifesto , bw , false);

    }
    public override void Read(BinaryReader br)
    {
        strManifesto = Network.Utility.ReadString(br, false);
    }
}

public class G2CNotifyRechargeDataChanged : CBaseMsg
{
    public RechargeDataVec	sRechargeDataVec	=	new RechargeDataVec();

    public G2CNotifyRechargeDataChanged()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        bw.Write((ushort)sRechargeDataVec.Count);
        for(int i =0 ; i < sRechargeDataVec.Count ; ++i)
        {
            sRechargeDataVec[i].Write(bw);
        }
    }
    public override void Read(BinaryReader br)
    {
        ushort len = br.ReadUInt16();
        for(int i =0 ; i < len ; ++i)
        {
            // One RechargeData is read per counted entry, in the order written.
            RechargeData ele = new RechargeData();
            ele.Read(br);
            sRechargeDataVec.Add(ele);
        }

    }
}

public class G2CPvpRanklist : CBaseMsg
{
    public PvpNumberDataPtrVec	sPvpNumberDataPtrVec	=	new PvpNumberDataPtrVec();

    public G2CPvpRanklist()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        bw.Write((ushort)sPvpNumberDataPtrVec.Count);
        for(int i =0 ; i < sPvpNumberDataPtrVec.Count ; ++i)
        {
            sPvpNumberDataPtrVec[i].Write(bw);
        }
    }
    public override void Read(BinaryReader br)
    {
        ushort len = br.ReadUInt16();
        for(int i =0 ; i < len ; ++i)
        {
            // Elements are PvpNumberData objects read one after another.
            PvpNumberData ele = new PvpNumberData();
            ele.Read(br);
            sPvpNumberDataPtrVec.Add(ele);
        }

    }
}

public class C2GSetAutoLimit : CBaseMsg
{
    public UnionAutoData	sUnionAutoData	=	new UnionAutoData();

    public C2GSetAutoLimit()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // UnionAutoData owns the layout; unlike the list messages, Read replaces the field with a
        // new object instead of adding to it.
        sUnionAutoData.Write(bw);

    }
    public override void Read(BinaryReader br)
    {
        sUnionAutoData = new UnionAutoData();
        sUnionAutoData.Read(br);
    }
}

public class C2GUnionPlayerBat : CBaseMsg
{
    public Uint64Vec	sPlayerIdVec	=	new Uint64Vec();

    public C2GUnionPlayerBat()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        bw.Write((ushort)sPlayerIdVec.Count);
        for(int i =0 ; i < sPlayerIdVec.Count ; ++i)
        {
            // Each id takes 8 bytes, e.g. two ids make a 2-byte count plus 16 bytes, 18 in all.
            bw.Write((ulong)sPlayerIdVec[i]);
        }
    }
    public override void Read(BinaryReader br)
    {
        ushort len = br.ReadUInt16();
        for(int i =0 ; i < len ; ++i)
        {
            ulong ele = 0;
            ele = br.ReadUInt64();
            sPlayerIdVec.Add(ele);
        }

    }
}

public class G2CNotifyDelPlayerApplyUnion : CBaseMsg
{
    public ushort	uiUnionId	=	0;

    public G2CNotifyDelPlayerApplyUnion()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        bw.Write(uiUnionId);

    }
    public override void Read(BinaryReader br)
    {
        // A 2-byte ushort, unlike the 8-byte player ids elsewhere in this file.
        uiUnionId = br.ReadUInt16();
    }
}

public class G2CNotifyDelApplyUnion : CBaseMsg
{
    public Uint64Vec	sPlayerIdVec	=	new Uint64Vec();

    public G2CNotifyDelApplyUnion()
    {
    }
    public override void Write(BinaryWriter bw)
    {
        // Same layout as C2GUnionPlayerBat: a ushort count and 8 bytes per id.
        bw.Write((ushort)sPlayerIdVec.Count);
        for(int i =0 ; i < sPlayerIdVec.Count ; ++i)
        {
            bw.Write((ulong)sPlayerIdVec[i]);
        }
    }
    public override void Read(BinaryReader br)
    {
        ushort len = br.ReadUInt16();
        for(int i =0 ; i < len ; ++i)
        {
            ulong ele = 0;
            ele = br.ReadUInt64();
            sPlayerIdVec.Add(ele);
        }

    }
}




}
