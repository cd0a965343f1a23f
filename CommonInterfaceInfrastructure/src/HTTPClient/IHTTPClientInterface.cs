/*
 * HTTP client contract: loader-based set-up and teardown, processing start, ZMQ set-up and a
 * server reachability check.
 */
using ModuleLoader;

namespace HTTPClient
{
    public interface IHTTPClientInterface
    {
        int InitilaizeHTTPInterface(IModuleLoader intfModuleLoader);
        int UninitializeHTTPInterface();
        int StartProcessing();
        bool IsHTTPServerReachable();
        void InitializeZMQ();
       
    }
}
