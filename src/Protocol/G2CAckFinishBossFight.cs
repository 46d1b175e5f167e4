/*
 * Returns four values of mixed width: a 32-bit uiGold, 16-bit uiResult and uiRank, and a 32-bit
 * uiDamage. The body is twelve bytes, 4 + 2 + 2 + 4, and Read consumes them in write order.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CAckFinishBossFight : CBaseMsg 
    {
		public G2CAckFinishBossFight(){}
        
        public uint  				uiGold;   
        public ushort  				uiResult;   
        public ushort  				uiRank;   
        public uint  				uiDamage;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiGold);
            bw.Write(uiResult);
            bw.Write(uiRank);
            bw.Write(uiDamage);

        }
        public override void Read(BinaryReader br)
        {
            uiGold = br.ReadUInt32();
            uiResult = br.ReadUInt16();
            uiRank = br.ReadUInt16();
            uiDamage = br.ReadUInt32();

        }
    }
}
