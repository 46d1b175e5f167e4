/*
 * Carries one 16-bit value, uiNum, written and read as two little-endian bytes so both sides agree
 * on the body layout.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GAddArenaTimes : CBaseMsg 
    {
		public C2GAddArenaTimes(){}
        
        public ushort  				uiNum;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiNum);

        }
        public override void Read(BinaryReader br)
        {
            uiNum = br.ReadUInt16();

        }
    }
}
