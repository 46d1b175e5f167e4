/*
 * Returns two 16-bit values, uiResult then uiMailType, as a four-byte body that Read restores in
 * the same order Write emits them.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CAckReadAllMails : CBaseMsg 
    {
		public G2CAckReadAllMails(){}
        
        public ushort  				uiResult;   
        public ushort  				uiMailType;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiMailType);

        }
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiMailType = br.ReadUInt16();

        }
    }
}
