/*
 * Because the interface is ComVisible, an implementing class can be called through COM. Most
 * parameters are typed object, so callers pass untyped values that the implementer must convert.
 * The members cover call and IPA requests, map parameter and availability updates, load
 * notifications, retries, logging and auditing.
 */
using System.Runtime.InteropServices;

namespace DispatcherUI
{
    /// <summary>
    /// Interface for Map Control Interaction between Dispatcher and Map
    /// </summary>
    [ComVisible(true)]
    public interface IMapControlInteractable
    {
        void ActivateControls();
        void MapMakeCall(object jsParticipants, object jsName);
        void MapSendIPA(object jsParticipants, object jsName);
        void SaveMapParameters(object jsMapParameters);
        void UpdateMapsAvailability(object jsMapAvailabilityStatus);
        void MapLoadStatus();
        void DOMLoadedNotification();
        void MapNotifyMemberOnRoute(object jsMapParameters);
        void LogMapDetails(string logMode, string moduleName, string message);
        void knReqForOnDemandLocation(object jsMapParameters);
        void RetryMap();
        void AuditMapDetails(string type, string direction, string message);

    }
}
