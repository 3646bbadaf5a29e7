/*
 * Keeps one socket to a server and exchanges length-prefixed text frames over it. Connect runs a
 * blocking first attempt and starts one background RunLoop, which reads frames while a stream
 * exists and otherwise sleeps and retries. The client/stream pair is swapped only under linkLock.
 * Send, the heartbeat timer and the read loop each pass their own stream snapshot to Drop on
 * failure, so only the link that failed is torn down.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ElviLor.Core;

namespace ElviLor.DataManager.TCP
{
    /// <summary>
    /// Long-lived TCP link of the push feeds. A frame, both ways, is the 4-character packet header
    /// (ASCII), then the payload length in bytes as a 32-bit big-endian integer, then the payload
    /// as UTF-8 text; each frame carries one message. Connect makes the first attempt and never
    /// throws: failures are reported through OnError and the link reconnects by itself every
    /// ReconnectInterval ms. OnConnected is raised after every successful (re)connect so the
    /// owner can replay its subscriptions. With a heartbeat started, a failed write or no frame
    /// received for three heartbeat intervals counts as a lost link. Events are raised on
    /// background threads.
    /// </summary>
    public class LongTcpClient
    {
        private const int ReconnectInterval = 2000;
        /// <summary>
        /// 16 MiB (16,777,216 bytes); a received length above this, or one whose top bit makes it
        /// negative, is rejected before any payload buffer is allocated.
        /// </summary>
        private const int MaxFrameLength = 16 * 1024 * 1024;

        private readonly string host;
        private readonly int port;
        private readonly byte[] header;
        private readonly object sendLock = new object();
        private readonly object linkLock = new object();
        private TcpClient client;
        private NetworkStream stream;
        private Thread readThread;
        private Timer heartBeatTimer;
        private string heartBeatInfo;
        private int heartBeatInterval;
        private DateTime lastReceived;
        /// <summary>
        /// Read by the read thread and the timer thread without locks, hence volatile.
        /// </summary>
        private volatile bool closed;

        /// <summary>
        /// 收到一帧消息
        /// </summary>
        public event Action<string> OnReceive;
        /// <summary>
        /// 连接或收发出错
        /// </summary>
        public event Action<Exception> OnError;
        /// <summary>
        /// 每次连接成功（包括重连）
        /// </summary>
        public event Action<LongTcpClient> OnConnected;

        public LongTcpClient(string host, int port, string packetHeader)
        {
            this.host = host;
            this.port = port;
            header = Encoding.ASCII.GetBytes(packetHeader);
        }

        /// <summary>
        /// 当前是否已连接
        /// </summary>
        public bool Connected
        {
            get
            {
                var c = client;
                return c != null && c.Connected && stream != null;
            }
        }

        /// <summary>
        /// 连接服务器；失败时后台自动重连
        /// </summary>
        public void Connect()
        {
            // Clearing closed lets a client stopped by ForceDisConnect be connected again; the
            // first attempt blocks here, and a failure leaves stream null so RunLoop retries.
            closed = false;
            TryConnect();
            // One read loop per client: repeated Connect calls reuse a live thread.
            if (readThread == null || !readThread.IsAlive)
            {
                readThread = new Thread(RunLoop) { IsBackground = true, Name = "LongTcpClient " + host + ":" + port };
                readThread.Start();
            }
        }

        /// <summary>
        /// 按间隔发送心跳
        /// </summary>
        public void StartHeartBeat(string heartBeat, int interval)
        {
            heartBeatInfo = heartBeat;
            heartBeatInterval = interval;
            // Resetting the timestamp keeps a stale value from tripping the three-interval timeout
            // on the first tick; the first heartbeat goes out after one interval.
            lastReceived = DateTime.Now;
            if (heartBeatTimer != null)
                heartBeatTimer.Dispose();
            heartBeatTimer = new Timer(OnHeartBeat, null, interval, interval);
        }

        /// <summary>
        /// 发送一条消息；未连接或写失败时返回false
        /// </summary>
        public bool Send(string msg)
        {
            var s = stream;
            if (s == null || msg == null)
                return false;
            var payload = Encoding.UTF8.GetBytes(msg);
            // Example: with a 4-byte header and payload "hello" the frame is 4 + 4 + 5 = 13 bytes,
            // and the length field reads 00 00 00 05.
            var frame = new byte[header.Length + 4 + payload.Length];
            Buffer.BlockCopy(header, 0, frame, 0, header.Length);
            WriteLength(frame, header.Length, payload.Length);
            Buffer.BlockCopy(payload, 0, frame, header.Length + 4, payload.Length);
            try
            {
                // Timer heartbeats and caller sends share the stream; one locked Write keeps their
                // frames from interleaving.
                lock (sendLock)
                {
                    s.Write(frame, 0, frame.Length);
                    s.Flush();
                }
                return true;
            }
            catch (Exception ex)
            {
                Drop(s, ex);
                return false;
            }
        }

        /// <summary>
        /// 主动断开并停止重连和心跳；dispose为true时同时解除全部事件订阅
        /// </summary>
        public void ForceDisConnect(bool dispose)
        {
            // Set before closing so the resulting read error is not reported and RunLoop exits
            // instead of reconnecting.
            closed = true;
            if (heartBeatTimer != null)
            {
                heartBeatTimer.Dispose();
                heartBeatTimer = null;
            }
            CloseLink();
            if (dispose)
            {
                OnReceive = null;
                OnError = null;
                OnConnected = null;
            }
        }

        private bool TryConnect()
        {
            TcpClient c = null;
            try
            {
                c = new TcpClient();
                c.Connect(host, port);
                // A ForceDisConnect that ran during the blocking connect wins: the new socket is
                // closed instead of published.
                lock (linkLock)
                {
                    if (closed)
                    {
                        c.Close();
                        return false;
                    }
                    client = c;
                    stream = c.GetStream();
                    lastReceived = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                if (c != null)
                    c.Close();
                RaiseError(ex);
                return false;
            }
            Logger.WriteLineInfo(string.Format("LongTcpClient connected to {0}:{1}", host, port));
            try
            {
                // Raised outside linkLock; a handler exception is reported through OnError and the
                // connect still counts as successful.
                OnConnected?.Invoke(this);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
            }
            return true;
        }

        private void RunLoop()
        {
            while (!closed)
            {
                var s = stream;
                if (s == null)
                {
                    // Waits ReconnectInterval (2000 ms) between attempts, then rechecks because
                    // Connect or ForceDisConnect may have run meanwhile.
                    Thread.Sleep(ReconnectInterval);
                    if (!closed && stream == null)
                        TryConnect();
                    continue;
                }
                try
                {
                    var msg = ReadFrame(s);
                    lastReceived = DateTime.Now;
                    // An exception thrown by a receive handler also lands in the catch below and
                    // drops the link.
                    OnReceive?.Invoke(msg);
                }
                catch (Exception ex)
                {
                    Drop(s, ex);
                }
            }
        }

        private string ReadFrame(Stream s)
        {
            var head = ReadExactly(s, header.Length + 4);
            for (int i = 0; i < header.Length; i++)
            {
                if (head[i] != header[i])
                    throw new InvalidDataException("Bad packet header " + Encoding.ASCII.GetString(head, 0, header.Length));
            }
            // Big-endian decode: length bytes 00 00 01 2C give 300.
            int length = (head[header.Length] << 24) | (head[header.Length + 1] << 16) | (head[header.Length + 2] << 8) | head[header.Length + 3];
            if (length < 0 || length > MaxFrameLength)
                throw new InvalidDataException("Bad frame length " + length);
            return Encoding.UTF8.GetString(ReadExactly(s, length));
        }

        private static byte[] ReadExactly(Stream s, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = s.Read(buffer, read, count - read);
                // Stream.Read may return fewer bytes than asked, hence the loop; 0 means the peer
                // closed the connection. A count of 0 returns an empty array without reading.
                if (n <= 0)
                    throw new EndOfStreamException("Connection closed by the server");
                read += n;
            }
            return buffer;
        }

        private static void WriteLength(byte[] frame, int offset, int length)
        {
            frame[offset] = (byte)(length >> 24);
            frame[offset + 1] = (byte)(length >> 16);
            frame[offset + 2] = (byte)(length >> 8);
            frame[offset + 3] = (byte)length;
        }

        private void OnHeartBeat(object state)
        {
            var s = stream;
            if (closed || s == null)
                return;
            // Example: with a 5000 ms interval the link is dropped once more than 15000 ms pass
            // since the last received frame or the connect; otherwise the heartbeat text is sent
            // as an ordinary frame.
            if ((DateTime.Now - lastReceived).TotalMilliseconds > heartBeatInterval * 3)
            {
                Drop(s, new TimeoutException("No data from " + host + ":" + port + " within three heartbeats"));
                return;
            }
            Send(heartBeatInfo);
        }

        /// <summary>
        /// Closes the link the error came from (once) and reports the error; the read loop then
        /// reconnects unless the client was closed on purpose.
        /// </summary>
        private void Drop(NetworkStream s, Exception ex)
        {
            lock (linkLock)
            {
                // A failure reported from an older stream after a reconnect is ignored, and a
                // second failure on the same link does nothing.
                if (stream != s)
                    return;
                // CloseLink takes linkLock again, which works because Monitor locks are reentrant
                // on the same thread.
                CloseLink();
            }
            if (!closed)
                RaiseError(ex);
        }

        private void CloseLink()
        {
            lock (linkLock)
            {
                var c = client;
                // Fields are cleared before Close so other threads see no link from this point on.
                client = null;
                stream = null;
                if (c != null)
                    c.Close();
            }
        }

        private void RaiseError(Exception ex)
        {
            try
            {
                OnError?.Invoke(ex);
            }
            catch (Exception e)
            {
                // Handler exceptions are logged and swallowed so the read loop and timer threads
                // keep running.
                Logger.WriteLineError(e.ToString());
            }
        }
    }
}
