/*
 * Carries a single 16-bit uiRecruitType; Write picks the ushort overload, so the body is two bytes
 * that ReadUInt16 reads back.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GReqRecruitTenPartner : CBaseMsg 
    {
		public C2GReqRecruitTenPartner(){}
        
        public ushort  				uiRecruitType;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiRecruitType);

        }
        public override void Read(BinaryReader br)
        {
            uiRecruitType = br.ReadUInt16();

        }
    }
}
