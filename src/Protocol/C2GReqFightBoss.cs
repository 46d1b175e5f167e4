/*
 * Carries one 32-bit uiBossGuid, so the body is four bytes that Write emits and Read takes back in
 * one call.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GReqFightBoss : CBaseMsg 
    {
		public C2GReqFightBoss(){}
        
        public uint  				uiBossGuid;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiBossGuid);

        }
        public override void Read(BinaryReader br)
        {
            uiBossGuid = br.ReadUInt32();

        }
    }
}
