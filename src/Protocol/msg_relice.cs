/*
 * Defines the rune info push and the gem inlay upgrade request. Both encode their lists as a
 * UInt16 count followed by each entry's own Write. Both Read methods append decoded entries to the
 * existing list, so they expect a fresh instance.
 */
using System;
using Network;
using System.IO;

namespace Protocol
{
	//如果有符石进入背包  符石信息
	public class G2CSendReliceInfo : CBaseMsg
	{
        public stReliceList			sReliceList	= new stReliceList();		//祝福石的槽位信息
		public G2CSendReliceInfo(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
            // The count prefix tells Read how many stReliceInfo records to consume; an empty list
            // is just two zero bytes.
            bw.Write((UInt16)sReliceList.Count);
            for (int i = 0; i < sReliceList.Count; i++)
            {
                sReliceList[i].Write(bw);
            }
		}

		public override void Read(System.IO.BinaryReader br)
		{
            UInt16 pCount = br.ReadUInt16();
            for (UInt16 i = 0; i < pCount; i++)
            {
                stReliceInfo tmpval = new stReliceInfo();
                tmpval.Read(br);
                sReliceList.Add(tmpval);
            }
		}
	}

    	/*
	//祝福石镶嵌并升级 
	*/
	public class C2GReqUpgradeGem : CBaseMsg
	{
		public UInt32				uiReliceId;       //当前符石ID  
		public UInt16				uiGemHoleType;        //要镶嵌祝福石
		public stGemConsumeList				sGemConsumeList		= new stGemConsumeList	();	//祝福石消耗品
		public C2GReqUpgradeGem(){}

		public override void Write(System.IO.BinaryWriter bw)
		{
			bw.Write((UInt32)uiReliceId);
			// The rune ID and hole type come before the consumable list, a fixed six bytes ahead
			// of the count.
			bw.Write((UInt16)uiGemHoleType);
			bw.Write((UInt16)sGemConsumeList.Count);
			for (int i = 0; i < sGemConsumeList.Count; i++){
				sGemConsumeList[i].Write(bw);
			}
		}

		public override void Read(System.IO.BinaryReader br)
		{
			uiReliceId = br.ReadUInt32() ;
			uiGemHoleType = br.ReadUInt16() ;
			UInt16 count = br.ReadUInt16();
			for (UInt16 i = 0; i < count; i++){
                 stGemConsumeInfo tmpval = new stGemConsumeInfo();
				tmpval.Read(br);
				sGemConsumeList.Add(tmpval);
			}
		}
	}
}
