// Stand-in: the clrzmq 2.x style ZeroMQ binding (namespace ZMQ) that DispatcherQueue calls,
// handing on to NuGet's NetMQ. No registry serves clrzmq. Every queue address has one binding
// receiver and any number of connecting senders, so SUB is served by a PULL socket and PUB by a
// PUSH socket: unlike publish/subscribe, nothing sent right after Connect is lost. As with PUB,
// a send never blocks: with no receiver reachable the message is dropped. As zmq_term did, the
// end of the process waits (up to Linger) until what was sent has left.
using System;
using System.Collections.Generic;
using System.Threading;
using NetMQ;
using NetMQ.Sockets;

namespace ZMQ
{
    public enum SocketType
    {
        PUB,
        SUB,
    }

    /// <summary>
    /// A ZeroMQ context; NetMQ keeps one per process, so this only makes sockets.
    /// </summary>
    public class Context : IDisposable
    {
        public Socket Socket(SocketType type)
        {
            return new Socket(type);
        }

        public void Dispose()
        {
        }
    }

    public class Socket : IDisposable
    {
        private static readonly TimeSpan Linger = TimeSpan.FromSeconds(1);
        private static readonly List<Socket> _openSockets = new List<Socket>();

        private readonly NetMQSocket _socket;
        private string _pendingAddress;
        private bool _subscribed;
        private bool _disposed;

        static Socket()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => CloseAll();
        }

        internal Socket(SocketType type)
        {
            _socket = type == SocketType.SUB ? (NetMQSocket)new PullSocket() : new PushSocket();
            _socket.Options.Linger = Linger;
            lock (_openSockets)
            {
                _openSockets.Add(this);
            }
        }

        /// <summary>
        /// Closes every socket and lets the messages still queued leave (at most Linger).
        /// </summary>
        private static void CloseAll()
        {
            lock (_openSockets)
            {
                foreach (Socket socket in _openSockets.ToArray())
                {
                    socket.Dispose();
                }
            }
            Thread cleanup = new Thread(() => NetMQConfig.Cleanup(true)) { IsBackground = true };
            cleanup.Start();
            cleanup.Join(Linger + Linger);
        }

        public void Bind(string address)
        {
            _socket.Bind(address);
        }

        /// <summary>
        /// Connects to the address. An inproc address that nobody has bound yet is connected at the
        /// first Send after its receiver binds.
        /// </summary>
        public void Connect(string address)
        {
            try
            {
                _socket.Connect(address);
                _pendingAddress = null;
            }
            catch (EndpointNotFoundException)
            {
                _pendingAddress = address;
            }
        }

        /// <summary>
        /// Starts delivery of received messages (a receiver takes every message, whatever the prefix).
        /// </summary>
        public void Subscribe(byte[] prefix)
        {
            _subscribed = true;
        }

        /// <summary>
        /// Stops delivery: Recv then drops what arrives.
        /// </summary>
        public void Unsubscribe(byte[] prefix)
        {
            _subscribed = false;
        }

        public void Send(byte[] message)
        {
            if (_disposed)
            {
                return;
            }
            if (_pendingAddress != null)
            {
                Connect(_pendingAddress);
                if (_pendingAddress != null)
                {
                    return;
                }
            }
            _socket.TrySendFrame(TimeSpan.Zero, message);
        }

        /// <summary>
        /// Waits for the next message.
        /// </summary>
        public byte[] Recv()
        {
            return Recv(-1);
        }

        /// <summary>
        /// Waits at most timeout milliseconds (negative: no limit); null when nothing came.
        /// </summary>
        public byte[] Recv(int timeout)
        {
            byte[] message;
            TimeSpan wait = TimeSpan.FromMilliseconds(Math.Max(timeout, -1));
            try
            {
                if (!_disposed && _socket.TryReceiveFrameBytes(wait, out message) && _subscribed)
                {
                    return message;
                }
            }
            catch (System.Exception e) when (_disposed && !(e is ThreadAbortException))
            {
                // closed by another thread while waiting (an abort goes on: Mono raises it no more after a filtered catch)
            }
            if (_disposed)
            {
                Thread.Sleep(wait);
            }
            return null;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            lock (_openSockets)
            {
                _openSockets.Remove(this);
            }
            _disposed = true;
            _socket.Dispose();
        }
    }
}
