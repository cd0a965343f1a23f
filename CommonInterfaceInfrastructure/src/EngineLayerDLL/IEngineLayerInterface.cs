/*
 * Engine layer contract: loader-based set-up, teardown and processing start, plus dispatcher
 * details, recording path, adhoc group limit and network status.
 */
using System;
using ModuleLoader;

namespace EngineLayerDLL
{
   public interface IEngineLayerInterface
    {
        int InitilaizeEngineLayer(IModuleLoader intfModuleHandler);
        int UninitializeEngineLayer();
        int StartProcessing();
        int GetDispatcherID();
        string GetDispatcherName();
            /// <summary>
            /// Despite its name, this is a read-write property, not a method.
            /// </summary>
            String GetDispatcherMDN
        {get;set;}
        String GetRecordingPath();
        int GetMaxAdhocGroupSize();
        void InitializeZMQ();
        NetworkStatus CurrentNetworkStatus
        { get; set; }
    }
}
