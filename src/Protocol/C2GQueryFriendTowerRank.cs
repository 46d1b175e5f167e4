/*
 * Sends two 16-bit bounds, uiStart then uiEnd, as a four-byte body, and the field order in Write
 * must match the order in Read.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GQueryFriendTowerRank : CBaseMsg 
    {
		public C2GQueryFriendTowerRank(){}
        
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
