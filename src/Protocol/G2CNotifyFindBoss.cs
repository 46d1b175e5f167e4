/*
 * Sends a one-byte bBattle followed by a BossInfo. The byte is written first, so Read takes it
 * before the new BossInfo consumes its own fields.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CNotifyFindBoss : CBaseMsg 
    {
		public G2CNotifyFindBoss(){}
        
        public byte  				bBattle;   
        public BossInfo  			sBossInfo = new BossInfo();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(bBattle);
            sBossInfo.Write(bw);

        }
        public override void Read(BinaryReader br)
        {
            bBattle = br.ReadByte();
            sBossInfo = new BossInfo();
            sBossInfo.Read(br);

        }
    }
}
