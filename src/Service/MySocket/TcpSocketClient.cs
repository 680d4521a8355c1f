using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using VellaLix.Utils.Common;
using SolmeBex.Beans;
using SolmeBex.Business;
using SolmeBex.Utils;
using System.Windows.Forms;

namespace SolmeBex.Service.MySocket
{
    /// <summary>
    /// Single client for the local desktop app; a background thread owns the connection and
    /// reconnects.
    /// </summary>
    public class TcpSocketClient
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(TcpSocketClient).Name);

        public delegate void DelegateClientReceive(String msg, object param);
        private Thread mThread = null;
        private Socket mDataSocket = null;
        private IPEndPoint localEP = null;
        private bool mThreadRun = true;
        private static TcpSocketClient mInstance = null;

        public DelegateClientReceive clientReceiveFunc = null;
        public bool SocketConnected
        {
            get
            {
                return mDataSocket != null && mDataSocket.Connected;
            }
        }

        private string ipAddr = "127.0.0.1";
        private int listenPort = 10001;
        /// <summary>
        /// 1 MiB per Receive; each Receive is parsed as exactly one whole JSON message.
        /// </summary>
        private int bufferSize = 1048576;

        /// <summary>
        /// Holds messages sent while disconnected; they are flushed in order right after the next
        /// connect. 10 is only the initial capacity.
        /// </summary>
        public Queue<string> DataCache = new Queue<string>(10);

        private TcpSocketClient()
        {

        }

        public static TcpSocketClient GetInstance()
        {
            if (mInstance == null)
                mInstance = new TcpSocketClient();
            return mInstance;
        }

        /// <summary>
        /// Each call starts another receive thread.
        /// </summary>
        public void Init(int nPort = 10001, string ip = "127.0.0.1")
        {
            listenPort = nPort;
            ipAddr = ip;
            localEP = new IPEndPoint(IPAddress.Parse(ipAddr), listenPort);

            mThread = new Thread(new ThreadStart(RecvThreadProc));
            mThread.Start();
        }

        /// <summary>
        /// Join waits until the thread leaves Connect or Receive. mThreadRun is never set back to
        /// true, so a later Init starts a thread that exits at once.
        /// </summary>
        public void UnInit()
        {
            mThreadRun = false;
            if (mThread != null)
            {
                mThread.Join();
                mThread = null;
            }

            if (mDataSocket != null)
            {
                if (mDataSocket.Connected)
                {
                    mDataSocket.Close();
                    mDataSocket = null;
                }
            }
        }

        /// <summary>
        /// Returns true only when connected and bytes were sent. When disconnected it queues the
        /// message, launches the client and returns false.
        /// </summary>
        public bool SendData(string dataStr, object param)
        {
            bool ret = false;

            try
            {
                if (mDataSocket != null && mDataSocket.Connected)
                {
                    log.Info("---Tcp Socket---: client send data: " + dataStr);
                    byte[] dataBytes = Encoding.UTF8.GetBytes(dataStr);
                    if (mDataSocket.Send(dataBytes) > 0)
                    {
                        ret = true;
                    }
                }
                else
                {
                    DataCache.Enqueue(dataStr);
                    // Blocks until the launched client is idle.
                    if (AppHelper.getInstance().StartTorreraApp() != 0)
                    {
                        MessageBox.Show("启动视讯会议App异常，请确认已安装应用或者手动启动应用。");
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("SendData Exception : " + e.Message);
            }

            return ret;
        }

        /// <summary>
        /// Every failure closes the socket and loops straight back to a new Connect.
        /// </summary>
        private void RecvThreadProc()
        {
            while (mThreadRun)
            {
                try
                {
                    mDataSocket = new Socket(AddressFamily.InterNetwork,
                     SocketType.Stream, ProtocolType.Tcp);

                    mDataSocket.Connect(localEP);

                    // Queued messages go out before any reply is read.
                    if (mThreadRun && mDataSocket.Connected)
                        ClearCache();

                    while (mThreadRun && mDataSocket.Connected)
                    {
                        byte[] buffer = new byte[bufferSize];

                        int recvBytes = mDataSocket.Receive(buffer);
                        if (recvBytes > 0)
                        {
                            string strDataFromTorrera = Encoding.UTF8.GetString(buffer, 0, recvBytes);

                            log.Info("---Tcp Socket---: client recv data: " + strDataFromTorrera);

                            //解析数据并判断类型
                            NamedPipeProtocol namedPipeProtocol = (NamedPipeProtocol)JsonUtil.toObject2(strDataFromTorrera, typeof(NamedPipeProtocol));
                            // A reply that fails to parse, or has no type, throws here and drops
                            // the connection through the catch below.
                            if (namedPipeProtocol.type.Equals(BusinessTorrera.TYPE_SOLMEBEX))
                            {
                                BusinessTorrera.OutlookPluginMessageProc(namedPipeProtocol);
                            }
                        }

                        Thread.Sleep(10);
                    }
                }
                catch (Exception e)
                {
                    log.Info("---Tcp Socket--- client exception Message: " + e.Message);
                    if (mDataSocket != null)
                    {
                        mDataSocket.Close();
                        mDataSocket = null;
                    }
                }
            }
        }

        public void ClearCache()
        {
            if (this.DataCache.Count > 0)
            {
                // Each dequeued message is removed before sending; the queue stops draining at the
                // first send that writes nothing.
                if (this.mDataSocket.Send(Encoding.UTF8.GetBytes(this.DataCache.Dequeue())) > 0)
                {
                    ClearCache();
                }
                Thread.Sleep(100);
            }
        }
    }
}
