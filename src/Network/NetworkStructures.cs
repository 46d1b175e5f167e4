/*
 * Supplies the serialisation helpers and message containers used by NetworkClient and by Lua
 * scripts. Utility writes strings and nested streams with a 2-byte length prefix. The Lua writer
 * and reader wrap BinaryWriter and BinaryReader with one method per width, so a script chooses the
 * exact width by method name. ReadMessage carries an incoming reader positioned after the message
 * id, and SendMessage carries serialised outgoing bytes. MessageHandle couples a handler with the
 * wait state that NetworkClient uses to accept or reject replies.
 */
using System;
using System.IO;
using System.Text;
using System.Net.Sockets;
using UnityEngine;

using XLua;

namespace Network
{
    /// <summary>
    /// Base for objects that write and read their own fields through the two abstract stream
    /// methods.
    /// </summary>
    public abstract class ProtocolObject
    {
        protected int _catalog;

        public int Catalog
        {
            get { return _catalog; }
        }

        public abstract void WriteStream(BinaryWriter bw);
        public abstract void ReadStream(BinaryReader br);
    }

    

    /// <summary>
    /// Creates instances of one fixed ProtocolObject type through its parameterless constructor.
    /// </summary>
    [Hotfix]
    [LuaCallCSharp]
    public class ProtoclObjectFactoryT<T> : ProtoclObjectFactory
        where T : ProtocolObject, new()
    {
        public ProtocolObject CreateObject()
        {
            return new T();
        }
    }



    [Hotfix]
    [LuaCallCSharp]
    public class LuaBinaryWriter :BinaryWriter
    {
        public LuaBinaryWriter(Stream output)
            : base(output)
        {

        }

        
        /// <summary>
        /// Each method forwards to the BinaryWriter overload for its type, so the number of bytes
        /// written is fixed by the method chosen: WriteUint16 writes 2, WriteUint32 4 and
        /// WriteUint64 8, all little-endian. WriteUint is the same as WriteUint32.
        /// </summary>
        public void WriteUint32(uint value)
        {
            Write(value);
        }

        public void WriteUint16(ushort value)
        {
            Write(value);
        }

        public void  WriteUint8(byte value)
        {
            Write(value);
        }
        public void WriteUint64(ulong value)
        {
            Write(value);
        }
        public void  WriteInt32(int value)
        {
            Write(value);
        }
        public void  WriteUint(uint value)
        {
            Write(value);
        }
        public void  WriteInt16(short value)
        {
            Write(value);
        }
        public void  WriteInt8(sbyte value)
        {
            Write(value);
        }
        public void  WriteInt64(long value)
        {
            Write(value);
        }
        public void WriteFloat(float value)
        {
            Write(value);
        }
        public void WriteDouble(Double value)
        {
            Write(value);
        }
        /// <summary>
        /// Strings use Utility's UTF-8 format with a 2-byte length prefix, the same one
        /// LuaBinaryReader.ReadString expects.
        /// </summary>
        public void WriteString(String value)
        {
            Utility.Write(value, this, false);
        }
    }

    /// <summary>
    /// Wraps an existing reader such as ReadMessage.DataReader. Each method consumes exactly the
    /// bytes of its type, so calls must follow the order in which the fields were written.
    /// </summary>
    [Hotfix]
    [LuaCallCSharp]
    public class LuaBinaryReader
    {
        private BinaryReader br;
        public LuaBinaryReader(BinaryReader br)
        {
            this.br = br;
        }

        public uint ReadUint32()
        {
            return br.ReadUInt32();
        }
        public ushort ReadUint16()
        {
            return br.ReadUInt16();
        }
        public ulong ReadUint64()
        {
            return br.ReadUInt64();
        }
        public int ReadInt32()
        {
            return br.ReadInt32();
        }
        /// <summary>
        /// Identical to ReadUint32.
        /// </summary>
        public uint ReadUint()
        {
            return br.ReadUInt32();
        }
        public short ReadInt16()
        {
            return br.ReadInt16();
        }

        public long ReadInt64()
        {
            return br.ReadInt64();
        }

        public String ReadString()
        {
            return Utility.ReadString(br, false);
        }

        public sbyte ReadInt8()
        {
            return br.ReadSByte();
        }

        public byte ReadUint8()
        {
            return br.ReadByte();
        }
        public float ReadFloat()
        {
            return br.ReadSingle();
        }
        public Double ReadDouble()
        {
            return br.ReadDouble();
        }
    }


    [Hotfix]
    [LuaCallCSharp]
    public class Utility
    {
        /// <summary>
        /// Writes a 2-byte byte count followed by the encoded bytes; an empty string becomes just
        /// two zero bytes. For example, "abc" in UTF-8 is written as 03 00 61 62 63.
        /// </summary>
        public static void Write(string str, BinaryWriter bw, bool bUnicode = false)
        {
            byte[] bytes;
            if (bUnicode)
            {
                bytes = System.Text.Encoding.Unicode.GetBytes(str);
            }
            else
            {
                bytes = System.Text.Encoding.UTF8.GetBytes(str);
            }

            UInt16 len = (UInt16)bytes.Length;
            bw.Write(len);
            if (len > 0)
            {
                bw.Write(bytes);
            }
        }

        /// <summary>
        /// Mirror of Write and must be called with the same encoding flag, because the count is in
        /// bytes rather than characters. A zero count returns an empty string without reading
        /// further.
        /// </summary>
        public static string ReadString(BinaryReader br, bool bUnicode = false)
        {
            UInt16 len = br.ReadUInt16();
            if (len > 0)
            {

                byte[] bytes = br.ReadBytes((int)len);

                string str = string.Empty;
                if (bUnicode)
                {
                    str = System.Text.Encoding.Unicode.GetString(bytes);
                }
                else
                {
                    str = System.Text.Encoding.UTF8.GetString(bytes);
                }

                return str;
            }
            return String.Empty;
        }

        /// <summary>
        /// Null and empty streams both write a zero count, and ReadStream turns a zero count back
        /// into null, so an empty stream round-trips as null.
        /// </summary>
        public static void Write(MemoryStream stream, BinaryWriter bw)
        {
            UInt16 len = 0;
            if (stream != null)
            {
                len = (UInt16)stream.Length;
            }
            bw.Write(len);
            if (len > 0)
            {
                byte[] bytes = stream.ToArray();
                bw.Write(bytes);
            }
        }

        /// <summary>
        /// The returned stream wraps the bytes just read and starts at position 0.
        /// </summary>
        public static MemoryStream ReadStream(BinaryReader br)
        {
            UInt16 len = br.ReadUInt16();
            if (len == 0)
            {
                return null;
            }
            return new MemoryStream(br.ReadBytes((int)len));
        }
    }

    /// <summary>
    /// 读取远程服务器信息包的信息包类
    /// </summary>
    [Hotfix]
    [LuaCallCSharp]
    public class ReadMessage
    {
        private BinaryReader _dataReader;
        private TcpClient _client;
        private ushort _messageID;

        /// <summary>
        /// Built by OnRead with a reader over the decrypted payload, and by MakeNetworkMessage with
        /// a reader over the error code. Client lets UpdateRead tell which socket an event came
        /// from.
        /// </summary>
        public ReadMessage(TcpClient client, BinaryReader dataReader, ushort messageID)
        {
            _client = client;
            _dataReader = dataReader;
            _messageID = messageID;
        }

        /// <summary>
        /// 信息内容
        /// </summary>
        public BinaryReader DataReader
        {
            get { return _dataReader; }
        }

        public TcpClient Client
        {
            get { return _client; }
        }

        /// <summary>
        /// 信息类型
        /// </summary>
        public ushort MessageID
        {
            get { return _messageID; }
        }
    }

    /// <summary>
    /// 发出的信息结构体
    /// </summary>
    [Hotfix]
    [LuaCallCSharp]
    public class SendMessage
    {
        byte[] _pMsg;
        private ushort _messageID;
        private ushort _waitID;
        public SendMessage( byte[] pMsg, ushort mid)
        {
            _pMsg = pMsg;
            _messageID = mid;
        }

        /// <summary>
        /// WaitID is set only by this constructor; NetworkClient uses the two-argument form.
        /// </summary>
        public SendMessage(byte[] pMsg, ushort mid ,ushort wid)
        {
            _pMsg = pMsg;
            _messageID = mid;
            _waitID = wid;
        }

        /// <summary>
        /// 信息内容
        /// </summary>
        public byte[] Msg
        {
            get { return _pMsg; }
        }

        /// <summary>
        /// 信息编号
        /// </summary>
        public ushort MessageID
        {
            get { return _messageID; }
        }

        public ushort WaitID
        {
            get { return _waitID; }
        }

       
    }

    /// <summary>
    /// One per registered message id, created by AddOnMessageHandler. NetworkClient changes State
    /// as requests are sent, answered or time out.
    /// </summary>
    [Hotfix]
    [LuaCallCSharp]
    public class MessageHandle
    {
        private WaitState _state; //因为有重连机制，需要记录是否发出消息，用来识别接受消息状态是否正确，状态错误，则打出信息丢弃


        private bool _isNeedRequest;  //是否需要发过消息后处于等待状态
        private OnMessageDelegate _handle;

        /// <summary>
        /// A reply-type handler starts in finish, so an unsolicited reply is rejected until a
        /// request sets it to waiting. Other handlers start in waiting, and UpdateRead does not
        /// check their state.
        /// </summary>
        public MessageHandle(OnMessageDelegate mHandle,bool mRequest)
        {
            _handle = mHandle;
            _isNeedRequest = mRequest;
            if (mRequest)
            {
                _state = WaitState.finish;
            }
            else
            {
                _state = WaitState.waiting;
            }
        }

        public bool IsNeedRequest
        {
            get { return _isNeedRequest; }
        }

        /// <summary>
        /// Invoked by UpdateRead with the message's reader.
        /// </summary>
        public OnMessageDelegate Haneld
        {
            get { return _handle; }
        }
        /// <summary>
        /// 等待消息状态
        /// </summary>
        public WaitState State
        {
            get { return _state; }
            set { _state = value; }
        }
    }

    
}
