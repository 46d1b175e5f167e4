/*
 * Encodes pet and mount state, along with the upgrade requests and result codes around them. The
 * info messages share one layout: three UInt32 values (ID, experience, skin), a UInt16 count, then
 * each PetPassiveSkill in order, so pets and mounts reuse the same PetPassiveSkillList type.
 * Requests carry a single UInt32 skill ID and results a single UInt16 code. Read mirrors Write
 * field for field, so adding a field means changing both methods, and the peer, at the same
 * position.
 */
using System;
using Network;
using System.IO;

namespace Protocol
{
	//同伴信息
	public class G2CSendPetInfo : CBaseMsg
	{
		public UInt32				uiPetID;
		public UInt32				uiPetExp;
        public UInt32               uiPetSkinID;
        /// <summary>
        /// Despite the ui prefix this is a list. Its Count goes on the wire as a UInt16, so it must
        /// hold at most 65535 skills for Read to get back the same entries.
        /// </summary>
        public PetPassiveSkillList	uiPassiveSkill	= new PetPassiveSkillList();
		public G2CSendPetInfo(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiPetID);
			bw.Write((UInt32)uiPetExp);
            bw.Write((UInt32)uiPetSkinID);
            bw.Write((UInt16)uiPassiveSkill.Count);
			for (int i = 0; i < uiPassiveSkill.Count; i++){
				uiPassiveSkill[i].Write(bw);
			}
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiPetID			   		   = br.ReadUInt32() ;
			uiPetExp			       = br.ReadUInt32() ;
            uiPetSkinID                = br.ReadUInt32() ;
            // The count is read before any skill, and each PetPassiveSkill reads its own bytes.
            // Read appends rather than clearing, so call it on a new instance.
            UInt16 count = br.ReadUInt16();
			for (UInt16 i = 0; i < count; i++){
				PetPassiveSkill tmpval = new PetPassiveSkill();
				tmpval.Read(br);
				uiPassiveSkill.Add(tmpval);
			}
		}
	}

	//同伴升级结果 
	public class G2CUpgradePetResult : CBaseMsg
	{
		public UInt16			uiResult;  //0成功 1未知原因失败, 2消耗品不够
		public G2CUpgradePetResult(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16();
		}
	}

	/*
	//玩家要求强化同伴天赋技能
	*/
	public class C2GUpgradePetPassiveSkill : CBaseMsg
	{
		public UInt32	uiPassiveSkillID;
		public C2GUpgradePetPassiveSkill(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiPassiveSkillID);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiPassiveSkillID			   = br.ReadUInt32() ;
		}
	}

	//同伴天赋技能强化结果 
	public class G2CUpgradePetPassiveSkillResult : CBaseMsg
	{
		public UInt16			uiResult;  //0成功 1资源不足 2技能不满足条件 3没有该技能 4技能不能升级
		public G2CUpgradePetPassiveSkillResult(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16();
		}
	}

	//坐骑信息
	public class G2CSendMountsInfo : CBaseMsg
	{
		public UInt32				uiMountsID;
		public UInt32				uiMountsExp;
        /// <summary>
        /// Skin is the third field on the wire, after experience and before the skill count,
        /// matching the pet layout.
        /// </summary>
        public UInt32               uiMountsSkin;
        public PetPassiveSkillList	uiPassiveSkill	= new PetPassiveSkillList();
		public G2CSendMountsInfo(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiMountsID);
			bw.Write((UInt32)uiMountsExp);
            bw.Write((UInt32)uiMountsSkin);
            bw.Write((UInt16)uiPassiveSkill.Count);
			for (int i = 0; i < uiPassiveSkill.Count; i++){
				uiPassiveSkill[i].Write(bw);
			}
		}

		/// <summary>
		/// This is the same sequence as G2CSendPetInfo.Read, so bytes written by one class can be
		/// read by the other, since their layouts match.
		/// </summary>
		public override void Read(System.IO.BinaryReader br)
		{
			uiMountsID			   = br.ReadUInt32() ;
			uiMountsExp			       = br.ReadUInt32() ;
            uiMountsSkin               = br.ReadUInt32();
			UInt16 count = br.ReadUInt16();
			for (UInt16 i = 0; i < count; i++){
				PetPassiveSkill tmpval = new PetPassiveSkill();
				tmpval.Read(br);
				uiPassiveSkill.Add(tmpval);
			}
		}
	}

	//坐骑升级结果 
	public class G2CUpgradeMountsResult : CBaseMsg
	{
		public UInt16			uiResult;  //0成功 1未知原因失败, 2消耗品不够
		public G2CUpgradeMountsResult(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16();
		}
	}

	/*
	//玩家要求强化坐骑天赋技能
	*/
	public class C2GUpgradeMountsPassiveSkill : CBaseMsg
	{
		/// <summary>
		/// This has the same single UInt32 layout as C2GUpgradePetPassiveSkill; nothing in the
		/// payload itself tells a mount skill request from a pet one.
		/// </summary>
		public UInt32	uiPassiveSkillID;
		public C2GUpgradeMountsPassiveSkill(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiPassiveSkillID);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiPassiveSkillID			   = br.ReadUInt32() ;
		}
	}

	//坐骑天赋技能强化结果 
	public class G2CUpgradeMountsPassiveSkillResult : CBaseMsg
	{
		public UInt16			uiResult;  //0成功 1资源不足 2技能不满足条件 3没有该技能 4技能不能升级
		public G2CUpgradeMountsPassiveSkillResult(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16();
		}
	}


}
