/*
 * Returns a 16-bit uiResult and a 32-bit uiSelectPartnerId in a six-byte body; Read must take the
 * two-byte field first to stay aligned with Write.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CSelectServedPartnerIdResult : CBaseMsg 
    {
		public G2CSelectServedPartnerIdResult(){}
        
        public ushort  				uiResult;   
        public uint  				uiSelectPartnerId;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiSelectPartnerId);

        }
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiSelectPartnerId = br.ReadUInt32();

        }
    }
}
