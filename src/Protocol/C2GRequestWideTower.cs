/*
 * Sends a 32-bit uiTowerNum followed by a list of CBattleData. The list is framed by a 16-bit
 * count and then each element's own Write, so Read takes uiTowerNum and the count before it starts
 * looping.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GRequestWideTower : CBaseMsg 
    {
		public C2GRequestWideTower(){}
        
        public uint  				uiTowerNum;   
        public CBattleDataVec  		uiDataVec = new CBattleDataVec();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiTowerNum);
            bw.Write((UInt16)uiDataVec.Count);
            for (int i = 0; i < uiDataVec.Count; ++i)
            {
                uiDataVec[i].Write(bw);
            }

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance; a zero
        /// count leaves the list empty after six bytes.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            uiTowerNum = br.ReadUInt32();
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
