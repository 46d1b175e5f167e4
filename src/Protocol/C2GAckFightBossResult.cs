/*
 * Serializes a single 16-bit result code as the whole message body, with Write and Read both using
 * the same two-byte field.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GAckFightBossResult : CBaseMsg 
    {
		public C2GAckFightBossResult(){}
        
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
