/*
 * Keeps one TCP connection from the add-in to a local app, using a background thread that
 * connects, reconnects after any exception, and splits the incoming text into whole JSON objects.
 * Objects whose type equals BusinessTorrera.TYPE_SOLMEBEX go on to BusinessTorrera. SendData
 * writes straight to the socket when connected; otherwise it queues the text in DataCache and
 * tries to launch the app. ClearCache sends that queue in order after each new connection. Init
 * must run before anything can connect, and UnInit stops the thread. mDataSocket is shared between
 * the receiving thread and the threads that call SendData.
 */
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
    public class TcpSocketClient
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(TcpSocketClient).Name);

        public delegate void DelegateClientReceive(String msg, object param);
        private Thread mThread = null;
        private Socket mDataSocket = null;
        private IPEndPoint localEP = null;
        /// <summary>
        /// Both loops in RecvThreadProc check this flag; only UnInit clears it.
        /// </summary>
        private bool mThreadRun = true;
        /// <summary>
        /// Created on the first GetInstance call and shared by every caller after that.
        /// </summary>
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
        /// 1 MiB per Receive; a Receive may hold several JSON messages, or part of one.
        /// </summary>
        private int bufferSize = 1048576;

        /// <summary>
        /// Holds unsent messages, oldest first. The receive thread (through ClearCache) and the
        /// sending threads both use it, so every access locks the queue itself. The 10 is only the
        /// starting capacity; the queue grows as needed.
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

        public void Init(int nPort = 10001, string ip = "127.0.0.1")
        {
            listenPort = nPort;
            ipAddr = ip;
            // IPAddress.Parse throws on a malformed ip, before the thread is started.
            localEP = new IPEndPoint(IPAddress.Parse(ipAddr), listenPort);

            mThread = new Thread(new ThreadStart(RecvThreadProc));
            mThread.Start();
        }

        /// <summary>
        /// Closing the socket first ends a waiting Receive, so Join returns once the thread leaves
        /// Connect. mThreadRun is never set back to true, so a later Init starts a thread that exits
        /// at once.
        /// </summary>
        public void UnInit()
        {
            mThreadRun = false;
            mDataSocket?.Close();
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

        public bool SendData(string dataStr, object param)
        {
            bool ret = false;

            try
            {
                // Connected reports the state as of the socket's last operation, so a peer that
                // has gone away may only show up as an exception from Send.
                if (mDataSocket != null && mDataSocket.Connected)
                {
                    log.Info("---Tcp Socket---: client send data: " + dataStr);
                    byte[] dataBytes = Encoding.UTF8.GetBytes(dataStr);
                    // On this blocking socket, Send returns the number of bytes written, so any
                    // positive count counts as sent.
                    if (mDataSocket.Send(dataBytes) > 0)
                    {
                        ret = true;
                    }
                }
                else
                {
                    // ClearCache sends this once the receive thread next connects. ret stays
                    // false, so LoadingFrm reports the request as not sent. StartTorreraApp
                    // returns -1 when no app path is found and -2 when launching throws.
                    lock (DataCache) DataCache.Enqueue(dataStr);
                    if (AppHelper.getInstance().StartTorreraApp() != 0)
                    {
                        MessageBox.Show("启动视讯会议App异常，请确认已安装应用或者手动启动应用。");
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("SendData Exception : " + e.Message);
                // Not sent: it waits for the next connect, as when disconnected.
                lock (DataCache) DataCache.Enqueue(dataStr);
            }

            return ret;
        }

        private void RecvThreadProc()
        {
            while (mThreadRun)
            {
                try
                {
                    mDataSocket = new Socket(AddressFamily.InterNetwork,
                     SocketType.Stream, ProtocolType.Tcp);

                    // Connect throws when nothing is listening; the catch below drops the socket,
                    // and the outer loop tries again straight away.
                    mDataSocket.Connect(localEP);

                    // Queued requests go out on this thread before the first Receive.
                    if (mThreadRun && mDataSocket.Connected)
                        ClearCache();

                    // A character or a message split across reads is kept for the next read.
                    Decoder decoder = Encoding.UTF8.GetDecoder();
                    string received = "";
                    while (mThreadRun && mDataSocket.Connected)
                    {
                        byte[] buffer = new byte[bufferSize];

                        // Receive blocks until data arrives. It returns 0 once the app has closed
                        // its side, and it throws when UnInit closes the socket.
                        int recvBytes = mDataSocket.Receive(buffer);
                        if (recvBytes > 0)
                        {
                            char[] chars = new char[decoder.GetCharCount(buffer, 0, recvBytes)];
                            decoder.GetChars(buffer, 0, recvBytes, chars, 0);
                            string strDataFromTorrera = new string(chars);

                            log.Info("---Tcp Socket---: client recv data: " + strDataFromTorrera);

                            // Each whole JSON object received is one message.
                            received += strDataFromTorrera;
                            // For example, with received = {"a":"}"}{"b", the } inside quotes is
                            // skipped and depth returns to 0 at index 8. The first 9 characters
                            // are parsed, start becomes 9, and {"b stays for the next read.
                            int depth = 0, start = 0;
                            bool inString = false;
                            for (int i = 0; i < received.Length; i++)
                            {
                                if (inString)
                                {
                                    if (received[i] == '\\')
                                        i++;
                                    else if (received[i] == '"')
                                        inString = false;
                                }
                                else if (received[i] == '"')
                                    inString = true;
                                else if (received[i] == '{')
                                    depth++;
                                else if (received[i] == '}' && --depth == 0)
                                {
                                    //解析数据并判断类型
                                    NamedPipeProtocol namedPipeProtocol = (NamedPipeProtocol)JsonUtil.toObject2(received.Substring(start, i + 1 - start), typeof(NamedPipeProtocol));
                                    // toObject2 returns null for text it cannot parse. Reading
                                    // type then throws, and the catch below ends this connection
                                    // along with any text still held in received.
                                    if (namedPipeProtocol.type.Equals(BusinessTorrera.TYPE_SOLMEBEX))
                                    {
                                        BusinessTorrera.OutlookPluginMessageProc(namedPipeProtocol);
                                    }
                                    start = i + 1;
                                }
                            }
                            // Only the unfinished tail is kept, and it is scanned again from depth
                            // 0 once more data is appended.
                            received = received.Substring(start);
                        }
                        else
                        {
                            // The app closed its side: closing ours ends this loop, to connect again.
                            mDataSocket.Close();
                        }

                        Thread.Sleep(10);
                    }
                }
                catch (Exception e)
                {
                    // Any failure (connect, receive or dispatch) lands here. The socket is
                    // dropped, and the outer loop makes a new one while mThreadRun is still true.
                    log.Info("---Tcp Socket--- client exception Message: " + e.Message);
                    if (mDataSocket != null)
                    {
                        mDataSocket.Close();
                        mDataSocket = null;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the head, dequeues it and calls itself. Because C# lock is reentrant on the same
        /// thread, the recursion keeps the lock and holds up SendData's enqueue until it finishes.
        /// Each level sleeps 100 ms after its send, so 3 messages take about 300 ms, while an empty
        /// queue returns at once. mDataSocket must already be connected.
        /// </summary>
        public void ClearCache()
        {
            lock (this.DataCache)
            {
                if (this.DataCache.Count > 0)
                {
                    // A message leaves the queue only once it is sent; the queue stops draining at
                    // the first send that writes nothing or throws.
                    if (this.mDataSocket.Send(Encoding.UTF8.GetBytes(this.DataCache.Peek())) > 0)
                    {
                        this.DataCache.Dequeue();
                        ClearCache();
                    }
                    Thread.Sleep(100);
                }
            }
        }
    }
}
