/*
 * Returns a result code, three more 32-bit values and a list of CArenaBasicInfo entries. The fixed
 * header is sixteen bytes (uiResult, uiStart, uiEnd, uiNum), followed by a 16-bit entry count and
 * the entries themselves, and Read mirrors that order.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CACKArenaRank : CBaseMsg 
    {
		public G2CACKArenaRank(){}
        
        public uint  				uiResult;   
        public uint  				uiStart;   
        public uint  				uiEnd;   
        public uint  				uiNum;   
        public CArenaBasicInfoList  	rankList = new CArenaBasicInfoList();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiStart);
            bw.Write(uiEnd);
            bw.Write(uiNum);
            bw.Write((UInt16)rankList.Count);
            for (int i = 0; i < rankList.Count; ++i)
            {
                rankList[i].Write(bw);
            }

        }
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt32();
            uiStart = br.ReadUInt32();
            uiEnd = br.ReadUInt32();
            uiNum = br.ReadUInt32();
            // The count is read only after all four header values, so it sits at body offset 16; a
            // count of 3 runs the loop three times and appends to the list made at construction.
            UInt16 rankListCount = br.ReadUInt16();
            for (int i = 0; i < rankListCount; ++i)
            {
                CArenaBasicInfo tmp = new CArenaBasicInfo();
                tmp.Read(br);
                rankList.Add(tmp);
            }

        }
    }
}
