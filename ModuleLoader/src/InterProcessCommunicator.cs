using Dispatcher_Queue;
using DispatcherShared;

namespace ModuleLoader
{
    public class InterProcessCommunicator
    {
        Disp_QueueWrapper _applauncherSenderWrapper;
        /// <summary>
        ///  Address of the Applauncher queue used when initializing the sender.
        /// </summary>
        public string ApplauncherAddress { get; set; }
        static InterProcessCommunicator _instance;
        public static InterProcessCommunicator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new InterProcessCommunicator();
                }
                return _instance;
            }
        }

        private InterProcessCommunicator()
        {
            Initialize();
        }

        /// <summary>
        /// Builds a new sender from the current ApplauncherAddress. The constructor runs this
        /// before any address can be set, so the first sender gets a null address; set
        /// ApplauncherAddress and then call this again for it to take effect.
        /// </summary>
        public void Initialize()
        {
            _applauncherSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, QueueType.Applauncher) { Address = ApplauncherAddress }, true);
        }

        /// <summary>
        /// Post a message to other process.
        /// Used to send messages to Applauncher.
        /// </summary>
        /// <param name="ipcMessage">Message to be posted to applauncher</param>
        public void PostToProcess(Disp_QueueMessage ipcMessage)
        {
            // ipcMessage must not be null. Messages for any other destination are dropped without
            // an error.
            switch (ipcMessage.Destination)
            {
                case QueueType.Applauncher:
                    {
                        _applauncherSenderWrapper.SendMessage(ipcMessage);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }
}
