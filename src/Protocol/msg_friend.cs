/*
 * Defines friend list paging and vigor gifting. The client sends a byte flag and a zero-based page
 * number. The reply carries current and total counters, a UInt16-counted FriendInfo list, and then
 * a UInt64 phone value after the list, so the phone field's position depends on how many bytes the
 * entries consume.
 */
using System;
using Network;
using System.IO;

namespace Protocol
{
	//查询好友列表 同时查询攻防记录
	public class C2GReqFriendInfo : CBaseMsg
	{
		public byte		    isShowAssisted;//1:展示上阵玩家 0:不展示攻防记录
		public UInt16		uiPageNum;//页码 从0开始
		public C2GReqFriendInfo(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((byte)isShowAssisted);
			bw.Write((UInt16)uiPageNum);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			isShowAssisted			   = br.ReadByte() ;
			uiPageNum			       = br.ReadUInt16() ;
		}
	}


	//AckQueryFriendInfo 好友列表	消息
	public class G2CAckQueryFriendInfo : CBaseMsg
	{
		public UInt16			uiCurrent;
		public UInt16			uiTotal;
        /// <summary>
        /// Declared before the list but written after it; Read follows the write order, not the
        /// declaration order.
        /// </summary>
        public UInt64           uiPhoneNum;    //玩家手机号

        public FriendInfoList				sAvatarList	= new FriendInfoList();
		public G2CAckQueryFriendInfo(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiCurrent);
			bw.Write((UInt16)uiTotal);
			bw.Write((UInt16)sAvatarList.Count);
			for (int i = 0; i < sAvatarList.Count; i++){
				sAvatarList[i].Write(bw);
			}
            
            bw.Write((UInt64)uiPhoneNum);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiCurrent			   = br.ReadUInt16() ;
			uiTotal			   = br.ReadUInt16() ;
			UInt16 count = br.ReadUInt16();
			// Friends are appended one by one, each reading its own bytes through FriendInfo.Read.
			for (UInt16 i = 0; i < count; i++){
				FriendInfo tmpval = new FriendInfo();
				tmpval.Read(br);
				sAvatarList.Add(tmpval);
			}
            
			uiPhoneNum			   = br.ReadUInt64() ;
		}
	}


	//给好友体力
	public class C2GGiveFriendVigor : CBaseMsg
	{
		/// <summary>
		/// The friend is identified by a UInt64 phone value rather than by an account ID.
		/// </summary>
		public UInt64			    uiFriendPhone;	//给好友体力
		public C2GGiveFriendVigor(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt64)uiFriendPhone);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiFriendPhone			   = br.ReadUInt64() ;
		}
	}


	//给好友体力返回
	public class G2CGiveFriendVigorResult : CBaseMsg
	{
		public UInt16			    uiResult;
		public G2CGiveFriendVigorResult(){}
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
