/*
 * Carries a single 32-bit uiPackIndex as a four-byte body, written with the uint overload and read
 * back by ReadUInt32.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GSelectServedPartnerId : CBaseMsg 
    {
		public C2GSelectServedPartnerId(){}
        
        public uint  				uiPackIndex;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiPackIndex);

        }
        public override void Read(BinaryReader br)
        {
            uiPackIndex = br.ReadUInt32();

        }
    }
}
