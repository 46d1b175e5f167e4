/*
 * Carries one 16-bit uiResult; the body is two bytes, written by the ushort overload and read back
 * by ReadUInt16.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CUploadingAdrlstResult : CBaseMsg 
    {
		public G2CUploadingAdrlstResult(){}
        
        public ushort  				uiResult;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);

        }
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();

        }
    }
}
