/*
 * Pushes one avatar attribute change as a 2-byte type and a 4-byte value, so each update carries a
 * value from 0 to 4294967295.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CUpdateAvatarInfo : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiType);
            bw.Write(uiValue);
        }

        public override void Read(BinaryReader br)
        {
            uiType = br.ReadUInt16();
            uiValue = br.ReadUInt32();
        }

        public UInt16 uiType; //更新的类型，参考ATTR_ID_ENUM
        public UInt32 uiValue;// 更新的值
    }
}
