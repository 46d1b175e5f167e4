/*
 * Returns an account's skill list: a 2-byte result, the 8-byte account id, then a 2-byte count and
 * that many CSkillValue entries. The 12-byte header is always present, even when the count is
 * zero.
 */
using System;
using System.IO;
using System.Linq;
using Network;

namespace Protocol
{
    public class G2CSkillInfoResult : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiAccountId);
            bw.Write((UInt16)skillDataVec.Count);
            for (int i = 0; i < skillDataVec.Count; i++)
            {
                skillDataVec[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiAccountId = br.ReadUInt64();
            UInt16 skillSize = br.ReadUInt16();
            for (ushort i = 0; i < skillSize; i++)
            {
                CSkillValue info = new CSkillValue();
                info.Read(br);
                // Entries accumulate in skillDataVec, so decode each message into a new instance.
                skillDataVec.Add(info);
            }
        }

        public UInt16 uiResult; // 0 成功
        public UInt64 uiAccountId;
        public CSkillValueVec skillDataVec = new CSkillValueVec();      // 技能信息
    }
}
