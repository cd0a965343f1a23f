namespace DispatcherUI
{
    /// <summary>
    /// File names of the images used by the map; each name has to match an image file that ships
    /// with the map, or that image will not load.
    /// </summary>
    public class MapIconsNames
    {
        /// <summary>
        /// If the device doent have active GPS but has a last known valid lat/long coordinate
        /// </summary>
        public const string GoogleMapMapExpiredSelectedicon = "MapExpiredSelectedicon.png";

        /// <summary>
        /// If the device has active GPS subscription
        /// </summary>
        public const string GoogleMapMapGPSAvail = "MapGPSAvail.png";

        /// <summary>
        /// If the device does not have active GPS subscription and also no last known valid cordinates we show this icon to let them know ...
        /// </summary>
        public const string GoogleMapMapGPSExpired = "MapGPSExpired.png";

        /// <summary>
        /// If the device has no GPS service some times unit doesnt return a lat and lon or returns a 0 lat 0 lon if the unit no longer have gps access.
        /// </summary>
        public const string GoogleMapMapGPSNotAvail = "MapGPSNotAvail.png";

        /// <summary>
        /// Gray 30-pixel map pin.
        /// </summary>
        public const string GoogleMapPin30Gray = "MapPin30_gray.png";
        
        /// <summary>
        /// Red 30-pixel map pin with a dot.
        /// </summary>
        public const string GoogleMapPin30Red = "MapPin30_red_dot.png";
        
        /// <summary>
        /// Header bar of map control, we want to embellish the top bar...Must also hide Google map's native map banner.
        /// </summary>
        public const string GoogleMapheaderImg = "MapHeader.png";

        /// <summary>
        /// Icon Representing Call button
        /// </summary>
        public const string GoogleMapImageCallIcon = "MapCall.png";

        /// <summary>
        /// Icon representing Clear button
        /// </summary>
        public const string GoogleMapImageClearIcon = "MapClear.png";
        
        /// <summary>
        /// Image shown for clearing, kept apart from the Clear button icon.
        /// </summary>
        public const string GoogleMapImageClearImg = "MapClearImg.png";
        
        public const string GoogleMapImageDnD = "MapDnD.png";
        
        /// <summary>
        /// The three dispatcher_green images are told apart only by the suffix: plain, dot and
        /// hindex.
        /// </summary>
        public const string GoogleMapImageGreen = "dispatcher_green.png";

        public const string GoogleMapImageGreenDot = "dispatcher_green_dot.png";

        public const string GoogleMapImageGreenHIndex = "dispatcher_green_hindex.png";
        
        public const string GoogleMapImageMessage = "MapIPA.png";
        
        public const string GoogleMapImageOffline = "MapOffline.png";
        
        public const string GoogleMapImageOnline = "MapOnline.png";
        
        public const string GoogleMapImageResetIcon = "MapReset.png";
        
        public const string GoogleMapImageselectedicon = "MapSelectedicon.png";
        
        public const string GoogleMapImageLocationicon = "MapLocIcon.png";

        public const string GoogleMapImageFindLocationicon = "MapSearchLocationIcon.png";

        public const string GoogleMapImageClearLocationicon = "MapClearLocationIcon.png";

        public const string GoogleMapImageSelectionListExpand = "MapListExpand.png";

        public const string GoogleMapImageSelectionListCollapse = "MapListCollapse.png";

        /// <summary>
        /// On Demand Location Requests
        /// </summary>
        public const string GoogleMapImageODLoneTimeLocRefresh = "MapOneTimeLocationRefresh.png";

        /// <summary>
        /// Icons for on-demand location refresh: stop all, start, stop and GPS refresh.
        /// </summary>
        public const string GoogleMapImageODLstopAllRefresh = "MapStopAllRefresh.png";

        public const string GoogleMapImageODLstartRefresh = "MapStartRefresh.png";

        public const string GoogleMapImageODLstopRefresh = "MapStopRefresh.png";

        /// <summary>
        /// The retrieval status icon is the only animated GIF here; the error and success status
        /// icons are PNG.
        /// </summary>
        public const string GoogleMapImageODLRetrivalStatusIcon = "MapLocRefreshRetrivalStatusIcon.gif";

        public const string GoogleMapImageODLErrorStatusIcon = "MapLocRefreshErrorStatusIcon.png";

        public const string GoogleMapImageODLSuccessStatusIcon = "MapLocRefreshSuccessStatusIcon.png";

        public const string GoogleMapImageODLMapGPSRefreshIcon = "MapGPSRefresh.png";

        /// <summary>
        /// Icons for the zoom out, zoom in and center map buttons.
        /// </summary>
        public const string GoogleMapImageMapZoomOut = "MapZoomOut.png";

        public const string GoogleMapImageMapZoomIn = "MapZoomIn.png";

        public const string GoogleMapImageMapCenter = "MapCenter.png";

    }
}
