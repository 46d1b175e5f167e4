/*
 * Pairs a 64-bit uiOtherPlayerID with a 16-bit uiRank in a ten-byte body; Read takes the
 * eight-byte field first, exactly as Write emits it.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GQueryRoleAttr : CBaseMsg 
    {
		public C2GQueryRoleAttr(){}
        
        public ulong  				uiOtherPlayerID;   
        public ushort  				uiRank;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiOtherPlayerID);
            bw.Write(uiRank);

        }
        public override void Read(BinaryReader br)
        {
            uiOtherPlayerID = br.ReadUInt64();
            uiRank = br.ReadUInt16();

        }
    }
}
