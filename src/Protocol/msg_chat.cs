/*
 * Defines the chat messages passed between client and gateway: public chat broadcasts, private
 * chat requests, the private chat result code and delivered private chat text. Each class writes
 * its fields in a fixed order with BinaryWriter and uses the Utility helpers for strings. Its Read
 * must consume the same fields in exactly that order, because the payload carries no field tags.
 */
using System;
using Network;
using System.IO;

namespace Protocol
{
    	/*
	//G2C 收到公共聊天信息
	*/
	public class G2CSendPublicChat : CBaseMsg
	{
		public String szPlayerName;
		public UInt64 uiAccountID;
		public String szContent;
		public G2CSendPublicChat(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			// Here the name comes before the account ID, whereas G2CSendPrivateChat puts the
			// account ID first, so the two layouts are not interchangeable.
			Utility.Write(szPlayerName, bw);
			bw.Write((UInt64)uiAccountID);
			Utility.Write(szContent, bw);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			szPlayerName = Utility.ReadString(br);
			uiAccountID = br.ReadUInt64();
			szContent = Utility.ReadString(br);
		}

	}
    //玩家发送私聊请求
	public class C2GReqPrivateChat : CBaseMsg
	{
		public UInt64            uiAccountID;
		public String            szContent;
		public C2GReqPrivateChat(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			// The target is addressed only by account ID; no name is sent.
			bw.Write((UInt64)uiAccountID);
			Utility.Write(szContent, bw);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiAccountID = br.ReadUInt64();
			szContent = Utility.ReadString(br);
		}
	}

	//G2C 私聊结果 作为私聊没有被屏蔽的返回
	public class  G2CPrivateChatResult : CBaseMsg
	{
		public UInt16			uiResult;  //0成功 1没有权限 2等级不够 3vip等级不够
		public G2CPrivateChatResult(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16();
		}
	}

	//G2C 收到对方给我发的私聊内容
	public class G2CSendPrivateChat : CBaseMsg
	{
		public UInt64           uiAccountID;
		public String           szPlayerName;
		public String           szContent;
		public G2CSendPrivateChat(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt64)uiAccountID);
			Utility.Write(szPlayerName, bw);
			Utility.Write(szContent, bw);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiAccountID = br.ReadUInt64();
			szPlayerName = Utility.ReadString(br);
			szContent = Utility.ReadString(br);
		}

	}

}
