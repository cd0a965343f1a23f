using System;

using System.Collections.Generic;


using System.Text;

using ZMQ;

using DispatcherShared;

using System.Threading;

using System.Net;



namespace Dispatcher_Queue

{
    public class Disp_QueueWrapper

    {

        public QueueType CurrentQueueType { get; private set; }



        private Context _currentContext;

        private Socket _queue;

        private Mutex _queueMutex = new Mutex();

        private byte[] _tlvHeader = new byte[13]; 



        private Disp_QueueInitializationMessageFormat _queUeInitializationMessageFormat;



        private delegate Disp_QueueMessage DelegateRecieve(Int32 timeout);

        private delegate void DelegateSend(Disp_QueueMessage queueMessage);



        private DelegateRecieve _recieve; //recieve delegate

        private DelegateSend _send; //send delegate



        public String Address;



        /// <summary>

        /// Constructor

        /// </summary>

        public Disp_QueueWrapper()

        {

        }



        /// <summary>

        ///  Constructor (with Initialisation Message)

        /// </summary>

        /// <param name="queUeInitializationMessageFormat">Initialisation Message</param>

        /// <param name="IsIPC">Is the Queue used across processes?</param>

        public Disp_QueueWrapper(Disp_QueueInitializationMessageFormat queUeInitializationMessageFormat, Boolean IsIPC = false)

        {

            try

            {

                _queUeInitializationMessageFormat = queUeInitializationMessageFormat;

                CurrentQueueType = _queUeInitializationMessageFormat.Destination;



                Initialize(IsIPC);

            }

            catch

            {

                throw;

            }

        }



        /// <summary>

        /// Prepare Queue depending on 

        /// 1) Socket Type 

        /// 2) Context

        /// 3) Address

        /// </summary>

        /// <param name="isIPC">Is the Queue used across processes?</param>

        private void Initialize(Boolean isIPC)

        {

            //Get Queue Context

            _currentContext = Disp_QueueHelper.GetQueueAndAddress(_queUeInitializationMessageFormat.Destination, out Address);



            //Check if Inprocess 

            if (!isIPC)

            {

                InprocInitialze();



                return;

            }

            else

            {

                IPCInitialize();

            }

        }



        /// <summary>

        /// Inproc-> Common Initialization

        /// </summary>

        private void InprocInitialze()

        {

            //Queue is Reciever?

            if (_queUeInitializationMessageFormat.IsReciever)

            {

                _recieve = RecieveInProc;



                //Create Sub Socket

                _queue = _currentContext.Socket(SocketType.SUB);



                //Bind the address to this queue

                _queue.Bind(Address);



                //Subscribe to all messages

                _queue.Subscribe(new byte[] { });

            }

            else //Queue is a Sender?

            {

                _send = SendInProc;



                //Create Pub Socket

                _queue = _currentContext.Socket(SocketType.PUB);



                //Connect the queue to the same address

                _queue.Connect(Address);

            }

        }



        /// <summary>

        /// IPC-> Prepare the TLV Header sent in front of each message

        /// </summary>

        private void PrepareTLVHeader()

        {

            _tlvHeader[0] = (byte)MessageIds.eDeviceNotificationHeader;

            _tlvHeader[6] = 0x01;

        }



        /// <summary>

        /// IPC Communication

        /// </summary>

        private void IPCInitialize()

        {

            //Queue is Reciever?

            if (_queUeInitializationMessageFormat.IsReciever)

            {

                //Create Sub Socket

                _queue = _currentContext.Socket(SocketType.SUB);



                //Bind the address to this queue

                _queue.Bind(Address);



                //Set the New Address back in Queue Info

                _queUeInitializationMessageFormat.Address = Address;

                //Subscribe to all messages

                _queue.Subscribe(new byte[] { });



                _recieve = RecieveIPC;

            }

            else //Queue is a Sender?

            {

                //Prepare TLV

                PrepareTLVHeader();

                //Create Pub Socket

                _queue = _currentContext.Socket(SocketType.PUB);



                //Check if The Address is Null or Empty

                Address = _queUeInitializationMessageFormat.Address;

                if (!String.IsNullOrEmpty(Address))

                {

                    //Connect the queue to the same address

                    _queue.Connect(Address);



                    _send = SendIPC;

                }

            }

        }



        /// <summary>

        /// To Unitialize the Queue.. Required for Sub Sockets in Engine.. So that i can change the SubSctiption

        /// </summary>

        /// <param name="isUnSubscribe"></param>

        public void Uninitialize(Boolean isUnSubscribe = true)

        {

            try

            {

                if (isUnSubscribe)

                {

                    _queue.Unsubscribe(new byte[] { });

                }

            }

            catch { }

        }





        /// <summary>

        /// Public Method to Send the Message.. This will call Send delegate

        /// </summary>

        public void SendMessage(Disp_QueueMessage queueMessage)

        {

            try

            {

                if (_send == null)

                {

                    throw new NullReferenceException();

                }



                _send(queueMessage);

            }

            catch

            {

                throw;

            }

        }



        /// <summary>

        /// Public Method to Recieve the Message.. This will call Recive delegate

        /// </summary>

        public Disp_QueueMessage ReceieveMessage(Int32 timeout)

        {

            try

            {

                if (_recieve == null)

                {

                    throw new NullReferenceException();

                }



                return _recieve(timeout);

            }

            catch

            {

                throw;

            }

        }



        /// <summary>

        ///  InProc-> To Send the Queue Message

        /// </summary>

        /// <param name="queueMessage">Message which is exchanged</param>

        private void SendInProc(Disp_QueueMessage queueMessage)

        {

            if (_queUeInitializationMessageFormat.IsReciever)

            {

                return;

            }



            _queueMutex.WaitOne();



            try

            {



                _queue.Send(Disp_QueueHelper.ObjectToByteArray(queueMessage));

            }

            catch

            {

                throw;

            }

            finally

            {

                _queueMutex.ReleaseMutex();

            }

        }



        /// <summary>

        /// InProc To Recieve queue Messages based on timeout

        /// </summary>

        /// <param name="timeout">In Milli</param>

        /// <returns>QueueMessage</returns>

        private Disp_QueueMessage RecieveInProc(Int32 timeout)

        {

            if (!_queUeInitializationMessageFormat.IsReciever)

            {

                return null;

            }



            var rcvdData = _queue.Recv(timeout);

            if (rcvdData != null && rcvdData.Length > 0)

            {

                return Disp_QueueHelper.byteToObject(rcvdData);

            }



            return null;

        }



        /// <summary>

        ///  IPC->  To Send the Queue Message

        /// </summary>

        /// <param name="queueMessage">Message which is exchanged</param>

        private void SendIPC(Disp_QueueMessage queueMessage)

        {

            if (_queUeInitializationMessageFormat.IsReciever)

            {

                return;

            }



            _queueMutex.WaitOne();



            try

            {

                _tlvHeader[8] = (byte)queueMessage.Source;

                var data = Disp_QueueHelper.ObjectToByteArray(queueMessage);



                _queue.Send(Combine(_tlvHeader, data));

            }

            catch

            {

                throw;

            }

            finally

            {

                _queueMutex.ReleaseMutex();

            }

        }



        /// <summary>

        /// IPC To Recieve queue Messages based on timeout

        /// </summary>

        /// <param name="timeout">In Milli</param>

        /// <returns>QueueMessage</returns>

        private Disp_QueueMessage RecieveIPC(Int32 timeout)

        {

            if (!_queUeInitializationMessageFormat.IsReciever)

            {

                return null;

            }



            var rcvdData = _queue.Recv(timeout);

            if (rcvdData != null && rcvdData.Length > 0)

            {

                var sourceBeforeConversion = BitConverter.ToInt16(rcvdData, 7);

                var sourcePostConversion = IPAddress.NetworkToHostOrder(((Int16)sourceBeforeConversion));

                var source = (QueueType)sourcePostConversion;



                if (source != QueueType.eQueueTypeNwm)

                {



                    var dataBuffer = new Byte[rcvdData.Length - 13];

                    System.Buffer.BlockCopy(rcvdData, 13, dataBuffer, 0, rcvdData.Length - 13);



                    return Disp_QueueHelper.byteToObject(dataBuffer);

                }

                else

                {

                    Disp_QueueMessage queueMessage = new Disp_QueueMessage();

                    queueMessage.Source = QueueType.eQueueTypeNwm;

                    queueMessage.Destination = CurrentQueueType;

                    queueMessage.QueueMessageFormat.AppSpecific = (Int32)Disp_DispatcherMethods.eDeviceNotification;

                    queueMessage.QueueMessageFormat.Body = Encoding.Default.GetString(rcvdData);

                    



                    String sRcv = Encoding.Default.GetString(rcvdData);



                    System.Console.WriteLine(sRcv);

                    

                    return (queueMessage);

                }



            }



            return null;

        }



        /// <summary>    

        /// Combines the byte arrays    

        /// </summary>    

        /// <param name="first">First Part</param>    

        /// <param name="second">Second Part</param>    

        /// <returns>Combined byte array</returns>

        private static byte[] Combine(byte[] first, byte[] second)

        {

            byte[] ret = new byte[first.Length + second.Length];

            Buffer.BlockCopy(first, 0, ret, 0, first.Length);

            Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);

            return ret;

        }

    }

}
