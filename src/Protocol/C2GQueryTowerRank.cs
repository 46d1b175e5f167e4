/*
 * Sends two 16-bit bounds, uiStart then uiEnd, as a four-byte body that Read restores in the same
 * order Write emits them.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GQueryTowerRank : CBaseMsg 
    {
		public C2GQueryTowerRank(){}
        
        public ushort  				uiStart;   
        public ushort  				uiEnd;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiStart);
            bw.Write(uiEnd);

        }
        public override void Read(BinaryReader br)
        {
            uiStart = br.ReadUInt16();
            uiEnd = br.ReadUInt16();

        }
    }
}
