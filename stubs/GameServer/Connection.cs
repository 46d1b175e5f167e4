// Stand-in for the game's servers: one client connection, with the client's framing (see
// Network/NetworkClient.cs UpdateSend/OnRead): [ushort length LE][length bytes], the bytes being
// [ushort message id LE][body] zero-padded to a multiple of 8 and DES-encrypted (ECB) with the
// client's key. Reads run on the connection's own thread.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
    public class Connection
    {
        private const int DES_KEY_LENGTH = 8;
        // The key of NetworkClient.Init: the UTF-8 bytes of "SECRET" in 8 zero-filled bytes.
        private static readonly byte[] s_desKey = MakeKey("SECRET");

        private readonly GameServer m_server;
        private readonly TcpClient m_client;
        private readonly NetworkStream m_stream;
        private readonly DesModule.Des m_des = new DesModule.Des();
        private readonly object m_writeLock = new object();
        private Thread m_thread;
        private volatile bool m_closed;

        public readonly int Id;
        // Session: the account checked in on this connection (3001/3241) and the role that entered.
        public Account Account;
        public Role Role;

        public Connection(GameServer server, TcpClient client, int id)
        {
            m_server = server;
            m_client = client;
            m_client.NoDelay = true;
            m_stream = client.GetStream();
            Id = id;
        }

        public void Start()
        {
            m_thread = new Thread(Run);
            m_thread.IsBackground = true;
            m_thread.Name = "GameServer connection " + Id;
            m_thread.Start();
        }

        public void Join(int millisecondsTimeout)
        {
            Thread t = m_thread;
            if (t != null && t != Thread.CurrentThread) t.Join(millisecondsTimeout);
        }

        private void Run()
        {
            try
            {
                byte[] header = new byte[2];
                while (!m_closed)
                {
                    if (!ReadFully(header, 2)) break;
                    int length = header[0] | (header[1] << 8);
                    if (length == 0 || length % DES_KEY_LENGTH != 0)
                    {
                        m_server.Write("connection " + Id + ": bad frame length " + length + ", closing");
                        break;
                    }
                    byte[] encrypted = new byte[length];
                    if (!ReadFully(encrypted, length)) break;
                    byte[] plain = new byte[length];
                    m_des.Des_Go(plain, encrypted, length, s_desKey, DES_KEY_LENGTH, DesModule.Des.DES_DECRYPT);
                    using (BinaryReader br = new BinaryReader(new MemoryStream(plain), Encoding.UTF8))
                    {
                        ushort id = br.ReadUInt16();
                        m_server.Dispatch(this, id, br, length - 2);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!m_closed) m_server.Write("connection " + Id + ": " + ex.GetType().Name + ": " + ex.Message);
            }
            finally
            {
                Close();
                m_server.Closed(this);
            }
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = m_stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        // Sends one message; msg may be null for a message without a body.
        public void Send(ushort id, CBaseMsg msg)
        {
            byte[] frame = Encode(id, msg);
            lock (m_writeLock)
            {
                if (m_closed) return;
                try
                {
                    m_stream.Write(frame, 0, frame.Length);
                }
                catch (Exception ex)
                {
                    m_server.Write("connection " + Id + ": send " + id + " failed: " + ex.Message);
                    Close();
                }
            }
        }

        private byte[] Encode(ushort id, CBaseMsg msg)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(id);
            if (msg != null) msg.Write(bw);
            bw.Flush();
            byte[] body = ms.ToArray();
            int length = (body.Length + DES_KEY_LENGTH - 1) / DES_KEY_LENGTH * DES_KEY_LENGTH;
            if (length > ushort.MaxValue) throw new InvalidOperationException("message " + id + " is too long for one frame: " + length);
            byte[] padded = new byte[length];
            Array.Copy(body, padded, body.Length);
            byte[] frame = new byte[length + 2];
            byte[] encrypted = new byte[length];
            m_des.Des_Go(encrypted, padded, length, s_desKey, DES_KEY_LENGTH, DesModule.Des.DES_ENCRYPT);
            frame[0] = (byte)(length & 0xFF);
            frame[1] = (byte)((length >> 8) & 0xFF);
            Array.Copy(encrypted, 0, frame, 2, length);
            return frame;
        }

        public void Close()
        {
            if (m_closed) return;
            m_closed = true;
            try { m_client.Close(); } catch (Exception) { }
        }

        private static byte[] MakeKey(string text)
        {
            byte[] key = new byte[DES_KEY_LENGTH];
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            Array.Copy(bytes, key, Math.Min(bytes.Length, key.Length));
            return key;
        }
    }
}
