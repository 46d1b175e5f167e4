/*
 * Returns a 16-bit uiResult followed by a 32-bit uiQuestID in a six-byte body; because the widths
 * differ, Read must keep this exact order to stay aligned.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CAckDeliveryQuestResult : CBaseMsg 
    {
		public G2CAckDeliveryQuestResult(){}
        
        public ushort  				uiResult;   
        public uint  				uiQuestID;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiQuestID);

        }
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiQuestID = br.ReadUInt32();

        }
    }
}
