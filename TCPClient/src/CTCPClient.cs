/*
 * Keeps one TCP link to a server and moves data between it and in-process dispatcher queues. A
 * sender worker starts when the single instance is created. It takes transport messages from a
 * queue and writes their bytes to the socket while the link is up. A receiver worker waits for
 * ConnectToServer to signal, then reads frames (a fixed-size header holding a payload length, then
 * the payload), decodes them as UTF-8 XML and forwards each to the engine queue by its msg-type.
 * m_bServerConnected is shared by both workers and by a reconnection timer, which calls
 * ConnectToServer until it connects or exceeds the configured attempts. Before ConnectToServer can
 * run, the code needs ZMQInitialization for logging and engine posts, an address from
 * AssignCDEWrapperAddress, and InitilaizeTCPInterface for its settings, event and timer.
 */
using System;
using System.Text;
using ModuleLoader;
using Dispatcher_Queue;
using DispatcherShared;
using System.Xml;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Messaging;
using System.Net.Sockets;
using System.Timers;

namespace TCPClient
{
    /// <summary>
    /// Read time-out of the server link, in milliseconds.
    /// </summary>
    public sealed class TimerValue
    {
        /// <summary>
        /// Becomes TcpClient.ReceiveTimeout in ConnectToServer. The receiver only reads after data
        /// is available or the socket reports readable, so an idle link does not trip it. A read
        /// that stalls mid-frame for more than 4000 ms throws IOException, which the receive loop
        /// treats as a lost link and answers by reconnecting.
        /// </summary>
        public static int nMilliSecHeartBeatPing = 4000;
    }

    /// <summary>
    /// Only one instance exists, the one GetTCPInterface creates. The fields below are shared by
    /// the sender worker, the receiver worker and the timer callback, which runs on a pool thread.
    /// </summary>
    public class CTCPClient : ITCPClientInterface
    {
        /// <summary>
        /// Created and started in the constructor. It loops forever, so it runs before and
        /// independently of InitilaizeTCPInterface.
        /// </summary>
        private BackgroundWorker m_TCPSenderBackGroundWorker;
        /// <summary>
        /// Created in InitilaizeTCPInterface. Its ReportProgress is also the route for every UI
        /// notification, including the sending failures raised on the sender thread.
        /// </summary>
        private BackgroundWorker m_TCPReceieveBackGroundWorker;
        /// <summary>
        /// Also read by the static OnConnectionReattempt, which has no instance of its own.
        /// </summary>
        private static CTCPClient m_cTCPClient;
        private IModuleLoader m_intfModuleLoader;
        private string _serverName = "127.0.0.1";
        private TcpClient m_tcpclnt;
        private NetworkStream m_TCPClientStream;
        /// <summary>
        /// Handoff from ConnectToServer to the receiver. It is set on a successful connect and when
        /// reattempts are given up; the receiver tells the two apart by m_bServerConnected.
        /// </summary>
        private AutoResetEvent m_eventClientConnection;
        /// <summary>
        /// Drives OnConnectionReattempt. Enabled by TryReconnectingToServer or by the receiver on
        /// link loss, and disabled by ConnectToServer on success or give-up.
        /// </summary>
        private System.Timers.Timer m_trReconnectionTimer;
        private int m_nHeartBeatPing;
        /// <summary>
        /// Queue the sender worker reads outgoing transport messages from. It is built at field
        /// initialization, so it exists before the constructor starts the sender.
        /// </summary>
        Disp_QueueWrapper _tcpReceiverWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, DispatcherShared.QueueType.FORMAT_NORMAL));
        /// <summary>
        /// Null until ZMQInitialization. PostToEngineLayer calls it without a null check.
        /// </summary>
        Disp_QueueWrapper _engineSenderWrapper;
        /// <summary>
        /// Null until ZMQInitialization. postLoggertNotification skips sending while it is null.
        /// </summary>
        Disp_QueueWrapper _loggerSenderWrapper;
        /// <summary>
        /// Static count of timer-driven attempts. ConnectToServer compares it against
        /// CONNECTIONREATTEMPTS and resets it on success or give-up.
        /// </summary>
        static int m_nNumberOfReattempts = 0;
        /// <summary>
        /// True only between a successful Connect and the receiver detecting loss. The sender reads
        /// it to decide between writing and reporting failure.
        /// </summary>
        private bool m_bServerConnected = false;
        /// <summary>
        /// Header length in bytes, from TOTALTLVSIZE. The header byte swap and its logging index
        /// bytes 9 to 12, so this must be at least 13.
        /// </summary>
        private int m_nTotalTLVSize;
        /// <summary>
        /// Offset in the header of the 4-byte payload length, from PAYLOADSIZEPOSITION. It is read
        /// after bytes 9 to 12 have been reversed.
        /// </summary>
        private int m_nPayloadSizePosition;
        /// <summary>
        /// Stays 0 until AssignCDEWrapperAddress parses a port.
        /// </summary>
        private int _port;

        /// <summary>
        /// The sender worker starts immediately, before ZMQInitialization has created the logger
        /// wrapper, so what it logs before that call is dropped.
        /// </summary>
        private CTCPClient()
        {
            m_TCPSenderBackGroundWorker = null;
            m_TCPReceieveBackGroundWorker = null;
            m_intfModuleLoader = null;
            m_tcpclnt = null;
            m_TCPClientStream = null;
            m_eventClientConnection = null;
            m_trReconnectionTimer = null;
            m_nNumberOfReattempts = 0;
            m_nHeartBeatPing = 4;

            // Starting the sender here means queued outgoing messages are consumed from the first
            // GetTCPInterface call. Any that arrive before a connection are dropped with a 500
            // sending-failure notification.
            m_TCPSenderBackGroundWorker = new BackgroundWorker();
            m_TCPSenderBackGroundWorker.WorkerReportsProgress = true;
            m_TCPSenderBackGroundWorker.WorkerSupportsCancellation = true;
            m_TCPSenderBackGroundWorker.DoWork += new DoWorkEventHandler(TCPSenderClientBackGroundWorker_DoWork);
            m_TCPSenderBackGroundWorker.ProgressChanged += new ProgressChangedEventHandler(TCPSenderClientBackGroundWorker_ProgressChanged);
            m_TCPSenderBackGroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TCPSenderClientBackGroundWorker_RunWorkerCompleted);

            m_TCPSenderBackGroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Creation of TCP interface
        /// </summary>
        public static ITCPClientInterface GetTCPInterface()
        {
            // Lazy creation on first call. Later calls return the same object, so the sender
            // worker is started only once.
            if (m_cTCPClient == null)
            {
                m_cTCPClient = new CTCPClient();
            }
            return m_cTCPClient;
        }

        /// <summary>
        /// Time Elapsed event of re-attempt timer
        /// </summary>
        private static void OnConnectionReattempt(Object source, ElapsedEventArgs e)
        {
            
            // Runs on a timer pool thread. The counter is incremented after the call, so the check
            // inside ConnectToServer sees the number of earlier timer attempts. With
            // CONNECTIONREATTEMPTS = 3, calls see counts 0, 1, 2, 3 and keep trying; the fifth
            // call sees 4 > 3, stops the timer and signals the receiver.
            m_cTCPClient.ConnectToServer();
            m_nNumberOfReattempts++;
        }

        public void ZMQInitialization()
        {
            // Once this exists, log lines start reaching the logger queue. Anything logged before
            // it, including constructor-time sender logging, is dropped.
            _loggerSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.FORMAT_PLAINTEXT));
            // Must exist before the receiver forwards any frame. Otherwise PostToEngineLayer
            // throws, and PostIncomingMessage catches and logs it.
            _engineSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.FORMAT_XML));
        }

        public void AssignCDEWrapperAddress(string cdeWrapperAddress)
        {
            postLoggertNotification(eLogMesssageType.LOG_DEBUG, "ENTER::" + GetType().FullName + '.' + System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (!String.IsNullOrEmpty(cdeWrapperAddress))
            {
                cdeWrapperAddress = cdeWrapperAddress.Replace("tcp://", string.Empty);
                this._serverName = cdeWrapperAddress.Split(':')[0];
                // The address must contain a colon followed by a number. Without one, index [1] or
                // Convert.ToInt32 throws, and nothing here catches it. An empty or null address
                // leaves the previous server and port unchanged.
                this._port = Convert.ToInt32(cdeWrapperAddress.Split(':')[1]);
                postLoggertNotification(eLogMesssageType.LOG_DEBUG, DateTime.Now.ToUniversalTime().ToString() + " TCP LAYER:Connected to ServerIP:" + _serverName + "Port:" + _port);
            }
            postLoggertNotification(eLogMesssageType.LOG_DEBUG, "Exit::" + GetType().FullName + '.' + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        public int InitilaizeTCPInterface(IModuleLoader intfModuleLoader)
        {
            int nResult = 0;
            try
            {
                // Kept for the whole lifetime: config values, the heartbeat monitor and the UI
                // interface are all reached through it.
                m_intfModuleLoader = intfModuleLoader;

                m_TCPReceieveBackGroundWorker = new BackgroundWorker();
                m_TCPReceieveBackGroundWorker.WorkerReportsProgress = true;
                m_TCPReceieveBackGroundWorker.WorkerSupportsCancellation = true;
                m_TCPReceieveBackGroundWorker.DoWork += new DoWorkEventHandler(TCPReceiverClientBackGroundWorker_DoWork);
                m_TCPReceieveBackGroundWorker.ProgressChanged += new ProgressChangedEventHandler(TCPReceiverClientBackGroundWorker_ProgressChanged);
                m_TCPReceieveBackGroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TCPReceiverClientBackGroundWorker_RunWorkerCompleted);

                // Each setting below goes through Convert. A missing or non-numeric value throws,
                // and the catch returns -1. Steps after the failing one, including
                // StartProcessing, then never run.
                m_nHeartBeatPing = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("HEARTBEATPINGSEC"));
                // Sizes the header buffer for every frame the receiver reads.
                m_nTotalTLVSize = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("TOTALTLVSIZE"));
                m_nPayloadSizePosition = Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("PAYLOADSIZEPOSITION"));
                // Created unsignaled, so the receiver blocks in WaitOne until the first
                // ConnectToServer result. It is created before StartProcessing so the receiver
                // never waits on a null event.
                m_eventClientConnection = new AutoResetEvent(false);
                m_trReconnectionTimer = new System.Timers.Timer();
                // Timer.Interval is in milliseconds. For example, RECONNECTIONINTERVAL = 5000
                // means one attempt every 5 seconds.
                m_trReconnectionTimer.Interval = (Convert.ToDouble(m_intfModuleLoader.GetDBInterface().GetParamValue("RECONNECTIONINTERVAL")));
                // With AutoReset true the timer keeps firing at each interval until
                // ConnectToServer or the give-up check disables it.
                m_trReconnectionTimer.AutoReset = true;
                m_trReconnectionTimer.Elapsed += new ElapsedEventHandler(OnConnectionReattempt);
                // The first client for ConnectToServer. The receiver and ConnectToServer later
                // replace it after loss or a failed connect.
                m_tcpclnt = new TcpClient();
                // Last step, so the receiver starts only after the event, timer, client and sizes
                // it uses are all in place.
                StartProcessing();
                nResult = 0;
                postLoggertNotification(eLogMesssageType.LOG_INFO, "INITIALIZED TCP LAYER SUCCESSFULLY");
            }
            catch (Exception ex)
            {
                // A failure leaves the objects created before it in place. -1 tells the caller the
                // receiver may not be running.
                nResult = -1;
                postLoggertNotification(eLogMesssageType.LOG_ERROR, ex.ToString());
            }
            return nResult;
        }
        public int StartProcessing()
        {
            // RunWorkerAsync on a worker that is already busy throws InvalidOperationException, so
            // calling this a second time throws to the caller. When called from
            // InitilaizeTCPInterface, that catch handles it.
            m_TCPReceieveBackGroundWorker.RunWorkerAsync();
            return 0;
        }

        //function to connect to server
        /// <summary>
        ///Creates a TCP client connection
        /// </summary>
        public bool ConnectToServer()
        {
            // A fresh TcpClient is needed for each attempt after a failure. The receive loop
            // closes and replaces it when the server closes the link or a read fails with an IO error.
            if (!m_bServerConnected)
            {
                try
                {
                    // Blocks until connected or throws. A throw lands in the catch below, which
                    // replaces the client; m_bServerConnected stays false.
                    m_tcpclnt.Connect(_serverName, _port);
                    if (m_tcpclnt.Connected)
                    {
                        // Applies the read time-out from TimerValue to every later Read on this
                        // client's stream.
                        m_tcpclnt.ReceiveTimeout = TimerValue.nMilliSecHeartBeatPing;
                        // The sender and receiver both use this stream until the receiver replaces
                        // the client after a loss.
                        m_TCPClientStream = m_tcpclnt.GetStream();
                        m_bServerConnected = true;
                        // Stops further timer attempts now that the link is up.
                        m_trReconnectionTimer.Enabled = false;
                        // A later loss gets the configured attempts again.
                        m_nNumberOfReattempts = 0;
                        // Wakes the receiver, which sees m_bServerConnected true and sends the 200
                        // notification.
                        m_eventClientConnection.Set();
                    }
                    else
                    {
                        m_bServerConnected = false;
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    // A client whose Connect failed cannot connect again, so the next attempt gets
                    // a new one.
                    m_tcpclnt = new TcpClient();
                }
            }

            // Reads CONNECTIONREATTEMPTS from config on every call. Only timer calls raise the
            // counter, so direct calls alone never reach this branch unless timer attempts came
            // first. When already connected, the second condition keeps it false.
            if (m_nNumberOfReattempts > Convert.ToInt32(m_intfModuleLoader.GetDBInterface().GetParamValue("CONNECTIONREATTEMPTS")) && !m_bServerConnected)
            {
                m_trReconnectionTimer.Enabled = false;
                m_nNumberOfReattempts = 0;
                // Wakes the receiver with m_bServerConnected false. It sends 408 and goes back to
                // waiting, and nothing reconnects until TryReconnectingToServer or ConnectToServer
                // is called again.
                m_eventClientConnection.Set();


            }
            // Also true when the link was already up on entry, with no connect attempted.
            return m_bServerConnected;
        }

        public void TryReconnectingToServer()
        {
            // Start only enables the timer. The first attempt comes after one
            // RECONNECTIONINTERVAL, not immediately.
            m_trReconnectionTimer.Start();
        }




        /// <summary>
        /// Sender thread to send Message to Server
        /// </summary>
       
        private void TCPSenderClientBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.Name = "TCP Sender";
            while (true)
            {
                try
                {
                    // Waits up to 100 ms. An empty queue returns null or throws an IOTimeout
                    // exception; both just restart the loop.
                    Disp_QueueMessage qmsg = _tcpReceiverWrapper.ReceieveMessage(100);
                    if (qmsg != null)
                    {
                        int nPriority = qmsg.QueueMessageFormat.AppSpecific ?? 0;
                        // The body must be a CTransportlayerMessage. Any other type throws
                        // InvalidCastException, which the general catch logs, and that message is
                        // lost.
                        CTransportlayerMessage transportMessage = (CTransportlayerMessage)qmsg.QueueMessageFormat.Body;
                        // Checked once before the write. A link that drops during the write
                        // surfaces as an exception from Write, not as a 500 notification.
                        if (m_bServerConnected)
                        {
                            // The whole byte array goes in one call. If Write throws, the general
                            // catch only logs it: the message is lost and m_bServerConnected is
                            // left for the receiver to clear.
                            m_TCPClientStream.Write(transportMessage.m_byteTransportContent, 0, transportMessage.m_byteTransportContent.Length);
                        
                            UTF8Encoding encoding = new UTF8Encoding();
                            // Logging skips the first 13 bytes and logs the rest as text. For
                            // example, a 50-byte message logs bytes 13 to 49, 37 bytes. Messages
                            // of 13 bytes or fewer are logged whole.
                            if (transportMessage.m_byteTransportContent.Length > 13)
                            {
                                int nMessageLength = transportMessage.m_byteTransportContent.Length - 13;
                                byte[] byMessage = new byte[nMessageLength];
                                System.Buffer.BlockCopy(transportMessage.m_byteTransportContent, 13, byMessage, 0, nMessageLength);

                                postLoggertNotification(eLogMesssageType.LOG_DEBUG, String.Format("TXNID : {0} {1} request sent to Server", transportMessage.m_nTransactionID, transportMessage.m_nTask ));
                                postLoggertNotification(eLogMesssageType.LOG_DEBUG, encoding.GetString(byMessage)); 
                            }
                            else
                            {
                                postLoggertNotification(eLogMesssageType.LOG_DEBUG, encoding.GetString(transportMessage.m_byteTransportContent)); 
                            }
                        }
                        else
                        {
                            // Sent while disconnected, the message is dropped, not kept. The UI
                            // hears of it through the receiver worker's progress handler.
                            SendUINotification(UINotificationEvent.NOTIF_SENDING_FAILURE, "500", "");
                        }

                    }

                }
                catch (MessageQueueException msgqEx)
                {
                    // IOTimeout only means no message arrived within 100 ms. Any other queue error
                    // is logged and the loop continues.
                    if (msgqEx.MessageQueueErrorCode != MessageQueueErrorCode.IOTimeout)
                    {
                        postLoggertNotification(eLogMesssageType.LOG_ERROR, msgqEx.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Catches cast, write and logging failures so the sender thread never exits.
                    // The message in hand is lost.
                    postLoggertNotification(eLogMesssageType.LOG_ERROR, ex.ToString());
                }
            }
        }
        private void TCPSenderClientBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        private void TCPSenderClientBackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Receiver thread to receieve Messages from Server
        /// </summary>

        private void TCPReceiverClientBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Logged from the receiver's start. It reaches the logger only if ZMQInitialization
            // has already run.
            postLoggertNotification(eLogMesssageType.LOG_INFO, "TCPCLIENT: RECEIVER THREAD STARTED");
            Thread.CurrentThread.Name = "TCP Receiver";
      
            //Register with monitoring
            m_intfModuleLoader.GetHeartBeatInterface().RegisterThread(new ThreadMonitor("TCP Receiver", System.Threading.Thread.CurrentThread));
            // Each pass handles one connection: wait for the signal, report it, then read frames
            // until the link is marked down.
            while (true)
            {
                // The thread blocks until ConnectToServer signals. That happens either on success
                // or after the configured number of reattempts is exceeded. In the failure case
                // m_bServerConnected is false, so the thread reports 408 and waits for the next
                // connection.
                m_eventClientConnection.WaitOne();
                // Decides between the success and the give-up signal from ConnectToServer. The
                // flag is read after WaitOne returns.
                if (m_bServerConnected)
                {
                    SendUINotification(UINotificationEvent.NOTIF_SERVER_CONNECTED, "200", "Successfully Connected to server.");
                }
                else
                {
                    SendUINotification(UINotificationEvent.NOTIF_SERVER_CONNECTED, "408", "Client Unable to Connect to server.");
                    continue;
                }
                // Clears a signal raised again while this thread was waking, so the next WaitOne
                // after a loss blocks until a new ConnectToServer result.
                m_eventClientConnection.Reset();
                // Reads frames until a handler below clears m_bServerConnected. Exceptions that
                // leave it true keep this loop going.
                do
                {
                    try
                    {
                       
                        // Polling DataAvailable with a 100 ms sleep keeps Read from blocking while
                        // there is no data, so the loop can notice m_bServerConnected going false.
                        // Poll also reports the server's close, which the read below finds.
                        if (m_TCPClientStream.DataAvailable || m_tcpclnt.Client.Poll(0, SelectMode.SelectRead))
                        {
                            // The header is read until all its bytes are in, since one Read may
                            // return fewer.
                            byte[] bytes = new byte[m_nTotalTLVSize];
                            // Bytes gathered so far. Stopping below m_nTotalTLVSize means Read
                            // returned 0, which is how the server's close shows up.
                            int cnt = 0;
                            int nHeaderRead = 0;
                            // Read is asked only for the bytes still missing. For example, with a
                            // 20-byte header, reads of 8 and then 12 fill it in two passes.
                            while (cnt < m_nTotalTLVSize && (nHeaderRead = m_TCPClientStream.Read(bytes, cnt, m_nTotalTLVSize - cnt)) > 0)
                            {
                                cnt += nHeaderRead;
                            }
                            // A short header means the server closed the stream. The client is
                            // closed and replaced, and the timer is enabled, so
                            // OnConnectionReattempt handles the reconnect.
                            if (cnt < m_nTotalTLVSize)
                            {
                                m_tcpclnt.Close();
                                postLoggertNotification(eLogMesssageType.LOG_ERROR, "CONNECTION LOST.");
                                m_tcpclnt = new TcpClient();
                                m_trReconnectionTimer.Enabled = true;
                                m_bServerConnected = false;
                                // Leaves the frame loop. The outer loop goes back to WaitOne,
                                // which the Reset above left blocking until the timer's
                                // ConnectToServer signals.
                                break;
                            }

                            // Indexes bytes 9 to 12 directly, so a header shorter than 13 bytes
                            // throws here. The general catch below then logs it.
                            postLoggertNotification(eLogMesssageType.LOG_DEBUG, "Before 9-10-11-12:" + bytes[9].ToString() + "-" + bytes[10].ToString() + "-" + bytes[11].ToString() + "-" + bytes[12].ToString());

                            // Reverses bytes 9 to 12. On a little-endian machine this turns a
                            // big-endian integer into the order BitConverter reads. For example,
                            // 00 00 01 2C becomes 2C 01 00 00, which reads as 300.
                            byte byTempVar = bytes[12];
                            bytes[12] = bytes[9];
                            bytes[9] = byTempVar;

                            byTempVar = bytes[11];
                            bytes[11] = bytes[10];
                            bytes[10] = byTempVar;
                          

                            postLoggertNotification(eLogMesssageType.LOG_DEBUG, "After 9-10-11-12:" + bytes[9].ToString() + "-" + bytes[10].ToString() + "-" + bytes[11].ToString() + "-" + bytes[12].ToString());
                           
                                                      
                            // Reads four bytes at m_nPayloadSizePosition. These are the swapped
                            // bytes only when the configured position is 9.
                            int sizeofPacket = BitConverter.ToInt32(bytes, m_nPayloadSizePosition);

                            postLoggertNotification(eLogMesssageType.LOG_DEBUG, "RECEIVED DATA OF SIZE:" + sizeofPacket);
                            // A negative length throws. The general catch logs it, and the loop
                            // keeps running while the link is still marked up.
                            if (sizeofPacket < 0)
                            {
                                throw new InvalidDataException("Invalid payload size received: " + sizeofPacket);
                            }
                            byte[] serverResponse;
                            // Payload bytes gathered so far. The loop below runs until it equals
                            // sizeofPacket.
                            int nNumberOfBytesRead = 0;
                            postLoggertNotification(eLogMesssageType.LOG_DEBUG, "sizeofPacket:" + sizeofPacket);
                            postLoggertNotification(eLogMesssageType.LOG_DEBUG, "########################################");
                            // Collects the payload in chunks. A length of 0 skips the loop and
                            // hands an empty string to PostIncomingMessage.
                            using (MemoryStream payloadStream = new MemoryStream())
                            {
                                // Caps the buffer at 8192 bytes. For example, a 20000-byte payload
                                // arrives through reads of at most 8192, 8192 and 3616 bytes, or
                                // more reads if Read returns less.
                                byte[] readBuffer = new byte[Math.Min(sizeofPacket, 8192)];
                                while (nNumberOfBytesRead < sizeofPacket)
                                {
                                    // Asks only for what remains, so bytes of the next frame are
                                    // never taken into this payload.
                                    int nChunkRead = m_TCPClientStream.Read(readBuffer, 0, Math.Min(readBuffer.Length, sizeofPacket - nNumberOfBytesRead));
                                    if (nChunkRead == 0)
                                    {
                                        // A close mid-payload throws here and is logged by the
                                        // general catch. On the next pass, Poll reports the socket
                                        // readable, the header Read returns 0, and the
                                        // short-header branch starts reconnecting.
                                        throw new InvalidDataException("Connection closed before the full payload was received.");
                                    }
                                    payloadStream.Write(readBuffer, 0, nChunkRead);
                                    nNumberOfBytesRead += nChunkRead;
                                    postLoggertNotification(eLogMesssageType.LOG_DEBUG, "nNumberOfBytesRead:" + nNumberOfBytesRead);
                                }
                                // The payload is complete here, so the full frame has been
                                // consumed and the stream is at the next header.
                                serverResponse = payloadStream.ToArray();
                            }
                            postLoggertNotification(eLogMesssageType.LOG_DEBUG, "########################################");
                            UTF8Encoding encoding = new UTF8Encoding();



                            // The payload is decoded as UTF-8 and handed on whole;
                            // PostIncomingMessage chooses the engine command from its content.
                            PostIncomingMessage(encoding.GetString(serverResponse));
                            postLoggertNotification(eLogMesssageType.LOG_DEBUG, "POSTED TO ENGINE LAYER. READ:" + nNumberOfBytesRead);
                        }
                        else
                        {
                            // Nothing to read. The 100 ms pause keeps this loop from spinning.
                            Thread.Sleep(100);
                        }
                    }
                    catch (SocketException socEx)
                    {
                        // Socket errors are logged only. The link stays marked up and the loop
                        // polls again.
                        postLoggertNotification(eLogMesssageType.LOG_WARN, socEx.ToString());
                        Console.WriteLine(socEx.ToString());
                    }
                    catch (System.IO.IOException IOEx)
                    {
                        // Any failed read (reset, abort, the read time-out) loses the frame being
                        // read, so the link is closed and marked down and the reconnect timer
                        // started.
                        m_tcpclnt.Close();
                        // The closed client cannot be reused, so ConnectToServer gets a fresh one
                        // when the timer fires.
                        m_tcpclnt = new TcpClient();
                        m_trReconnectionTimer.Enabled = true;
                        m_bServerConnected = false;
                        postLoggertNotification(eLogMesssageType.LOG_ERROR, IOEx.ToString());
                    }
                    catch (ObjectDisposedException ODEx)
                    {

                            // The client is not replaced here. ConnectToServer's catch replaces it
                            // after its first Connect on the disposed client fails.
                            m_trReconnectionTimer.Enabled = true;
                            m_bServerConnected = false;
                            Console.WriteLine(ODEx.ToString());
                            postLoggertNotification(eLogMesssageType.LOG_WARN, ODEx.ToString());
                            break;
                    }
                    catch (Exception ex)
                    {
                        // Covers the negative-length and short-payload exceptions, header index
                        // errors and logging failures. m_bServerConnected is untouched, so the
                        // frame loop continues.
                        postLoggertNotification(eLogMesssageType.LOG_ERROR, ex.ToString());
                    }
                }
                while (m_bServerConnected);


            }
        }

        private void TCPReceiverClientBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private void TCPReceiverClientBackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Every ReportProgress call on the receiver worker passes a CUIEvent; this cast
            // depends on that. ProgressChanged runs on the synchronization context captured by
            // RunWorkerAsync, or on a pool thread when there is none.
            CUIEvent uiEvent = (CUIEvent)e.UserState;
            // Forwards each connection and sending status to the UI module, whichever thread
            // raised it.
            m_intfModuleLoader.GetUIInterface().postNotification(uiEvent);
        }

        public int UninitializeTCPInterface()
        {
            return 0;
        }

        private void PostIncomingMessage(string strIncomingMessage)
        {
            // Used only to locate msg-type elements. The whole original string is what goes on to
            // the engine.
            XmlTextReader tracer = new XmlTextReader(new StringReader(strIncomingMessage));
            // A null resolver means the reader fetches no external resources named in the message,
            // such as a DTD.
            tracer.XmlResolver = null;

            postLoggertNotification(eLogMesssageType.LOG_DEBUG, strIncomingMessage);
            try
            {
                
                // Visits every msg-type element in document order. A message with two of them is
                // posted twice, once per element, each time with the full string.
                while (tracer.ReadToFollowing("msg-type"))
                {

                    // Reads the element's text and moves past it, so the next ReadToFollowing
                    // finds the next msg-type, not this one.
                    string strMessageType = tracer.ReadElementContentAsString();

                    Console.WriteLine("MessageType:" + strMessageType);

                    // Each known type maps to one Command, with a priority passed along. Types not
                    // listed fall through with no post and no log beyond the debug line above.
                    switch (strMessageType)
                    {
                        case "init_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.INIT_RESP, strIncomingMessage);


                                break;
                            }
                        case "init_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.INIT_NTFY, strIncomingMessage);
                                break;
                            }
                        case "subscription_status_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SUBSCRIPTIONSTATUS_RESP, strIncomingMessage);
                                break;
                            }
                        case "dispatcher_status_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.DISPATCHERSTATUS_NTFY, strIncomingMessage);
                                break;
                            }
                        case "activation_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.ACTIVATION_RESP, strIncomingMessage);
                                break;
                            }
                        case "activation_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.ACTIVATION_NTFY, strIncomingMessage);
                                break;
                            }
                        case "login_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.LOGIN_RESP, strIncomingMessage);
                                break;
                            }
                        case "login_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.LOGIN_NTFY, strIncomingMessage);
                                break;
                            }
                        case "get_engine_capabilities_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GETENGINECAPABILITIES_RESP, strIncomingMessage);
                                break;
                            }
                        case "setcapabilities_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SETCAPABILITIES_NTFY, strIncomingMessage);
                                break;
                            }
                        case "getcapabilities_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GETCAPABILITIES_RESP, strIncomingMessage);
                                break;
                            }
                        case "subscriber_details_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SUBSCRIBERDETAILS_RESP, strIncomingMessage);
                                break;
                            }
                        case "max_members_call_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.MAXMEMBERSCALL_RESP, strIncomingMessage);
                                break;
                            }
                        case "user_action_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.USERACTION_RESP, strIncomingMessage);
                                break;
                            }
                        case "get_all_contacts_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GETALLCONTACTS_RESP, strIncomingMessage);
                                break;
                            }
                        case "ipa_ntfy":
                            {
                                                            // Writes the current UTC time and its milliseconds
                                                            // to the console before posting, for this type only.
                                                            Console.WriteLine("Recived IPANOtify: " + DateTime.Now.ToUniversalTime() + DateTime.Now.ToUniversalTime().Millisecond);
                                PostToEngineLayer(MessagePriority.High, Command.IPANOTIFY, strIncomingMessage);
                                break;
                            }
                        case "get_all_groups_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GETALLGROUPS_RESP, strIncomingMessage);
                                break;
                            }
                        case "get_group_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GETGROUP_RESP, strIncomingMessage);
                                break;
                            }
                        case "trackappevent_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.TRACKAPPEVENT_RESP, strIncomingMessage);
                                break;
                            }
                        case "contacts_presence_ntfy":
                            {
                                // From here, several call, floor, recording and presence types
                                // pass MessagePriority.VeryHigh; most other types pass Normal.
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.CONTACTSPRESENCE_NTFY, strIncomingMessage);
                                break;
                            }
                        case "presence_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.PRESENCE_NTFY, strIncomingMessage);
                                break;
                            }
                        case "sync_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SYNC_NTFY, strIncomingMessage);
                                break;
                            }
                        case "all_reg_success_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.ALLREGSUCCESS_NTFY, strIncomingMessage);
                                break;
                            }
                        case "logout_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.LOGOUT_RESP, strIncomingMessage);
                                break;
                            }
                        case "logout_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.LOGOUT_NTFY, strIncomingMessage);
                                break;
                            }
                        case "presence_resp":
                            {
                                PostToEngineLayer(MessagePriority.High, Command.PRESENCE_RESP, strIncomingMessage);
                                break;
                            }
                        case "uninit_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.UNINIT_RESP, strIncomingMessage);
                                break;
                            }
                        case "uninit_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.UNINIT_NTFY, strIncomingMessage);
                                break;
                            }
                        case "ipa_resp":
                            {
                                PostToEngineLayer(MessagePriority.High, Command.IPARESPONSE, strIncomingMessage);
                                break;
                            }
                        case "sendipa_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.High, Command.SENDIPANOTIFY, strIncomingMessage);
                                break;
                            }
                        case "make_call_resp":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.MAKECALL_RESP, strIncomingMessage);
                                break;
                            }
                        case "call_status_change_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.CALLSTATUSCHANGE_NTFY, strIncomingMessage);
                                break;
                            }
                        case "start_record_resp":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.STARTRECORD_RESP, strIncomingMessage);
                                break;
                            }
                        case "recording_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.RECORDING_NTFY, strIncomingMessage);
                                break;
                            }
                        case "release_floor_resp":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.RELEASEFLOOR_RESP, strIncomingMessage);
                                break;
                            }
                        case "acquire_floor_resp":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.ACQUIREFLOOR_RESP, strIncomingMessage);
                                break;
                            }
                        case "call_info_change_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.CALLINFOCHANGE_NTFY, strIncomingMessage);
                                break;
                            }
                        case "end_call_resp":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.ENDCALL_RESP, strIncomingMessage);
                                break;
                            }
                        case "setcapabilities_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SETCAPABILITIES_RESP, strIncomingMessage);
                                break;
                            }
                        case "missed_call_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.MISSEDCALL_NTFY, strIncomingMessage);
                                break;
                            }
                        case "subscriber_config_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SUBSCRIBERCONFIG_RESP, strIncomingMessage);
                                break;
                            }
                        case "subscriber_config_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SUBSCRIBERCONFIG_NTFY, strIncomingMessage);
                                break;
                            }
                        case "contact_change_notify":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.CONTACT_CHANGE_NOTIFY, strIncomingMessage);
                                break;
                            }
                        case "group_change_notify":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GROUP_CHANGE_NOTIFY, strIncomingMessage);
                                break;
                            }
                        case "stop_record_resp":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.STOPRECORD_RESP, strIncomingMessage);
                                break;
                            }
                        case "datasession_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.DATASESSION_NTFY, strIncomingMessage);
                                break;
                            }
                        case "incoming_call_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.INCOMINGCALL_NTFY, strIncomingMessage);
                                break;
                            }
                        case "partial_service_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.PARTIALSERVICE_NTFY, strIncomingMessage);
                                break;
                            }
                        case "set_audio_device_resp":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.SETAUDIODEVICE_RESP, strIncomingMessage);
                                break;
                            }
                        case "set_audio_tone_resp":
                            {
                                PostToEngineLayer(MessagePriority.VeryHigh, Command.SETAUDIOTONE_RESP, strIncomingMessage);
                                break;
                            }
                        case "dispatcher_renamed_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.DISPATCHERRENAMED_NTFY, strIncomingMessage);
                                break;
                            }
                        case "server_req_sending_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SERVERREQSENDING_NTFY, strIncomingMessage);
                                break;
                            }
                        case "on_demand_loc_config_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.ON_DEMAND_LOC_CONFIG_RESP, strIncomingMessage);
                                break;
                            }
                        // Matched exactly as spelled. A message whose msg-type has a different
                        // spelling falls through unposted.
                        case "on_demad_loc_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.ON_DEMAND_LOC_RESP, strIncomingMessage);
                                break;
                            }
                        case "on_demand_loc_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.ON_DEMAND_LOC_NTFY, strIncomingMessage);
                                break;
                            }
                        case "software_update_info_change_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SOFTWARE_UPDATE_INFO_CHANGE_NTFY, strIncomingMessage);
                                break;
                            }
                        case "get_tgsc_config_info_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GET_TGSC_CONFIG_INFO_RESP, strIncomingMessage);
                                break;
                            }
                        case "get_tgsc_mode_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GET_TGSC_MODE_RESP, strIncomingMessage);
                                break;
                            }
                        case "get_num_of_tgsc_lists_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GET_NUM_OF_TGSC_LISTS_RESP, strIncomingMessage);
                                break;
                            }
                        case "get_num_of_grp_in_tgsc_lists_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GET_NUM_OF_GRP_IN_TGSC_LISTS_RESP, strIncomingMessage);
                                break;
                            }
                        case "get_tgsc_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GET_TGSC_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "get_all_tgsc_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GET_ALL_TGSC_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "get_active_tgsc_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GET_ACTIVE_TGSC_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "set_tgsc_mode_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SET_TGSC_MODE_RESP, strIncomingMessage);
                                break;
                            }
                        case "set_tgsc_mode_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SET_TGSC_MODE_NTFY, strIncomingMessage);
                                break;
                            }
                        case "set_active_tgsc_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SET_ACTIVE_TGSC_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "set_active_tgsc_list_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SET_ACTIVE_TGSC_LIST_NTFY, strIncomingMessage);
                                break;
                            }
                        case "create_new_tgsc_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.CREATE_NEW_TGSC_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "create_new_tgsc_list_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.CREATE_NEW_TGSC_LIST_NTFY, strIncomingMessage);
                                break;
                            }
                        case "delete_tgsc_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.DELETE_TGSC_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "delete_tgsc_list_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.DELETE_TGSC_LIST_NTFY, strIncomingMessage);
                                break;
                            }
                        case "update_tgsc_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.UPDATE_TGSC_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "update_tgsc_list_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.UPDATE_TGSC_LIST_NTFY, strIncomingMessage);
                                break;
                            }
                        case "add_grps_to_tgsc_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.ADD_GRPS_TO_TGSC_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "add_grps_to_tgsc_list_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.ADD_GRPS_TO_TGSC_LIST_NTFY, strIncomingMessage);
                                break;
                            }
                        case "update_grps_in_tgsc_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.UPDATE_GRPS_IN_TGSC_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "update_grps_in_tgsc_list_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.UPDATE_GRPS_IN_TGSC_LIST_NTFY, strIncomingMessage);
                                break;
                            }
                        case "remove_grps_from_tgsc_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.REMOVE_GRPS_FROM_TGSC_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "remove_grps_from_tgsc_list_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.REMOVE_GRPS_FROM_TGSC_LIST_NTFY, strIncomingMessage);
                                break;
                            }
                        case "broadcast_call_delivery_report_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.BROADCAST_CALL_DELIVERY_REPORT_NTFY, strIncomingMessage);
                                break;
                            }
                        case "server_req_for_log_upload_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.SERVER_REQ_FOR_LOG_UPLOAD_NTFY, strIncomingMessage);
                                break;
                            }
                        case "upload_log_detail_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.UPLOAD_LOG_DETAIL_RESP, strIncomingMessage);
                                break;
                            }
                        case "upload_log_status_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.UPLOAD_LOG_STATUS_NTFY, strIncomingMessage);
                                break;
                            }
                        case "get_participant_list_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GET_PARTICIPANT_LIST_RESP, strIncomingMessage);
                                break;
                            }
                        case "get_participant_list_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GET_PARTICIPANT_LIST_NTFY, strIncomingMessage);
                                break;
                            }
                        case "participant_list_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.PARTICIPANT_LIST_NTFY, strIncomingMessage);
                                break;
                            }
                        case "participant_join_left_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.PARTICIPANT_JOIN_LEFT_NTFY, strIncomingMessage);
                                break;
                            }
                        case "get_active_features_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GETACTIVEFEATURES_RESP, strIncomingMessage);
                                break;
                            }
                        case "lcms_ntfy":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.LCMS_NTFY, strIncomingMessage);
                                break;
                            }
                        // Last mapped type. After the switch, the while loop looks for a further
                        // msg-type, and XML errors anywhere end in the catch below.
                        case "get_multi_disp_config_info_resp":
                            {
                                PostToEngineLayer(MessagePriority.Normal, Command.GET_MULTI_DISP_CONFIG_INFO_RESP, strIncomingMessage);
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse error stops the scan, but posts already made for earlier msg-type
                // elements stay sent.
                postLoggertNotification(eLogMesssageType.LOG_ERROR, "Unable to Handle Incoming Message." + ex.ToString());
            }
        }

        private void postLoggertNotification(eLogMesssageType MsgType, string strLogMessage)
        {
            // Every call builds a new queue message. The log level rides in AppSpecific and the
            // text in Body.
            Disp_QueueMessage loggermessage = new Disp_QueueMessage();
            loggermessage.QueueMessageFormat.Label = "Log";
            // The log level travels in AppSpecific for the logger to read. Before
            // ZMQInitialization _loggerSenderWrapper is still null and the line is dropped.
            loggermessage.QueueMessageFormat.AppSpecific = (int)MsgType;
            // Prefix marks the line as coming from this layer. The message is trimmed before it is
            // appended.
            string strfullMessage = "TCPLAYER  \t\t";
            strfullMessage += strLogMessage.Trim();
            loggermessage.QueueMessageFormat.Body = strfullMessage;
            // The null-conditional call makes logging a silent no-op until ZMQInitialization
            // creates the wrapper.
            _loggerSenderWrapper?.SendMessage(loggermessage);
        }

        private void PostToEngineLayer(MessagePriority nPriority, Command nCommand, string strData)
        {
            // The engine receives the whole XML payload as one string. The engine message carries
            // no separate fields.
            CEngineLayerMessage engineMessage = new CEngineLayerMessage();

            engineMessage.m_strMessage = strData;
            Disp_QueueMessage queMessage = new Disp_QueueMessage();
            queMessage.QueueMessageFormat.Label = "CDENotification";
            // The command travels in AppSpecific, so the engine can tell message types apart
            // without parsing the body.
            queMessage.QueueMessageFormat.AppSpecific = (int)nCommand;
            queMessage.QueueMessageFormat.Body = engineMessage;
            // Throws NullReferenceException if ZMQInitialization has not run. The caller's catch
            // in PostIncomingMessage logs it.
            _engineSenderWrapper.SendMessage(queMessage);
        }

        private int SendUINotification(UINotificationEvent nEvent, string strCode, string strStatusString)
        {
            CUIEvent uiEvent = new CUIEvent();
            uiEvent.m_nEvent = nEvent;
            uiEvent.m_strCode = strCode;
            uiEvent.m_strStatusString = strStatusString;
            // Goes through the receiver worker so the UI call happens in
            // TCPReceiverClientBackGroundWorker_ProgressChanged. The percentage 1 is not read
            // there. The receiver worker must already exist, which InitilaizeTCPInterface ensures.
            m_TCPReceieveBackGroundWorker.ReportProgress(1, (CUIEvent)uiEvent);
            return 0;
        }

        public Boolean IsTCPServerConnected()
        {
            // Set by ConnectToServer and cleared by the receiver when it detects loss. The value
            // can change right after it is read.
            return m_bServerConnected;
        }
    }
}
