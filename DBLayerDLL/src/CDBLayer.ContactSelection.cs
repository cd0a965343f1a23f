/*
 * Backs contact and group selection lists with in-memory DataSets and a contact dictionary, and
 * sets up database adapters for locally stored ad hoc groups. Checkbox changes coming from the
 * list are written into the bIsContactChecked flags of m_dictAllContacts. The header checkbox
 * state is then worked out again from those same flags for the current name filter. Most
 * contact-side methods hold m_tMutexContactRetreiver, while the call notification methods hold
 * m_tMutexCallNotification. Those methods page through m_OdbcDataTableCallNotification using the
 * filter string that NonMonitorFilterText builds. Group queries join the given group ids against
 * the pre-arranged or local member tables to split external members from locatable ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Npgsql;
using Dispatcher.Exception;
using ModuleLoader;

namespace DBLayerDLL
{
    public partial class CDBLayer:IDBlayerInterafce    
    {
        /// <summary>
        /// Sets the checked flag on every contact whose name contains the filter text, ignoring
        /// case; an empty filter matches every name. A contact is left unchanged if ContactTable
        /// has no row for its key or that row's IsActivated reads "0". Rows.Find needs a primary
        /// key on ContactTable. Errors are logged and rethrown, and the mutex is released in
        /// finally either way.
        /// </summary>
        public void ContactsHeaderCheckBoxClicked(bool bIsChecked, string strFilterText = "")
        {
            m_tMutexContactRetreiver.WaitOne();
            try
            {

                // The matching keys are copied into a list before the loop, so the loop reads the
                // dictionary from a fixed set of keys.
                var selectedContacts = from x in m_dictAllContacts.AsEnumerable()
                                       where x.Value.strContactName.ToLower().Contains(strFilterText.ToLower())
                                       select x.Key;
                List<string> selectedMdn = selectedContacts.ToList<string>();
                foreach (var mdn in selectedMdn)
                {
                    DataRow row = m_ContactInfoDataSet.Tables["ContactTable"].Rows.Find(mdn);
                    if (row == null || row["IsActivated"].ToString() == "0")
                    {
                        continue;
                    }
                    // CContactParams is a reference type (assigning a member through the indexer
                    // would not compile for a struct), so this changes the stored entry in place.
                    m_dictAllContacts[mdn].bIsContactChecked = bIsChecked;
                }
            }
            catch(Exception exception)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG,exception.ToString());
                throw;
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sets the flag for one contact and does nothing for an unknown key. Unlike the header
        /// method, errors here are only logged and are not rethrown.
        /// </summary>
        public void ContactCheckboxState(string strContactMDN, bool bIsSelected)
        {
            m_tMutexContactRetreiver.WaitOne();
            try
            {
                if (m_dictAllContacts.ContainsKey(strContactMDN))
                {
                    m_dictAllContacts[strContactMDN].bIsContactChecked = bIsSelected;
                }
            }
            catch(Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, e.ToString());
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns 0 when no matching contact is checked, 2 when some are, and 1 when all are. For
        /// example, with 5 names matching the filter and 3 of them checked, 3 &lt; 5 gives 2. With
        /// no matching names both totals are 0, so the first branch returns 0.
        /// </summary>
        public int DetermineHeaderCheckboxState(string filterTxt = "")
        {
            // Both counts use the same case-insensitive Contains filter, so the checked total can
            // never be larger than the matching total.
            var contactTotal = (from x in m_dictAllContacts.AsEnumerable()
                               where x.Value.strContactName.ToLower().Contains(filterTxt.ToLower())
                               select x).Count();
            var contactSelectedTotal = (from x in m_dictAllContacts.AsEnumerable()
                                        where x.Value.strContactName.ToLower().Contains(filterTxt.ToLower()) && x.Value.bIsContactChecked
                                        select x).Count();
            int checkboxState = 0; // unselected
            if (contactSelectedTotal == 0)
            {
                checkboxState = 0; // unselected
            }
            else if (contactSelectedTotal < contactTotal)
            {
                checkboxState = 2; // intermediate
            }
            else if (contactSelectedTotal == contactTotal)
            {
                checkboxState = 1; //selected
            }

            return checkboxState;
        }

        /// <summary>
        /// Returns the dictionary field itself rather than only the checked entries. Callers see
        /// every contact and any later change made to it.
        /// </summary>
        public Dictionary<string, CContactParams> GetSelectedContacts()
        {
            return m_dictAllContacts;
        }

        /// <summary>
        /// Returns a message for each MDN found in ContactTable whose member corp is CENTERCONSOLE
        /// or ADHOC, or whose client type passes the In test against the list from
        /// GetUnLocatableClients. MDNs that have no row in the table are dropped by the join.
        /// </summary>
        public List<CDBContactMessage> GetExternalContacts(List<object> mdnList)
        {
            // The list of unlocatable client types comes from the module loader and is fetched
            // once per call.
            List<ClientType> excludedClientTypes = m_intfModuleLoader.GetUnLocatableClients();

            List<CDBContactMessage> externalContacts = new List<CDBContactMessage>();
            // The join compares the objects with Equals, so the list items must be boxed with the
            // same type as the ContactMDN column to match. For example, a string only matches
            // string column values.
            var mdnNames = from mdn in mdnList
                           join tableData in m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable()
                           on mdn equals tableData["ContactMDN"]
                           select new
                           {
                               // Enum.Parse accepts either the enum name or its numeric text as
                               // stored in the column. Text it cannot parse throws once the query
                               // is enumerated by ToList below.
                               selmdn = mdn.ToString(),
                               memberCorp = (MemberCorp)Enum.Parse(typeof(MemberCorp), tableData["ContactType"].ToString()),
                               clntTyp = (ClientType)Enum.Parse(typeof(ClientType), tableData["ClientType"].ToString())
                           };

            externalContacts = mdnNames.Where(mdnInfo => (mdnInfo.memberCorp == MemberCorp.CENTERCONSOLE)
                                                         ||
                                                         (mdnInfo.memberCorp == MemberCorp.ADHOC)
                                                         ||
                                                         (mdnInfo.clntTyp.In(excludedClientTypes))).Select(mdninfo => new CDBContactMessage() { m_strMDN = mdninfo.selmdn, clientType = mdninfo.clntTyp, memberCorp = mdninfo.memberCorp }).ToList();

            return externalContacts;
        }

        /// <summary>
        /// Collects the member URIs of the given groups that count as external: contact type 1 or
        /// 2, or a client type that passes the In test against the unlocatable list. The out flag
        /// is set when at least one member is not in that list. For example, 5 members with 2
        /// external gives 2 &lt; 5, so the flag is true. isLocal picks between the pre-arranged and
        /// the local ad hoc member tables.
        /// </summary>
        public List<string> GetExternalandInternalContactsFromGroups(List<object> groupList, out bool locatableCntcts, bool isLocal = false)
        {
            List<string> externalContacts = new List<string>();
            locatableCntcts = false;
            int grpMembersIncludedExtcnts = 0;

            // An empty group list returns an empty list with the flag false, and the module loader
            // is not queried.
            if(groupList.Count == 0)
            {
                return externalContacts;
            }
            List<ClientType> excludedClientTypes = m_intfModuleLoader.GetUnLocatableClients();
            if (!isLocal)
            {
                // Pairs each requested group id with its member rows. A group id that matches no
                // rows adds nothing, and the same id given twice yields its members twice.
                List<Tuple<object, DataRow>> selectedGroupMembers = (from groupId in groupList
                                                                              join dataRow in m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].AsEnumerable()
                                                                              on groupId equals dataRow["GroupID"]
                                                                              select new Tuple<object, DataRow>(groupId, dataRow)).ToList();

                // ContactType is read with Convert.ToInt32 here, while the local branch parses the
                // column text with int.Parse.
                externalContacts = (from e in selectedGroupMembers
                                         where (Convert.ToInt32(e.Item2["ContactType"]) == 1) || (Convert.ToInt32(e.Item2["ContactType"]) == 2) || ((ClientType)(Enum.Parse(typeof(ClientType), e.Item2["ClientType"].ToString()))).In(excludedClientTypes)
                                         select e.Item2["GroupMemberURI"].ToString()).ToList();
                
                // Counts every member row of the requested groups with the same join, giving the
                // total that the external count is compared with.
                grpMembersIncludedExtcnts = (from groupId in groupList
                                             join dataRow in m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].AsEnumerable()
                                             on groupId equals dataRow["GroupID"]
                                             select new Tuple<string>(groupId.ToString())).Count();
                if(externalContacts.Count() < grpMembersIncludedExtcnts)
                {
                    locatableCntcts = true;
                }
            }
            else
            {
                // The local table links members through ADGroupID and stores the URI in
                // GroupMember. Each field is parsed from the column text, so an empty ContactType
                // or ClientType cell throws during the query below.
                var selectedGroupMembers = from groupId in groupList
                                           join dataRow in m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"].AsEnumerable()
                                           on groupId equals dataRow["ADGroupID"]
                                           select new
                                           {
                                               selMdn = dataRow["GroupMember"].ToString(),
                                               selCntctType = int.Parse(dataRow["ContactType"].ToString()),
                                               selClntType = (ClientType)Enum.Parse(typeof(ClientType), dataRow["ClientType"].ToString())
                                           };

                externalContacts = (from mdnInfo in selectedGroupMembers
                                         where (mdnInfo.selCntctType == 1) ||
                                         (mdnInfo.selCntctType == 2) ||
                                         mdnInfo.selClntType.In(excludedClientTypes)
                                         select mdnInfo.selMdn).ToList();

                // Total member rows for the local groups. The tuple contents do not matter; only
                // the count is used.
                grpMembersIncludedExtcnts = (from groupId in groupList
                                             join dataRow in m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"].AsEnumerable()
                                             on groupId equals dataRow["ADGroupID"]
                                             select new Tuple<string>(dataRow["GroupMember"].ToString())).Count();
                if (externalContacts.Count() < grpMembersIncludedExtcnts)
                {
                    locatableCntcts = true;
                }
            }
            return externalContacts;
        }

        /// <summary>
        /// Counts ContactTable rows whose DisplayName contains the filter, ignoring case. Returns 0
        /// if anything throws, for example when a DisplayName is null and ToLower fails; the error
        /// is then logged and displayed.
        /// </summary>
        public int ContactsDataRetreiverCount(string strFilterText)
        {
            int nCount = 0;
            m_tMutexContactRetreiver.WaitOne();
            try
            {
                nCount = m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable().Where(row => row.Field<string>("DisplayName").ToLower().Contains(strFilterText.ToLower())).ToArray().Length;
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.ACTIVE);
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
            return nCount;
        }

        /// <summary>
        /// Returns the number of rows in the LocalGroup table of the ad hoc DataSet, or 0 after
        /// logging and displaying any error.
        /// </summary>
        public int RetrieveAdhocGroupCount()
        {
            postLoggertNotification(eLogMesssageType.INFO_LOG, @"ENTER::" + GetType().FullName + "."+MethodBase.GetCurrentMethod().Name);
            int result = 0;
            m_tMutexContactRetreiver.WaitOne();
            try
            {
                // Runs under the contact mutex, the same lock the contact selection methods take.
                result = m_DatasetAdhocGroupsAndMembers.Tables["LocalGroup"].Rows.Count;
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.ACTIVE);
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }
            postLoggertNotification(eLogMesssageType.INFO_LOG, @"EXIT::" + GetType().FullName + "."+MethodBase.GetCurrentMethod().Name);
            return result;
        }

        /// <summary>
        /// Writes a checkbox value into ContactTable by row and column position.
        /// </summary>
        public void ContactChecked(bool bChecked, int nRowIndex, int nColumnIndex)
        {
            postLoggertNotification(eLogMesssageType.INFO_LOG, @"ENTER::" + GetType().FullName + "."+MethodBase.GetCurrentMethod().Name);
            m_tMutexContactRetreiver.WaitOne();
            try
            {
                m_ContactInfoDataSet.Tables["ContactTable"].Rows[nRowIndex][nColumnIndex] = bChecked;
                // AcceptChanges marks the row Unchanged, so this edit is not sent to the database
                // if an adapter Update runs later.
                m_ContactInfoDataSet.Tables["ContactTable"].AcceptChanges();
            }
            catch (Exception exception)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, exception.ToString());
                ExceptionManager.Instance.Display(exception.Message, exception, FormDisplayType.ACTIVE);
            }
            finally
            {
                m_tMutexContactRetreiver.ReleaseMutex();
            }

            postLoggertNotification(eLogMesssageType.INFO_LOG, @"EXIT::" + GetType().FullName + "."+MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns one cell of the call notification table after the rows are filtered by
        /// NonMonitorFilterText and sorted by strSortOrder, or null when the row index is past the
        /// end. This keeps the indexes the same as those the count method reports.
        /// </summary>
        public object CallNotificationDataReteriver(int nRowIndex, int nColumnIndex, string strSortOrder)
        {
            m_tMutexCallNotification.WaitOne();
            object result;
            try
            {
                // Select is run once for the bounds check and again for the read, both under the
                // same mutex. For example, with 3 matching rows, index 2 passes 2 <= 2 and index 3
                // returns null. A negative index passes this check, throws on the read, and the
                // catch returns null.
                if (nRowIndex <= (m_OdbcDataTableCallNotification.Select(NonMonitorFilterText().ToString(), strSortOrder).Length - 1))
                {
                    result = m_OdbcDataTableCallNotification.Select(NonMonitorFilterText().ToString(), strSortOrder)[nRowIndex][nColumnIndex];
                }
                else
                {
                    result = null;
                }
            }
            catch (Exception exception)
            {
                result = null;
                postLoggertNotification(eLogMesssageType.ERROR_LOG, GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + exception.ToString());
                ExceptionManager.Instance.Display(exception.Message, exception, FormDisplayType.ACTIVE);
                postLoggertNotification(eLogMesssageType.INFO_LOG, @"EXIT::" + GetType().FullName + "."+MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                m_tMutexCallNotification.ReleaseMutex();
            }
            return result;
        }

        /// <summary>
        /// Row count for the same filter the cell reader uses; any error returns 0. It is not
        /// sorted because the order does not change the count.
        /// </summary>
        public int CallNotificationDataRetreiverCount()
        {
            int nCount = 0;
            m_tMutexCallNotification.WaitOne();
            try
            {
                nCount = m_OdbcDataTableCallNotification.Select(NonMonitorFilterText().ToString()).Length;
            }
            catch (Exception exception)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, GetType().FullName + "."+ MethodBase.GetCurrentMethod().Name + exception.ToString());
                ExceptionManager.Instance.Display(exception.Message, exception, FormDisplayType.ACTIVE);
                postLoggertNotification(eLogMesssageType.INFO_LOG, @"EXIT::" + GetType().FullName + "."+MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                m_tMutexCallNotification.ReleaseMutex();
            }
            return nCount;
        }

        /// <summary>
        /// Builds a DataTable.Select expression that keeps rows that are not expired and do not
        /// belong to a monitored group. For example, monitored ids 10 and 20 give "'10','20'" once
        /// the trailing comma is trimmed. The result is then "IsExpired = 0 AND (CDEGroupID is null
        /// OR CDEGroupID NOT IN ('10','20'))". This method takes no mutex; its callers hold
        /// m_tMutexCallNotification.
        /// </summary>
        public string NonMonitorFilterText()
        {
            string strMonitoredGroupIds = string.Empty;
            string strResult = string.Empty;
            try
            {
                foreach (DataRow monitoredGroup in m_dtMonitoredGroups.Rows)
                {
                    strMonitoredGroupIds = strMonitoredGroupIds + @"'" + monitoredGroup["CDEGroupID"] + @"',";
                }
                strMonitoredGroupIds = strMonitoredGroupIds.Trim(',');
                // With no monitored groups, an empty NOT IN list would be an invalid expression,
                // so only the expiry test is used.
                if (string.IsNullOrEmpty(strMonitoredGroupIds))
                {
                    strResult = "IsExpired = 0";
                }
                else
                {
                    strResult = "IsExpired = 0 AND (CDEGroupID is null OR CDEGroupID NOT IN (" + strMonitoredGroupIds + "))";
                }
            }
            catch (Exception exception)
            {
                postLoggertNotification(eLogMesssageType.ERROR_LOG, exception.ToString());
                ExceptionManager.Instance.Display(exception.Message, exception, FormDisplayType.ACTIVE);
            }
            // After an exception the result is still the empty string, which callers then pass to
            // Select as the filter.
            return strResult;
        }

        /// <summary>
        /// Creates a new DataSet, a Npgsql connection and two adapters for the LocalGroup and
        /// LocalGroupMembers tables. Each adapter gets parameterized insert, select, update and
        /// delete commands, and each table is then filled. Errors are written to the console and
        /// displayed, not rethrown. Any table filled before the failure stays as it is.
        /// </summary>
        public void PrepareAdhocGroupsAndMembers()
        {
            try
            {
                m_DatasetAdhocGroupsAndMembers = new DataSet();
                m_OdbcConnectionAdhocGroups = new NpgsqlConnection(m_strConnectionString);
                m_DataTableAdhocGroupsInfo = new DataTable("LocalGroup");
                m_OdbcDataAdapterAdhocGroupsInfo = new NpgsqlDataAdapter();
                // Every parameter is bound to its DataTable column through SourceColumn, so that
                // an adapter Update takes values from each changed row.
                m_OdbcDataAdapterAdhocGroupsInfo.InsertCommand = new NpgsqlCommand(@"INSERT INTO ""LocalGroup"" (""ADGroupName"", ""DispatcherID"", ""ADGroupID"", ""GroupState"") VALUES (@ADGroupName, @DispatcherID, @ADGroupID, @GroupState)", m_OdbcConnectionAdhocGroups);
                m_OdbcDataAdapterAdhocGroupsInfo.InsertCommand.Parameters.Add("@ADGroupName", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_OdbcDataAdapterAdhocGroupsInfo.InsertCommand.Parameters.Add("@DispatcherID", NpgsqlTypes.NpgsqlDbType.Integer);
                m_OdbcDataAdapterAdhocGroupsInfo.InsertCommand.Parameters.Add("@ADGroupID", NpgsqlTypes.NpgsqlDbType.Bigint);
                m_OdbcDataAdapterAdhocGroupsInfo.InsertCommand.Parameters.Add("@GroupState", NpgsqlTypes.NpgsqlDbType.Integer);
                m_OdbcDataAdapterAdhocGroupsInfo.InsertCommand.Parameters["@ADGroupName"].SourceColumn = "ADGroupName";
                m_OdbcDataAdapterAdhocGroupsInfo.InsertCommand.Parameters["@DispatcherID"].SourceColumn = "DispatcherID";
                m_OdbcDataAdapterAdhocGroupsInfo.InsertCommand.Parameters["@ADGroupID"].SourceColumn = "ADGroupID";
                m_OdbcDataAdapterAdhocGroupsInfo.InsertCommand.Parameters["@GroupState"].SourceColumn = "GroupState";
                m_OdbcDataAdapterAdhocGroupsInfo.SelectCommand = new NpgsqlCommand(@"SELECT ""ADGroupName"", ""DispatcherID"", ""ADGroupID"", ""GroupState"" FROM ""LocalGroup""", m_OdbcConnectionAdhocGroups);
                // Delete and update read ADGroupID from the row's Original version, so a row whose
                // ID was edited locally still targets the row stored in the database.
                m_OdbcDataAdapterAdhocGroupsInfo.DeleteCommand = new NpgsqlCommand(@"DELETE FROM ""LocalGroup"" WHERE ""ADGroupID""=@ADGroupID", m_OdbcConnectionAdhocGroups);
                m_OdbcDataAdapterAdhocGroupsInfo.DeleteCommand.Parameters.Add("@ADGroupID", NpgsqlTypes.NpgsqlDbType.Bigint);
                m_OdbcDataAdapterAdhocGroupsInfo.DeleteCommand.Parameters["@ADGroupID"].SourceColumn = "ADGroupID";
                m_OdbcDataAdapterAdhocGroupsInfo.DeleteCommand.Parameters["@ADGroupID"].SourceVersion = DataRowVersion.Original;
                m_OdbcDataAdapterAdhocGroupsInfo.UpdateCommand = new NpgsqlCommand(@"UPDATE ""LocalGroup"" SET ""ADGroupName""=@ADGroupName WHERE ""ADGroupID""=@ADGroupID", m_OdbcConnectionAdhocGroups);
                m_OdbcDataAdapterAdhocGroupsInfo.UpdateCommand.Parameters.Add("@ADGroupName", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_OdbcDataAdapterAdhocGroupsInfo.UpdateCommand.Parameters.Add("@ADGroupID", NpgsqlTypes.NpgsqlDbType.Bigint);
                m_OdbcDataAdapterAdhocGroupsInfo.UpdateCommand.Parameters["@ADGroupName"].SourceColumn = "ADGroupName";
                m_OdbcDataAdapterAdhocGroupsInfo.UpdateCommand.Parameters["@ADGroupID"].SourceColumn = "ADGroupID";
                m_OdbcDataAdapterAdhocGroupsInfo.UpdateCommand.Parameters["@ADGroupID"].SourceVersion = DataRowVersion.Original;
                // AddWithKey makes Fill bring in the key information along with the columns.
                m_OdbcDataAdapterAdhocGroupsInfo.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                m_OdbcDataAdapterAdhocGroupsInfo.Fill(m_DataTableAdhocGroupsInfo);
                // The primary key on ADGroupID is set explicitly after Fill, so Rows.Find works by
                // group ID whatever key information Fill brought in.
                m_DataTableAdhocGroupsInfo.PrimaryKey = new DataColumn[] { m_DataTableAdhocGroupsInfo.Columns["ADGroupID"] };

                m_DataTableAdhocGroupMemberInfo = new DataTable("LocalGroupMembers");
                m_OdbcDataAdapterAdhocGroupMemberInfo = new NpgsqlDataAdapter();
                m_OdbcDataAdapterAdhocGroupMemberInfo.InsertCommand = new NpgsqlCommand(@"INSERT INTO ""LocalGroupMembers"" (""ADGroupID"", ""GroupMember"", ""MemberDisplayName"") VALUES (@ADGroupID, @GroupMember, @MemberDisplayName)", m_OdbcConnectionAdhocGroups);
                m_OdbcDataAdapterAdhocGroupMemberInfo.InsertCommand.Parameters.Add("@ADGroupID", NpgsqlTypes.NpgsqlDbType.Bigint);
                m_OdbcDataAdapterAdhocGroupMemberInfo.InsertCommand.Parameters.Add("@GroupMember", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_OdbcDataAdapterAdhocGroupMemberInfo.InsertCommand.Parameters.Add("@MemberDisplayName", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_OdbcDataAdapterAdhocGroupMemberInfo.InsertCommand.Parameters["@ADGroupID"].SourceColumn = "ADGroupID";
                m_OdbcDataAdapterAdhocGroupMemberInfo.InsertCommand.Parameters["@GroupMember"].SourceColumn = "GroupMember";
                m_OdbcDataAdapterAdhocGroupMemberInfo.InsertCommand.Parameters["@MemberDisplayName"].SourceColumn = "MemberDisplayName";
                m_OdbcDataAdapterAdhocGroupMemberInfo.SelectCommand = new NpgsqlCommand(@"SELECT * FROM ""LocalGroupMembers""", m_OdbcConnectionAdhocGroups);
                // Members are identified by the pair ADGroupID and GroupMember, and only
                // MemberDisplayName can be updated.
                m_OdbcDataAdapterAdhocGroupMemberInfo.UpdateCommand = new NpgsqlCommand(@"UPDATE ""LocalGroupMembers"" SET ""MemberDisplayName""=@MemberDisplayName WHERE ""ADGroupID""=@ADGroupID AND ""GroupMember""=@GroupMember", m_OdbcConnectionAdhocGroups);
                m_OdbcDataAdapterAdhocGroupMemberInfo.UpdateCommand.Parameters.Add("@MemberDisplayName", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_OdbcDataAdapterAdhocGroupMemberInfo.UpdateCommand.Parameters.Add("@ADGroupID", NpgsqlTypes.NpgsqlDbType.Bigint);
                m_OdbcDataAdapterAdhocGroupMemberInfo.UpdateCommand.Parameters.Add("@GroupMember", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_OdbcDataAdapterAdhocGroupMemberInfo.UpdateCommand.Parameters["@MemberDisplayName"].SourceColumn = "MemberDisplayName";
                m_OdbcDataAdapterAdhocGroupMemberInfo.UpdateCommand.Parameters["@ADGroupID"].SourceColumn = "ADGroupID";
                m_OdbcDataAdapterAdhocGroupMemberInfo.UpdateCommand.Parameters["@GroupMember"].SourceColumn = "GroupMember";
                m_OdbcDataAdapterAdhocGroupMemberInfo.DeleteCommand = new NpgsqlCommand(@"DELETE FROM ""LocalGroupMembers"" WHERE ""ADGroupID""=@ADGroupID AND ""GroupMember""=@GroupMember", m_OdbcConnectionAdhocGroups);
                m_OdbcDataAdapterAdhocGroupMemberInfo.DeleteCommand.Parameters.Add("@ADGroupID", NpgsqlTypes.NpgsqlDbType.Bigint);
                m_OdbcDataAdapterAdhocGroupMemberInfo.DeleteCommand.Parameters["@ADGroupID"].SourceColumn = "ADGroupID";
                m_OdbcDataAdapterAdhocGroupMemberInfo.DeleteCommand.Parameters.Add("@GroupMember", NpgsqlTypes.NpgsqlDbType.Varchar);
                m_OdbcDataAdapterAdhocGroupMemberInfo.DeleteCommand.Parameters["@GroupMember"].SourceColumn = "GroupMember";
                // Only ADGroupID is read from the Original version on delete; GroupMember keeps
                // the default version.
                m_OdbcDataAdapterAdhocGroupMemberInfo.DeleteCommand.Parameters["@ADGroupID"].SourceVersion = DataRowVersion.Original;
                // ClientType and ContactType are added as int columns before Fill, so the table
                // has them even if SELECT * returns no such columns. If it does return them, Fill
                // loads their values into these typed columns.
                m_DataTableAdhocGroupMemberInfo.Columns.Add(new DataColumn("ClientType", typeof(int)));
                m_DataTableAdhocGroupMemberInfo.Columns.Add(new DataColumn("ContactType",typeof(int)));

                m_OdbcDataAdapterAdhocGroupMemberInfo.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                m_OdbcDataAdapterAdhocGroupMemberInfo.Fill(m_DataTableAdhocGroupMemberInfo);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                ExceptionManager.Instance.Display(exception.Message, exception, FormDisplayType.ACTIVE);
            }
        }
    }
}
