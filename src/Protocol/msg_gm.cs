/*
 * Defines GM command messages that grant items, experience, gold, diamonds or vigor, set the
 * level, or change the mount, pet, weapon or clothes. Each has a fixed layout of one or two
 * numeric fields with no count or string, so every payload is two, four or eight bytes, and Read
 * mirrors Write.
 */
using System;
using Network;
using System.IO;

namespace Protocol
{
	//GM添加道具
	public class GM_AddItem : CBaseMsg
	{
		/// <summary>
		/// The item ID is written before the count; swapping them on either side would quietly
		/// grant the wrong item.
		/// </summary>
		public UInt32			uiItemId;
		public UInt32			uiItemCount;
		public GM_AddItem(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiItemId);
			bw.Write((UInt32)uiItemCount);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiItemId			   = br.ReadUInt32() ;
			uiItemCount		   = br.ReadUInt32() ;
		}
	}

	//GM加经验
	public class GM_AddExp : CBaseMsg
	{
		/// <summary>
		/// Experience to add, as a UInt32, so one command can grant at most 4,294,967,295.
		/// </summary>
		public UInt32			uiExp;
		public GM_AddExp(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiExp);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiExp			       = br.ReadUInt32() ;
		}
	}	

	//GM加金币
	public class GM_AddGold : CBaseMsg
	{
		/// <summary>
		/// Gold is a UInt32 like diamonds and vigor, written by BinaryWriter as four little-endian
		/// bytes.
		/// </summary>
		public UInt32			uiGold;
		public GM_AddGold(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiGold);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiGold			       = br.ReadUInt32() ;
		}
	}	

	//GM加钻石
	public class GM_AddDiamond : CBaseMsg
	{
		public UInt32			uiDiamond;
		public GM_AddDiamond(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiDiamond);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiDiamond			       = br.ReadUInt32() ;
		}
	}	

	//GM设置等级
	public class GM_SetLevel : CBaseMsg
	{
		/// <summary>
		/// This is the only two-byte GM payload: the level is a UInt16, unlike the UInt32 amounts
		/// in the other commands.
		/// </summary>
		public UInt16			uiLevel;
		public GM_SetLevel(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiLevel);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiLevel			       = br.ReadUInt16() ;
		}
	}	

	//GM加体力
	public class GM_AddVigor : CBaseMsg
	{
		public UInt32			uiVigor;
		public GM_AddVigor(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiVigor);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiVigor			       = br.ReadUInt32() ;
		}
	}	

	//GM修改坐骑
	public class GM_ModifyMount : CBaseMsg
	{
		public UInt32			uiMountId;
		public GM_ModifyMount(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiMountId);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiMountId			       = br.ReadUInt32() ;
		}
	}	

	//GM修改同伴
	public class GM_ModifyPet : CBaseMsg
	{
		/// <summary>
		/// The pet ID is a UInt32, matching uiPetID in G2CSendPetInfo.
		/// </summary>
		public UInt32			uiPetID;
		public GM_ModifyPet(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiPetID);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiPetID			       = br.ReadUInt32() ;
		}
	}	

		//GM修改武器
	public class GM_ModifyWeapon : CBaseMsg
	{
		/// <summary>
		/// The weapon and clothes IDs are UInt32, the same width as uiWeaponId and uiClothesId in
		/// G2CSendOtherDetailInfo.
		/// </summary>
		public UInt32			uiWeaponId;
		public GM_ModifyWeapon(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiWeaponId);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiWeaponId			       = br.ReadUInt32() ;
		}
	}	

	//GM修改衣服
	public class GM_ModifyClothes : CBaseMsg
	{
		public UInt32			uiClothesId;
		public GM_ModifyClothes(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiClothesId);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiClothesId			       = br.ReadUInt32() ;
		}
	}	

}
