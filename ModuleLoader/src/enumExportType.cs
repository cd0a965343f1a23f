/*
 * Defines two export format codes, with explicit values starting at 1.
 */
using Dispatcher;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Serialization.Formatters;
using CommonInterfaceInfrastructure;
using DispatcherShared;
using System.Net.Sockets;
using System.Messaging;
namespace ModuleLoader
{
    /// <summary>
    /// A default-initialized value is 0, which matches neither named format.
    /// </summary>
    public enum enumExportType
    {
        WAV = 1,
        AMR = 2
    }
}
