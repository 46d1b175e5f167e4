/*
 * Carries one 64-bit uiAccountId as an eight-byte body, and Read must use the same width that
 * Write emits.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GDisconnectBack : CBaseMsg 
    {
		public C2GDisconnectBack(){}
        
        public ulong  uiAccountId;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAccountId);

        }
        public override void Read(BinaryReader br)
        {
            uiAccountId = br.ReadUInt64();

        }
    }
}
