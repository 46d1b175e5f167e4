/*
 * Serializes a battle award notice: a UInt32 map ID, a UInt16 item count, then each PackItemInfo
 * in list order, with Read mirroring Write field for field.
 */
using System;
using Network;
using System.IO;

namespace Protocol
{
	/*
	// G2C	通知战斗奖励的结果
	*/
	public class  G2CNotifyBattleAwardItem : CBaseMsg	
	{
		public UInt32 uiBattleMapID;	//地图ID
		public PackItemInfoVec sItemInfoVec = new PackItemInfoVec();	//发送奖励数据
		public G2CNotifyBattleAwardItem(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiBattleMapID);
			bw.Write((UInt16)sItemInfoVec.Count);
			for (int i = 0; i < sItemInfoVec.Count; i++){
				sItemInfoVec[i].Write(bw);
			}
		}
		public override void Read(System.IO.BinaryReader br)
		{
			uiBattleMapID = br.ReadUInt32() ;
			UInt16 count = br.ReadUInt16();
			// Read appends to the existing list, so it expects a freshly constructed message.
			for (UInt16 i = 0; i < count; i++){
				PackItemInfo tmpval = new PackItemInfo();
				tmpval.Read(br);
				sItemInfoVec.Add(tmpval);
			}
		}
	}

}
