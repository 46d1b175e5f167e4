/*
 * Carries a single 32-bit value, uiAuthCode, so the body is exactly four bytes, emitted by Write
 * and consumed by Read.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GConfirmAuthCode : CBaseMsg 
    {
		public C2GConfirmAuthCode(){}
        
        public uint  				uiAuthCode;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAuthCode);

        }
        public override void Read(BinaryReader br)
        {
            uiAuthCode = br.ReadUInt32();

        }
    }
}
