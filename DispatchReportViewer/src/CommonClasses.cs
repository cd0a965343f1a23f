/*
 * Two sealed classes hold integer status constants for loading a map and its script, with matching
 * values 0, 2 and 3.
 */
namespace DispatchReportViewer
{
    public sealed class MapLoadedStatus
    {
        public const int nMapNotLoaded = 0;
        public const int nMapLoadError = 2;
        public const int nMapLoaded = 3;
    }


    public sealed class MapScriptLoadStatus
    {
        public const int nNotLoaded = 0;
        public const int nLoadError = 2;
        public const int nLoaded = 3;
    }
}
