/*
 * Sends a list of UInt64Type elements followed by a 32-bit uiBossGuid. The list goes first as a
 * 16-bit count and then each element's own encoding, so Read must consume the count and every
 * element before it reaches uiBossGuid.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GInvitePlayerFightBoss : CBaseMsg 
    {
		public C2GInvitePlayerFightBoss(){}
        
        public UInt64Array  		vecInvitePlayer = new UInt64Array();   
        public uint  				uiBossGuid;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write((UInt16)vecInvitePlayer.Count);
            for (int i = 0; i < vecInvitePlayer.Count; ++i)
            {
                vecInvitePlayer[i].Write(bw);
            }
            bw.Write(uiBossGuid);

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            UInt16 vecInvitePlayerCount = br.ReadUInt16();
            for (int i = 0; i < vecInvitePlayerCount; ++i)
            {
                UInt64Type tmp = new UInt64Type();
                tmp.Read(br);
                vecInvitePlayer.Add(tmp);
            }
            uiBossGuid = br.ReadUInt32();

        }
    }
}
