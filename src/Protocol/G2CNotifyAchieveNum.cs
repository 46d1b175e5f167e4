/*
 * Carries one byte, uiAchieveNum, so the body is a single byte holding a value from 0 to 255.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CNotifyAchieveNum : CBaseMsg 
    {
		public G2CNotifyAchieveNum(){}
        
        public byte  				uiAchieveNum;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAchieveNum);

        }
        public override void Read(BinaryReader br)
        {
            uiAchieveNum = br.ReadByte();

        }
    }
}
