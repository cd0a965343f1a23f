/*
 * Keeps an in-memory list of per-group map colour settings (_mapColorSettingsList), including
 * three reserved default entries for groups, contacts and common members, and syncs it with a
 * PostgreSQL table through Npgsql. GetMapColorSettingsFromDB reads the stored group colours and
 * returns them as JSON. Edits go through UpdateMapColorSettingsInLocal, SetToDefault or
 * ResetToDefaultMapColorSettings, which change entries in memory and set IsModified.
 * UpdateAllMapColorSettingsToDB then writes the flagged entries, clears their flags and returns
 * JSON of what it saved. The two data retrievers serve a grid one cell at a time, and the group
 * info methods edit an in-memory DataSet table; all of these share m_tMutexGroupsDataRetriver.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Data.Odbc;
using Dispatcher.Exception;
using ModuleLoader;
using DispatcherShared;
using Npgsql;
using System.Reflection;
using System.Drawing;
using System.Configuration;
using System.Drawing.Imaging;
using System.Web.Script.Serialization;
using System.Linq.Expressions;
using System.Web;
using NpgsqlTypes;

namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {
        #region MAP COLOR SETTINGS HANDLING.

        /// <summary>
        /// Reads the stored group colours and returns them as a JSON array of MapColorSettings. The
        /// result is built in a local list, so _mapColorSettingsList is not changed. Returns an
        /// empty string if anything throws.
        /// </summary>
        public string GetMapColorSettingsFromDB()
        {
            string strJsonString = string.Empty;

            try
            {
                List<MapColorSettings> _tmpMapColorSettingsList = new List<MapColorSettings>();

                // The connection, adapter and table are created together on first use, so the
                // later lines can rely on all three existing once the connection does.
                if (_odbcConnectionMapColor == null)
                {
                    _odbcConnectionMapColor = new NpgsqlConnection(m_strConnectionString);
                    _odbcDataAdapterMapColor = new NpgsqlDataAdapter();
                    _odbcDataTableMapColor = new DataTable();
                    postLoggertNotification(eLogMesssageType.LOG_TYPE_WARNING, "Connection is null");
                }

                // Clearing first keeps rows from an earlier call from being appended to this fill.
                _odbcDataTableMapColor.Clear();
                _odbcDataAdapterMapColor.SelectCommand = new NpgsqlCommand(CQuery.GetQuery(ModuleLoader.QueryID.SELECT_MAP_COLORS), _odbcConnectionMapColor);
                // DataAdapter.Fill opens a closed connection itself and closes it again
                // afterwards, so no explicit Open is needed here.
                _odbcDataAdapterMapColor.Fill(_odbcDataTableMapColor);

                foreach (DataRow row in _odbcDataTableMapColor.Rows)
                {
                    try
                    {
                        // These checks only log. A row with a null ID or colour is still turned
                        // into a setting below, and a DBNull ID becomes an empty GroupId through
                        // ToString.
                        if ((null == row[ID]) || (row[ID] == System.DBNull.Value))
                        {
                            postLoggertNotification(eLogMesssageType.LOG_TYPE_WARNING, "Group ID null");
                        }

                        if ((null == row["Color"]) || (row["Color"] == System.DBNull.Value))
                        {
                            postLoggertNotification(eLogMesssageType.LOG_TYPE_WARNING, "Group color null");
                        }
                    }
                    catch (Exception ex)
                    {
                        postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                        ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.STAY_ALWAYS_ON_TOP);
                    }

                    // DispatcherId is copied from the default groups entry already in
                    // _mapColorSettingsList. If that entry is missing, Find returns null and the
                    // property access throws, which the outer catch turns into an empty result.
                    MapColorSettings _mapColorSettings = new MapColorSettings
                                                            {
                                                                GroupId = row[ID].ToString(),
                                                                DispatcherId = _mapColorSettingsList.Find(t => t.GroupId == MapColorConstantValue.DefaultGroupsColorID).DispatcherId,
                                                                IsModified = false,
                                                                Type = MapColorSettingType.GROUP,
                                                                Color = GetColor(row["Color"].ToString())
                                                            };

                    _tmpMapColorSettingsList.Add(_mapColorSettings);
                }

                strJsonString = m_tJSONSerializer.Serialize(_tmpMapColorSettingsList);
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.ToString(), ex, FormDisplayType.STAY_ALWAYS_ON_TOP);
            }

            return strJsonString;
        }

        public void ResetMapColorSettings()
        {
            PrepareMapColors();
        }

        /// <summary>
        /// Restores all colours from the app settings in the local configuration, then saves them.
        /// Returns the JSON from UpdateAllMapColorSettingsToDB, or null if any step throws, for
        /// example a missing setting or a missing default entry.
        /// </summary>
        public string ResetToDefaultMapColorSettings()
        {
            try
            {
                Configuration appConfig = SharedProperties.LocalConfiguraion;

                Color defaultGroupsColor = GetColor(appConfig.AppSettings.Settings[MapColorConstantValue.DefaultGroupsColorID].Value);
                Color defaultContactsColor = GetColor(appConfig.AppSettings.Settings[MapColorConstantValue.DefaultContactsColorID].Value);
                Color defaultCommonMemberColor = GetColor(appConfig.AppSettings.Settings[MapColorConstantValue.DefaultCommonMemberColorID].Value);


                // This filter also matches the default groups entry, so every ordinary group and
                // the groups default take the configured groups colour before the three defaults
                // are set one by one below.
                _mapColorSettingsList.Where(mapcolorSetting => mapcolorSetting.GroupId != MapColorConstantValue.DefaultContactsColorID && mapcolorSetting.GroupId != MapColorConstantValue.DefaultCommonMemberColorID)
                                     .ToList().ForEach(mapcolorSetting => { mapcolorSetting.Color = defaultGroupsColor; mapcolorSetting.IsModified = true; });

                MapColorSettings defaultGroupsMapColor = _mapColorSettingsList.Find(mapcolorSetting => mapcolorSetting.GroupId == MapColorConstantValue.DefaultGroupsColorID);
                defaultGroupsMapColor.Color = defaultGroupsColor;
                defaultGroupsMapColor.IsModified = true;

                MapColorSettings defaultContactsMapColor = _mapColorSettingsList.Find(mapcolorSetting => mapcolorSetting.GroupId == MapColorConstantValue.DefaultContactsColorID);
                defaultContactsMapColor.Color = defaultContactsColor;
                defaultContactsMapColor.IsModified = true;

                MapColorSettings defaultCommonMemberMapColor = _mapColorSettingsList.Find(mapcolorSetting => mapcolorSetting.GroupId == MapColorConstantValue.DefaultCommonMemberColorID);
                defaultCommonMemberMapColor.Color = defaultCommonMemberColor;
                defaultCommonMemberMapColor.IsModified = true;

                // Every entry was flagged above, so the save writes the whole list and returns all
                // of it as JSON.
                return UpdateAllMapColorSettingsToDB();
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.STAY_ALWAYS_ON_TOP);
                return null;
            }
        }

        /// <summary>
        /// Builds the "A,R,G,B" text that is stored in the colour column; for example, opaque red
        /// gives "255,255,0,0".
        /// </summary>
        private string GetColorString(Color colorValue)
        {
            return String.Format("{0},{1},{2},{3}", colorValue.A, colorValue.R, colorValue.G, colorValue.B);
        }

        /// <summary>
        /// Changes only the in-memory GroupName. An unknown groupId makes Find return null, and the
        /// resulting exception is logged and displayed.
        /// </summary>
        public void UpdateMapColorGroupRename(string groupId, string groupName)
        {
            try
            {
                _mapColorSettingsList.Find(mapcolorSetting => mapcolorSetting.GroupId == groupId).GroupName = groupName;
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.STAY_ALWAYS_ON_TOP);
            }
            finally
            {
                _odbcConnectionMapColor.Close();
            }
        }

        
        /// <summary>
        /// Writes every entry whose IsModified is set, clears the flag and returns JSON of the
        /// saved entries. Returns an empty string when nothing was flagged and null on failure.
        /// </summary>
        public string UpdateAllMapColorSettingsToDB()
        {
            List<MapColorSettings> _tmpMapColorSettingsList = new List<MapColorSettings>();
            // Open is outside the try, so a failure to connect reaches the caller instead of being
            // logged here.
            _odbcConnectionMapColor.Open();
            try
            {
                string msg = string.Empty;

                NpgsqlCommand cmd = new NpgsqlCommand();
                foreach (MapColorSettings _MapColorSetting in _mapColorSettingsList)
                {
                    if (_MapColorSetting.IsModified == true)
                    {
                        cmd.CommandText = CQuery.GetQuery(ModuleLoader.QueryID.UPDATE_MAP_COLOR);
                        cmd.Connection = _odbcConnectionMapColor;
                        // Each flagged entry gets a fresh command, so the three parameters are
                        // added once per command and are not added twice under the same name.
                        cmd.Parameters.Add("@Id", NpgsqlDbType.Varchar);
                        cmd.Parameters.Add("@Color", NpgsqlDbType.Varchar);
                        cmd.Parameters.Add("@Type", NpgsqlDbType.Integer);
                        cmd.Parameters["@Id"].SourceColumn = "Id";
                        cmd.Parameters["@Color"].SourceColumn = "Color";
                        cmd.Parameters["@Type"].SourceColumn = "Type";

                        cmd.Parameters["@Id"].Value = _MapColorSetting.GroupId;
                        cmd.Parameters["@Color"].Value = GetColorString(_MapColorSetting.Color);
                        cmd.Parameters["@Type"].Value = (int)_MapColorSetting.Type;

                        cmd.ExecuteNonQuery();

                        // Replaces the executed command so the next entry starts with an empty
                        // parameter collection.
                        cmd = new NpgsqlCommand();

                        _tmpMapColorSettingsList.Add(_MapColorSetting);

                        // The flag is cleared after each successful update. If a later entry
                        // fails, the entries already written stay saved and unflagged, and the
                        // rest keep their flag.
                        _MapColorSetting.IsModified = false;
                    }
                }

                // An empty string tells the caller that nothing was flagged, which is different
                // from null, meaning an error.
                if (0 < _tmpMapColorSettingsList.Count)
                {
                    msg = m_tJSONSerializer.Serialize(_tmpMapColorSettingsList);
                }
                else
                {
                    msg = string.Empty;
                }

                return msg;
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.STAY_ALWAYS_ON_TOP);
                return null;
            }
            finally
            {
                _odbcConnectionMapColor.Close();
            }
        }

        /// <summary>
        /// Returns one cell for a virtual grid of the non-default colour settings. nRowIndex
        /// selects the row after sorting, columnIndex picks GroupId (0), GroupName (1) or Color
        /// (2), and strSortOrder true means ascending.
        /// </summary>
        public object MapColorSettingsDataReteriver(int nRowIndex, int columnIndex, string strColumnName, bool strSortOrder)
        {
            // The mutex is held for the whole lookup and released in finally. It covers the static
            // sort key set below, which KeySelectorFunc reads during sorting.
            m_tMutexGroupsDataRetriver.WaitOne();
            
            MapColorSettings[] _MapColorSettingsArray;
            int arrayLength;

            try
            {
                // Any column name other than "GroupName" sorts by the colour name. For example,
                // "Color" sets the key to 2.
                if (strColumnName == "GroupName")
                {
                    MapColorSettings._sortByGroup = 1;
                }
                else
                {
                    MapColorSettings._sortByGroup = 2;
                }

                if (strSortOrder == true)
                {
                    // Skip/Take returns only the row at nRowIndex. For example, with groups
                    // "Bravo" and "Alpha" sorted ascending by GroupName, index 1 gives "Bravo".
                    _MapColorSettingsArray = _mapColorSettingsList.AsEnumerable()
                            .Where(row => !DefaultColorGroupIDs.Contains(row.GroupId)) // To remove the default color settings
                            .OrderBy(col => KeySelectorFunc(col))
                            .Skip(nRowIndex)
                            .Take(1)
                            .ToArray();
                }
                else
                {
                    _MapColorSettingsArray = _mapColorSettingsList.Where(row => !DefaultColorGroupIDs.Contains(row.GroupId)) // To remove the default color settings
                            .OrderByDescending(col => KeySelectorFunc(col))
                            .Skip(nRowIndex)
                            .Take(1)
                            .ToArray();
                }

                // Only the count matters here. It equals the number of non-default entries,
                // whatever the ordering.
                arrayLength = _mapColorSettingsList.Where(row => !DefaultColorGroupIDs.Contains(row.GroupId)) // To remove the default color settings
                    .OrderBy(col => col.GetType().GetProperty(strColumnName)).ToArray().Length;

                object returnObject = null;

                // An index past the last row, or a column index other than 0 to 2, returns null
                // instead of throwing.
                if (nRowIndex < arrayLength)
                {
                    switch (columnIndex)
                    {
                        case 0:
                            returnObject = _MapColorSettingsArray[0].GroupId;
                            break;
                        case 1:
                            returnObject = _MapColorSettingsArray[0].GroupName;
                            break;
                        case 2:
                            returnObject = _MapColorSettingsArray[0].Color;
                            break;
                    }
                }

                return returnObject;
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.STAY_ALWAYS_ON_TOP);
                return null;
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Works like MapColorSettingsDataReteriver but lists only the entries whose GroupId is in
        /// DefaultColorGroupIDs, so a grid of default colours can be filled the same way.
        /// </summary>
        public object DefaultColorSettingsDataReteriver(int nRowIndex, int columnIndex, string strColumnName, bool strSortOrder)
        {
            m_tMutexGroupsDataRetriver.WaitOne();

            MapColorSettings[] _MapColorSettingsArray;
            int arrayLength;

            try
            {
                if (strColumnName == "GroupName")
                {
                    MapColorSettings._sortByGroup = 1;
                }
                else
                {
                    MapColorSettings._sortByGroup = 2;
                }

                if (strSortOrder == true)
                {
                    _MapColorSettingsArray = _mapColorSettingsList.AsEnumerable()
                            .Where(row => DefaultColorGroupIDs.Contains(row.GroupId)) // To ignore the other color settings
                            .OrderByDescending(col => KeySelectorFunc(col))
                            .Skip(nRowIndex)
                            .Take(1)
                            .ToArray();
                }
                else
                {
                    _MapColorSettingsArray = _mapColorSettingsList.Where(row => DefaultColorGroupIDs.Contains(row.GroupId)) // To ignore the other color settings
                            .OrderByDescending(col => KeySelectorFunc(col))
                            .Skip(nRowIndex)
                            .Take(1)
                            .ToArray();
                }

                arrayLength = _mapColorSettingsList.Where(row => DefaultColorGroupIDs.Contains(row.GroupId)) // To ignore the other color settings
                    .OrderBy(col => col.GetType().GetProperty(strColumnName)).ToArray().Length;

                object returnObject = null;

                if (nRowIndex < arrayLength)
                {
                    switch (columnIndex)
                    {
                        case 0:
                            returnObject = _MapColorSettingsArray[0].GroupId;
                            break;
                        case 1:
                            returnObject = _MapColorSettingsArray[0].GroupName;
                            break;
                        case 2:
                            returnObject = _MapColorSettingsArray[0].Color;
                            break;
                    }
                }

                return returnObject;
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.STAY_ALWAYS_ON_TOP);
                return null;
            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sort key for both retrievers, chosen by the static MapColorSettings._sortByGroup. 1
        /// gives GroupName, any other value gives the colour name.
        /// </summary>
        private static string KeySelectorFunc(MapColorSettings mapColorSettings)
        {
            if (MapColorSettings._sortByGroup == 1)
            {
                return mapColorSettings.GroupName;
            }
            else
            {
                // Colours are compared by Color.Name, so the sort is by text and not by colour
                // components.
                return mapColorSettings.Color.Name;
            }
        }
        private static bool KeyselectorFuncForGroupBy(MapColorSettings mapColorSettings)
        {
            return mapColorSettings.SortOrder;
        }


        /// <summary>
        /// Validates a colour change and applies it to the in-memory list only. Changed entries get
        /// IsModified so that UpdateAllMapColorSettingsToDB saves them later. Returns Success or
        /// the rule that refused the change.
        /// </summary>
        public MapColorSettingsError UpdateMapColorSettingsInLocal(string groupId, Color groupColor)
        {
            MapColorSettingsError bStatus = MapColorSettingsError.Success;

            try
            {
                // The common-member colour may not equal the contacts default or the groups
                // default; the first other entry with the new colour decides which error is
                // returned.
                if (groupId == MapColorConstantValue.DefaultCommonMemberColorID)
                {
                    MapColorSettings mapColorSettingsSameColor = _mapColorSettingsList.Where(settings => settings.CompareColor(groupColor) && settings.GroupId != MapColorConstantValue.DefaultCommonMemberColorID).FirstOrDefault();

                    if (null != mapColorSettingsSameColor)
                    {
                        if (mapColorSettingsSameColor.GroupId == MapColorConstantValue.DefaultContactsColorID)
                        {
                            return bStatus = MapColorSettingsError.CommonMemberSameAsDefalutContactsColor;
                        }
                        else if (mapColorSettingsSameColor.GroupId == MapColorConstantValue.DefaultGroupsColorID)
                        {
                            return bStatus = MapColorSettingsError.CommonMemberSameAsDefalutGroupColor;
                        }
                    }
                }
                // The reverse rule: the contacts default may not take the current common-member
                // colour.
                if (groupId == MapColorConstantValue.DefaultContactsColorID)
                {
                    MapColorSettings mapColorSettingsCommonMember = _mapColorSettingsList.Where(settings => settings.GroupId == MapColorConstantValue.DefaultCommonMemberColorID).FirstOrDefault();
                    if ((null != mapColorSettingsCommonMember) && mapColorSettingsCommonMember.CompareColor(groupColor))
                    {
                        return bStatus = MapColorSettingsError.DefalutContactsColorSameAsCommonMember;
                    }
                }

                // The match also requires that the new colour differs from the common-member
                // colour. For example, if the common-member colour is yellow and group X asks for
                // yellow, no entry matches and the else branch returns InvalidGroupID.
                MapColorSettings mapColorSetting = _mapColorSettingsList.Where(colorsettings => colorsettings.GroupId == groupId && !_mapColorSettingsList.Find(mapSetting => mapSetting.GroupId == MapColorConstantValue.DefaultCommonMemberColorID).CompareColor(groupColor)).FirstOrDefault();

                // A request for the colour the entry already has changes nothing and still returns
                // Success.
                if ((null != mapColorSetting) && !mapColorSetting.CompareColor(groupColor))
                {
                    if (mapColorSetting.GroupId == MapColorConstantValue.DefaultGroupsColorID)
                    {
                        // Changing the groups default also moves every ordinary group that still
                        // had the old default colour. For example, if the default is red, X is red
                        // and Y is blue, setting the default to green makes X green and leaves Y
                        // blue.
                        _mapColorSettingsList.Where(mapcolorSettinglinq => mapcolorSettinglinq.GroupId != MapColorConstantValue.DefaultGroupsColorID
                            && mapcolorSettinglinq.GroupId != MapColorConstantValue.DefaultContactsColorID
                            && mapcolorSettinglinq.GroupId != MapColorConstantValue.DefaultCommonMemberColorID
                            && mapcolorSettinglinq.CompareColor(mapColorSetting.Color)).ToList()
                            .ForEach(mapcolorSetting => { mapcolorSetting.Color = groupColor; mapcolorSetting.IsModified = true; });
                    }
                    mapColorSetting.Color = groupColor;
                    mapColorSetting.IsModified = true;
                }
                else
                {
                    // The common-member entry is excluded because its null result here comes from
                    // asking for its own colour, not from an unknown ID.
                    if (groupId != MapColorConstantValue.DefaultCommonMemberColorID && mapColorSetting == null)
                    {
                        bStatus = MapColorSettingsError.MapColorSettingsError_InvalidGroupID;
                    }
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.STAY_ALWAYS_ON_TOP);
            }

            // If an exception was caught, bStatus still holds Success, because every refusal above
            // returns directly and InvalidGroupID is set only after the last call that can throw.
            return bStatus;
        }

        /// <summary>
        /// Gives entries the current in-memory default groups colour, not the configured one, and
        /// flags them without saving. The contacts and common-member defaults are never changed
        /// here.
        /// </summary>
        public void SetToDefault(bool isSetAllToDefault = false, string groupId = "")
        {
            try
            {
                if (isSetAllToDefault)
                {
                    // The "all" path gives every entry except the contacts and common-member
                    // defaults the current default groups colour, and marks them for saving.
                    Color defaultGroupsColor = _mapColorSettingsList.Find(mapSetting => mapSetting.GroupId == MapColorConstantValue.DefaultGroupsColorID ).Color;
                    _mapColorSettingsList.Where(mapcolorSetting => mapcolorSetting.GroupId != MapColorConstantValue.DefaultContactsColorID && mapcolorSetting.GroupId != MapColorConstantValue.DefaultCommonMemberColorID)
                                         .ToList().ForEach(mapcolorSetting => { mapcolorSetting.Color = defaultGroupsColor; mapcolorSetting.IsModified = true; });
                }
                else
                {
                    // With a single groupId, the contacts or common-member ID, or an unknown ID,
                    // finds nothing, and the call does nothing.
                    MapColorSettings mapColorSetting = _mapColorSettingsList.Where(colorsettings => colorsettings.GroupId == groupId && groupId != MapColorConstantValue.DefaultContactsColorID && groupId != MapColorConstantValue.DefaultCommonMemberColorID).FirstOrDefault();
                    if (null != mapColorSetting)
                    {
                        Color defaultGroupsColor = new Color();
                        defaultGroupsColor = _mapColorSettingsList.Find(mapSetting => mapSetting.GroupId == MapColorConstantValue.DefaultGroupsColorID ).Color;
                        mapColorSetting.Color = defaultGroupsColor;
                        mapColorSetting.IsModified = true;
                    }
                }
            }
            catch (Exception ex)
            {
                postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.STAY_ALWAYS_ON_TOP);
            }
        }
        #endregion

        #region GroupsInfo Handling
        /// <summary>
        /// Adds an activated group row to the in-memory PreArrangedGroup table under the same mutex
        /// as the colour retrievers. Returns 0 on success and -1 if anything throws.
        /// </summary>
        public int InsertGroupInfoIntoDB(ref CDBGroupMessage tDBGroupMessage)
        {
            postLoggertNotification(eLogMesssageType.LOG_TYPE_INFO, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            m_tMutexGroupsDataRetriver.WaitOne();
            int iRetVal = 0;
            try
            {
                // Nothing here writes to the database; the row exists only in m_GroupInfoDataSet.
                DataRow newDataRow = m_GroupInfoDataSet.Tables["PreArrangedGroup"].NewRow();

                newDataRow["GroupID"] = tDBGroupMessage.m_strGroupID;

                newDataRow["GroupDisplayName"] = tDBGroupMessage.m_strGroupName;

                newDataRow["IsActivated"] = true;

                m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Add(newDataRow);

                // AcceptChanges marks the new row as unchanged, so it is not reported as a pending
                // insert by the DataSet afterwards.
                m_GroupInfoDataSet.AcceptChanges();

                iRetVal = 0;
            }
            catch (Exception ex)
            {
                iRetVal = -1;
                postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.STAY_ALWAYS_ON_TOP);

            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.LOG_TYPE_INFO, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return iRetVal;
        }
        #endregion

        #region GroupsInfo Handling
        /// <summary>
        /// Updates the display name of an existing PreArrangedGroup row and marks it activated. An
        /// unknown GroupID changes nothing and still returns 0; -1 means an exception.
        /// </summary>
        public int ModifyGroupInfo(ref CDBGroupMessage tDBGroupMessage)
        {
            postLoggertNotification(eLogMesssageType.LOG_TYPE_INFO, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            int iRetVal = 0;
            m_tMutexGroupsDataRetriver.WaitOne();

            try
            {
                // Rows.Find looks up by the table's primary key, so the table must have one for
                // this lookup to work.
                DataRow modifiableRow = m_GroupInfoDataSet.Tables["PreArrangedGroup"].Rows.Find(tDBGroupMessage.m_strGroupID);
                if (modifiableRow != null)
                {

                    // GroupID is written back with the value used to find the row, so the key
                    // itself does not change.
                    modifiableRow["GroupID"] = tDBGroupMessage.m_strGroupID;

                    modifiableRow["GroupDisplayName"] = tDBGroupMessage.m_strGroupName;

                    modifiableRow["IsActivated"] = true;

                    // Committing right away leaves the row in the unchanged state, the same as
                    // after InsertGroupInfoIntoDB.
                    m_GroupInfoDataSet.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                iRetVal = -1;
                postLoggertNotification(eLogMesssageType.LOG_TYPE_ERROR, ex.ToString());
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.STAY_ALWAYS_ON_TOP);

            }
            finally
            {
                m_tMutexGroupsDataRetriver.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.LOG_TYPE_INFO, "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return iRetVal;
        }

        #endregion
    }
}
