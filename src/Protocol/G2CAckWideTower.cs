/*
 * Returns two 16-bit values, uiResult and uiWideCount, then a list of CBattleData. The four-byte
 * header is followed by a 16-bit count and each element's own encoding.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CAckWideTower : CBaseMsg 
    {
		public G2CAckWideTower(){}
        
        public ushort  				uiResult;   
        public ushort  				uiWideCount;   
        public CBattleDataVec  		uiDataVec = new CBattleDataVec();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiWideCount);
            bw.Write((UInt16)uiDataVec.Count);
            for (int i = 0; i < uiDataVec.Count; ++i)
            {
                uiDataVec[i].Write(bw);
            }

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance; with
        /// zero entries it reads six bytes in all.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiWideCount = br.ReadUInt16();
            UInt16 uiDataVecCount = br.ReadUInt16();
            for (int i = 0; i < uiDataVecCount; ++i)
            {
                CBattleData tmp = new CBattleData();
                tmp.Read(br);
                uiDataVec.Add(tmp);
            }

        }
    }
}
