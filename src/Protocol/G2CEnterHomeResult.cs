/*
 * Carries only a 2-byte load result; Write and Read both use a 16-bit width, so changing the field
 * type changes the wire size on both sides.
 */
using Network;
using System;
using System.IO;

namespace Protocol
{
    /// <summary>
    /// 场景加载完毕的结果，当客户端要求同步位置时发送
    /// </summary>
    public class G2CEnterHomeResult : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
        }
        
        public UInt16 uiResult;                                             //表示客户端加载结果,0 表示正确
    }
}
