/*
 * Sends two lists of Achieve entries, achieveList then goalList, each framed by its own 16-bit
 * count. The layout is count, entries, count, entries, and Read follows it exactly.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CSendAchieveList : CBaseMsg 
    {
		public G2CSendAchieveList(){}
        
        public AchieveList  		achieveList = new AchieveList();   
        public AchieveList  		goalList = new AchieveList();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write((UInt16)achieveList.Count);
            for (int i = 0; i < achieveList.Count; ++i)
            {
                achieveList[i].Write(bw);
            }
            bw.Write((UInt16)goalList.Count);
            for (int i = 0; i < goalList.Count; ++i)
            {
                goalList[i].Write(bw);
            }

        }
        /// <summary>
        /// Both lists are appended to the instances created at construction, so Read expects a
        /// fresh object.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            UInt16 achieveListCount = br.ReadUInt16();
            for (int i = 0; i < achieveListCount; ++i)
            {
                Achieve tmp = new Achieve();
                tmp.Read(br);
                achieveList.Add(tmp);
            }
            // The second count can be reached only after every achieveList entry has been read,
            // because nothing else marks where the first list ends.
            UInt16 goalListCount = br.ReadUInt16();
            for (int i = 0; i < goalListCount; ++i)
            {
                Achieve tmp = new Achieve();
                tmp.Read(br);
                goalList.Add(tmp);
            }

        }
    }
}
