/*
 * Carries one 16-bit uiMailType as a two-byte body, with Read using ReadUInt16 to match the ushort
 * overload of Write.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GReqReadAllMails : CBaseMsg 
    {
		public C2GReqReadAllMails(){}
        
        public ushort  				uiMailType;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiMailType);

        }
        public override void Read(BinaryReader br)
        {
            uiMailType = br.ReadUInt16();

        }
    }
}
