/*
 * Sends a 64-bit uiMailId followed by a 16-bit uiMailType in a ten-byte body; Read must take the
 * eight-byte id first to stay aligned.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GReqReadMail : CBaseMsg 
    {
		public C2GReqReadMail(){}
        
        public ulong  				uiMailId;   
        public ushort  				uiMailType;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiMailId);
            bw.Write(uiMailType);

        }
        public override void Read(BinaryReader br)
        {
            uiMailId = br.ReadUInt64();
            uiMailType = br.ReadUInt16();

        }
    }
}
