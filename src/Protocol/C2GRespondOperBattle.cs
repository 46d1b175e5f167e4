/*
 * Answers a battle operation with four 4-byte values, result code first, giving a fixed 16-byte
 * body. The remaining three follow the same relative order as in C2GRequestOperBattle.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GRespondOperBattle : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResultCode);
            bw.Write(uiOperType);
            bw.Write(uiBattleInstanceID);
            bw.Write(uiBattleID);
        }

        public override void Read(BinaryReader br)
        {
            uiResultCode = br.ReadUInt32();
            uiOperType = br.ReadUInt32();
            uiBattleInstanceID = br.ReadUInt32();
            uiBattleID = br.ReadUInt32();
        }

        public UInt32 uiResultCode;       //返回码 0 正常
        public UInt32 uiOperType;       //同C2GRequestOperBattle中的内容
        public UInt32 uiBattleInstanceID;       //战斗实例化
        public UInt32 uiBattleID;       //同C2GRequestOperBattle中的内容
    }
}
