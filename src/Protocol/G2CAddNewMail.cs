/*
 * Wraps one MailMsgInfo that encodes itself; Read creates a new instance and fills it, replacing
 * whatever sMail held before.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CAddNewMail : CBaseMsg 
    {
		public G2CAddNewMail(){}
        
        public MailMsgInfo  		sMail = new MailMsgInfo();   

        public override void Write(BinaryWriter bw)
        {
            sMail.Write(bw);

        }
        public override void Read(BinaryReader br)
        {
            sMail = new MailMsgInfo();
            sMail.Read(br);

        }
    }
}
