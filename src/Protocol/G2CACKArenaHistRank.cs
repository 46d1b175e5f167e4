/*
 * Returns three 32-bit values, uiCurRank, uiLastRank and uiAward, in a fixed twelve-byte body.
 * Read takes them in exactly the order Write emits, so reordering either side shifts every field.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CACKArenaHistRank : CBaseMsg 
    {
		public G2CACKArenaHistRank(){}
        
        public uint  				uiCurRank;   
        public uint  				uiLastRank;   
        public uint  				uiAward;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiCurRank);
            bw.Write(uiLastRank);
            bw.Write(uiAward);

        }
        public override void Read(BinaryReader br)
        {
            uiCurRank = br.ReadUInt32();
            uiLastRank = br.ReadUInt32();
            uiAward = br.ReadUInt32();

        }
    }
}
