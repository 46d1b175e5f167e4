/*
 * Tracks outstanding requests and requests that could not be sent. A WaitMessage pairs a sent
 * message id with the reply id it waits for, keeps the message body and counts down timeouts,
 * re-sending through the NetworkClient singleton each time its timer lapses until the count runs
 * out. A FailMessage holds the same ids and body for a request that was not sent, so NetworkClient
 * can store it and later rebuild a WaitMessage from it in ResendFailMessage. IsResend must be
 * assigned after construction, because that is what arms the timer and sets the count.
 */
using System.Net.Sockets;
using XLua;
using Protocol;

namespace Network
{
    [Hotfix]
    [LuaCallCSharp]
    public class WaitMessage
    {
        CBaseMsg _msg;
        private bool _isResend;
        /// <summary>
        /// 计时器
        /// </summary>
        private Timer mTimer;
        /// <summary>
        /// 记录超时次数
        /// </summary>
        private sbyte mResendNum;

        private ushort _resendId;
        private ushort _waitId;

        public WaitMessage(ushort rid, ushort wid, CBaseMsg msg)
        {
            Reset(rid, wid, msg);
        }

        /// <summary>
        /// Prepares the object for a new request with a fresh timer; the timeout count is not
        /// touched here, so IsResend has to be assigned afterwards to give it a value.
        /// </summary>
        public void Reset(ushort rid, ushort wid, CBaseMsg msg)
        {
            _resendId = rid;
            _waitId = wid;
            _msg = msg;
            mTimer = new Timer();
        }

        /// <summary>
        /// 消息完成时释放
        /// </summary>
        public void FinishWait()
        {
            // Releases the timer and drops the body, after which Update returns at once because
            // mTimer is null. It also closes the loading indicator that was opened when the
            // request was sent.
            mTimer.Release();
            mTimer = null;
            _msg = null;
            SingletonObject<LoadingCircleMediator>.GetInst().Close(null);
        }

        /// <summary>
        /// Called by NetworkClient.UpdateRead on each pass for waits whose reply has not arrived.
        /// Every timer expiry costs one unit of the count and restarts a 7-second wait. The message
        /// is re-sent only while the count stays above zero, and the caller treats zero as a final
        /// timeout. With IsResend true the count starts at 5: expiries leave 4, 3, 2 and 1, giving
        /// four re-sends 7s apart, and then 0, about 35 seconds in all. With IsResend false it
        /// starts at 2: the first expiry after 10s leaves 1 and re-sends once, and the second, 7s
        /// later, leaves 0.
        /// </summary>
        public void Update()
        {
            if (mTimer == null) return;
            if (mTimer.IsExpired(false))
            {
                mResendNum--;
                mTimer.SetTimer(7f);//没有收到信息了，接着等
                if (mResendNum > 0)
                {
                    // Re-sends the same body under the original send id; the reply id being waited
                    // for stays unchanged.
                    NetworkClient.GetNetworkClient().SendMessage(_resendId, _msg);
                    // Reopens the loading indicator for the renewed wait.
                    SingletonObject<LoadingCircleMediator>.GetInst().ResetOpen();
                }

            }
        }

        /// <summary>
        /// 需要重发的消息
        /// </summary>
        public ushort ResendID
        {
            get { return _resendId; }
        }

        /// <summary>
        /// 收到此消息结束等待，消息串
        /// </summary>
        public ushort WaitId
        {
            get { return _waitId; }
        }

        /// <summary>
        /// 是否添加发送失败消息
        /// </summary>
        public bool IsResend
        {
            get { return _isResend; }
            // This setter is the only place the timer is armed and the count set. A WaitMessage
            // whose IsResend is never assigned keeps a count of 0, and UpdateRead would time it
            // out on its first pass.
            set
            {
                _isResend = value;
                if(_isResend)
                {
                    // Resending requests start with a 7-second wait and a count of 5.
                    mTimer.SetTimer(7f);//设置等待时间
                    mResendNum = 5; 
                }
                else
                {
                    // Non-resending requests start with a 10-second wait and a count of 2.
                    mTimer.SetTimer(10f);//设置等待时间
                    mResendNum = 2; 
                }
            }
        }

        /// <summary>
        /// 当前超时次数
        /// </summary>
        public sbyte ResendNum
        {
            // Drops to 0 once the wait is exhausted; UpdateRead uses a value of 0 or below as its
            // timeout test.
            get { return mResendNum; }
        }

        /// <summary>
        /// Body kept for re-sending; it becomes null after FinishWait.
        /// </summary>
        public CBaseMsg Msg
        {
            get { return _msg; }
        }
    }

    /// <summary>
    /// 发送失败的消息制作，用于以后的重新发送
    /// </summary>
    [Hotfix]
    [LuaCallCSharp]
    public class FailMessage
    {
        /// <summary>
        /// Records the caller's resend mode, so the rebuilt WaitMessage gets the same timeout
        /// schedule.
        /// </summary>
        private bool _isResend;
        private ushort _resendId; //发送的消息
        private ushort _waitId; //收到此消息的消息Id
        private CBaseMsg _msg;

        /// <summary>
        /// Built either when a send is attempted while not connected or when a resending wait times
        /// out; it only stores the values.
        /// </summary>
        public FailMessage(ushort rid, ushort wid,bool rsd, CBaseMsg msg)
        {
            _resendId = rid;
            _isResend = rsd;
            _waitId = wid;
            _msg = msg;
        }

        public CBaseMsg Msg
        {
            get { return _msg; }
            // ResendFailMessage sets this to null once the body has been handed to SendMessage.
            set { _msg = value; }
        }

        /// <summary>
        /// 需要重发的消息
        /// </summary>
        public ushort ResendID
        {
            get { return _resendId; }
        }

        /// <summary>
        /// 收到此消息结束等待，消息串
        /// </summary>
        public ushort WaitId
        {
            get { return _waitId; }
        }

       
        /// <summary>
        /// 是否添加发送失败消息
        /// </summary>
        public bool IsResend
        {
            get { return _isResend; }
        }
    }
}
