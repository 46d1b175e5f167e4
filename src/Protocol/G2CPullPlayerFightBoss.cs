/*
 * Returns a list of PlayerBriefInfo entries and nothing else: a 16-bit count followed by each
 * entry's own encoding, so an empty list is two zero bytes.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CPullPlayerFightBoss : CBaseMsg 
    {
		public G2CPullPlayerFightBoss(){}
        
        public PlayerBriefInfoList  	vecProperPlayer = new PlayerBriefInfoList();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write((UInt16)vecProperPlayer.Count);
            for (int i = 0; i < vecProperPlayer.Count; ++i)
            {
                vecProperPlayer[i].Write(bw);
            }

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            UInt16 vecProperPlayerCount = br.ReadUInt16();
            for (int i = 0; i < vecProperPlayerCount; ++i)
            {
                PlayerBriefInfo tmp = new PlayerBriefInfo();
                tmp.Read(br);
                vecProperPlayer.Add(tmp);
            }

        }
    }
}
