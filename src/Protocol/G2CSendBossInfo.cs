/*
 * Sends a list of BossInfo entries as its whole body: a 16-bit count followed by each entry's own
 * encoding.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CSendBossInfo : CBaseMsg 
    {
		public G2CSendBossInfo(){}
        
        public BossInfoList  		aBossList = new BossInfoList();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write((UInt16)aBossList.Count);
            for (int i = 0; i < aBossList.Count; ++i)
            {
                aBossList[i].Write(bw);
            }

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            UInt16 aBossListCount = br.ReadUInt16();
            for (int i = 0; i < aBossListCount; ++i)
            {
                BossInfo tmp = new BossInfo();
                tmp.Read(br);
                aBossList.Add(tmp);
            }

        }
    }
}
