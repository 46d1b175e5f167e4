/*
 * Sends two 32-bit values, uiBossGuid then uiFightDamage, in a fixed eight-byte body; Write and
 * Read must keep this order or the two fields swap.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GNotifyFinishBossFight : CBaseMsg 
    {
		public C2GNotifyFinishBossFight(){}
        
        public uint  				uiBossGuid;   
        public uint  				uiFightDamage;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiBossGuid);
            bw.Write(uiFightDamage);

        }
        public override void Read(BinaryReader br)
        {
            uiBossGuid = br.ReadUInt32();
            uiFightDamage = br.ReadUInt32();

        }
    }
}
