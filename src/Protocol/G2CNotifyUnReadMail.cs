/*
 * Carries two single-byte fields, uiUnreadFriendMail then uiUnreadSysMail, in a two-byte body.
 * Each holds a value from 0 to 255, and Read keeps the write order.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CNotifyUnReadMail : CBaseMsg 
    {
		public G2CNotifyUnReadMail(){}
        
        public byte  				uiUnreadFriendMail;   
        public byte  				uiUnreadSysMail;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiUnreadFriendMail);
            bw.Write(uiUnreadSysMail);

        }
        public override void Read(BinaryReader br)
        {
            uiUnreadFriendMail = br.ReadByte();
            uiUnreadSysMail = br.ReadByte();

        }
    }
}
