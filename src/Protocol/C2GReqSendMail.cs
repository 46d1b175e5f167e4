/*
 * Wraps one MailMsgInfo whose own Write and Read define the body. Read replaces sMail with a new
 * instance before filling it.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GReqSendMail : CBaseMsg 
    {
		public C2GReqSendMail(){}
        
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
