using System.IO;
using Network;

namespace Protocol {
// 伙伴技能升级结果
public class G2CSkillUpPartnerResult: CBaseMsg {
	 public uint uiResult; // 升级结果，参考GE_PARTNER_SKILL_UP_RESULT定义
	 public uint uiSkillId; // 技能编号
	 public uint uiNextSkillId; // 下级技能编号
	public G2CSkillUpPartnerResult(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
		bw.Write(uiSkillId);
		bw.Write(uiNextSkillId);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadUInt32();
		uiSkillId = br.ReadUInt32();
		uiNextSkillId = br.ReadUInt32();
	}

};
}

namespace Protocol {
// 伙伴信息
public class G2CPartnerInfo: CBaseMsg {
	 public PartnerMsgInfoVec vecPartnerList = new PartnerMsgInfoVec(); // 伙伴列表
	public G2CPartnerInfo(){}

	override public void Write(BinaryWriter bw){
		bw.Write((ushort)vecPartnerList.Count);
		for (int i=0;i<vecPartnerList.Count;++i){
			vecPartnerList[i].Write(bw);
		}
	}
	
	override public void Read(BinaryReader br){
		ushort vecPartnerListCount = br.ReadUInt16();
		for (ushort i=0;i<vecPartnerListCount;++i){
			PartnerMsgInfo tPartnerMsgInfo = new PartnerMsgInfo();
			tPartnerMsgInfo.Read(br);
			vecPartnerList.Add(tPartnerMsgInfo);
		};
	}

};
}

namespace Protocol {
// 添加新成员
public class G2CAddNewPartner: CBaseMsg {
	 public uint uiPartnerId; // 伙伴Id
	public G2CAddNewPartner(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiPartnerId);
	}
	
	override public void Read(BinaryReader br){
		uiPartnerId = br.ReadUInt32();
	}

};
}

namespace Protocol {
// 伙伴信息更新
public class G2CUpdatePartner: CBaseMsg {
	 public PartnerMsgInfo sPartnerInfo = new PartnerMsgInfo(); // 伙伴信息
	public G2CUpdatePartner(){}

	override public void Write(BinaryWriter bw){
		sPartnerInfo.Write(bw);
	}
	
	override public void Read(BinaryReader br){
		sPartnerInfo = new PartnerMsgInfo();
		sPartnerInfo.Read(br);
	}

};
}

namespace Protocol {
// 已开采矿
public class G2CMineInfo: CBaseMsg {
	public int iMaxPlunder; //今日最大掠夺次数
	 public int iLeftPlunder; // 今日剩余掠夺次数
	public int iMaxMine; //最大可开采数
	public int iCurMine; //当前已开采数
	 public int iSearchCostGold; // 搜寻一次所需金币
	 public OccupyMineList vecOccupyMine = new OccupyMineList(); // 已开采列表
	public G2CMineInfo(){}

	override public void Write(BinaryWriter bw){
		bw.Write(iMaxPlunder);
		bw.Write(iLeftPlunder);
		bw.Write(iMaxMine);
		bw.Write(iCurMine);
		bw.Write(iSearchCostGold);
		bw.Write((ushort)vecOccupyMine.Count);
		for (int i=0;i<vecOccupyMine.Count;++i){
			vecOccupyMine[i].Write(bw);
		}
	}
	
	override public void Read(BinaryReader br){
		iMaxPlunder = br.ReadInt32();
		iLeftPlunder = br.ReadInt32();
		iMaxMine = br.ReadInt32();
		iCurMine = br.ReadInt32();
		iSearchCostGold = br.ReadInt32();
		ushort vecOccupyMineCount = br.ReadUInt16();
		for (ushort i=0;i<vecOccupyMineCount;++i){
			OccupyMineData tOccupyMineData = new OccupyMineData();
			tOccupyMineData.Read(br);
			vecOccupyMine.Add(tOccupyMineData);
		};
	}

};
}

namespace Protocol {
// 派出探险小队
public class C2GDoExploit: CBaseMsg {
	 public int iType; // 类型
	 public int iSubType; // 子类型
	public UInt64Array ivecHelperList = new UInt64Array(); // 被雇佣的佣兵列表
	public C2GDoExploit(){}

	override public void Write(BinaryWriter bw){
		bw.Write(iType);
		bw.Write(iSubType);
		bw.Write((ushort)ivecHelperList.Count);
		for (int i=0;i<ivecHelperList.Count;++i){
			ivecHelperList[i].Write(bw);
		}
	}
	
	override public void Read(BinaryReader br){
		iType = br.ReadInt32();
		iSubType = br.ReadInt32();
		ushort ivecHelperListCount = br.ReadUInt16();
		for (ushort i=0;i<ivecHelperListCount;++i){
			UInt64Type tUInt64Type = new UInt64Type();
			tUInt64Type.Read(br);
			ivecHelperList.Add(tUInt64Type);
		};
	}

};
}

namespace Protocol {
// 派出探险小队响应
public class G2CDoExploit: CBaseMsg {
	 public short uiResult; // 结果
	public G2CDoExploit(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadInt16();
	}

};
}

namespace Protocol {
// 搜寻掠夺目标
public class G2CSearchPlunder: CBaseMsg {
	 public short uiResult; // 0-成功 1-失败
	 public int iEnemyLevel; // 敌方等级
	 public short iEnemyCareer; // 敌方职业
	 public int iMoney; // 大概获得的金币
	 public short iMineType; // 资源类型
	 public short iMineSubType; // 资源子类型
	 public ulong iEnemyPlayerID; // 敌方PlayerID
	 public short iEnemyMineIndex; // 资源小标
	public G2CSearchPlunder(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
		bw.Write(iEnemyLevel);
		bw.Write(iEnemyCareer);
		bw.Write(iMoney);
		bw.Write(iMineType);
		bw.Write(iMineSubType);
		bw.Write(iEnemyPlayerID);
		bw.Write(iEnemyMineIndex);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadInt16();
		iEnemyLevel = br.ReadInt32();
		iEnemyCareer = br.ReadInt16();
		iMoney = br.ReadInt32();
		iMineType = br.ReadInt16();
		iMineSubType = br.ReadInt16();
		iEnemyPlayerID = br.ReadUInt64();
		iEnemyMineIndex = br.ReadInt16();
	}

};
}

namespace Protocol {
// 开始掠夺
public class C2GDoPlunder: CBaseMsg {
	 public ulong iEnemyPlayerID; // 对手玩家ID
	 public short iEnemyMineIndex; // 对手资源索引
	public C2GDoPlunder(){}

	override public void Write(BinaryWriter bw){
		bw.Write(iEnemyPlayerID);
		bw.Write(iEnemyMineIndex);
	}
	
	override public void Read(BinaryReader br){
		iEnemyPlayerID = br.ReadUInt64();
		iEnemyMineIndex = br.ReadInt16();
	}

};
}

namespace Protocol {
// 掠夺开启响应
public class G2CDoPlunder: CBaseMsg {
	 public short uiResult; // 0-开始倒计时  1-可掠夺数不足
	public G2CDoPlunder(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadInt16();
	}

};
}

namespace Protocol {
// 获取被掠夺信息
public class G2CGetBeingPlunderedInfo: CBaseMsg {
	 public BeingPlunderedInfoList vecBeingPlunderedInfo = new BeingPlunderedInfoList(); // 被掠夺信息数组
	public G2CGetBeingPlunderedInfo(){}

	override public void Write(BinaryWriter bw){
		bw.Write((ushort)vecBeingPlunderedInfo.Count);
		for (int i=0;i<vecBeingPlunderedInfo.Count;++i){
			vecBeingPlunderedInfo[i].Write(bw);
		}
	}
	
	override public void Read(BinaryReader br){
		ushort vecBeingPlunderedInfoCount = br.ReadUInt16();
		for (ushort i=0;i<vecBeingPlunderedInfoCount;++i){
			BeingPlunderedInfo tBeingPlunderedInfo = new BeingPlunderedInfo();
			tBeingPlunderedInfo.Read(br);
			vecBeingPlunderedInfo.Add(tBeingPlunderedInfo);
		};
	}

};
}

namespace Protocol {
// 通知被掠夺信息
public class G2CNotifyBeingPlundered: CBaseMsg {
	 public BeingPlunderedInfo Info = new BeingPlunderedInfo(); // 被掠夺信息
	public G2CNotifyBeingPlundered(){}

	override public void Write(BinaryWriter bw){
		Info.Write(bw);
	}
	
	override public void Read(BinaryReader br){
		Info = new BeingPlunderedInfo();
		Info.Read(br);
	}

};
}

namespace Protocol {
// 矿点PVP开始
public class G2CNotifyMineFight: CBaseMsg {
	 public uint uiResult; // 0-成功，1-失败
	 public ulong uiOtherAccountID; // 被掠夺者accountID
	 public ulong uiOtherPlayerID; // 被掠夺者playerID
	 public ProtocolGarrisonInfoList vecGarrisonInfo = new ProtocolGarrisonInfoList(); // 敌人驻防信息（只有被掠夺者需要用到）
	 public long iCapacity; // 敌人容量（掠夺者用到）
	public G2CNotifyMineFight(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
		bw.Write(uiOtherAccountID);
		bw.Write(uiOtherPlayerID);
		bw.Write((ushort)vecGarrisonInfo.Count);
		for (int i=0;i<vecGarrisonInfo.Count;++i){
			vecGarrisonInfo[i].Write(bw);
		}
		bw.Write(iCapacity);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadUInt32();
		uiOtherAccountID = br.ReadUInt64();
		uiOtherPlayerID = br.ReadUInt64();
		ushort vecGarrisonInfoCount = br.ReadUInt16();
		for (ushort i=0;i<vecGarrisonInfoCount;++i){
			ProtocolGarrisonInfo tProtocolGarrisonInfo = new ProtocolGarrisonInfo();
			tProtocolGarrisonInfo.Read(br);
			vecGarrisonInfo.Add(tProtocolGarrisonInfo);
		};
		iCapacity = br.ReadInt64();
	}

};
}

namespace Protocol {
// 显示获得物品
public class C2GShowReward: CBaseMsg {
	 public uint uiType; // 来源：EM_ADD_WAY_CONTENT
	 public ShowRewardVec rewards = new ShowRewardVec(); // 内容
	 public string strParam; // 备用参数
	public C2GShowReward(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiType);
		bw.Write((ushort)rewards.Count);
		for (int i=0;i<rewards.Count;++i){
			rewards[i].Write(bw);
		}
		Network.Utility.Write(strParam, bw, false);
	}
	
	override public void Read(BinaryReader br){
		uiType = br.ReadUInt32();
		ushort rewardsCount = br.ReadUInt16();
		for (ushort i=0;i<rewardsCount;++i){
			ShowReward tShowReward = new ShowReward();
			tShowReward.Read(br);
			rewards.Add(tShowReward);
		};
		strParam = Network.Utility.ReadString(br, false);
	}

};
}

namespace Protocol {
// 请求游戏服务器列表
public class C2LRequestGameList: CBaseMsg {
	 public ushort uiPlatID; // 渠道ID
	public C2LRequestGameList(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiPlatID);
	}
	
	override public void Read(BinaryReader br){
		uiPlatID = br.ReadUInt16();
	}

};
}

namespace Protocol {
// 服务器Ip和端口
public class ServerAddressInfo: CBaseMsg {
	 public string szIp; // 服务器IP地址
	 public ushort uiPort; // 服务器端口
	 public uint uiServerId; // 服务器ID
	 public string szServerName; // 服务器名称
	public ServerAddressInfo(){}

	override public void Write(BinaryWriter bw){
		Network.Utility.Write(szIp, bw, false);
		bw.Write(uiPort);
		bw.Write(uiServerId);
		Network.Utility.Write(szServerName, bw, false);
	}
	
	override public void Read(BinaryReader br){
		szIp = Network.Utility.ReadString(br, false);
		uiPort = br.ReadUInt16();
		uiServerId = br.ReadUInt32();
		szServerName = Network.Utility.ReadString(br, false);
	}

}; //endof class
}

namespace Protocol {
public class ServerAddressList: System.Collections.Generic.List<ServerAddressInfo> {
	public ServerAddressList(){}
} //endof class
}

namespace Protocol {
// 创建账户
public class C2LAccountCreate: CBaseMsg {
	 public string szName; // 账户名称
	 public string szPassword;
	public C2LAccountCreate(){}

	override public void Write(BinaryWriter bw){
		Network.Utility.Write(szName, bw, false);
		Network.Utility.Write(szPassword, bw, false);
	}
	
	override public void Read(BinaryReader br){
		szName = Network.Utility.ReadString(br, false);
		szPassword = Network.Utility.ReadString(br, false);
	}

};
}

namespace Protocol {
// 创建账户回复
public class L2CAccountCreateResult: CBaseMsg {
	 public short uiResult; // 结果
	public L2CAccountCreateResult(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadInt16();
	}

};
}

namespace Protocol {
// 登录账户
public class C2LAccountLogin: CBaseMsg {
	 public ushort uiPlatId; // 平台ID
	 public string szUuid; // uuid
	 public uint uiServerId; // 服务器Id
	public C2LAccountLogin(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiPlatId);
		Network.Utility.Write(szUuid, bw, false);
		bw.Write(uiServerId);
	}
	
	override public void Read(BinaryReader br){
		uiPlatId = br.ReadUInt16();
		szUuid = Network.Utility.ReadString(br, false);
		uiServerId = br.ReadUInt32();
	}

};
}

namespace Protocol {
// 登录账户回复
public class L2CAccountLoginResult: CBaseMsg {
	 public short uiResult; // 结果
	 public ulong uiAccountId; // 账户ID
	public L2CAccountLoginResult(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
		bw.Write(uiAccountId);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadInt16();
		uiAccountId = br.ReadUInt64();
	}

};
}

namespace Protocol {
// 请求选服
public class C2LSelectServerInfo: CBaseMsg {
	 public string szIp;
	 public ushort uiPort;
	public C2LSelectServerInfo(){}

	override public void Write(BinaryWriter bw){
		Network.Utility.Write(szIp, bw, false);
		bw.Write(uiPort);
	}
	
	override public void Read(BinaryReader br){
		szIp = Network.Utility.ReadString(br, false);
		uiPort = br.ReadUInt16();
	}

};
}

namespace Protocol {
// 选服回复
public class L2CSelectServerResult: CBaseMsg {
	 public short uiResult; // 结果
	 public string szIp;
	 public ushort uiPort;
	 public ulong uiAccountId; // 账户ID
	public L2CSelectServerResult(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
		Network.Utility.Write(szIp, bw, false);
		bw.Write(uiPort);
		bw.Write(uiAccountId);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadInt16();
		szIp = Network.Utility.ReadString(br, false);
		uiPort = br.ReadUInt16();
		uiAccountId = br.ReadUInt64();
	}

};
}

namespace Protocol {
// 服务器信息回复
public class L2CAckGameList: CBaseMsg {
	 public ServerAddressList gameServerList = new ServerAddressList(); // 服务器信息
	public L2CAckGameList(){}

	override public void Write(BinaryWriter bw){
		bw.Write((ushort)gameServerList.Count);
		for (int i=0;i<gameServerList.Count;++i){
			gameServerList[i].Write(bw);
		}
	}
	
	override public void Read(BinaryReader br){
		ushort gameServerListCount = br.ReadUInt16();
		for (ushort i=0;i<gameServerListCount;++i){
			ServerAddressInfo tServerAddressInfo = new ServerAddressInfo();
			tServerAddressInfo.Read(br);
			gameServerList.Add(tServerAddressInfo);
		};
	}

};
}

namespace Protocol {
// 游客登录账户
public class C2LGuestLogin: CBaseMsg {
	 public string szName; // 账户名称
	 public string szPassword; // 账户密码
	 public uint uiServerId; // 服务器Id
	public C2LGuestLogin(){}

	override public void Write(BinaryWriter bw){
		Network.Utility.Write(szName, bw, false);
		Network.Utility.Write(szPassword, bw, false);
		bw.Write(uiServerId);
	}
	
	override public void Read(BinaryReader br){
		szName = Network.Utility.ReadString(br, false);
		szPassword = Network.Utility.ReadString(br, false);
		uiServerId = br.ReadUInt32();
	}

};
}

namespace Protocol {
// 游客登录账户回复
public class L2CGuestLoginResult: CBaseMsg {
	 public short uiResult; // 结果
	 public ulong uiAccountId; // 账户ID
	 public string szUser; // 用户名称
	 public string szPassword; // 用户密码
	 public string szSign; // 用户唯一标识
	 public uint uiTime; // 当前时间
	public L2CGuestLoginResult(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
		bw.Write(uiAccountId);
		Network.Utility.Write(szUser, bw, false);
		Network.Utility.Write(szPassword, bw, false);
		Network.Utility.Write(szSign, bw, false);
		bw.Write(uiTime);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadInt16();
		uiAccountId = br.ReadUInt64();
		szUser = Network.Utility.ReadString(br, false);
		szPassword = Network.Utility.ReadString(br, false);
		szSign = Network.Utility.ReadString(br, false);
		uiTime = br.ReadUInt32();
	}

};
}

namespace Protocol {
// 客户端检查结果
public class L2CClientCheckResult: CBaseMsg {
	 public ushort uiResult; // 结果
	public L2CClientCheckResult(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadUInt16();
	}

};
}

namespace Protocol {
// 版本请求
public class C2LVersionId: CBaseMsg {
	 public ushort ExpansionSetId; // 扩展版本
	 public ushort MainId; // 主版本
	public C2LVersionId(){}

	override public void Write(BinaryWriter bw){
		bw.Write(ExpansionSetId);
		bw.Write(MainId);
	}
	
	override public void Read(BinaryReader br){
		ExpansionSetId = br.ReadUInt16();
		MainId = br.ReadUInt16();
	}

};
}

namespace Protocol {
// 版本检查结果
public class L2CCheckVersionResult: CBaseMsg {
	 public byte uiResult; // 0-成功；1-失败
	public L2CCheckVersionResult(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadByte();
	}

};
}

namespace Protocol {
public class C2PLogin: CBaseMsg {
	 public ulong uiPid; // 玩家的唯一PID
	public C2PLogin(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiPid);
	}
	
	override public void Read(BinaryReader br){
		uiPid = br.ReadUInt64();
	}

}; //endof class
}

namespace Protocol {
// 玩家对战数据
public class P2CFightData: CBaseMsg {
	//玩家列表
	 public RealTimePVPDataVec sRealTimePVPDataVec = new RealTimePVPDataVec();
	public P2CFightData(){}

	override public void Write(BinaryWriter bw){
		bw.Write((ushort)sRealTimePVPDataVec.Count);
		for (int i=0;i<sRealTimePVPDataVec.Count;++i){
			sRealTimePVPDataVec[i].Write(bw);
		}
	}
	
	override public void Read(BinaryReader br){
		ushort sRealTimePVPDataVecCount = br.ReadUInt16();
		for (ushort i=0;i<sRealTimePVPDataVecCount;++i){
			RealTimePVPData tRealTimePVPData = new RealTimePVPData();
			tRealTimePVPData.Read(br);
			sRealTimePVPDataVec.Add(tRealTimePVPData);
		};
	}

}; //endof class
}

namespace Protocol {
// 客户端进度
public class C2PLodingProgress: CBaseMsg {
	 public byte uiProgress; // 进度：1-100
	public C2PLodingProgress(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiProgress);
	}
	
	override public void Read(BinaryReader br){
		uiProgress = br.ReadByte();
	}

}; //endof class
}

namespace Protocol {
// 对战全部玩家的进度
public class P2CLodingProgress: CBaseMsg {
	 public ulong uiPid; // 玩家的唯一PID
	 public byte uiProgress; // 进度
	public P2CLodingProgress(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiPid);
		bw.Write(uiProgress);
	}
	
	override public void Read(BinaryReader br){
		uiPid = br.ReadUInt64();
		uiProgress = br.ReadByte();
	}

}; //endof class
}

namespace Protocol {
public class G2CErrorResult: CBaseMsg {
	 public ushort uiResult;
	public G2CErrorResult(){}

	override public void Write(BinaryWriter bw){
		bw.Write(uiResult);
	}
	
	override public void Read(BinaryReader br){
		uiResult = br.ReadUInt16();
	}

}; //endof class
}

namespace Protocol {
public class TrebleValue: CBaseMsg {
	public uint v1;
	public uint v2;
	public uint v3;
	public TrebleValue(){}

	override public void Write(BinaryWriter bw){
		bw.Write(v1);
		bw.Write(v2);
		bw.Write(v3);
	}
	
	override public void Read(BinaryReader br){
		v1 = br.ReadUInt32();
		v2 = br.ReadUInt32();
		v3 = br.ReadUInt32();
	}

}; //endof class
}

namespace Protocol {
public class DoubleValue: CBaseMsg {
	public uint first;
	public uint secend;
	public DoubleValue(){}

	override public void Write(BinaryWriter bw){
		bw.Write(first);
		bw.Write(secend);
	}
	
	override public void Read(BinaryReader br){
		first = br.ReadUInt32();
		secend = br.ReadUInt32();
	}

}; //endof class
}

namespace Protocol {
public class DoubleValueVec: System.Collections.Generic.List<DoubleValue> {
	public DoubleValueVec(){}
} //endof class
}

namespace Protocol {
public class TrebleValueVec: System.Collections.Generic.List<TrebleValue> {
	public TrebleValueVec(){}
} //endof class
}

namespace Protocol {
public class ItemPair: CBaseMsg {
	public uint id;
	public uint count;

	public ItemPair()
	{}
	override public void Write(BinaryWriter bw)
	{
		bw.Write(id);
		bw.Write(count);
	}
	
	override public void Read(BinaryReader br)
	{
		id = br.ReadUInt32();
		count = br.ReadUInt32();
	}

}; //endof class
}

namespace Protocol {
public class ItemPairVec: System.Collections.Generic.List<ItemPair> {
	public ItemPairVec(){}
} //endof class
}

namespace Protocol {
// 账户信息
public class AccountInfo: CBaseMsg {
	//账户ID
	public uint uiAccountId;
	//账户名
	public string szUser;
	//账户密码
	public string szPwd;

	public AccountInfo()
	{}
	override public void Write(BinaryWriter bw)
	{
		bw.Write(uiAccountId);
		Network.Utility.Write(szUser, bw, false);
		Network.Utility.Write(szPwd, bw, false);
	}
	
	override public void Read(BinaryReader br)
	{
		uiAccountId = br.ReadUInt32();
		szUser = Network.Utility.ReadString(br, false);
		szPwd = Network.Utility.ReadString(br, false);
	}

};
}

namespace Protocol {
// 空包，用于需要协议包简要定义的位置
public class NullStruct: CBaseMsg {
	public ushort uiToken;

	public NullStruct()
	{}
	override public void Write(BinaryWriter bw)
	{
		bw.Write(uiToken);
	}
	
	override public void Read(BinaryReader br)
	{
		uiToken = br.ReadUInt16();
	}

};
}

namespace Protocol {
public class SessionInfo: CBaseMsg {
	public uint uiSessionId;
	public string szIp;
	public ushort uiPort;

	public SessionInfo()
	{}
	override public void Write(BinaryWriter bw)
	{
		bw.Write(uiSessionId);
		Network.Utility.Write(szIp, bw, false);
		bw.Write(uiPort);
	}
	
	override public void Read(BinaryReader br)
	{
		uiSessionId = br.ReadUInt32();
		szIp = Network.Utility.ReadString(br, false);
		uiPort = br.ReadUInt16();
	}

};
}

namespace Protocol {
public class ServerTypeInfo: CBaseMsg {
	 public ushort uiServerType;
	public uint uiSessionId;
	public string szIp;
	public ushort uiPort;
	public uint uiServerId; //服务器Id

	public ServerTypeInfo()
	{}
	override public void Write(BinaryWriter bw)
	{
		bw.Write(uiServerType);
		bw.Write(uiSessionId);
		Network.Utility.Write(szIp, bw, false);
		bw.Write(uiPort);
		bw.Write(uiServerId);
	}
	
	override public void Read(BinaryReader br)
	{
		uiServerType = br.ReadUInt16();
		uiSessionId = br.ReadUInt32();
		szIp = Network.Utility.ReadString(br, false);
		uiPort = br.ReadUInt16();
		uiServerId = br.ReadUInt32();
	}

};
}

namespace Protocol {
public class Avatar: CBaseMsg {
	public ulong uiAccountId; //账户ID
	public ulong uiPlayerId; //角色ID
	public ushort uiPlayerLevel; //玩家等级
	public uint uiPlayerJob; //玩家职业
	public uint uiWeaponId;
	public uint uiClothesId;
	public string strPlayerName; //角色名字

	public Avatar()
	{}
	override public void Write(BinaryWriter bw)
	{
		bw.Write(uiAccountId);
		bw.Write(uiPlayerId);
		bw.Write(uiPlayerLevel);
		bw.Write(uiPlayerJob);
		bw.Write(uiWeaponId);
		bw.Write(uiClothesId);
		Network.Utility.Write(strPlayerName, bw, false);
	}
	
	override public void Read(BinaryReader br)
	{
		uiAccountId = br.ReadUInt64();
		uiPlayerId = br.ReadUInt64();
		uiPlayerLevel = br.ReadUInt16();
		uiPlayerJob = br.ReadUInt32();
		uiWeaponId = br.ReadUInt32();
		uiClothesId = br.ReadUInt32();
		strPlayerName = Network.Utility.ReadString(br, false);
	}

}; //endof class
}

namespace Protocol {
public class AvatarList: System.Collections.Generic.List<Avatar> {
	public AvatarList(){}
} //endof class
}

namespace Protocol {
// 单个byte字段的结构
public class ByteType: CBaseMsg {
	//表示byte值的字段
	public sbyte bByteValue;

	public ByteType()
	{}
	override public void Write(BinaryWriter bw)
	{
		bw.Write(bByteValue);
	}
	
	override public void Read(BinaryReader br)
	{
		bByteValue = br.ReadSByte();
	}

};
}

namespace Protocol {
// byte数组或者说string的定义
public class ByteArray: System.Collections.Generic.List<ByteType> {
	public ByteArray(){}
} //endof class
}
