/*
 * Reports skill points and the time left until the next point is added, as two 4-byte values in
 * that order; the body is a fixed 8 bytes.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CGetSkillPointInfo : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiSkillPoint);
            bw.Write(uiAddSkillPointLeftTime);
        }

        public override void Read(BinaryReader br)
        {
            uiSkillPoint = br.ReadUInt32();
            uiAddSkillPointLeftTime = br.ReadUInt32();
        }

        public UInt32 uiSkillPoint;     // 技能 点
        public UInt32 uiAddSkillPointLeftTime;     // 技能点添加剩余时间
    }
}
