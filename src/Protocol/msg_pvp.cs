/*
 * Defines arena messages for fetching challenge status, issuing a challenge, reviewing a past
 * fight and clearing the cooldown. Replies mix UInt16 and UInt32 fields and embed CArenaBasicInfo
 * entries or a PVPData record through those types' own Write and Read. Field order on the wire is
 * what binds each pair. In G2CReportChallengeResult it differs from the declaration order, so the
 * methods, not the field list, define the layout.
 */
using System;
using Network;
using System.IO;

namespace Protocol
{
	/*
	// C2G 查询竞技场挑战信息
	*/
	public class  C2GRequestChallengeInfo : CBaseMsg	
	{
		public UInt64 uiPlayerID;
		public C2GRequestChallengeInfo(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			
			bw.Write((UInt64)uiPlayerID);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			
			uiPlayerID =br.ReadUInt64() ;
		}
	}
	/*
	// G2C 返回竞技场挑战信息
	*/
	public class  G2CChallengeInfoResult : CBaseMsg	
	{
		public UInt16 uiRst;	//查询结果 1:失败 0:成功
		public UInt16 uiNum;	//自己的当前名次
		public UInt16 uiYesNum;	//理论名次
		public UInt16 uiChallengeTimes;	//剩余挑战次数
		/// <summary>
		/// Cooldown in seconds as a UInt32, the only four-byte field before the list.
		/// </summary>
		public UInt32 uiCD;	//剩余CD时间(秒数)
		public UInt16 uiBuyTimes;	//已经购买次数
        public UInt16 isGetAward;  //是否需要领奖 1:是 0:否
        /// <summary>
        /// Sent last, after a UInt16 count. Read appends each CArenaBasicInfo, so decode into a
        /// fresh message.
        /// </summary>
        public CArenaBasicInfoList otherInfoList = new CArenaBasicInfoList();	//对手信息
		public G2CChallengeInfoResult(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiRst);
			bw.Write((UInt16)uiNum);
			bw.Write((UInt16)uiYesNum);
			bw.Write((UInt16)uiChallengeTimes);
			bw.Write((UInt32)uiCD);
			bw.Write((UInt16)uiBuyTimes);
			// The award flag takes two bytes, which places the list count at byte offset
			// 2+2+2+2+4+2+2 = 16.
			bw.Write((UInt16)isGetAward);
			bw.Write((UInt16)otherInfoList.Count);
			for (int i = 0; i < otherInfoList.Count; i++){
				otherInfoList[i].Write(bw);
			}
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiRst = br.ReadUInt16() ;
			uiNum = br.ReadUInt16() ;
			uiYesNum = br.ReadUInt16() ;
			uiChallengeTimes = br.ReadUInt16() ;
			uiCD = br.ReadUInt32() ;
			uiBuyTimes = br.ReadUInt16() ;
            isGetAward = br.ReadUInt16();
            UInt16 count = br.ReadUInt16();
			for (UInt16 i = 0; i < count; i++){
				CArenaBasicInfo tmpval = new CArenaBasicInfo();
				tmpval.Read(br);
				otherInfoList.Add(tmpval);
			}
		}
	}

	/*
	// C2G 请求挑战
	*/
	public class  C2GRequestChallenge : CBaseMsg	
	{
		public UInt64 uiAccountID;  //!!客户端不要发该字段
		public UInt64 uiOtherAccountID; //玩家也不用发
		public UInt64 uiOtherPlayerID;  //玩家发该字段 ,机器人NPC 不发
        public UInt16 num;//挑战的第几名玩家
        public String NPCName;//NPC名称
        public C2GRequestChallenge(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt64)uiAccountID);
			bw.Write((UInt64)uiOtherAccountID);
			bw.Write((UInt64)uiOtherPlayerID);
            bw.Write((UInt16)num);
			// The NPC name goes last through Utility.Write, so it is written even when the target
			// is a player; its encoding is set by that helper.
			Utility.Write(NPCName, bw);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiAccountID = br.ReadUInt64() ;
			uiOtherAccountID = br.ReadUInt64() ;
			uiOtherPlayerID = br.ReadUInt64() ;
            // Read takes the three IDs and the rank before the name, matching the write order.
            num = br.ReadUInt16();
            NPCName =Utility.ReadString(br);
		}
	}	

	/*
	// G2C 请求挑战返回
	*/
	public class  G2CACKChallenge : CBaseMsg	
	{
		public UInt16 uiResult;	//0：挑战成功并且超过排名 1：挑战成功没有超过排名 2：挑战次数不够 3：冷却时间没有过 4.对方排名已经提升
		public PVPData         pvpData = new PVPData();	//一次战斗的结果
		public UInt16 uiChallengeTimes;	//挑战次数
		public UInt32 uiCD;	//冷却时间
      public UInt32 uiAward;  //奖励金币
      public UInt16 uiNum;    //自己名次
		public G2CACKChallenge(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
			// The PVPData record sits right after the result code, so the counters that follow
			// start wherever its encoding ends.
			pvpData.Write(bw);
			bw.Write((UInt16)uiChallengeTimes);
			bw.Write((UInt32)uiCD);
            bw.Write((UInt32)uiAward);
            bw.Write((UInt16)uiNum);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16() ;
			// A new PVPData is created before reading, replacing any earlier battle result held by
			// this instance.
			pvpData = new PVPData();
			pvpData.Read(br);
			uiChallengeTimes = br.ReadUInt16() ;
			uiCD = br.ReadUInt32() ;
         uiAward = br.ReadUInt32() ;
         uiNum = br.ReadUInt16();
		}
	}

	/*
	// C2G 查阅某场挑战-战斗报告
	*/
	public class  C2GReportChallenge : CBaseMsg	
	{
		public UInt64 uiPlayerID;
		public UInt16 uiNum;	//第几次挑战
      /// <summary>
      /// Sent as one byte after the UInt64 player ID and the UInt16 index, for an 11-byte payload.
      /// </summary>
      public byte uiIsSuc;//是否胜利 1:胜利 0:失败
		public C2GReportChallenge(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt64)uiPlayerID);
			bw.Write((UInt16)uiNum);
         bw.Write((byte)uiIsSuc);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiPlayerID = br.ReadUInt64() ;
			uiNum = br.ReadUInt16() ;
         uiIsSuc = br.ReadByte();
		}
	}


	/*
	// G2C 查阅某场挑战-战斗报告返回
	*/
	public class  G2CReportChallengeResult : CBaseMsg	
	{
		public UInt16 uiResult;	//0:成功 1:失败
		public UInt16 uiChallengeTimes;	//挑战次数
		public UInt32 uiCD;	//冷却时间
      public UInt32 uiAward;  //金币
      public UInt16 uiNum;    //自己名次
		public G2CReportChallengeResult(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
         // The rank is written second, ahead of the challenge count and cooldown, though it is
         // declared last. Read uses the same order, so both methods must change together.
         bw.Write((UInt16)uiNum);
			bw.Write((UInt16)uiChallengeTimes);
			bw.Write((UInt32)uiCD);
         bw.Write((UInt32)uiAward);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16() ;
         uiNum = br.ReadUInt16() ;
			uiChallengeTimes = br.ReadUInt16() ;
			uiCD = br.ReadUInt32() ;
         uiAward = br.ReadUInt32();
		}
	}	

	/*
	// C2G 请求消除冷却时间
	*/
	public class  C2GRequestClearCD : CBaseMsg	
	{
		/// <summary>
		/// Only an account ID is sent; the reply carries just a UInt32 code.
		/// </summary>
		public UInt64 uiAccountID;
		public C2GRequestClearCD(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt64)uiAccountID);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiAccountID = br.ReadUInt64() ;
		}
	}


	/*
	// G2C 请求消除冷却时间返回
	*/
	public class  G2CACKClearCD : CBaseMsg	
	{
		/// <summary>
		/// A four-byte code, wider than most result codes in these messages.
		/// </summary>
		public UInt32 uiRst;	//0:消除成功 1:非VIP2不能消除
		public G2CACKClearCD(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiRst);
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiRst = br.ReadUInt32() ;
		}
	}

}
