/*
 * Defines requests and replies for viewing another player's data. C2GQueryPlayerInfo sends three
 * UInt64 IDs. G2CACKPlayerInfo answers with a result code, the two target IDs and a UInt16-counted
 * list of CAttrValue entries. The friend detail pair instead sends one account ID and gets back a
 * fixed block of one byte, one UInt16 and thirteen UInt32 stats. In each class, Read consumes
 * exactly the bytes Write produces, in the same order.
 */
using System;
using Network;
using System.IO;

namespace Protocol
{
    	/*
	//C2G 查询其他玩家信息消息
	*/
	public class C2GQueryPlayerInfo : CBaseMsg
	{
		/// <summary>
		/// Carries the requester's own account ID alongside the target's account and player IDs,
		/// all as UInt64 in that order.
		/// </summary>
		public UInt64			    uiAccountID;
		public UInt64			    uiOtherAccountID;
		public UInt64			    uiOtherPlayerID;

		public C2GQueryPlayerInfo(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt64)uiAccountID);
			bw.Write((UInt64)uiOtherAccountID);
			bw.Write((UInt64)uiOtherPlayerID);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiAccountID			   = br.ReadUInt64() ;
			uiOtherAccountID		   = br.ReadUInt64() ;
			uiOtherPlayerID		   = br.ReadUInt64() ;
		}
	}

	//G2C 返回其他玩家信息消息
	public class G2CACKPlayerInfo : CBaseMsg
	{
		/// <summary>
		/// The result is a UInt32 here, unlike most UInt16 result codes in these messages, so the
		/// peer must read four bytes.
		/// </summary>
		public UInt32			    uiResult;
        public UInt64			    uiOtherAccountID;
        public UInt64			    uiOtherPlayerID;
		public CAttrValueVec    	attrVec	= new CAttrValueVec();
		public G2CACKPlayerInfo(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiResult);
			bw.Write((UInt64)uiOtherAccountID);
			bw.Write((UInt64)uiOtherPlayerID);
			bw.Write((UInt16)attrVec.Count);
			for (int i = 0; i < attrVec.Count; i++){
				attrVec[i].Write(bw);
			}
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiResult			   = br.ReadUInt32() ;
			uiOtherAccountID	   = br.ReadUInt64() ;
			uiOtherPlayerID	   = br.ReadUInt64() ;
			// Entries are appended to attrVec, so decoding into a reused instance adds to the
			// earlier attributes instead of replacing them.
			UInt16 count = br.ReadUInt16();
			for (UInt16 i = 0; i < count; i++){
				CAttrValue tmpval = new CAttrValue();
				tmpval.Read(br);
				attrVec.Add(tmpval);
			}
		}
	}

    	/*
	//C2G 查询好友详细信息消息
	*/
	public class C2GReqOtherDetailInfo : CBaseMsg
	{
 		public UInt64			uiAccountID;
		public C2GReqOtherDetailInfo(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt64)uiAccountID);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiAccountID			   = br.ReadUInt64() ;
		}
	}


	//G2C 返回好友详细内容
	public class G2CSendOtherDetailInfo : CBaseMsg
	{
		/// <summary>
		/// Written first as a single byte. With one UInt16 and thirteen UInt32 after it, the reply
		/// is always 1 + 2 + 52 = 55 bytes.
		/// </summary>
		public byte			        isOnline;
		public UInt16			    uiLevel;
		public UInt32			    uiJobId;
		public UInt32			    uiWeaponId;
		public UInt32			    uiClothesId;
		public UInt32			    uiCurExp;
		public UInt32			    uiFight;
		public UInt32			    uiHp;
		public UInt32			    uiAttack;
		public UInt32			    uiDefense;
		public UInt32			    uiHit;
		public UInt32			    uiCrit;
		public UInt32			    uiCritHurt;
		public UInt32			    uiDodge;
		public UInt32			    uiSpeed;
		public G2CSendOtherDetailInfo(){}

		/// <summary>
		/// With no count or string, field order is the only thing tying this Write to the Read
		/// below.
		/// </summary>
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((byte)isOnline);
			bw.Write((UInt16)uiLevel);
			bw.Write((UInt32)uiJobId);
			bw.Write((UInt32)uiWeaponId);
			bw.Write((UInt32)uiClothesId);
			bw.Write((UInt32)uiCurExp);
			bw.Write((UInt32)uiFight);
			bw.Write((UInt32)uiHp);
			bw.Write((UInt32)uiAttack);
			bw.Write((UInt32)uiDefense);
			bw.Write((UInt32)uiHit);
			bw.Write((UInt32)uiCrit);
			bw.Write((UInt32)uiCritHurt);
			bw.Write((UInt32)uiDodge);
			bw.Write((UInt32)uiSpeed);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			isOnline			   = br.ReadByte() ;
			uiLevel			       = br.ReadUInt16() ;
			uiJobId			       = br.ReadUInt32() ;
			uiWeaponId			   = br.ReadUInt32() ;
			uiClothesId		   = br.ReadUInt32() ;
			uiCurExp			       = br.ReadUInt32() ;
			uiFight			       = br.ReadUInt32() ;
			uiHp			           = br.ReadUInt32() ;
			uiAttack			   = br.ReadUInt32() ;
			uiDefense		       = br.ReadUInt32() ;
			uiHit			       = br.ReadUInt32() ;
			uiCrit			       = br.ReadUInt32() ;
			uiCritHurt		       = br.ReadUInt32() ;
			uiDodge		       = br.ReadUInt32() ;
			uiSpeed			       = br.ReadUInt32() ;
		}


	}
}
