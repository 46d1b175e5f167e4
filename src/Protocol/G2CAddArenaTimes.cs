/*
 * Carries a single 32-bit uiResult, so the body is four bytes, written with the uint overload and
 * read by ReadUInt32.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CAddArenaTimes : CBaseMsg 
    {
		public G2CAddArenaTimes(){}
        
        public uint  				uiResult;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);

        }
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt32();

        }
    }
}
