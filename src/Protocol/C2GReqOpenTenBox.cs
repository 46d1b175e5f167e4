/*
 * Carries a single 16-bit uiOpenBoxType, so the body is two bytes that Read restores with
 * ReadUInt16.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GReqOpenTenBox : CBaseMsg 
    {
		public C2GReqOpenTenBox(){}
        
        public ushort  				uiOpenBoxType;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiOpenBoxType);

        }
        public override void Read(BinaryReader br)
        {
            uiOpenBoxType = br.ReadUInt16();

        }
    }
}
