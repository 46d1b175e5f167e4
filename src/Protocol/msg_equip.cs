/*
 * Defines equipment messages: strengthening a slot, smelting several pack items, opening equipment
 * boxes and reporting box timers. Requests are small fixed fields. Replies nest PackItemInfo and
 * stEquipBoxInfo by calling their Write and Read inline, so the nested bytes sit between the
 * surrounding fields. stEquipBoxInfo derives from CBaseMsg but is used here only as an embedded
 * record.
 */
using System;
using Network;
using System.IO;

namespace Protocol
{
	//玩家要求强化指定装备
	public class C2GReqStrengthenEquip : CBaseMsg
	{
		/// <summary>
		/// The slot of the equipment to strengthen, sent as a UInt16.
		/// </summary>
		public UInt16				uiEquipPos;
		public C2GReqStrengthenEquip(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiEquipPos);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiEquipPos			   = br.ReadUInt16() ;
		}
	}

	//G2C 返回强化结果
	public class G2CStrengthenEquipResult : CBaseMsg
	{
		public UInt16			uiResult;  //value:0 成功 1.物品强化类型不存在
        //2.等级不足3.物品不存在 4.被强化物品出错 5.物品非装备类型 6.没有对应的人物装备品质条件 7. 强化道具不足 8.强化金币不足 9.未知原因失败 
		public PackItemInfo      sItemInfo = new PackItemInfo(); 
		public G2CStrengthenEquipResult(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
			sItemInfo.Write(bw);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16();	
			// Read replaces the nested item with a new instance before filling it, so a reused
			// message does not mix old item data into the new one.
			sItemInfo = new PackItemInfo();
			sItemInfo.Read(br);
		}
	}

		/*
	//玩家要求分解装备
	*/
	public class C2GReqSmeltEquip : CBaseMsg
	{
		public Uint16Vec			itemIndexVec		=  new Uint16Vec();
		public C2GReqSmeltEquip(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)itemIndexVec.Count);
			for (int i = 0; i < itemIndexVec.Count; i++){
				// Read takes each entry back as a UInt16, so the list's element type must write
				// exactly two bytes for the stream to stay aligned.
				bw.Write(itemIndexVec[i]);
			}
		}

		public override void Read(System.IO.BinaryReader br)
		{
			UInt16 count = br.ReadUInt16();
			for (UInt16 i = 0; i < count; i++){
				UInt16 tmpval = 0;
				tmpval = br.ReadUInt16();
				itemIndexVec.Add(tmpval);
			}
		}
	}


	/*
	// C2G 请求打开某个装备宝箱
	*/
	public class  C2GReqOpenEquipBox : CBaseMsg	
	{
		public UInt16 uiBoxType;	//表示打开哪种类型的装备宝箱
		public byte bFree;//!!是否免费
        public C2GReqOpenEquipBox(){}
 		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiBoxType);
			bw.Write((byte)bFree);
		}
 		public override void Read(System.IO.BinaryReader br)
		{
			uiBoxType = br.ReadUInt16() ;
			bFree = br.ReadByte() ;
		}

	}

	//宝箱信息
	public class stEquipBoxInfo : CBaseMsg
	{
		public UInt16				uiBoxType;	//表示打开哪种类型的装备宝箱
		/// <summary>
		/// An eight-byte remaining time placed between the two UInt16 fields, so the record spans 2
		/// + 8 + 2 = 12 bytes.
		/// </summary>
		public UInt64				uiFreeRemainTime;
        public UInt16				uiFreeNum;
        public stEquipBoxInfo(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiBoxType);
			bw.Write((UInt64)uiFreeRemainTime);
            bw.Write((UInt16)uiFreeNum);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiBoxType			   = br.ReadUInt16() ;
			uiFreeRemainTime	   = br.ReadUInt64() ;
            uiFreeNum              = br.ReadUInt16() ;
        }
	}

	/*
	// G2C 打开装备宝箱之后返回
	*/
	public class  G2COpenEquipBoxResult : CBaseMsg	
	{
		public UInt16 uiResult;	//!! 0:成功 1:宝箱类型不存在  2:免费类型错误 3:消耗物品不存在 4:免费倒计时时间未到 5:金币不足 6:没有获得宝箱则种族不存在
		public UInt32 uiEquipId;	//获得的装备ID
		public stEquipBoxInfo sEquipBoxInfo = new stEquipBoxInfo();	//返回最新的宝箱信息
		public PackItemInfo ItemInfo = new PackItemInfo();	//装备信息
		public G2COpenEquipBoxResult(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			// The order is result, equipment ID, box info, item info. Both nested records are
			// written even when the result reports failure, since nothing here checks uiResult.
			bw.Write((UInt16)uiResult);
			bw.Write((UInt32)uiEquipId);
			sEquipBoxInfo.Write(bw);
			ItemInfo.Write(bw);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16() ;
			uiEquipId = br.ReadUInt32() ;
			sEquipBoxInfo = new stEquipBoxInfo();
			sEquipBoxInfo.Read(br);
			ItemInfo = new PackItemInfo();
			ItemInfo.Read(br);
		}
	}

    	/*
	// G2C	普通宝箱
	*/

        public class  G2CAckNormalBoxInfo : CBaseMsg
        {
            /// <summary>
            /// The normal box reply carries only this eight-byte time value.
            /// </summary>
            public UInt64 uiRemainTime;
            public G2CAckNormalBoxInfo(){}
            public override void Write(System.IO.BinaryWriter bw)
            {
                bw.Write((UInt64)uiRemainTime);
            }
            public override void Read(System.IO.BinaryReader br)
            {
                uiRemainTime = br.ReadUInt64() ;
            }
        }
}
