/*
 * Declares a COM-visible contract with one parameterless map load status notification.
 */
using System.Runtime.InteropServices;

namespace DispatchReportViewer
{
    [ComVisible(true)]
    public interface IMapControlInteractable
    {
        void MapLoadStatus();
    }

    
}
