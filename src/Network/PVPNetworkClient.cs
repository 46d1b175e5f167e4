/*
 * Manages one TCP connection whose socket callbacks run on background threads, while UpdateRead
 * and UpdateSend, called repeatedly from the game loop, dispatch and write on the caller's thread.
 * Each frame is a 2-byte little-endian length followed by a DES-encrypted payload that starts with
 * a ushort message ID. OnRead decrypts frames and queues them under a lock, and UpdateRead passes
 * them to handlers registered with AddOnMessageHandler. Connection events travel through the same
 * queue as synthetic messages. Requests that expect a reply are tracked as WaitMessage entries
 * that finish, time out into a NoResponse event, or are kept for ResendFailMessage.
 */
using DesModule;
using Protocol;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using XLua;

namespace Network
{
    [LuaCallCSharp, Hotfix]
	public class PVPNetworkClient
	{
        /// <summary>
        /// Created on the first GetNetworkClient call and returned by every later call.
        /// </summary>
        private static PVPNetworkClient gNetworkClient = null;

        /// 以下消息ID是向容器中添加网络信息需要用到的
        /// <summary>
        /// 连接服务器成功
        /// </summary>
        public const ushort MessageID_Connected = 104;
        /// <summary>
        /// 连接服务器失败
        /// </summary>
        public const ushort MessageID_ConnectFailed = 105;
        /// <summary>
        /// 服务器断开连接的消息
        /// </summary>
        public const ushort MessageID_Disconnect = 106;
        /// <summary>
        /// 服务器无相应的消息
        /// </summary>
        public const ushort MessageID_NoResponse = 107;

        //加密方式为DES
        private const byte DES_KEY_LENGTH = 8;
        
        /// <summary>
        /// Fakes an incoming message whose body is only the 4-byte errorCode, rewound to position 0
        /// so the handler reads it from the start. It goes through the locked read queue, so socket
        /// callbacks can call it, and it is handled on the next UpdateRead.
        /// </summary>
        public void MakeNetworkMessage(TcpClient client, ushort messageID, int errorCode)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms, Encoding.UTF8);
            writer.Write(errorCode);
            ms.Position = 0;
            AddReadMessage(new ReadMessage(client, new BinaryReader(ms), messageID));
        }

        public static PVPNetworkClient GetNetworkClient()
        {
            if(gNetworkClient == null)
            {
                gNetworkClient = new PVPNetworkClient();
                return gNetworkClient;
            }
            
            return gNetworkClient;
        }
        /// <summary>
        /// Maps each message ID to its handler and that ID's wait state; UpdateRead silently
        /// ignores an ID without an entry.
        /// </summary>
        private Dictionary<ushort, MessageHandle> _dispatchs = new Dictionary<ushort, MessageHandle>();

        /// <summary>
        /// Filled by socket threads and always touched under its own lock; UpdateRead moves its
        /// contents into _tempReadMessageList so handlers run without holding the lock.
        /// </summary>
        private List<ReadMessage> _readMessageList = new List<ReadMessage>();
        private List<ReadMessage> _tempReadMessageList = new List<ReadMessage>();
        /// <summary>
        /// Appended by Write and emptied at the end of UpdateSend, which also happens when not
        /// connected, so messages queued while disconnected are dropped.
        /// </summary>
        private List<SendMessage> _sendMessageList = new List<SendMessage>();

        /// <summary>
        /// Requests waiting for a reply ID; _temWaitMessageList gathers finished entries so they
        /// are removed after the sweep, not while it iterates.
        /// </summary>
        private List<WaitMessage> _waitMessageList = new List<WaitMessage>();
        private List<WaitMessage> _temWaitMessageList = new List<WaitMessage>();
        /// <summary>
        /// Holds requests that could not be sent, or resendable ones that timed out;
        /// ResendFailMessage replays them and ClearMessage discards them.
        /// </summary>
        private List<FailMessage> sendFailMessage = new List<FailMessage>();

        public enum EState
        {
            NotConnect,
            Connecting,
            Connected,
            Closing,
        }

        private EState _state = EState.NotConnect;
        public EState State
        {
            get { return this._state; }
        }

        //des加密
        private DesModule.Des m_pDes;
        private byte[] m_szDesKey;

        private TcpClient _tcpClient;

        /// <summary>
        /// Must run before any frame is sent or received, because UpdateSend and OnRead both use
        /// m_pDes and m_szDesKey.
        /// </summary>
        public void Init()
		{
			m_pDes = new DesModule.Des();
            m_szDesKey = new byte[DES_KEY_LENGTH];
            // The key is this string's UTF-8 bytes copied into 8 bytes; a longer string would
            // overrun the array and throw, and a shorter one leaves the remaining key bytes zero.
            byte[] copyTo = Encoding.GetEncoding("utf-8").GetBytes("des_key");
            for (int i = 0, l = copyTo.Length; i < l; ++i)
            {
                m_szDesKey[i] = (byte)copyTo[i];
            }
		}
        
        /// <summary>
        /// isRequest marks IDs whose replies UpdateRead accepts only while a request is waiting for
        /// them; registering an ID twice throws.
        /// </summary>
        public void AddOnMessageHandler(ushort messageID, OnMessageDelegate handler, bool isRequest)
        {
            if (_dispatchs.ContainsKey(messageID))
            {
                throw new Exception("Repeat add MessageID " + messageID);
            }
            else
            {
                _dispatchs.Add(messageID, new MessageHandle(handler, isRequest));
            }
        }

        public void AddReadMessage(ReadMessage rm)
        {
            lock (_readMessageList)
            {
                _readMessageList.Add(rm);
            }
        }
        //由于断线会重复收到断线的消息，故重复的断线消息需要进行过滤
        private bool InternalClose(TcpClient client)
        {
            // Only the current client is closed and reported, and _tcpClient becomes null. A
            // second disconnect event for the same client, or one from a replaced client, returns
            // false, so its handler is not called.
            if (_tcpClient == client)
            {
                _state = EState.NotConnect;
                try
                {
                    _tcpClient.Close();
                }
                catch (Exception)
                {
                }
                _tcpClient = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 接受网络数据包
        /// </summary>
        public void UpdateRead()
        {
            // Copying under the lock and then clearing holds socket threads up only for the copy,
            // not while handlers run.
            lock (_readMessageList)
            {
                this._tempReadMessageList.AddRange(this._readMessageList);
                this._readMessageList.Clear();
            }
            // num is fixed here; messages queued meanwhile, including NoResponse events created
            // below, stay in _readMessageList until the next call.
            int num = this._tempReadMessageList.Count;
            for (int i = 0; i < num; i++)
            {
                ushort id = this._tempReadMessageList[i].MessageID;
                if (this._dispatchs.ContainsKey(id))
                {
                    // Connection-loss IDs first close the client they came from, and their handler
                    // runs only when that client was still the current one.
                    if (id == MessageID_Disconnect || id == MessageID_ConnectFailed || id == MessageID_NoResponse)
                    {
                        if (InternalClose(this._tempReadMessageList[i].Client))
                        {
                            this._dispatchs[id].Haneld(this._tempReadMessageList[i].DataReader);
                        }
                    }
                    else
                    {
                        try
                        {
                            // A request-type reply that arrives while no request is waiting for
                            // it, for example after a timeout, is logged and skipped without
                            // calling the handler.
                            if (_dispatchs[id].IsNeedRequest)
                            {
                                if (_dispatchs[id].State != WaitState.waiting)
                                {
                                    MyLog.LogError("Error : receive message " + id + " in state " + _dispatchs[id].State);
                                    continue;
                                }
                            }
                            //回应中含有此消息
                            for (int idx = 0, l1 = this._waitMessageList.Count; idx < l1; idx++)
                            {
                                // Marks the first wait for this reply ID as finished before the
                                // handler runs; the sweep below removes it.
                                if (_waitMessageList[idx].WaitId == id)
                                {
                                    _dispatchs[id].State = WaitState.finish;
                                    _waitMessageList[idx].FinishWait();
                                    break;
                                }
                            }

                            // Handler exceptions are caught per message, so one failing handler
                            // does not stop the rest of the batch.
                            this._dispatchs[id].Haneld(this._tempReadMessageList[i].DataReader);
                        }
                        catch (LuaException ex)
                        {
                            Debug.LogError("LUA:" + ex.Message);
                        }
                        catch (Exception ex)
                        {
						    Debug.LogException(ex);
                        }
                    }
                }
            }

            // Each remaining wait ticks Update until ResendNum drops to zero, which counts as a
            // timeout.
            for (int i = 0, l2 = this._waitMessageList.Count; i < l2; i++)
            {
                if (_dispatchs[_waitMessageList[i].WaitId].State == WaitState.finish)
                {
                    _temWaitMessageList.Add(_waitMessageList[i]);
                    continue;
                }
				_waitMessageList[i].Update();
				if (_waitMessageList[i].ResendNum <= 0)
				{
					// Only resendable requests are copied to sendFailMessage. In both cases the ID
					// goes to timeout so a late reply is rejected, and a NoResponse event is
					// queued, which closes the connection on the next UpdateRead if a NoResponse
					// handler is registered.
					if (_waitMessageList[i].IsResend)
					{
						FailMessage failMessage = new FailMessage(_waitMessageList[i].ResendID, _waitMessageList[i].WaitId, _waitMessageList[i].IsResend, _waitMessageList[i].Msg); ;
						sendFailMessage.Add(failMessage);
					}
					_dispatchs[_waitMessageList[i].WaitId].State = WaitState.timeout;
					this._waitMessageList[i].FinishWait();
					_temWaitMessageList.Add(_waitMessageList[i]);
					MakeNetworkMessage(_tcpClient, MessageID_NoResponse, -1);
				}
            }

            for (int i = 0, l = this._temWaitMessageList.Count; i < l; i++)
            {
                this._waitMessageList.Remove(this._temWaitMessageList[i]);
            }
            _temWaitMessageList.Clear();

            this._tempReadMessageList.Clear();
        }

        /// <summary>
        /// 发送网络数据包
        /// </summary>
        public void UpdateSend()
        {
            // Writes only while connected; the Clear at the end runs either way.
            if (this._state == EState.Connected && this._tcpClient != null)
            {
                int idx = this._sendMessageList.Count;
                NetworkStream stream = this._tcpClient.GetStream();
                for (int i = 0; i < idx; i++)
                {
                    byte[] buffer = this._sendMessageList[i].Msg;
                    //des
                    ushort cdLenth = (ushort)buffer.Length;

                    // Pads the length up to a multiple of the 8-byte DES block with zero bytes,
                    // e.g. 13 bytes become (13/8 + 1) * 8 = 16, while 16 stays 16. Lengths are
                    // ushort, so a message above 65535 bytes wraps.
                    if (cdLenth % DES_KEY_LENGTH != 0)
                    {
                        cdLenth = (ushort)((cdLenth / DES_KEY_LENGTH + 1) * DES_KEY_LENGTH);
                    }

                    byte[] buffer1 = new byte[cdLenth];
                    byte[] szEncrypted = new byte[cdLenth];

                    buffer.CopyTo(buffer1, 0);

                    m_pDes.Des_Go(szEncrypted, buffer1, cdLenth, m_szDesKey, DES_KEY_LENGTH, Des.DES_ENCRYPT);
                    //end des

                    //complate des
                    byte[] length = new byte[cdLenth + 2];//des加密后的字节数组的长度

                    // The frame header is the padded length, low byte first, which is how OnRead's
                    // ReadUInt16 decodes it; e.g. 16 gives bytes 0x10, 0x00 and an 18-byte frame.
                    length[0] = (byte)(cdLenth & 0xff);
                    length[1] = (byte)((cdLenth >> 8) & 0xff);
                    szEncrypted.CopyTo(length, 2);
                    //end complate des

                    try
                    {
                        if (stream.CanWrite)
                        {
                            // BeginWrite returns before the data is sent, and later failures reach
                            // OnWrite. A throw here sets Closing, queues Disconnect and returns
                            // before the Clear, so the list is kept.
                            stream.BeginWrite(length, 0, length.Length, OnWrite, _tcpClient);
                        }
                    }
                    catch (SocketException ex)
                    {
                        this._state = EState.Closing;
                        MakeNetworkMessage(_tcpClient, MessageID_Disconnect, ex.ErrorCode);
                        return;
                    }
                    catch (Exception)
                    {
                        this._state = EState.Closing;
                        MakeNetworkMessage(_tcpClient, MessageID_Disconnect, -1);
                        return;
                    }
                }
            }
            _sendMessageList.Clear();
        }


		/// <summary>
		/// DEBUG 输出可读性好的协议名
		/// </summary>
		/// <param name="msgid"></param>
		private void GetProtocolName(uint msgid, string typestr)
		{
			string protocolName = string.Empty;
			// IDs 1000-2000 are labelled with ProCL names and 3000-4000 with ProCG names; a value
			// with no enum member shows as its number.
			if (msgid >= 1000  && msgid <= 2000)
			{
				protocolName = typestr + ": " + (Protocol.ProCL)msgid;
			}
			else if (msgid >= 3000 && msgid <= 4000)
			{
				protocolName = typestr + ": " + (Protocol.ProCG)msgid;
			}
			else if (msgid == 100)
			{
				protocolName = typestr + ": MessageID_Connected";
			}
			else if (msgid == 101)
			{
				protocolName = typestr + ": MessageID_ConnectFailed";				
			}
			else if (msgid == 102)
			{
				protocolName = typestr + ": MessageID_Disconnect";
			}
		}

        private void OnWrite(IAsyncResult ar)
        {
            // Runs on a socket thread; a failure raises Disconnect only if the writing client is
            // still current, so a write finishing after a reconnect is ignored.
            TcpClient client = (TcpClient)ar.AsyncState;
            try
            {
                client.GetStream().EndWrite(ar);
            }
            catch (SocketException ex)
            {
                if (client.Equals(this._tcpClient))
                {
                    this._state = EState.Closing;
                    MakeNetworkMessage(_tcpClient, MessageID_Disconnect, ex.ErrorCode);
                }
                
            }
            catch (Exception)
            {
                if (client.Equals(this._tcpClient))
                {
                    this._state = EState.Closing;
                    MakeNetworkMessage(_tcpClient, MessageID_Disconnect, -1);
                }
            }
        }

        //发送一条消息
        public void SendMessage(ushort wProtocolID, CBaseMsg msg)
        {
            // The body is the 2-byte protocol ID followed by the message fields, or the ID alone
            // when msg is null. It is only queued here and goes out, padded and encrypted, on the
            // next UpdateSend.
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(wProtocolID);
            if (msg != null)
            {
                msg.Write(bw);
            }
            byte[] buffer = ms.ToArray();
            Write(wProtocolID, buffer);
            bw.Close();
            ms.Close();
        }
        /// <summary>
        /// 添加需要回应的消息  首先不进行重发消息
        /// </summary>
        /// <param name="sendId"></param>
        /// <param name="receiveId"></param>
        /// <param name="msg"></param>
        public void SendMessageNoResend(ushort sendId, ushort receiveId, CBaseMsg msg)
        {
            // When connected but the reply ID has no handler, nothing is sent or tracked. When not
            // connected, the request is stored as a FailMessage and a Disconnect event is queued.
            if (_state == EState.Connected)
            {
                if (_dispatchs.ContainsKey(receiveId))
                {
                    _dispatchs[receiveId].State = WaitState.waiting;
                    SingletonObject<LoadingCircleMediator>.GetInst().Open();
                    this.SendMessage(sendId, msg);
                    WaitMessage waitMessage = new WaitMessage(sendId, receiveId, msg);
                    // A timeout of this request queues NoResponse but does not copy it into
                    // sendFailMessage.
                    waitMessage.IsResend = false;
                    _waitMessageList.Add(waitMessage);
                }
            }
            else
            {
                FailMessage failMessage = new FailMessage(sendId, receiveId, false, msg);
                sendFailMessage.Add(failMessage);
                _state = EState.Closing;
                MakeNetworkMessage(_tcpClient, MessageID_Disconnect, -1);
            }
        }
        /// <summary>
        /// 添加需要回应消息  当没有接受到回应时重新执行一次
        /// </summary>
        /// <param name="sendId"></param>
        /// <param name="receiveId"></param>
        /// <param name="msg"></param>
        public void SendMessage(ushort sendId, ushort receiveId, CBaseMsg msg)
        {
            if (_state == EState.Connected)
            {
                if (_dispatchs.ContainsKey(receiveId))
                {
                    _dispatchs[receiveId].State = WaitState.waiting;
                    SingletonObject<LoadingCircleMediator>.GetInst().Open();
                    this.SendMessage(sendId, msg);
                    WaitMessage waitMessage = new WaitMessage(sendId, receiveId, msg);
                    // Same flow as SendMessageNoResend except that the request is marked
                    // resendable, so a timeout also stores it for ResendFailMessage.
                    waitMessage.IsResend = true;
                    _waitMessageList.Add(waitMessage);
                }
            }
            else
            {
                FailMessage failMessage = new FailMessage(sendId, receiveId, true, msg);
                sendFailMessage.Add(failMessage);
                _state = EState.Closing;
                MakeNetworkMessage(_tcpClient, MessageID_Disconnect, -1);
            }
        }
        /// <summary>
        /// 重发 发送失败的消息
        /// </summary>
        public void ResendFailMessage()
        {
            if (sendFailMessage.Count == 0)
                return;
            // Outstanding waits are dropped first, then each failed request becomes a fresh wait
            // and is sent again. Failures whose reply ID has no handler are discarded by the final
            // Clear, and the rest are resent whatever their IsResend flag.
            _waitMessageList.Clear();
            for (int i = 0, l = sendFailMessage.Count; i < l; i++)
            {
                if (_dispatchs.ContainsKey(sendFailMessage[i].WaitId))
                {
                    _dispatchs[sendFailMessage[i].WaitId].State = WaitState.waiting;
                    WaitMessage waitMessage = new WaitMessage(sendFailMessage[i].ResendID, sendFailMessage[i].WaitId, sendFailMessage[i].Msg);
                    waitMessage.IsResend = sendFailMessage[i].IsResend;
                    _waitMessageList.Add(waitMessage);
                    MyLog.LogError("Resend faild message id " + sendFailMessage[i].ResendID);
                    SingletonObject<LoadingCircleMediator>.GetInst().Open();
                    this.SendMessage(sendFailMessage[i].ResendID, sendFailMessage[i].Msg);
                    // SendMessage has already serialized the message into the send queue, so the
                    // reference is no longer needed.
                    sendFailMessage[i].Msg = null;
                }
            }
            sendFailMessage.Clear();
        }
        /// <summary>
		/// 登录完成后调用，清空消息列表
		/// </summary>
        public void ClearMessage()
        {
            _waitMessageList.Clear();
            sendFailMessage.Clear();
        }
        public void Write(ushort messageID, byte[] pMsg)
        {
            _sendMessageList.Add(new SendMessage(pMsg, messageID));
        }
        
        public void Connect(string address, int port)
        {
            // An existing client is closed first and state returns to NotConnect, without queuing
            // a Disconnect event.
            if (this._state != EState.NotConnect)
            {
                InternalClose(_tcpClient);
            }

            try
            {
                _tcpClient = new TcpClient();
                _state = EState.Connecting;
                // OnConnect runs on another thread when the attempt ends; the client is passed as
                // state so failures are reported for that attempt.
                _tcpClient.BeginConnect(address,port, OnConnect, _tcpClient);
            }
            catch (SocketException ex)
            {
                this._state = EState.NotConnect;
                MakeNetworkMessage(_tcpClient, MessageID_ConnectFailed, ex.ErrorCode);
            }
            catch (Exception)
            {
                this._state = EState.NotConnect;
                MakeNetworkMessage(_tcpClient, MessageID_ConnectFailed, -1);
            }

        }

        public void Close()
        {
            // Only acts when Connected. It sets Closing and closes the socket but leaves
            // _tcpClient assigned, so a Disconnect event for this client still matches in
            // InternalClose.
            if (this._state != EState.Connected)
            {
                return ;
            }
            try
            {
                this._state = EState.Closing;
                if (this._tcpClient != null)
                {
                    this._tcpClient.Close();
                }
            }
            catch (Exception)
            {
            }
            
        }

        private void OnConnect(IAsyncResult ar)
        {
            TcpClient client = (TcpClient)ar.AsyncState;
            try
            {
                client.EndConnect(ar);

                // The receive loop starts with a 2-byte header read before Connected is reported.
                byte[] bufs = new byte[2];
                client.GetStream().BeginRead(bufs, 0, 2, OnRead, new RecvItemObject(_tcpClient, bufs, 2));

                this._state = EState.Connected;
                MakeNetworkMessage(client, MessageID_Connected, 0);
            }
            catch (SocketException ex)
            {
                this._state = EState.NotConnect;
                MakeNetworkMessage(client, MessageID_ConnectFailed, ex.ErrorCode);
            }
            catch (Exception)
            {
                this._state = EState.NotConnect;
                MakeNetworkMessage(client, MessageID_ConnectFailed, -1);
            }
        }

        /// <summary>
        /// Read state carried through OnRead for one connection and reused for every frame: the
        /// buffer being filled, the bytes expected and received so far, and whether it holds the
        /// header or the payload.
        /// </summary>
        private class RecvItemObject
        {
            public byte[] _bufs;
            public int _total;
            public int _current;
            public enum EReadState
            {
                ReadData,
                ReadHeader,
            }
            public EReadState _state;
            public TcpClient _client;

            public RecvItemObject(TcpClient client, byte[] bufs, int total)
            {
                this._client = client;
                this._bufs = bufs;
                this._total = total;
                this._current = 0;
                this._state = EReadState.ReadHeader;
            }
        }

        private void OnRead(IAsyncResult ar)
        {
            RecvItemObject item = (RecvItemObject)ar.AsyncState;
            try
            {
                int count = item._client.GetStream().EndRead(ar);
                // A zero-byte read means the peer closed; throwing sends it through the Disconnect
                // handling below.
                if (count == 0)
                {
                    throw new Exception("remote close the connection");
                }

                item._current += count;
                // Short reads continue into the same buffer at the current offset, e.g. a 16-byte
                // payload arriving as 10 then 6 bytes takes two callbacks.
                if (item._current < item._total)
                {
                    item._client.GetStream().BeginRead(item._bufs, item._current, item._total - item._current, OnRead, item);
                }
                else
                {
                    if (item._state == RecvItemObject.EReadState.ReadHeader)
                    {
                        BinaryReader pRead = new BinaryReader(new MemoryStream(item._bufs), Encoding.UTF8);

                        // This is the little-endian payload length; the next read fills exactly
                        // that many bytes.
                        ushort wlen = pRead.ReadUInt16();

                        item._bufs = new byte[wlen];
                        item._total = wlen;
                        item._current = 0;
                        item._state = RecvItemObject.EReadState.ReadData;

                        item._client.GetStream().BeginRead(item._bufs, 0, wlen, OnRead, item);
                    }
                    else if (item._state == RecvItemObject.EReadState.ReadData)
                    {
                        //des
                        MemoryStream mStream = new MemoryStream(item._bufs);
                        BinaryReader NewRead = new BinaryReader(mStream, Encoding.UTF8);

                        // The whole payload is decrypted with the same key; any zero padding added
                        // by the sender stays after the message fields.
                        int MLen = (int)mStream.Length;
                        byte[] temp = NewRead.ReadBytes(MLen);
                        byte[] szDecrypted = new byte[MLen];
                        byte[] buffer = new byte[MLen];
                        m_pDes.Des_Go(szDecrypted, temp, MLen, m_szDesKey, DES_KEY_LENGTH, DesModule.Des.DES_DECRYPT);
                        szDecrypted.CopyTo(buffer, 0);
                        NewRead.Close();
                        mStream.Close();
                        MemoryStream ms = new MemoryStream(buffer);
                        BinaryReader read = new BinaryReader(ms, Encoding.UTF8);
                        //end des

                        ushort ProtocolID = read.ReadUInt16();

                        // The reader is queued just past the 2-byte ID, so handlers start at the
                        // message fields.
                        AddReadMessage(new ReadMessage(item._client, read, ProtocolID));

                        // Switches back to header mode so exactly one read is outstanding per
                        // connection.
                        item._bufs = new byte[2];
                        item._total = 2;
                        item._current = 0;
                        item._state = RecvItemObject.EReadState.ReadHeader;
                        item._client.GetStream().BeginRead(item._bufs, 0, 2, OnRead, item);
                    }
                    else
                    {
                        throw new Exception("unknown read state");
                    }

                }
            }
            catch (SocketException ex)
            {
                // Errors matter only for the current client; a callback from a replaced client
                // ends its read loop silently.
                if (item._client.Equals(this._tcpClient))
                {
                    _state = EState.Closing;
                    MakeNetworkMessage(item._client, MessageID_Disconnect, ex.ErrorCode);
                }
            }
            catch (Exception)
            {
                if (item._client.Equals(this._tcpClient))
                {
                    _state = EState.Closing;
                    MakeNetworkMessage(item._client, MessageID_Disconnect, -1);
                }
            }
        }

    }
}
