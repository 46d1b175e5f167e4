/*
 * Defines partner recruiting, recycling and summoning messages. stRecruitInfo is a 12-byte record
 * (UInt16, UInt64, UInt16) that G2CQueryRecruitInfo sends as its whole payload, and
 * RecruitInfoList gives a list form of it. The recycle and summon replies put their fixed numeric
 * fields first and then a nested PackItemInfo, whose Read runs on a newly created instance. Every
 * Read follows its Write order exactly.
 */
using System;
using Network;
using System.IO;
using System.Collections.Generic;

namespace Protocol
{
    /*
	//结构信息 招募信息
	*/
	public class stRecruitInfo : CBaseMsg
	{
		public UInt16				uiRecruitType;	//招募类型(如果是0( 免费1次)表示是免费倒计时信息
		public UInt64				uiFreeRemainTime;	//如果是0(免费1次)：表示下次免费招募剩余时间(以秒为单位)
        public UInt16				uiFreeNum;	//如果是0( 免费1次): 剩余免费招募次数  如果是1( 钻石招募)
		public stRecruitInfo(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiRecruitType);
			bw.Write((UInt64)uiFreeRemainTime);
			bw.Write((UInt16)uiFreeNum);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiRecruitType = br.ReadUInt16() ;
			uiFreeRemainTime = br.ReadUInt64() ;
			uiFreeNum = br.ReadUInt16() ;
		}
	}

	/// <summary>
	/// A plain List of records with no serialization of its own; any message that sends it must
	/// write the count and entries itself.
	/// </summary>
	public class RecruitInfoList : List<stRecruitInfo>{}

	/*
	//G2C 查询返回招募信息
	*/
	public class  G2CQueryRecruitInfo : CBaseMsg	
	{
		public stRecruitInfo sRecruitInfo = new stRecruitInfo();	//第一次上线返回 之后每次查询返回
		public G2CQueryRecruitInfo(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			sRecruitInfo.Write(bw);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			// A new record is created before reading, so no state from an earlier decode remains.
			sRecruitInfo = new stRecruitInfo();
			sRecruitInfo.Read(br);
		}
	}

	// C2G 请求招募伙伴
	//没有带招募方式( 0 :免费1次 1: 钻石招募 )  or ( 道具招募)
	public class  C2GReqRecruitPartner : CBaseMsg	
	{
		public UInt32 uiPartnerId;	//请求一次招募伙伴的ID ( 如果ID=0 表示要求随机招募一个伙伴)
		public C2GReqRecruitPartner(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiPartnerId);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiPartnerId = br.ReadUInt32() ;
		}
	}

	// G2C 请求招募伙伴回包
	public class  G2CAckRecruitPartner : CBaseMsg	
	{
		public UInt16 uiResult;	//请求一次招募伙伴的ID  0:成功 1;免费次数不足 2:伙伴不存在 3:未知原因 4:道具数量不够 5:钻石不够 6.招募未开通(第一次不是187要狗头) 7.背包空间不足
		//如果招募成功：伙伴通过包裹下发给玩家
		public G2CAckRecruitPartner(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16() ;
		}
	}

	/*
	// C2G 请求回收伙伴
	*/
	public class  C2GReqRecyclePartner : CBaseMsg	
	{
		public UInt16 uiPackIndex;	//表示要回收的伙伴的包裹位置
		/// <summary>
		/// The count follows the index, both as UInt16, giving a four-byte payload.
		/// </summary>
		public UInt16 uiPartnerCount;	//表示要回收几个 (如果要回收一个伙伴 则发送 (PackIndex = xx   PartnerCount = 1))
		public C2GReqRecyclePartner(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiPackIndex);
			bw.Write((UInt16)uiPartnerCount);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiPackIndex = br.ReadUInt16() ;
			uiPartnerCount = br.ReadUInt16() ;
		}
	}

	/*
	// G2C	请求回收伙伴回包
	*/
	public class  G2CAckRecyclePartner : CBaseMsg	
	{
		public UInt16 uiResult;	//回收结果 0: 回收成功 1: 未知原因 2: 没有找到PackIndex指向的伙伴
		/// <summary>
		/// Written whatever the result, so these four bytes always sit between the result code and
		/// the item record.
		/// </summary>
		public UInt32 uiSumPartnerExp;	//回收成功一个以后计算获得的伙伴经验 发送到客户端
		public PackItemInfo itemInfo = new PackItemInfo();	//回收的伙伴信息
		public G2CAckRecyclePartner(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
			bw.Write((UInt32)uiSumPartnerExp);
			itemInfo.Write(bw);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16() ;
			uiSumPartnerExp = br.ReadUInt32() ;
			itemInfo = new PackItemInfo();
			itemInfo.Read(br);
		}
	}

	/*
	// G2C 
	请求招募伙伴如果执行成功 则添加该伙伴 但该伙伴没有升级
	服务器会返回该伙伴未升级的经验
	*/

	public class  G2CAckSummonPartnerResult : CBaseMsg	
	{
		/// <summary>
		/// Any nonzero value means failure, yet the partner ID, remaining experience and item
		/// record are still written and read.
		/// </summary>
		public UInt16 uiResult;	//0 成功 其他失败
		public UInt32 uiPartnerId;	//召唤出来的伙伴ID
		public UInt32 uiRemainExp;	//新召唤出来的伙伴减去等级之外剩余的经
		public PackItemInfo itemInfo = new PackItemInfo();	//伙伴信息
		public G2CAckSummonPartnerResult(){}
		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt16)uiResult);
			bw.Write((UInt32)uiPartnerId);
			bw.Write((UInt32)uiRemainExp);
			// The item record comes last, so its length does not shift any other field.
			itemInfo.Write(bw);
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiResult = br.ReadUInt16() ;
			uiPartnerId = br.ReadUInt32() ;
			uiRemainExp = br.ReadUInt32() ;
			itemInfo = new PackItemInfo();
			itemInfo.Read(br);
		}
	}

}
