using ModuleLoader;

namespace TCPClient
{
   /// <summary>
   /// Callers are expected to initialise, then start processing, then connect, and call
   /// UninitializeTCPInterface on shutdown.
   /// </summary>
   public interface ITCPClientInterface
    {
        /// <summary>
        /// Returns an int status code rather than throwing.
        /// </summary>
        int InitilaizeTCPInterface(ModuleLoader.IModuleLoader intfModuleLoader);

        //Uninitialize
        int UninitializeTCPInterface();

        int StartProcessing();

        //Connectivity
        bool ConnectToServer();      

        //To Check if client is connected to server
        bool IsTCPServerConnected();

        //To Retry CDE Connection
        void TryReconnectingToServer();

        //To Assign CDE Wrapper Addresss
        void AssignCDEWrapperAddress(string cdeWrapperAddress);

        /// <summary>
        /// Separate from initialisation, so a caller must invoke it explicitly before messaging
        /// relies on it.
        /// </summary>
        void ZMQInitialization(); 
        
    }
}
