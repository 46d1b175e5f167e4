/*
 * Runs the client side of one TCP connection to the game server and turns socket events into
 * messages that are handled on the caller's thread. SendMessage serialises outgoing messages into
 * byte arrays and queues them. UpdateSend then writes each one as a frame: a 2-byte little-endian
 * length followed by the DES-encrypted payload. The socket callbacks OnConnect, OnRead and OnWrite
 * run asynchronously and only post ReadMessage objects into a locked list; this includes synthetic
 * connected, failed, disconnect and no-response messages. UpdateRead drains that list, matches
 * replies against outstanding WaitMessages, calls the registered handlers and times out waits.
 * Init must run before any send or receive, because it creates the cipher and the key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using XLua;
using Protocol;

namespace Network
{
    [Hotfix]
    [LuaCallCSharp]
    public class NetworkClient
    {
        /// <summary>
        /// Local message ids for connection events. MakeNetworkMessage posts them with an int error
        /// code as the body, and UpdateRead dispatches them like server messages.
        /// </summary>
        public const ushort MessageID_Connected = 100;
        public const ushort MessageID_ConnectFailed = 101;
        public const ushort MessageID_Disconnect = 102;
        public const ushort MessageID_NoResponse = 103;
        /// <summary>
        /// DES加密要求明文和密钥要求是8字节的倍数
        /// </summary>
        private const byte DES_KEY_LENGTH = 8;      // 8 字节密钥

        /// <summary>
        /// Connected is set only by OnConnect. Closing marks a failed or closing connection until
        /// the resulting disconnect is handled, when InternalClose sets NotConnect.
        /// </summary>
        public enum EState
        {
            NotConnect,
            Connecting,
            Connected,
            Closing,
        }

		/// <summary>
		/// Single instance, created on demand by GetNetworkClient.
		/// </summary>
		private static NetworkClient gNetworkClient = null;
		
        /// <summary>
        /// Maps a message id to its handler and wait state; each id may be registered only once.
        /// </summary>
        private Dictionary<ushort, MessageHandle> _dispatchs = new Dictionary<ushort, MessageHandle>();

        /// <summary>
        /// State for the asynchronous read loop on one socket. It alternately fills a 2-byte header
        /// buffer and a payload buffer of the length that header gave.
        /// </summary>
        private class RecvItemObject
        {
            public enum EReadState
            {
                ReadData,
                ReadHeader,
            }
            public byte[] _bufs;
            public int _total;
            /// <summary>
            /// Counts the bytes received into _bufs so far; the current read is complete when this
            /// reaches _total.
            /// </summary>
            public int _current;
            public EReadState _state;
            public TcpClient _client;

            public RecvItemObject(TcpClient client, byte[] bufs, int total)
            {
                _client = client;
                _bufs = bufs;
                _total = total;
                _current = 0;
                _state = EReadState.ReadHeader;
            }
        }

        private EState _state;
        /// <summary>
        /// The cipher and the 8-byte key are created by Init and used by both UpdateSend and
        /// OnRead.
        /// </summary>
        private DesModule.Des m_pDes;
        private byte[] m_szDesKey;

        /// <summary>
        /// 从服务器收到的信息体，包含了信息类型已经信息内容
        /// </summary>
        private List<ReadMessage> _readMessageList = new List<ReadMessage>();
        /// <summary>
        /// _readMessageList is filled from socket callback threads under its lock. UpdateRead moves
        /// its contents into this list, so handlers run without holding the lock.
        /// </summary>
        private List<ReadMessage> _tempReadMessageList = new List<ReadMessage>();
        /// <summary>
        /// Filled by Write and framed, encrypted and sent in one batch by UpdateSend.
        /// </summary>
        private List<SendMessage> _sendMessageList = new List<SendMessage>();
        /// <summary>
        /// Requests that have been sent and are awaiting their reply id.
        /// </summary>
        private List<WaitMessage> _waitMessageList = new List<WaitMessage>();
        /// <summary>
        /// Waits to remove, collected during iteration and removed afterwards so that
        /// _waitMessageList is not changed while it is being walked.
        /// </summary>
        private List<WaitMessage> _temWaitMessageList = new List<WaitMessage>();
        /// <summary>
        /// Requests kept for ResendFailMessage: sends attempted while not connected, and resending
        /// waits that timed out.
        /// </summary>
        private List<FailMessage> sendFailMessage = new List<FailMessage>();

        /// <summary>
        /// The current socket. Callbacks compare against it to ignore events from a socket that has
        /// since been replaced or closed.
        /// </summary>
        private TcpClient _tcpClient = null;

        public NetworkClient()
        {
            this._state = EState.NotConnect;
        }

        /// <summary>
        /// 生成一个网络消息
        /// </summary>
        /// <param name="client"></param>
        /// <param name="messageID"></param>
        /// <param name="errorCode"></param>
        public void MakeNetworkMessage(TcpClient client, ushort messageID, int errorCode)
        {
            // Builds a synthetic incoming message whose body is only a 4-byte error code: 0 for a
            // successful connect, a socket error code, or -1 for other failures. Handlers read it
            // with ReadInt32. It goes through the locked AddReadMessage, which is why socket
            // callbacks can call it, and it is handled on the next UpdateRead.
            MemoryStream messageStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(messageStream, Encoding.UTF8);
            
            writer.Write((int)errorCode);

            // Rewinds the stream so the handler reads from the start.
            messageStream.Position = 0;
            AddReadMessage(new ReadMessage(client, new BinaryReader(messageStream), messageID));
        }

        public static NetworkClient GetNetworkClient()
        {
            if (gNetworkClient == null)
            {
                return gNetworkClient = new NetworkClient();
            }
            else
            {
                return gNetworkClient;
            }
        }

        public EState State
        {
            get { return _state; }
        }

        public void Init()
        {
            
            // Creates the cipher used by UpdateSend and OnRead.
            m_pDes = new DesModule.Des();
            // The key buffer is fixed at 8 bytes. The UTF-8 bytes of the key string are copied to
            // its start, so the string must encode to at most 8 bytes, or the copy would index
            // past the buffer. Any bytes it does not fill stay zero.
            m_szDesKey = new byte[DES_KEY_LENGTH];
            Byte[] bytes = Encoding.GetEncoding("utf-8").GetBytes("SECRET");
            for (int i = 0, iLen = bytes.Length; i < iLen; i++)
            {
                m_szDesKey[i] = bytes[i];
            }
        }

      
        /// <summary>
        /// Registers one handler per id and throws if the id is already taken. isRequest marks a
        /// reply-type handler, whose message UpdateRead then accepts only while a request for it is
        /// waiting.
        /// </summary>
        public void AddOnMessageHandler(ushort messageID,OnMessageDelegate handler, bool isRequest = false)
        {
			if (_dispatchs.ContainsKey(messageID))
            {
                throw new Exception("Repeat add MessageID " + messageID);
            }
            _dispatchs.Add(messageID, new MessageHandle(handler,isRequest));
        }

        /// <summary>
        /// Called from socket callback threads and from the main thread; the lock keeps the list
        /// consistent with the swap in UpdateRead.
        /// </summary>
        public void AddReadMessage(ReadMessage rm)
        {
            lock (_readMessageList)
            {
                _readMessageList.Add(rm);
            }
        }

        /// <summary>
        /// Closes the socket only if the given client is still the current one, and reports whether
        /// it did. That check lets UpdateRead drop disconnect events from an earlier socket.
        /// Nulling _tcpClient makes later callbacks from this socket fail their Equals checks.
        /// </summary>
        private bool InternalClose(TcpClient client)
        {
            if (_tcpClient == client)
            {
                _state = EState.NotConnect;
                try
                {
                    _tcpClient.Close();
                }
                catch (System.Exception ex)
                {
                   
                }
                _tcpClient = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Main-thread pump that dispatches everything received since the last call and then ages
        /// the outstanding waits. Messages posted during this call, such as the NoResponse it
        /// generates, are handled on the next call.
        /// </summary>
        public void UpdateRead()
        {
            // The swap happens under the lock so that handlers, which may send or post messages,
            // run without holding it.
            lock (_readMessageList)
            {
                _tempReadMessageList.AddRange(_readMessageList);
                _readMessageList.Clear();
            }
            for (int i = 0, iLen = _tempReadMessageList.Count; i < iLen; i++)
            {
                ushort rmiessageID = _tempReadMessageList[i].MessageID;
                // Messages with no registered handler are dropped.
                if (!_dispatchs.ContainsKey(rmiessageID))
                {
                    continue;
                }

                // Connection-loss events close the socket and reach the handler only when they
                // concern the current socket. For an event from a replaced socket, InternalClose
                // returns false and the event is discarded. A NoResponse timeout therefore also
                // closes the connection.
                if (rmiessageID == MessageID_Disconnect || rmiessageID == MessageID_ConnectFailed || rmiessageID == MessageID_NoResponse)
                {
                    if (InternalClose(_tempReadMessageList[i].Client))
                    {
                        _dispatchs[rmiessageID].Haneld(_tempReadMessageList[i].DataReader);
                    }

                }
                else
                {
                    try
                    {
                        // A reply-type handler accepts its message only while its state is
                        // waiting. A reply that arrives after a timeout, or without any request,
                        // is logged and skipped.
                        if (_dispatchs[rmiessageID].IsNeedRequest && _dispatchs[rmiessageID].State != WaitState.waiting)
                        {
                            MyLog.LogError("Error : receive message " + Enum.GetName(typeof(ProCG), rmiessageID) + Enum.GetName(typeof(ProCL), rmiessageID) + " in state " + _dispatchs[rmiessageID].State);
                            continue;

                        }

                        // Marks the first wait for this reply as finished. Because the state is
                        // kept on the handler, the second loop below also removes any other wait
                        // for the same reply id.
                        for (int j = 0, jLen = _waitMessageList.Count; j < jLen; j++)
                        {
                            if (_waitMessageList[j].WaitId == rmiessageID)
                            {
                                _dispatchs[rmiessageID].State = WaitState.finish;
                                _waitMessageList[j].FinishWait();
                                break;
                            }
                        }

                        // Handler exceptions, including those raised from Lua, are caught and
                        // logged, so one failing message does not stop the rest of the batch.
                        _dispatchs[rmiessageID].Haneld(_tempReadMessageList[i].DataReader);
                    }
                    catch (LuaException ex)
                    {
                       UnityEngine.Debug.LogError("LUA:" + ex.Message);
                    }
                    catch (System.Exception ex)
                    {
                       UnityEngine.Debug.LogException(ex);
                    }
                }
            }

            // Every wait's reply id was registered before the wait was created, so these
            // dictionary lookups find an entry. Finished waits are queued for removal. The others
            // are advanced by Update and treated as timed out once their count reaches zero.
            for (int i = 0, iLen = _waitMessageList.Count; i < iLen; i++)
            {
                if (_dispatchs[_waitMessageList[i].WaitId].State == WaitState.finish)
                {
                    _temWaitMessageList.Add(_waitMessageList[i]);
                    continue;
                }
                _waitMessageList[i].Update();

                if (_waitMessageList[i].ResendNum <= 0)
                {
                    // Only resending requests are kept for ResendFailMessage; non-resending ones
                    // are dropped once they time out.
                    if (_waitMessageList[i].IsResend)
                    {
                        FailMessage fm = new FailMessage(_waitMessageList[i].ResendID,_waitMessageList[i].WaitId, _waitMessageList[i].IsResend, _waitMessageList[i].Msg);
                        sendFailMessage.Add(fm);
                    }
                    // Marking the handler as timed out makes UpdateRead discard a late reply for a
                    // reply-type handler.
                    _dispatchs[_waitMessageList[i].WaitId].State = WaitState.timeout;
                    
                    _waitMessageList[i].FinishWait();
                   
                    _temWaitMessageList.Add(_waitMessageList[i]);
                    // Posts a NoResponse event for the current socket. On the next UpdateRead it
                    // closes the connection and reaches its handler, if one is registered.
                    MakeNetworkMessage(_tcpClient, MessageID_NoResponse, -1);
                }
            }

            for (int i = 0, iLen = _temWaitMessageList.Count; i < iLen; i++)
            {
                _waitMessageList.Remove(_temWaitMessageList[i]);
            }
            _temWaitMessageList.Clear();
            _tempReadMessageList.Clear();
        }

        /// <summary>
        /// Frames and encrypts every queued message and starts an asynchronous write for each one.
        /// When not connected, the queue is cleared without sending anything.
        /// </summary>
        public void UpdateSend()
        {
            if (_state == EState.Connected && _tcpClient != null)
            {
                int iLen = _sendMessageList.Count;
                NetworkStream stream = _tcpClient.GetStream();
                for (int i = 0; i < iLen; ++i)
                {
                    byte[] vecmsg = _sendMessageList[i].Msg;
                    // The DES routine works on whole 8-byte blocks, so the length is rounded up:
                    // 13 bytes become (13 / 8 + 1) * 8 = 16, while 16 stays 16. The added bytes
                    // are the zeros of the freshly allocated array.
                    ushort dataLength = (ushort)(vecmsg.Length);
                    
                    if (dataLength % DES_KEY_LENGTH != 0) 
                    { 
                        dataLength= (ushort)((dataLength / DES_KEY_LENGTH + 1)*DES_KEY_LENGTH); 
                    }
                    //拿到加密指针
                    byte[] pTemp =new byte[dataLength];

                     byte[] szEncrypted =new byte[dataLength];
                    vecmsg.CopyTo(pTemp,0);
                    //执行加密
                    m_pDes.Des_Go(szEncrypted, pTemp, (ushort)dataLength, m_szDesKey, DES_KEY_LENGTH,
                                 DesModule.Des.DES_ENCRYPT);

                    // Frame layout: the 2-byte little-endian length of the encrypted block, then
                    // the block itself, which is the layout OnRead expects on receive. Since the
                    // length is a ushort, the padded payload has to fit in 65535 bytes.
                    byte[] bytes = new byte[dataLength + sizeof(ushort)];
                    bytes[0] = (byte)(dataLength & 0xFF);
                    bytes[1] = (byte)((dataLength >> 8) & 0xFF);
                    szEncrypted.CopyTo(bytes, 2);

                    try
                    {
                        if (stream.CanWrite)
                        {
                            // The write completes in OnWrite. The client is passed as state so
                            // that OnWrite can tell whether it still belongs to the current
                            // connection.
                            stream.BeginWrite(bytes, 0, bytes.Length, OnWrite, _tcpClient);
                        }
                       
                    }
                    catch (SocketException se)
                    {
                        // A synchronous write failure stops the batch, marks the connection as
                        // closing and posts a disconnect carrying the socket error code.
                        _state = EState.Closing;
                        MakeNetworkMessage(_tcpClient, MessageID_Disconnect, se.ErrorCode);
                        return;
                    }
                    catch (System.Exception)
                    {
                        _state = EState.Closing;
                        MakeNetworkMessage(_tcpClient, MessageID_Disconnect, -1);
                        return;
                    }
                }
            }
            _sendMessageList.Clear();
        }

        private void GetProtocolName(UInt32 msgid,string typestr)
        {
             string pStr =string.Empty;
            if (msgid >= 1000 && msgid <= 2000)
            {
                pStr = typestr + ": " + (ProCL)msgid;
            }
            else if (msgid >= 3000 && msgid <= 4000)
            {
                pStr = typestr + ": " + (ProCG)msgid;
            }
            else if (msgid == NetworkClient.MessageID_Connected)
            {
                pStr = typestr + ": MessageID_Connected";
            }
            else if (msgid == NetworkClient.MessageID_ConnectFailed)
            {
                pStr = typestr + ": MessageID_ConnectFailed";
            }
            else if (msgid == NetworkClient.MessageID_Disconnect)
            {
                pStr = typestr + ": MessageID_Disconnect";
            }
        }

        /// <summary>
        /// Completes an asynchronous write on a callback thread. A failure posts a disconnect only
        /// if the socket is still the current one.
        /// </summary>
        private void OnWrite(IAsyncResult ar)
        {
            TcpClient client = ar.AsyncState as TcpClient;
            try
            {
                
                client.GetStream().EndWrite(ar);
            }
            catch (SocketException se)
            {
                if (client.Equals(_tcpClient))
                {
                    _state = EState.Closing;
                    MakeNetworkMessage(_tcpClient, MessageID_Disconnect, se.ErrorCode);
                }
            }
            catch (System.Exception)
            {
                if (client.Equals(_tcpClient))
                {
                    _state = EState.Closing;
                    MakeNetworkMessage(_tcpClient, MessageID_Disconnect, -1);
                }
            }
        }

        /// <summary>
        /// Writes the protocol id as the first ushort, followed by the message body, and queues the
        /// bytes for the next UpdateSend. Nothing is sent immediately and no wait is tracked. A
        /// null msg sends just the id.
        /// </summary>
        public void SendMessage(ushort wProtocolID, CBaseMsg msg)
        {
            MemoryStream sendStream = new MemoryStream();
            BinaryWriter sendBW = new BinaryWriter(sendStream);
            sendBW.Write(wProtocolID);
            if (msg != null)
            {
                msg.Write(sendBW);
            }
            byte[] bytes = sendStream.ToArray();
            Write(wProtocolID, bytes);
            sendBW.Close();
            sendStream.Close();
        }

        /// <summary>
        /// Sends a request and waits for receiveId; after a timeout the request is not kept for
        /// re-sending. Nothing is sent if receiveId has no registered handler. When not connected,
        /// the request is stored as a FailMessage and a disconnect is posted instead.
        /// </summary>
        public void SendMessageNoResend(ushort sendId, ushort receiveId, CBaseMsg msg)
        {
            if (_state == EState.Connected)
            {
                if (_dispatchs.ContainsKey(receiveId))
                {

                    _dispatchs[receiveId].State = WaitState.waiting;
                    SingletonObject<LoadingCircleMediator>.GetInst().Open();

                    SendMessage(sendId, msg);
                    WaitMessage wm = new WaitMessage(sendId, receiveId, msg);
                    // Uses the WaitMessage schedule of a 10-second first wait with a count of 2.
                    wm.IsResend = false;
                    _waitMessageList.Add(wm);
                }
            }
            else
            {
                FailMessage fm = new FailMessage(sendId, receiveId, false, msg);
                sendFailMessage.Add(fm);

                _state = EState.Closing;
                MakeNetworkMessage(_tcpClient, MessageID_Disconnect, -1);
            }
        }

        /// <summary>
        /// Same as SendMessageNoResend, except the wait uses the 7-second, count-5 schedule and a
        /// request that times out is stored for ResendFailMessage.
        /// </summary>
        public void SendMessage(ushort sendId, ushort receiveId, CBaseMsg msg)
        {
            if (_state == EState.Connected)
            {
                if (_dispatchs.ContainsKey(receiveId))
                {
                  
                    _dispatchs[receiveId].State = WaitState.waiting;
                    SingletonObject<LoadingCircleMediator>.GetInst().Open();

                    SendMessage(sendId, msg);
                    WaitMessage wm = new WaitMessage(sendId, receiveId, msg);
                    wm.IsResend = true;
                    _waitMessageList.Add(wm);
                }
            }
            else
            {
                FailMessage fm = new FailMessage(sendId, receiveId, true, msg);
                sendFailMessage.Add(fm);

                _state = EState.Closing;
                MakeNetworkMessage(_tcpClient, MessageID_Disconnect, -1);
            }
        }

        /// <summary>
        /// Replays every stored request. Old waits are discarded, and each request whose reply id
        /// is registered gets a fresh wait in its original mode and is queued for sending. The
        /// stored list is then emptied, so requests with an unregistered reply id are dropped. The
        /// bytes go out on the next UpdateSend, which sends only while connected.
        /// </summary>
        public void ResendFailMessage()
        {
            if (sendFailMessage.Count == 0)
            {
                return;
            }
            _waitMessageList.Clear();
            for (int i = 0, iLen = sendFailMessage.Count; i < iLen; i++)
            {
                if (_dispatchs.ContainsKey(sendFailMessage[i].WaitId))
                {
                    _dispatchs[sendFailMessage[i].WaitId].State = WaitState.waiting;
                    WaitMessage wm = new WaitMessage(sendFailMessage[i].ResendID, sendFailMessage[i].WaitId, sendFailMessage[i].Msg);
                    wm.IsResend = sendFailMessage[i].IsResend;
                    _waitMessageList.Add(wm);

                    MyLog.LogError("Resend faild message id " + sendFailMessage[i].ResendID);
                    SingletonObject<LoadingCircleMediator>.GetInst().Open();
                    SendMessage(sendFailMessage[i].ResendID, sendFailMessage[i].Msg);
                    sendFailMessage[i].Msg = null;
                }
            }

            sendFailMessage.Clear();
        }

        /// <summary>
        /// Forgets outstanding waits and stored requests without touching handler states or the
        /// loading indicator.
        /// </summary>
        public void ClearMessage()
        {
            _waitMessageList.Clear();
            sendFailMessage.Clear();
        }

        /// <summary>
        /// Queues bytes that are already serialised; messageID is stored alongside them, but
        /// UpdateSend reads only the bytes.
        /// </summary>
        public void Write(ushort messageID, byte[] pMsg)
        {
            _sendMessageList.Add(new SendMessage(pMsg, messageID));
        }

        /// <summary>
        /// Drops any existing socket and starts an asynchronous connect. The result arrives through
        /// OnConnect as a Connected or ConnectFailed message. Closing the old socket first also
        /// makes its late callbacks fail the current-socket checks.
        /// </summary>
        public void Connect(string address, int port)
        {
            if (_state != EState.NotConnect)
            {
                InternalClose(_tcpClient);
            }
            try
            {
               
                _tcpClient = new TcpClient();
                _state = EState.Connecting;
                _tcpClient.BeginConnect(address, port, OnConnect, _tcpClient);
            }
            catch (SocketException se)
            {
                _state = EState.NotConnect;
                MakeNetworkMessage(_tcpClient, MessageID_ConnectFailed, se.ErrorCode);
                return;
            }
            catch (Exception)
            {
                _state = EState.NotConnect;
                MakeNetworkMessage(_tcpClient, MessageID_ConnectFailed, -1);
                return;
            }
        }


        /// <summary>
        /// Acts only on a connected socket. It marks the state as Closing and closes the socket but
        /// keeps _tcpClient, so a pending read that then fails reports a disconnect, which
        /// UpdateRead handles.
        /// </summary>
        public void Close()
        {
            if (_state != EState.Connected)
            {
                return;
            }
            try
            {
                _state = EState.Closing;
                if (_tcpClient != null)
                {
                    _tcpClient.Close();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Runs when the connect attempt finishes. On success it starts the read loop with a 2-byte
        /// header read, then sets Connected and posts MessageID_Connected with error code 0. Any
        /// failure posts ConnectFailed instead.
        /// </summary>
        private void OnConnect(IAsyncResult ar)
        {
           
            TcpClient client = ar.AsyncState as TcpClient;
            try
            {
                client.EndConnect(ar);
                byte[] bufs = new byte[2];
                client.GetStream().BeginRead(bufs, 0, 2, OnRead, new RecvItemObject(_tcpClient, bufs, 2));
                _state = EState.Connected;
                MakeNetworkMessage(client, MessageID_Connected, 0);
            }
            catch (SocketException se)
            {
                _state = EState.NotConnect;
                MakeNetworkMessage(client, MessageID_ConnectFailed, se.ErrorCode);
            }
            catch (System.Exception)
            {
                _state = EState.NotConnect;
                MakeNetworkMessage(client, MessageID_ConnectFailed, -1);
            }
        }

        /// <summary>
        /// Read loop callback, re-armed after every step. Example: header bytes 0x18 0x00 give a
        /// 24-byte payload. Partial reads continue into the same buffer at _current until all 24
        /// bytes are in. The payload is then decrypted, its first ushort becomes the message id,
        /// and the rest stays in the reader for the handler. Finally a new 2-byte header read
        /// begins.
        /// </summary>
        private void OnRead(IAsyncResult ar)
        {
            RecvItemObject recv = ar.AsyncState as RecvItemObject;
            try
            {
                int readRecv = recv._client.GetStream().EndRead(ar);
                // A zero-byte read means the peer closed the connection; throwing routes it to the
                // disconnect path below.
                if (readRecv == 0)
                {
                    throw new Exception("remote close the connection");
                }

                recv._current += readRecv;

                if (recv._current < recv._total)
                {
                    recv._client.GetStream().BeginRead(recv._bufs, recv._current, recv._total - recv._current, OnRead, recv);
                }
                else if (recv._state == RecvItemObject.EReadState.ReadHeader)
                {
                    BinaryReader br = new BinaryReader(new MemoryStream(recv._bufs), Encoding.UTF8);

                    // The header holds the encrypted payload length, written little-endian as
                    // UpdateSend does.
                    ushort dataLen = br.ReadUInt16();

                    recv._bufs = new byte[dataLen];
                    recv._total = dataLen;
                    recv._current = 0;
                    recv._state = RecvItemObject.EReadState.ReadData;

                    recv._client.GetStream().BeginRead(recv._bufs, 0, dataLen, OnRead, recv);
                }
                else if (recv._state == RecvItemObject.EReadState.ReadData)
                {
                    //解密---
                    MemoryStream ms = new MemoryStream(recv._bufs);
                    BinaryReader br = new BinaryReader(ms, Encoding.UTF8);
                    int iLen = (int)ms.Length;
                    // The whole payload is decrypted in one piece; its length is a multiple of 8
                    // when the sender padded it the way UpdateSend does.
                    byte[] pTemp = br.ReadBytes(iLen);

                    byte[] pDecrypted = new byte[iLen];
                    byte[] pDeTemp = new byte[iLen];
                    //执行解密
                    m_pDes.Des_Go(pDecrypted, pTemp, (ushort)iLen, m_szDesKey, DES_KEY_LENGTH,
                                 DesModule.Des.DES_DECRYPT);
                    pDecrypted.CopyTo(pDeTemp, 0);
                    br.Close();
                    ms.Close();

                    MemoryStream deMs = new MemoryStream(pDeTemp);
                    BinaryReader deBR = new BinaryReader(deMs, Encoding.UTF8);
                    //消息ID
                    ushort i = deBR.ReadUInt16();
                    // The reader stays positioned just after the id, and any padding added before
                    // encryption remains at its end.
                    AddReadMessage(new ReadMessage(recv._client, deBR, i));

                    // Returns to header state for the next frame.
                    recv._bufs = new byte[2];
                    recv._total = 2;
                    recv._current = 0;
                    recv._state = RecvItemObject.EReadState.ReadHeader;
                    recv._client.GetStream().BeginRead(recv._bufs, 0, 2, OnRead, recv);
                }
                else
                {
                    throw new Exception("unknown read state");
                }
            }
            catch (SocketException se)
            {
                // Errors are reported only for the current socket, so a socket that was already
                // replaced ends silently. No new read is started in either case.
                if (recv._client.Equals(_tcpClient))
                {
                    _state = EState.Closing;
                    MakeNetworkMessage(recv._client, MessageID_Disconnect, se.ErrorCode);
                }

                return;
            }
            catch (Exception)
            {
                if (recv._client.Equals(_tcpClient))
                {
                    _state = EState.Closing;
                    MakeNetworkMessage(recv._client, MessageID_Disconnect, -1);
                }
                return;
            }
        }

    }

   
}
