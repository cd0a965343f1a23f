using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Dispatcher_Queue;
using DispatcherShared;

namespace Dispatcher.Tests.Infrastructure
{
    /// <summary>
    /// Receivers of module queues that several tests read; each inproc queue can be bound once per
    /// process.
    /// </summary>
    public static class ModuleQueues
    {
        private static Disp_QueueWrapper _engine;

        public static Disp_QueueWrapper Engine
        {
            get
            {
                lock (typeof(ModuleQueues))
                {
                    return _engine ?? (_engine = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, QueueType.eQueueTypeGenericEngine)));
                }
            }
        }

        /// <summary>
        /// Runs a module start outside xunit's synchronization context: the modules' BackgroundWorkers
        /// never complete, and xunit would wait for them after the test.
        /// </summary>
        public static T Start<T>(Func<T> start)
        {
            SynchronizationContext testContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return start();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(testContext);
            }
        }

        /// <summary>
        /// Runs a test body in a fresh application domain: the modules are singletons bound to
        /// process-wide inproc queues, so each job gets its own. Returns the failure text, or null.
        /// </summary>
        public static string RunIsolated(Type testClass, string method)
        {
            AppDomain domain = AppDomain.CreateDomain(testClass.Name + "." + method, null, AppDomain.CurrentDomain.SetupInformation);
            Isolated isolated = (Isolated)domain.CreateInstanceAndUnwrap(typeof(Isolated).Assembly.FullName, typeof(Isolated).FullName);
            try
            {
                return isolated.Run(testClass.FullName, method);
            }
            finally
            {
                // The modules' threads never end by themselves; unloading stops them.
                new Thread(() => { try { AppDomain.Unload(domain); } catch (System.Exception) { } }) { IsBackground = true }.Start();
            }
        }

        public static Disp_QueueMessage Receive(Disp_QueueWrapper receiver, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            Disp_QueueMessage message = null;
            while (message == null && DateTime.Now < end)
            {
                message = receiver.ReceieveMessage(100);
            }
            return message;
        }
    }

    public class Isolated : MarshalByRefObject
    {
        public string Run(string testClass, string method)
        {
            try
            {
                Type.GetType(testClass).GetMethod(method).Invoke(null, null);
                return null;
            }
            catch (System.Reflection.TargetInvocationException failure)
            {
                return failure.InnerException.ToString();
            }
        }
    }

    /// <summary>
    /// The test's side of an interface the module calls (the module loader, the DB settings, the
    /// UI): each call is answered by the given function, by method name.
    /// </summary>
    public class Peer<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;

        private Peer(Func<string, object[], object> answer) : base(typeof(T))
        {
            _answer = answer;
        }

        public static T Create(Func<string, object[], object> answer)
        {
            return (T)new Peer<T>(answer).GetTransparentProxy();
        }

        public static T Settings(IDictionary<string, string> values)
        {
            return Create((name, args) => name == "GetParamValue" ? values[(string)args[0]] : null);
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }
}
