/*
 * Requests a range with two 32-bit bounds, uiStart then uiEnd, forming an eight-byte body that
 * Read consumes in write order.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GRequestArenaRank : CBaseMsg 
    {
		public C2GRequestArenaRank(){}
        
        public uint  				uiStart;   
        public uint  				uiEnd;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiStart);
            bw.Write(uiEnd);

        }
        public override void Read(BinaryReader br)
        {
            uiStart = br.ReadUInt32();
            uiEnd = br.ReadUInt32();

        }
    }
}
