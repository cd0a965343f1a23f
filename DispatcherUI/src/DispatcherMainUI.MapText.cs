/*
 * Builds the localized text and icon settings that the embedded map page needs, and handles
 * several main-form actions: logout, presence changes, IPA sends and one-to-one calls.
 * LoadMapTextSetting fills the map centre and default view from the database and app config,
 * builds a list of key/text pairs, reads icon key/value pairs from an XML file, and serializes
 * both lists to JSON strings held in fields. The presence, IPA and call handlers guard on the
 * current presence status, registration flags and call state before posting requests to the
 * engine. Requests reach the engine through either postEngineNotification or an
 * "EngineNotification" queue message sent by _engineSenderWrapper.
 */
#region Includes
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using Dispatcher.Exception;
using ModuleLoader;
using Npgsql;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.IO;
using System.Configuration;
using System.Resources;
using System.Drawing;
using DravaVel;
using DispatcherShared;
#endregion
namespace DispatcherUI
{
    public partial class DispatcherMainUI : Form, IUIInterface
    {
        /// <summary>
        /// Fills _mapsetting, _arrayOfMapText and _imageMapSetting, then serializes the text and
        /// image lists into _strJsonMapTextSetting and _strJsonImageSetting. Map styles and setting
        /// values are loaded first, then the last saved centre and zoom. Defaults come from config
        /// or database parameters and fill any gaps in the saved view. Any exception inside the try
        /// block is logged and printed to the console rather than rethrown, so callers always reach
        /// the serialization step.
        /// </summary>
        private void LoadMapTextSetting()
        {
            // Entry and exit are logged with the runtime type name plus the method name taken
            // through reflection. The same pattern appears in every method here except
            // PostEngineNotification.
            postLoggertNotification(eLogMesssageType.Informational, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Style and setting values are loaded before the centre and zoom, so a failure in
                // either of these skips everything that follows in the try block.
                PopulateAndCreateMapStyles();
                LoadMapSettingValues();
                // The map setting is kept as a one-element array; index 0 is the only slot filled,
                // at the end of the fallback steps below.
                _mapsetting = new MapSetting[1];
                MapSetting setmap = new MapSetting();
                // Trailing whitespace is trimmed from the saved values, so a value of only spaces
                // becomes empty and triggers the default fallback further down.
                setmap.lat = _intfModuleLoader.GetDBInterface().LastMapCenterLat().TrimEnd();
                setmap.lon = _intfModuleLoader.GetDBInterface().LastMapCenterLong().TrimEnd();
                setmap.zoom = _intfModuleLoader.GetDBInterface().LastMapZoom().TrimEnd();

                // The 3 is only an initial value: TryParse always overwrites it, with 0 when
                // parsing fails. It is read only when the whole condition holds.
                int zoomLevel = 3;
                // The && chain short-circuits, so each key is confirmed in AllKeys before
                // Settings[key].Value is read. All three keys must exist, be non-empty and give a
                // parseable zoom for config to win. Example: a zoom of "12" parses to 12 and the
                // config branch runs, while "abc" fails TryParse and all three defaults come from
                // the database.
                if (_localappConfiguration.AppSettings != null &&
                    _localappConfiguration.AppSettings.Settings.AllKeys.Contains(MapDefaultLattitude) &&
                    _localappConfiguration.AppSettings.Settings.AllKeys.Contains(MapDefaultLongitude) &&
                    _localappConfiguration.AppSettings.Settings.AllKeys.Contains(MapDefaultZoomLevel) &&
                    !String.IsNullOrEmpty(_localappConfiguration.AppSettings.Settings[MapDefaultLattitude].Value) &&
                    !String.IsNullOrEmpty(_localappConfiguration.AppSettings.Settings[MapDefaultLongitude].Value) &&
                    !String.IsNullOrEmpty(_localappConfiguration.AppSettings.Settings[MapDefaultZoomLevel].Value) &&
                    Int32.TryParse(_localappConfiguration.AppSettings.Settings[MapDefaultZoomLevel].Value, out zoomLevel))
                {
                    // Latitude and longitude are copied as raw strings with no numeric check; only
                    // the zoom is validated by parsing.
                    _mapDefaultLattitude = _localappConfiguration.AppSettings.Settings[MapDefaultLattitude].Value;
                    _mapDefaultLongitude = _localappConfiguration.AppSettings.Settings[MapDefaultLongitude].Value;
                    // The zoom is stored as the parsed integer turned back into text, so " 12" in
                    // config is stored as "12".
                    _mapDefaultZoomLevel = zoomLevel.ToString();
                }
                else
                {
                    // Fallback used when any one config value is missing, empty or unparseable;
                    // all three defaults are then taken from database parameters together, not one
                    // by one.
                    _mapDefaultLattitude = _intfModuleLoader.GetDBInterface().GetParamValue("DEFAULTLATITUDE").ToString();
                    _mapDefaultLongitude = _intfModuleLoader.GetDBInterface().GetParamValue("DEFAULTLONGITUDE").ToString();
                    _mapDefaultZoomLevel = _intfModuleLoader.GetDBInterface().GetParamValue("DEFAULTZOOM").ToString();

                }
                // Latitude and longitude are replaced as a pair when either one is empty, so a
                // saved latitude is never combined with a default longitude.
                if (string.IsNullOrEmpty(setmap.lat) || string.IsNullOrEmpty(setmap.lon))
                {
                    setmap.lat = _mapDefaultLattitude;
                    setmap.lon = _mapDefaultLongitude;
                }
                // The zoom falls back on its own, so a saved centre can be shown with the default
                // zoom.
                if (string.IsNullOrEmpty(setmap.zoom))
                {
                    setmap.zoom = _mapDefaultZoomLevel;
                }
                // The slot is filled only after both fallbacks have run, so it holds the final
                // centre and zoom.
                _mapsetting[0] = setmap;
                // New container objects are created on every call, so calling the method again
                // replaces the earlier text and icon entries instead of appending to them.
                _arrayOfMapText = new CTextSetting();
                _imageMapSetting = new CImageSetting();
                // Both lists must exist before the text entries are added here and before
                // ReadIconResourcesFromXml appends icon entries.
                _arrayOfMapText.TextMember = new List<CMapTextSettings>();
                _imageMapSetting.ImageMember = new List<CImageMapSettings>();
                /*______MAP TEXT SETTING_____________*/
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Control.Setting", _resourceManager.GetString("txtGoogleMapControlSetting"))); //Setting   
                // Each entry pairs a "Section.Item" key used by the map page with localized text
                // from the resource manager; ResourceManager.GetString yields null for a missing
                // resource name, and that null is stored as the text.
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContactList.MDN", _resourceManager.GetString("txtGenericPhoneId"))); //Phone ID   
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContactList.Name", _resourceManager.GetString("txtGenericName"))); //Name   
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContactList.Filter_By_Name", _resourceManager.GetString("frmContactsGroupsFilterName"))); //Filter By Name   
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Def_Tab", _resourceManager.GetString("txtGoogleMapDefaultSetting"))); //Default    
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Loc_Changes_Leg", _resourceManager.GetString("txtGoogleMapLocationChanges"))); //Location changes   
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Auto_Track_Lb", _resourceManager.GetString("txtGoogleMapAutoTrack"))); //Auto track   
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Map_Center_Leg", _resourceManager.GetString("txtGoogleMapCenter"))); //Map Center   
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Lat_Lb", _resourceManager.GetString("txtGenericLattitute"))); //Latitude   
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Lon_Lb", _resourceManager.GetString("txtGenericLongitude"))); //Longitude   
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Curr_poin_Leg", _resourceManager.GetString("txtGoogleMapCurrentPointer"))); //Current pointer location   
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Zoom_Level_Lb", _resourceManager.GetString("txtGoogleMapZoomLevel"))); //Zoom level   
                // The same resource string can back several keys; txtGenericName is used for both
                // the contact list and the info window name.
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.Name", _resourceManager.GetString("txtGenericName"))); //Name    
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.Presence", _resourceManager.GetString("txtGoogleMapInfoWindowPresence"))); //Presence   
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.Latitude", _resourceManager.GetString("txtGenericLattitute"))); //Latitude
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.Longitude", _resourceManager.GetString("txtGenericLongitude"))); //Longitude
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.Location_update", _resourceManager.GetString("txtGoogleMapInfoWindowLocationUpdate"))); //Location_update
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Online", _resourceManager.GetString("txtGenericPresenceStatusOnline"))); //Online
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Offline", _resourceManager.GetString("txtGenericPresenceStatusOffline"))); //Offline
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Dnd", _resourceManager.GetString("txtGenericPresenceStatusDND"))); //DND
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Call", _resourceManager.GetString("txtGenericCall"))); //Call
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Send_IPA", _resourceManager.GetString("txtGenericIPA"))); //IPA
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Clear", _resourceManager.GetString("txtGoogleMapTitleClear"))); //Clear
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Reset_to_sublist", _resourceManager.GetString("txtGoogleMapTitleResetToSubList"))); //Reset to sub list
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Control.Find_Location", _resourceManager.GetString("txtGoogleMapControlFindLocation"))); //Find location
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Control.Terrain", _resourceManager.GetString("txtGoogleMapControlTerrain"))); //Terrain
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Control.Traffic", _resourceManager.GetString("txtGoogleMapControlTraffic"))); //Traffic
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Control.Hybrid", _resourceManager.GetString("txtGoogleMapControlHybrid"))); //Hybrid
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Control.Satellite",_resourceManager.GetString("txtGoogleMapControlSatellite"))); //Satellite
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_GetCenter_Bt", _resourceManager.GetString("btnGoogleMapGetCentreSettings"))); //Getcentersetting
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Poin_Lat_Lb", _resourceManager.GetString("lblGoogleMapPointLatitudeSettings"))); //Point latitude
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Poin_Lon_Lb", _resourceManager.GetString("lblGoogleMapPointLongtitudeSettings"))); //Point longitude
                // The generic Save and Cancel texts are shared by the location buttons here and
                // the style buttons further down.
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_SaveLoc_Bt", _resourceManager.GetString("txtGenericSave"))); //Save
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_CancelLoc_Bt",_resourceManager.GetString("txtGenericCancel"))); //Cancel
                _arrayOfMapText.TextMember.Add(new CMapTextSettings( "Setting.Sett_SelL_Sty_Leg", _resourceManager.GetString("txtGoogleMapStyleLegendSelection") )); //Style legend selection
                _arrayOfMapText.TextMember.Add(new CMapTextSettings( "Setting.Sett_SelL_Op_Slider_Lb",  _resourceManager.GetString("lblGoogleMapSliderOptionSelection") )); //Slider option selection
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_Map_SaveStyle_Bt", _resourceManager.GetString("txtGenericSave"))); //Save
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.Sett_CancelStyle_Bt",_resourceManager.GetString("txtGenericCancel"))); //Cancel
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Control.Map", _resourceManager.GetString("lblGoogleMapControlMap"))); //Map
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("GeoCoder.LocationNameSpan", _resourceManager.GetString("txtGoogleMapFindLocationNameSpan"))); //Find Location
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.findBt", _resourceManager.GetString("txtGoogleMapFindFindBt"))); //Find
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContactList.GPSAvail", _resourceManager.GetString("frmConactsTabImgLocGPS"))); //GPS
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContactList.GPSUnAvail",_resourceManager.GetString("frmConactsTabImgLocNoGPS"))); //No GPS
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContactList.GPSExpired", _resourceManager.GetString("frmConactsTabImgLocExpired"))); //Expired
                // These presence keys carry the same resource texts as Title.Online, Title.Offline
                // and Title.Dnd above, so both key sets resolve to identical wording.
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.PresenceOnline", _resourceManager.GetString("txtGenericPresenceStatusOnline")));
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.PresenceOffline", _resourceManager.GetString("txtGenericPresenceStatusOffline")));
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.PresenceDND", _resourceManager.GetString("txtGenericPresenceStatusDND")));
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("MessageBox.NoContactAvail", _resourceManager.GetString("txtGoogleMapMessageBoxNoContactAvail"))); //No contacts available to show
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("MessageBox.NoContactSlctd",_resourceManager.GetString("txtGoogleMapMessageBoxNoContactSlctd"))); //No more contact selected
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("MessageBox.IPA_MultiContactSlctd",_resourceManager.GetString("txtMessageBoxContactsIPACombinationFail"))); //IPA is not available for this contact combination
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("MessageBox.Address_NotFound",_resourceManager.GetString("txtGoogleMapMessageBoxLocationNotFound"))); //We were unable to find that location. Please enter something else e.g. town/Taxi/Street/City, State
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("MessageBox.No_Loc_Serched", _resourceManager.GetString("txtGoogleMapMessageBoxNoLocationToClear"))); //No locations searched that is in need of removal
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("MessageBox.Confirm_ClearAllContact", _resourceManager.GetString("txtGoogleMapMessageBoxConfirmClearAll"))); //Do you want to clear all fleet and member contacts on the map?
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Expand", _resourceManager.GetString("txtGenericExpand"))); //Expand
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Collapse", _resourceManager.GetString("txtGenericCollapse")));//Collapse
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.NearLocation", _resourceManager.GetString("txtGoogleMapInfoWindowLinkNearLocation"))); //Near location
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.GetLocation", _resourceManager.GetString("txtGoogleMapInfoWindowTextNearLocation")));  //Get people near me
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.ClearLocation", _resourceManager.GetString("txtGoogleMapFindWindowTextClearLocation")));   //Get addresses for my contacts
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("MessageBox.Confirm_ClearAllContactODLEnabled", _resourceManager.GetString("txtGoogleMapMessageBoxConfirmClearODLEnabled"))); //Do you want to clear all fleet and members contacts Location?
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("MessageBox.Confirm_ClearSlctContactODLEnabled", _resourceManager.GetString("txtMapMsgBoxConfirmClearSlctODLEnabled"))); //Do you want to clear selected fleet and member contacts Location?
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Contact", _resourceManager.GetString("txtGoogleMapSelectionListColorContact"))); //Contact
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.MultiGroup", _resourceManager.GetString("txtGoogleMapSelectionListColorMultiGroup")));  //Group
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("MessageBox.No_Loc_Entered", _resourceManager.GetString("txtGoogleMapFindWindowTextEmptyLocation"))); //Please enter location
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.StopOnDemandLocation", _resourceManager.GetString("txtGoogleMapTooltipOndemandStopAll")));  //Stop Location Refresh
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.OneTimeLocationRefresh", _resourceManager.GetString("txtGoogleMapTooltipOndemandOnetime"))); //One time location refresh
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Start_Location_Refresh", _resourceManager.GetString("txtGoogleMapTooltipOndemandStart"))); //Start Location Refresh
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.Stop_Location_Refresh",_resourceManager.GetString("txtGoogleMapTooltipOndemandStop"))); //'Stop_Location_Refresh
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.OndemandEnd", _resourceManager.GetString("txtGoogleMapInfoWindowOndemandEnd"))); //'On demand ended
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContactList.GPSRefresh", _resourceManager.GetString("txtGoogleMapLocRefresh"))); //'Refreshing location...
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContactList.No_Member_Located", _resourceManager.GetString("txtGoogleMapNoFleetMemLocated"))); //'No fleet or members located
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.LocRefreshError", _resourceManager.GetString("txtGoogleMapLocNotAvailable"))); //`The location is not available
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.Location_refresh_at", _resourceManager.GetString("txtGoogleMapOndemandLastRefreshTime"))); //'Location refresh at
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.Location_update_Stop", _resourceManager.GetString("txtGoogleMapOndemandRefreshStop"))); //`Location Refresh off:Stop
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("MessageBox.Confirm_StopAllRefresh", _resourceManager.GetString("txtGoogleMapODLStopAllRefresh"))); //'Do you want to Stop the Location Refresh of all Contact?
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Title.StreetViewClosebtntxt", _resourceManager.GetString("txtMapStreetViewCloseButtontext"))); //'Close
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContextMenu.Map_Center", _resourceManager.GetString("txtMapCenter"))); //'Map_Center
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContextMenu.Map_ZoomIn", _resourceManager.GetString("txtMapZoomIn"))); //'Map_ZoomIn
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("ContextMenu. Map_ZoomOut", _resourceManager.GetString("txtMapZoomOut"))); //Map_ZoomOut
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Error.GoogleObjNotAvailable", _resourceManager.GetString("txtMapGoogleObjNotAvailable"))); //GoogleObjectnotavailable
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Error.MapTempUnavailable", _resourceManager.GetString("txtMapMapTempUnavailable"))); //MapTemporarilyUnavailable
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Error.KnMapFailedInit", _resourceManager.GetString("txtMapFailedInit"))); //KnMap failed to Initialize.
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Error.NoClientID", _resourceManager.GetString("txtMapNoClientID"))); //Client ID not specified !
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("InfoWindow.ODLUpdateNone", _resourceManager.GetString("txtGenericNone"))); //None
				// Added after the error and info-window entries; list order follows the order of
				// these Add calls.
				_arrayOfMapText.TextMember.Add(new CMapTextSettings("Control.Aerial", _resourceManager.GetString("txtGoogleMapControlAerial")));
                /* Crowd Management Radius Feature Start*/
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.lblMapRadiusSettingsHdr", _resourceManager.GetString("txtMap_EditSett_RadiusSett_Hdr")));
                // Radius unit texts are added in two groups: the settings dialog and the
                // find-location window each get a kilometre and a mile label.
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.lblMapRadiusIn", _resourceManager.GetString("txtMap_EditSett_RadiusType")));
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.id_rbtn_RadiusInKms", _resourceManager.GetString("txtMap_EditSett_rBtn_RadiusTypeKms")));
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("Setting.id_rbtn_RadiusInMiles", _resourceManager.GetString("txtMap_EditSett_rBtn_RadiusTypeMiles")));
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("GeoCoder.RadiusTypeInKms", _resourceManager.GetString("txtMap_FindLocWnd_RadiusTypeKms")));
                _arrayOfMapText.TextMember.Add(new CMapTextSettings("GeoCoder.RadiusTypeInMiles", _resourceManager.GetString("txtMap_FindLocWnd_RadiusTypeMiles")));
                /* Crowd Management Radius Feature End */

                ReadIconResourcesFromXml();
            }
            catch (Exception exp)
            {
                // The error entry joins the type and method name directly to the exception text,
                // with no separator.
                postLoggertNotification(eLogMesssageType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + exp.ToString());
                Console.WriteLine(exp.ToString());
            }
            // Serialization sits outside the try block, so it also runs after a caught failure and
            // encodes the lists as they stand at that point.
            _strJsonMapTextSetting = _JSONCreation.Serialize(_arrayOfMapText.TextMember.ToArray());
            // The image list holds whatever ReadIconResourcesFromXml managed to add; that method
            // swallows its own errors.
            _strJsonImageSetting = _JSONCreation.Serialize(_imageMapSetting.ImageMember.ToArray());
            postLoggertNotification(eLogMesssageType.Informational, "Icons Json send from UI to map");
            postLoggertNotification(eLogMesssageType.Informational, " EXIT:: " + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Appends one CImageMapSettings entry to _imageMapSetting.ImageMember for each resource
        /// element in the icons XML file. _imageMapSetting.ImageMember must already exist, which
        /// LoadMapTextSetting ensures before calling this method. A missing file, bad XML or a
        /// missing child element is logged as an error and not rethrown.
        /// </summary>
        private void ReadIconResourcesFromXml()
        {
            postLoggertNotification(eLogMesssageType.Informational, " ENTER ::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                postLoggertNotification(eLogMesssageType.Informational, "START :: reading icon resources from icons.xml file...........");
                // Path.GetDirectoryName keeps only the folder part of ResourcePath, so that path
                // is treated as a file path, and the icons file name is looked up next to it.
                string strIconsXmlPath = Path.Combine(Path.GetDirectoryName(DispatcherShared.SharedProperties.ResourcePath), _strXmlFileName_icons);
                // XDocument.Load throws for a missing or malformed file; the catch below logs it
                // and the image list stays empty.
                XDocument doc = XDocument.Load(strIconsXmlPath);
                // read all content of file into list using xdocument  //
                var topics = from x in doc.Descendants(_strXmlTagName_resource)
                             select new
                             {
                                 // Element() returns null when a resource lacks the child, and
                                 // reading .Value on it then throws.
                                 DesignKey = x.Element(_strXmlTagName_designkey).Value,
                                 Value = x.Element(_strXmlTagName_value).Value
                             };

                // The query is deferred and only runs in this loop, so a malformed element stops
                // the loop midway. Entries added before it remain in the list.
                foreach (var topic in topics)
                {
                    // Key and value are trimmed so whitespace around the element text in the XML
                    // does not reach the JSON.
                    _imageMapSetting.ImageMember.Add(new CImageMapSettings(topic.DesignKey.Trim(), topic.Value.Trim()));

                }
                postLoggertNotification(eLogMesssageType.Informational, "END :: reading icon resources from icons.xml file...........");
            }
            catch (Exception e)
            {
                // Only this method's own try block catches the error, so LoadMapTextSetting goes
                // on to serialize whatever icons were read.
                postLoggertNotification(eLogMesssageType.Error,
                    "Error while reading map icon resources from xml file. " + e.ToString());
            }
            postLoggertNotification(eLogMesssageType.Informational, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Logout handling for the main form.
        /// </summary>
        private void btnLogOut_Click( object sender, EventArgs e )
        {
            // Only the entry is logged; the exit line is never written because Close ends the
            // handler.
            postLoggertNotification( eLogMesssageType.Informational, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name );
            // Close starts the normal form-closing sequence, so any FormClosing handling runs from
            // here.
            Close();
        }

        /// <summary>
        /// Turns a user selection in the presence combo into a DND or AVAILABLE request to the
        /// engine. Index 0 means DND and index 1 means Available; other indexes do nothing. The two
        /// flags _selfPresenceChangeFailed and _serverNotifiedSelfPresenceChange mark a selection
        /// that the code itself changed. When one of them is set, the handler clears both flags and
        /// sends nothing, so each flag is used up by a single selection change.
        /// </summary>
        private void imgCmbBoxDispatcherPresence_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Unlike the other handlers, the exit log sits inside the try block and is skipped
            // when an exception is caught.
            postLoggertNotification(eLogMesssageType.Informational, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Keyboard focus is moved off the combo box onto the presence title label.
                lblPresenceTitle.Focus();
                // Presence requests are sent only after all registrations have succeeded;
                // otherwise the flags are just reset.
                if (_isAllRegSuccess)
                {
                    if ((!_selfPresenceChangeFailed) && (!_serverNotifiedSelfPresenceChange)) // not requested from onDispatcherPresenceChanged
                    {
                        ComboBox cmbBox = (System.Windows.Forms.ComboBox)sender;
                        // The index is read from the named combo field rather than from the cast
                        // sender.
                        int changedToIndex = imgCmbBoxDispatcherPresence.SelectedIndex;
                        switch (changedToIndex)
                        {
                            case 0 :
                                // The request is skipped when the selection already matches the
                                // current status, so reselecting DND sends nothing.
                                if (_currentPresenceStatus != DispatcherPresence.DND)
                                {
                                    // The flag is set before the progress display and the engine
                                    // request, which marks the coming status change as one this
                                    // client started.
                                    this._selfPresenceChange = true;
                                    // The progress entry is keyed by the command name, so later
                                    // code can find it again by DISPATCHER_SELF_STATUS.
                                    _progressManager.ShowProgress(Command.DISPATCHER_SELF_STATUS.ToString(), _resourceManager.GetString("txtChangingPresenceStatus"), true, false, CommandPriority.Low);
                                    // The status travels as a plain "DND" or "AVAILABLE" string in
                                    // the notification.
                                    postEngineNotification(Command.DISPATCHER_SELF_STATUS, "DND");
                                }
                                break;
                            case 1 :
                                if (_currentPresenceStatus != DispatcherPresence.Available)
                                {
                                    this._selfPresenceChange = true;
                                    _progressManager.ShowProgress(Command.DISPATCHER_SELF_STATUS.ToString(), _resourceManager.GetString("txtChangingPresenceStatus"), true, false, CommandPriority.Low);
                                    postEngineNotification(Command.DISPATCHER_SELF_STATUS, "AVAILABLE");
                                }
                                break;

                        }
                    }
                    else
                    {
                        // Both flags are cleared together, even though only one may have been set.
                        _selfPresenceChangeFailed = false;
                        _serverNotifiedSelfPresenceChange = false;
                    }
                }
                else
                {
                    // Flags are also cleared before registration completes, so a stale flag cannot
                    // block the first user change afterwards.
                    _selfPresenceChangeFailed = false;
                    _serverNotifiedSelfPresenceChange = false;
                }

                postLoggertNotification(eLogMesssageType.Informational, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exp)
            {
                // Errors are both logged and shown to the user in a modal exception dialog.
                postLoggertNotification(eLogMesssageType.Error, exp.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.Modal);
            }
        }

        /// <summary>
        /// Returns -1 when the dispatcher is in DND and 0 otherwise; both sendIPA overloads compare
        /// the result with -1.
        /// </summary>
        private int SendIPA_Validation()
        {
            int iStatus = 0;
            if (_currentPresenceStatus == DispatcherPresence.DND)
            {
                iStatus = -1;
            }
            return iStatus;
        }

        /// <summary>
        /// Sends an IPA request for one MDN with no name. In DND it logs, writes an audit record
        /// and shows an information box instead of contacting the engine.
        /// </summary>
        public void sendIPA(string strMDN)
        {
            postLoggertNotification(eLogMesssageType.Informational, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // The DND check comes first, so no engine message is posted while the dispatcher
                // is in DND.
                if (-1 == SendIPA_Validation())
                {
                    // The same localized text is used for the log and audit entry, with " for
                    // MDN::" and the number added.
                    String strLogMsg = _resourceManager.GetString("txtUiSendIPA_InDND_InfoMessage") + " for MDN::" + strMDN;
                    postLoggertNotification(eLogMesssageType.Informational, strLogMsg);
                    // The audit type is IPASentAttempted even for this refused send; the audit
                    // string is built by the module loader.
                    postLoggertNotification(eLogMesssageType.Audit, _intfModuleLoader.GetAuditString("MainUI", AuditType.IPASentAttempted, Direction.CSS, strLogMsg));
                    MessageBox.Show(_resourceManager.GetString("txtUiSendIPA_InDND_InfoMessage"), _resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Returning here inside try skips the exit log at the end of the method.
                    return;
                }
                // The payload is name, then "|IPA DETAILS", then the MDN; the name part is empty
                // here. Example: MDN "123" gives "|IPA DETAILS123".
                postEngineNotification(Command.DISPATCHER_IPA, "|IPA DETAILS" + strMDN);
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.Error, exp.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.Modal);
            }
            postLoggertNotification(eLogMesssageType.Informational, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Same as the single-argument overload, but the payload starts with the given name. A
        /// successful post is also audited with the MDN.
        /// </summary>
        public void sendIPA(string name, string strMDN)
        {
            postLoggertNotification(eLogMesssageType.Informational, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (-1 == SendIPA_Validation())
                {
                    String strLogMsg = _resourceManager.GetString("txtUiSendIPA_InDND_InfoMessage") + " for MDN::" + strMDN;
                    postLoggertNotification(eLogMesssageType.Informational, strLogMsg);
                    postLoggertNotification(eLogMesssageType.Audit, _intfModuleLoader.GetAuditString("MainUI", AuditType.IPASentAttempted, Direction.CSS, strLogMsg));
                    MessageBox.Show(_resourceManager.GetString("txtUiSendIPA_InDND_InfoMessage"), _resourceManager.GetString("txtGenericApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Example: name "Unit1" and MDN "123" give "Unit1|IPA DETAILS123".
                postEngineNotification(Command.DISPATCHER_IPA, name + "|IPA DETAILS" + strMDN);
                // The success audit is written only after postEngineNotification returns without
                // throwing.
                postLoggertNotification(eLogMesssageType.Audit, _intfModuleLoader.GetAuditString("MainUI", AuditType.IPASentAttempted, Direction.CSS, String.Format("IPA sent to {0}", strMDN)));
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.Error, exp.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.Modal);
            }
            postLoggertNotification(eLogMesssageType.Informational, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns -1 when a call cannot start and 0 when it can. Both checks always run, so a busy
        /// call state and a missing audio device can each trigger their own user notice in one
        /// call.
        /// </summary>
        private int MakeCallValidation(string notifyTitle)
        {
            postLoggertNotification(eLogMesssageType.Informational, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            int returnValue = 0;

            // Any call status other than Idle counts as busy, and the contacts form is told
            // through CallFailedAdhocMaxMemLimitReached with the InputAudioNotAvail status code.
            if (GetCurrentCallInfo().CallStatus != (int)DispatcherCallStatus.Idle)
            {
                _frmContactsGroups.CallFailedAdhocMaxMemLimitReached((int)DispatcherCallStatus.InputAudioNotAvail);
                returnValue = -1;
            }

            // A call needs both input and output audio contexts to have a PriorityID; either one
            // being null counts as no audio device.
            if (DravaVel.CallContext.Instance.InputAudioContext.PriorityID == null || DravaVel.CallContext.Instance.OutputAudioContext.PriorityID == null)
            {
                // notifyTitle is passed through as the title for the no-audio notice.
                HandleNoAudioDevice(notifyTitle, false);
                returnValue = -1;
            }

            postLoggertNotification(eLogMesssageType.Informational, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return returnValue;
        }  // End of MakeCallValidation()

        /// <summary>
        /// Starts a one-to-one call to strMDN and returns -1 when validation fails, otherwise 0.
        /// The UI is prepared first, then a CSS_START_CALL_REQUEST message carrying the name and
        /// MDN is queued to the engine. An exception after validation is shown in a dialog and the
        /// method still returns 0.
        /// </summary>
        public int MakeOneToOneCall(string strMDN, string strName)
        {
            postLoggertNotification(eLogMesssageType.Informational, "ENTER::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // The localized "unable to make call" text becomes the title of any no-audio
                // notice raised during validation.
                if (-1 == MakeCallValidation(_resourceManager.GetString("txtUnableToMakeCall")))
                {
                    // On failure the call context is reset to the MAIN accessory with empty values
                    // before returning.
                    DravaVel.CallContext.Instance.SetCallContext(AccessoryType.MAIN, "", "");
                    postLoggertNotification(eLogMesssageType.Informational, "EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return -1;
                }
                // Call-log playback is stopped before the call starts.
                _frmCallLogs.StopPlaying();
                _frmCallControl.setParticpantList(strName);
                _frmCallControl.SetCallType((int)DispatcherCallType.OneToOne);
                // The status is set to initiated before the request is queued, so the UI shows the
                // attempt before the engine answers.
                UpdateCallStatusToInitiated();
                // The engine message carries just the display name and the MDN.
                CEngineLayerMessage contcat = new CEngineLayerMessage();
                contcat.m_strName = strName;
                contcat.m_strMDN = strMDN;
                
                // The queue envelope matches the one built in PostEngineNotification: Label
                // "EngineNotification", AppSpecific set to the command value, and the message as
                // Body.
                Dispatcher_Queue.Disp_QueueMessage queueMessage = new Dispatcher_Queue.Disp_QueueMessage();

                queueMessage.QueueMessageFormat.Label = "EngineNotification";
                queueMessage.QueueMessageFormat.AppSpecific = (int)Command.CSS_START_CALL_REQUEST;
                queueMessage.QueueMessageFormat.Body = contcat;

                // Sending is the last step, so if anything above throws, no start request reaches
                // the engine.
                _engineSenderWrapper.SendMessage(queueMessage);
            }
            catch (Exception exp)
            {
                postLoggertNotification(eLogMesssageType.Error, exp.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.Modal);
            }
            postLoggertNotification(eLogMesssageType.Informational, " EXIT::" + this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Because of the catch above, 0 does not prove the request was sent; only -1 reports a
            // failed check.
            return (0);
        }

        /// <summary>
        /// Wraps any CMessage in an "EngineNotification" queue message, with the command's integer
        /// value as AppSpecific, and sends it through _engineSenderWrapper. This is separate from
        /// the lower-case postEngineNotification, which takes a command and a string. Send errors
        /// are logged and shown in a modal dialog, not returned to the caller.
        /// </summary>
        private void PostEngineNotification(CMessage message, Command command)
        {
            try
            {
                Dispatcher_Queue.Disp_QueueMessage queueMessage = new Dispatcher_Queue.Disp_QueueMessage();

                queueMessage.QueueMessageFormat.Label = "EngineNotification";
                // The receiver reads the command from AppSpecific, so the enum's integer values
                // decide how the message is routed.
                queueMessage.QueueMessageFormat.AppSpecific = (int)command;
                queueMessage.QueueMessageFormat.Body = message;

                _engineSenderWrapper.SendMessage(queueMessage);
            }
            catch (Exception exp)
            {
                // Errors are reported here and not rethrown, so callers cannot tell whether the
                // send worked.
                postLoggertNotification(eLogMesssageType.Error, exp.ToString());
                Dispatcher.Exception.ExceptionManager.Instance.Display(exp.Message, exp, FormDisplayType.Modal);
            }
        }
    }
}
