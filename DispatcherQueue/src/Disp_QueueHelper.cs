/*
 * Gives each queue type a process-wide ZeroMQ context and an address, and converts queue messages
 * to and from bytes with BinaryFormatter. A caller passes a queue type to GetQueueAndAddress and
 * gets back that type's context, created on first use and reused after, plus the address to bind
 * or connect. Sharing one context per type matters because ZeroMQ inproc endpoints are only
 * reachable from sockets made in the same context that bound them. ObjectToByteArray serializes an
 * outgoing message, and byteToObject reads it back through a binder that limits which types may be
 * built.
 */
using System;


using System.Linq;

using System.Net;

using System.Net.Sockets;


using ZMQ;



namespace Dispatcher_Queue

{
    /// <summary>

    /// Helper has to be initialized first in the Code

    /// Helper is the only way to intiailize the Queues, helps have consitancy with the Contexs and addressing mechanm

    /// If one using IPC, this is more helpful as Single Context has to be shared across all exe

    /// </summary>

    public static class Disp_QueueHelper

    {

        /// <summary>
        /// Inproc addresses name endpoints inside one context, so these only connect sockets
        /// created from the same Context instance within this process.
        /// </summary>
        public const string HttpInProcAddress = "inproc://HTTPLayerZMQ";

        public const string TCPInProcAddress = "inproc://TCPLayerZMQ";

        public const string EngineInProcAddress = "inproc://EngineLayerZMQ";

        public const string LoggerInProcAddress = "inproc://LoggerLayerZMQ";

        public const string DBInProcAddress = "inproc://DBLayerZMQ";

        public const string TimerInProcAddress = "inproc://TimerLayerZMQ";

        /// <summary>
        /// Fixed loopback TCP endpoints, used for queues that cross process boundaries instead of
        /// staying inproc.
        /// </summary>
        public const string IPCAddress = "tcp://127.0.0.1:8888";

        public const string DispatcherServiceIPCAddress = "tcp://127.0.0.1:8889";

        public const string GenericInProcAddress = "inproc://GenericLayerZMQ";

        public const string LogBackUpInProcAddress = "inproc://LogBackupLayerZMQ";



        #region Declaration

        

        /// <summary>
        /// Each field stays null until its property is first read, then holds the one context every
        /// caller for that queue type receives.
        /// </summary>
        private static Context _httpZmqContext;

        private static Context _tcpZmqContext;

        private static Context _engineZmqContext;

        private static Context _loggerZmqContext;

        private static Context _dbZmqContext;

        private static Context _timerZmqContext;

        private static Context _appLauncherZmqContext;

        private static Context _genericZmqContext;

        private static Context _uiZmqContext;

        private static Context _logBackUpZmqContext;

        private static Context _dispatcherServiceZmqContext;



      

        #endregion



        public static String ApplauncherIPCAddr

        {

            get

            {

                String sLocalAddress = String.Empty;



                TcpListener tcpListener = new TcpListener(IPAddress.Loopback, 0);

                tcpListener.Start();

                sLocalAddress = String.Format("tcp://127.0.0.1:{0}", ((IPEndPoint)tcpListener.LocalEndpoint).Port);

                tcpListener.Stop();



                return sLocalAddress;

            }

        }

        #region Contexts



        /// <summary>
        /// Creates the context on the first read and returns the cached instance afterwards; every
        /// property in this region follows the same pattern for its own field.
        /// </summary>
        public static Context HTTPZmqContext

        {

            get

            {

                if (_httpZmqContext == null)

                {

                    _httpZmqContext = new Context();

                }

                return _httpZmqContext;

            }

        }



        public static Context TCPZmqContext

        {

            get

            {

                if (_tcpZmqContext == null)

                {

                    _tcpZmqContext = new Context();

                }

                return _tcpZmqContext;

            }

        }



        public static Context EngineZmqContext

        {

            get

            {

                if (_engineZmqContext == null)

                {

                    _engineZmqContext = new Context();

                }

                return _engineZmqContext;

            }

        }



        public static Context LoggerZmqContext

        {

            get

            {

                if (_loggerZmqContext == null)

                {

                    _loggerZmqContext = new Context();

                }

                return _loggerZmqContext;

            }

        }



        public static Context DBZmqContext

        {

            get

            {

                if (_dbZmqContext == null)

                {

                    _dbZmqContext = new Context();

                }

                return _dbZmqContext;

            }

        }



        public static Context TimerZmqContext

        {

            get

            {

                if (_timerZmqContext == null)

                {

                    _timerZmqContext = new Context();

                }

                return _timerZmqContext;

            }

        }



        /// <summary>
        /// Paired in GetQueueAndAddress with the changing ApplauncherIPCAddr rather than a fixed
        /// address, so the context stays shared while the port varies.
        /// </summary>
        public static Context AppLauncherZmqContext

        {

            get

            {

                if (_appLauncherZmqContext == null)

                {

                    _appLauncherZmqContext = new Context();

                }

                return _appLauncherZmqContext;

            }

        }

        public static Context LogBackUpZmqContext

        {

            get

            {

                if (_logBackUpZmqContext == null)

                {

                    _logBackUpZmqContext = new Context();

                }

                return _logBackUpZmqContext;

            }

        }



        public static Context UIZmqContext

        {

            get

            {

                if (_uiZmqContext == null)

                {

                    _uiZmqContext = new Context();

                }

                return _uiZmqContext;

            }

        }



        public static Context GenericZmqContext

        {

            get

            {

                if (_genericZmqContext == null)

                {

                    _genericZmqContext = new Context();

                }

                return _genericZmqContext;

            }

        }

        public static Context DispatcherServiceZmqContext

        {

            get

            {

                if (_dispatcherServiceZmqContext == null)

                {

                    _dispatcherServiceZmqContext = new Context();

                }

                return _dispatcherServiceZmqContext;

            }

        }

        #endregion



        public static Context GetQueueAndAddress(DispatcherShared.QueueType queueType, out String address)

        {

            switch (queueType)

            {

                case DispatcherShared.QueueType.eQueueTypeHttp:

                    address = HttpInProcAddress;

                    return HTTPZmqContext;



                case DispatcherShared.QueueType.eQueueTypeTcp:

                    address = TCPInProcAddress;

                    return TCPZmqContext;



                case DispatcherShared.QueueType.eQueueTypeGenericEngine:

                    address = EngineInProcAddress;

                    return EngineZmqContext;



                case DispatcherShared.QueueType.eQueueTypeLogger:

                    address = LoggerInProcAddress;

                    return LoggerZmqContext;



                case DispatcherShared.QueueType.eQueueTypeDBManager:

                    address = DBInProcAddress;

                    return DBZmqContext;



                case DispatcherShared.QueueType.eQueueTypeTimer:

                    address = TimerInProcAddress;

                    return TimerZmqContext;



                // Reads the port-picking property, so every call for this type yields a freshly
                // chosen port.
                case DispatcherShared.QueueType.eQueueTypeAppLauncher:

                    address = ApplauncherIPCAddr;

                    return AppLauncherZmqContext;



                // The UI queue uses the fixed loopback TCP address rather than an inproc one.
                case DispatcherShared.QueueType.eQueueTypeUI:

                    address = IPCAddress;

                    return UIZmqContext;



                case DispatcherShared.QueueType.eQueueTypeLoggerBackup:

                    address = LogBackUpInProcAddress;

                    return LogBackUpZmqContext;



                case DispatcherShared.QueueType.eQueueTypeDispatcherService:

                    address = DispatcherServiceIPCAddress;

                    return DispatcherServiceZmqContext;

                case DispatcherShared.QueueType.eQueueTypeGeneric:

                    address = GenericInProcAddress;

                    return GenericZmqContext;

                // Any queue type without a case gets an empty address and a null context, which
                // the caller must handle before creating sockets.
                default:

                    address = string.Empty;

                    return null;

            }

        }



        /// <summary>

        /// Convert the Object to ByteArray

        /// </summary>

        /// <param name="obj">to Convert</param>

        /// <returns>ByteArray</returns>

        public static byte[] ObjectToByteArray(object obj)

        {

            // Starts as a 16 KiB zero-filled array and is replaced only when serialization
            // succeeds. If Serialize throws, the exception goes to the console and this untouched
            // buffer is returned.
            byte[] ZmqMsgBuffer = new byte[16 * 1024];



            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            System.IO.MemoryStream mStream = new System.IO.MemoryStream();



            try

            {

                // A null object returns null before anything is serialized.
                if (obj == null)

                {

                    return null;

                }



                bFormatter.Serialize(mStream, obj);



                // ToArray copies only the bytes written, so the result is exactly the serialized
                // length.
                ZmqMsgBuffer = mStream.ToArray();

            }

            catch (System.Exception ex)

            {

                Console.WriteLine(ex.ToString());



            }

            return ZmqMsgBuffer;

        }







        /// <summary>
        /// Loads the bytes into a memory stream and deserializes them with the restricting binder.
        /// Any exception, including one from a null buffer or a type the binder refuses, is written
        /// to the console and leaves the default-constructed message as the result. A payload whose
        /// root object is not a Disp_QueueMessage yields null through the "as" cast.
        /// </summary>
        public static Disp_QueueMessage byteToObject(byte[] zmqMsqBuffer)

        {

            System.IO.MemoryStream mStream = new System.IO.MemoryStream();

            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            Disp_QueueMessage queueMessage = new Disp_QueueMessage();



            try

            {

                mStream.Write(zmqMsqBuffer, 0, zmqMsqBuffer.Length);

                // Write leaves the position at the end of the data, so the stream must be rewound
                // or Deserialize would start reading past the payload.
                mStream.Seek(0, System.IO.SeekOrigin.Begin);

                // The binder has to be in place before Deserialize runs, because the formatter
                // consults it for every type named in the stream.
                bFormatter.Binder = new QueueMessageBinder();

                queueMessage = bFormatter.Deserialize(mStream) as Disp_QueueMessage;

            }

            catch (System.Exception ex)

            {

                Console.WriteLine(ex.ToString());

            }

            return queueMessage;

        }

        /// <summary>

        /// Binds only the types the queues carry: the queue message and, in its body, the modules'

        /// messages, the timer message and the generic layer's tasks, with what they hold (strings,

        /// numbers, dates, ArrayList and List of these). The IPC queues take bytes from any local

        /// process, so any other type stops the read.

        /// </summary>

        private sealed class QueueMessageBinder : System.Runtime.Serialization.SerializationBinder

        {

            /// <summary>
            /// Simple assembly names whose types are accepted wholesale, compared against the name
            /// the resolved type reports.
            /// </summary>
            private static readonly string[] _messageAssemblies = { "DispatcherQueue", "DispatcherShared", "CommonInterfaceInfrastructure", "ModuleLoader", "AuditTimer", "LoggerLayerDLL" };



            /// <summary>
            /// Resolves the type from the name the formatter supplies. A name that does not resolve
            /// or fails IsCarried raises SerializationException, which byteToObject catches.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)

            {

                Type type = Type.GetType(typeName + ", " + assemblyName);

                if (type == null || !IsCarried(type))

                {

                    throw new System.Runtime.Serialization.SerializationException("Type not carried on the queues: " + typeName);

                }

                return type;

            }



            /// <summary>
            /// Unwraps List&lt;T&gt; recursively, so List&lt;List&lt;string&gt;&gt; checks
            /// List&lt;string&gt;, then string, and passes. Other types pass only if they are
            /// ArrayList, string, a primitive, DateTime, or come from a listed assembly. A
            /// framework array such as byte[] is none of these and is refused.
            /// </summary>
            private static bool IsCarried(Type type)

            {

                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))

                {

                    return IsCarried(type.GetGenericArguments()[0]);

                }

                return type == typeof(System.Collections.ArrayList) || type == typeof(string) || type.IsPrimitive || type == typeof(DateTime) || _messageAssemblies.Contains(type.Assembly.GetName().Name);

            }

        }

    }

}
