/*
 * Sends two 32-bit values, uiShopItemId then uiItemNum, as an eight-byte body that Read consumes
 * in the same order Write produced it.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GReqBuyItem : CBaseMsg 
    {
		public C2GReqBuyItem(){}
        
        public uint  				uiShopItemId;   
        public uint  				uiItemNum;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiShopItemId);
            bw.Write(uiItemNum);

        }
        public override void Read(BinaryReader br)
        {
            uiShopItemId = br.ReadUInt32();
            uiItemNum = br.ReadUInt32();

        }
    }
}
