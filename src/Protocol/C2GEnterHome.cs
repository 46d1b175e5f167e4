/*
 * Sends the position uploaded on entering town, with POSITION's own Write and Read defining the
 * bytes.
 */
using Network;
using System.IO;

namespace Protocol
{
    /// <summary>
    /// 玩家进入城镇时上传的相关数据
    /// </summary>
    public class C2GEnterHome : CBaseMsg
    {
        public C2GEnterHome()
        {

        }

        public override void Write(BinaryWriter bw)
        {
            sPosition.Write(bw);
        }

        public override void Read(BinaryReader br)
        {
            // Read allocates a new POSITION instead of filling the default one, leaving any
            // previously shared instance untouched.
            sPosition = new Protocol.POSITION();
            sPosition.Read(br);
        }

        public POSITION sPosition = new POSITION();                 //坐标位置
    }
}
