/*
 * Carries a single 32-bit uiQuestID as a four-byte body, written with the uint overload and read
 * by ReadUInt32.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CNotifyFinishQuest : CBaseMsg 
    {
		public G2CNotifyFinishQuest(){}
        
        public uint  				uiQuestID;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiQuestID);

        }
        public override void Read(BinaryReader br)
        {
            uiQuestID = br.ReadUInt32();

        }
    }
}
