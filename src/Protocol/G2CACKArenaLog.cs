/*
 * Returns a 32-bit uiResult followed by a list of CArenaLogInfo entries. The list is a 16-bit
 * count and then each entry's own encoding, so an empty list adds only two bytes.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CACKArenaLog : CBaseMsg 
    {
		public G2CACKArenaLog(){}
        
        public uint  				uiResult;   
        public CArenaLogInfoList  	logList = new CArenaLogInfoList();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write((UInt16)logList.Count);
            for (int i = 0; i < logList.Count; ++i)
            {
                logList[i].Write(bw);
            }

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt32();
            UInt16 logListCount = br.ReadUInt16();
            for (int i = 0; i < logListCount; ++i)
            {
                CArenaLogInfo tmp = new CArenaLogInfo();
                tmp.Read(br);
                logList.Add(tmp);
            }

        }
    }
}
