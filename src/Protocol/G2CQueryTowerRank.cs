/*
 * Returns three 16-bit values and two 32-bit values ahead of a TowerInfo list. The header is
 * fourteen bytes, 2 + 2 + 2 + 4 + 4, followed by a 16-bit count and each entry's own encoding.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CQueryTowerRank : CBaseMsg 
    {
		public G2CQueryTowerRank(){}
        
        public ushort  				uiResult;   
        public ushort  				uiStart;   
        public ushort  				uiEnd;   
        public uint  				uiNum;   
        public uint  				uiTower;   
        public TowerInfoList  		infoList = new TowerInfoList();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiStart);
            bw.Write(uiEnd);
            bw.Write(uiNum);
            bw.Write(uiTower);
            bw.Write((UInt16)infoList.Count);
            for (int i = 0; i < infoList.Count; ++i)
            {
                infoList[i].Write(bw);
            }

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance; the
        /// count sits at body offset 14.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiStart = br.ReadUInt16();
            uiEnd = br.ReadUInt16();
            // uiNum and uiTower switch to four-byte reads here, matching their uint declarations
            // and the overloads Write picks.
            uiNum = br.ReadUInt32();
            uiTower = br.ReadUInt32();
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
