/*
 * Kinds of component a check can target, stored in ComponentDetail.ComponentType.
 */
namespace DispatchValidator
{
   public enum ComponentTypes
   {
       QueueValidation,
       AmezonUpload,
       ApplicationValidation,
       TCP_TLSValidation,
       CDE_TCPValidation,
       ConfigFile,
       GoogleMaps,
       MapIndex,
       Postgres,
       ODBC,
       Amazon,
       CDEWrapper
   }
}
