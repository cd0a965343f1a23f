/*
 * Holds constant strings for the map panel: a document title and a load-error message.
 */
namespace DispatcherUI
{
    public sealed class CMapConstans
    {
        // Panel settings
        public const string strDocumentTile = "PoC Dispatcher Map Service";

        // messages
        public const string strMapLoadErr = "Internet Explorer cannot display the webpage";
    };
}
