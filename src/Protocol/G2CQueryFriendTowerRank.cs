/*
 * Returns three 16-bit values, uiResult, uiStart and uiEnd, then a list of TowerInfo entries. The
 * six-byte header is followed by a 16-bit count and each entry's own encoding, and Read mirrors
 * that sequence.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CQueryFriendTowerRank : CBaseMsg 
    {
		public G2CQueryFriendTowerRank(){}
        
        public ushort  				uiResult;   
        public ushort  				uiStart;   
        public ushort  				uiEnd;   
        public TowerInfoList  		infoList = new TowerInfoList();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiStart);
            bw.Write(uiEnd);
            bw.Write((UInt16)infoList.Count);
            for (int i = 0; i < infoList.Count; ++i)
            {
                infoList[i].Write(bw);
            }

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiStart = br.ReadUInt16();
            uiEnd = br.ReadUInt16();
            UInt16 infoListCount = br.ReadUInt16();
            for (int i = 0; i < infoListCount; ++i)
            {
                TowerInfo tmp = new TowerInfo();
                tmp.Read(br);
                infoList.Add(tmp);
            }

        }
    }
}
