/*
 * Keeps in-memory DataTables of contacts, ad hoc (local) groups and their members in step with the
 * database through ODBC data adapters. Each change edits rows in memory, sends only the rows in a
 * given state (GetChanges filtered by Added, Modified or Deleted) through the adapter's Update,
 * then calls AcceptChanges so those rows are not sent again. DeleteInvalidLocalGrpMembers
 * refreshes member names and types from activated contacts and drops members with no such contact,
 * then calls DeleteInvalidLocalGroups to remove groups left with no members;
 * DeleteLocalGroupMembers ends with the same group cleanup. GetAllContactsJSon turns the contact
 * table into JSON for the map, and PrepareGroupHandling builds the schema of the pre-arranged
 * group tables.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Data.Odbc;
using System.Text.RegularExpressions;
using ModuleLoader;
using NpgsqlTypes;
using Npgsql;
using System.Web.Script.Serialization;
using System.Collections.Generic;

namespace DBLayerDLL
{
    public partial class CDBLayer : IDBlayerInterafce
    {
        #region Contacts

        #region Contact
        public string GetAllContactsJSon()
        {
            // Projects each contact row into an anonymous object whose short property names become
            // the JSON keys; cell and network fields are set to null because the map uses only
            // coordinates, time and status.
            var results = from contact in m_OdbcDataTableContactsInfo.AsEnumerable()
                          select new
                          {  
                              // TimeStamp is null when LastGPSTime is DBNull; otherwise the stored
                              // time is converted to local time and formatted with
                              // MapDateTimeFormat.
                              LOCTn = new LastLocationInfo()
                              {
                                  LAT = contact.Field<string>("LastValidlatitude"),
                                  LON = contact.Field<string>("LastValidLongitude"),
                                  LAC = null,  //Not required for map. 
                                  CellID = null,  //Not required for map.
                                  MCC = null,  //Not required for map.
                                  MNC = null,  //Not required for map.
                                  TimeStamp = (contact.Field<Nullable<DateTime>>("LastGPSTime") == null) ? null : contact.Field<DateTime>("LastGPSTime").ToLocalTime().ToString(DBLayerConstantValue.MapDateTimeFormat),
                                  Type = contact.Field<int>("GPSStatus")
                              },
                              PH = contact.Field<string>("ContactMDN"),
                              DP = m_intfModuleLoader.DisplayPhoneNumberNormalization(contact.Field<string>("ContactMDN"), false),
                              NM = contact.Field<string>("DisplayName"),
                              ST = contact.Field<string>("PresenceCode"),
                              URI = string.Empty, //Not required for map.
                              IM = string.Empty, //Not required for map.
                              CType = contact.Field<int>("ClientType"),  //Not required for map.
                              Ctype = contact.Field<int>("ContactType"),  // Corporate / Private
                          };
            // The LINQ query is deferred, so the rows are read and the phone number normalization
            // runs for each contact only when the serializer enumerates the results.
            string data = m_tJSONSerializer.Serialize(results);
            return data;          
        }

        private string GetPresence(int nPresance)
        {
            return null;
        }
        #endregion

        public void DeleteInvalidLocalGrpMembers()
        {
            // Set only when a display name changes or a member is removed; the ClientType and
            // ContactType assignments alone do not cause a database write here.
            bool bUpdateDataBase = false;
            foreach (DataRow member in m_DataTableAdhocGroupMemberInfo.Rows)
            {
                // A member matches a contact by MDN, and only contacts with IsActivated equal to 1
                // count; when several match, the first one supplies the name and types.
                DataRow[] contacts = m_OdbcDataTableContactsInfo.AsEnumerable().Where(row => row.Field<string>("ContactMDN") == member["GroupMember"].ToString() 
                                    && row.Field<int>("IsActivated") == 1).ToArray();
                if (contacts.Length > 0)
                {
                    if (member["MemberDisplayName"].ToString() != contacts[0]["DisplayName"].ToString())
                    {
                        bUpdateDataBase = true;
                        member["MemberDisplayName"] = contacts[0]["DisplayName"].ToString();
                    }
                    member["ClientType"] = contacts[0]["ClientType"].ToString();
                    member["ContactType"] = contacts[0]["ContactType"].ToString();
                }
                else //Removed contact from AD
                {
                    bUpdateDataBase = true;
                    // Delete marks the row as Deleted instead of removing it, so the adapter can
                    // send the delete and the loop over Rows keeps its position.
                    member.Delete();
                }
            }
            if (bUpdateDataBase)
            {
                // Only Deleted and Modified rows go to the adapter; AcceptChanges then drops the
                // deleted rows from the table, which DeleteInvalidLocalGroups relies on when it
                // reads every member row.
                m_OdbcDataAdapterAdhocGroupMemberInfo.Update(m_DataTableAdhocGroupMemberInfo.GetChanges(DataRowState.Deleted | DataRowState.Modified));
                m_DataTableAdhocGroupMemberInfo.AcceptChanges();
            }
            //Do same business , once memebers are retrived.
            DeleteInvalidLocalGroups();
        }

        /// <summary>
        /// Reads ADGroupID from every member row with Field, and Field throws on a row in the
        /// Deleted state, so callers accept pending member deletions before calling this. Both
        /// callers do so whenever they delete a member.
        /// </summary>
        private void DeleteInvalidLocalGroups()
        {
            bool bUpdateDataBase = false;
            bool bUpdateDataBaseGroup = false;
            foreach (DataRow group in m_DataTableAdhocGroupsInfo.Rows)
            {
                // The group's ADGroupID is cast straight to long, so the column must hold Int64
                // values; this collects the member rows of this group.
                DataRow[] members = m_DataTableAdhocGroupMemberInfo.AsEnumerable().Where(row => row.Field<long>("ADGroupID") == (long)group["ADGroupID"]).ToArray();
                // A group with no member rows is deleted. Example: if group 7 lost its last member
                // above, no row matches 7 and the group row is marked Deleted.
                if (members.Length < 1)
                {
                    bUpdateDataBaseGroup = true;
                    foreach (DataRow member in members)
                    {
                        bUpdateDataBase = true;
                        member.Delete();
                    }
                    group.Delete();
                }
            }
            
            // Member deletions are written before group deletions; each table has its own adapter
            // and flag.
            if (bUpdateDataBase)
            {
                m_OdbcDataAdapterAdhocGroupMemberInfo.Update(m_DataTableAdhocGroupMemberInfo.GetChanges(DataRowState.Deleted));
                m_DataTableAdhocGroupMemberInfo.AcceptChanges();
            }
            if (bUpdateDataBaseGroup)
            {
                m_OdbcDataAdapterAdhocGroupsInfo.Update(m_DataTableAdhocGroupsInfo.GetChanges(DataRowState.Deleted));
                m_DataTableAdhocGroupsInfo.AcceptChanges();
            }
        }
        #region Group

        /// <summary>
        /// Adds each requested member to the group unless that member is already in it, and writes
        /// all new rows in one Update. Returns duplicate when no member was new, which also holds
        /// for an empty member list. On any exception the exception is rethrown to the caller.
        /// </summary>
        public LocalGroupResult AddMembersToLocalGrp(CDBAdhocInfoMessage cDBAdhocInfoMessage)
        {
            LocalGroupResult localGroupResult = LocalGroupResult.success;
            try
            {
                bool bAddToArray = false;
                foreach (CSelectedMember adMember in cDBAdhocInfoMessage.Contacts.ContactMembers)
                {
                    DataRow[] localGroup = m_DataTableAdhocGroupsInfo.AsEnumerable().Where(row => 
                        row.Field<long>("ADGroupID") == cDBAdhocInfoMessage.m_strADGroupID).ToArray();
                
                    // Looks for an existing row with the same group id and member MDN; a match
                    // means this member is skipped.
                    DataRow[] localGroupMembers = m_DataTableAdhocGroupMemberInfo.AsEnumerable().Where(row => 
                        row.Field<long>("ADGroupID") == cDBAdhocInfoMessage.m_strADGroupID && 
                        row.Field<string>("GroupMember") == adMember.MEMBER).ToArray();

                    // Example: with A already in the group, a request for A and C adds only C and
                    // the result is success; a request for A alone adds nothing and the result is
                    // duplicate.
                    if (localGroupMembers.Count() == 0)
                    {
                        bAddToArray = true;
                        DataRow tDataRow = m_DataTableAdhocGroupMemberInfo.NewRow();
                        tDataRow["ADGroupID"] = cDBAdhocInfoMessage.m_strADGroupID;
                        tDataRow["GroupMember"] = adMember.MEMBER;
                        tDataRow["MemberDisplayName"] = adMember.NAME;
                        // ClientType and ContactType are copied from the first contact row with
                        // the same MDN.
                        tDataRow["ClientType"] = m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable().Where(srow => srow["ContactMDN"].ToString() == adMember.MEMBER).Select(srow => srow["ClientType"]).FirstOrDefault();
                        tDataRow["ContactType"] = m_ContactInfoDataSet.Tables["ContactTable"].AsEnumerable().Where(srow => srow["ContactMDN"].ToString() == adMember.MEMBER).Select(srow => srow["ContactType"]).FirstOrDefault();
                        m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"].Rows.Add(tDataRow);

                        postLoggertNotification(eLogMesssageType.Error, m_intfModuleLoader.GetAuditString("DB", AuditType.EVT, Direction.NONE, "Local Group member added"));
                    }
                }
                if (bAddToArray)
                {
                    // Only rows in the Added state are sent, so earlier edits still pending in the
                    // table are not written by this call.
                    m_OdbcDataAdapterAdhocGroupMemberInfo.Update(m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"].GetChanges(DataRowState.Added));
                    // AcceptChanges runs on the whole data set, so every table in it is marked
                    // Unchanged, not only the member table.
                    m_DatasetAdhocGroupsAndMembers.AcceptChanges();
                }
                else
                {
                    localGroupResult = LocalGroupResult.duplicate;
                }
            }
            catch (Exception)
            {
                localGroupResult = LocalGroupResult.failure;
                throw;
            }
            return localGroupResult;
        }

        public void DeleteLocalGrpMembers(CDBAdhocInfoMessage cDBAdhocInfoMessage)
        {
            // An empty member list does nothing.
            if (cDBAdhocInfoMessage.Contacts.ContactMembers.Count > 0)
            {
                foreach (CSelectedMember member in cDBAdhocInfoMessage.Contacts.ContactMembers)
                {
                    // SingleOrDefault gives null when the member is not in the group and throws if
                    // more than one row has the same group id and MDN.
                    DataRow rDataRow = m_DataTableAdhocGroupMemberInfo.AsEnumerable().Where(row => 
                        row.Field<long>("ADGroupID") == cDBAdhocInfoMessage.m_strADGroupID && 
                        row.Field<string>("GroupMember") == member.MEMBER).SingleOrDefault();
                    if(rDataRow != null)
                    {
                        postLoggertNotification(eLogMesssageType.Error, m_intfModuleLoader.GetAuditString("DB", AuditType.EVT, Direction.NONE, "Local Group member deleted"));
                        rDataRow.Delete();
                        // Each removal is written at once, so a list of three members results in
                        // three separate Update calls.
                        m_OdbcDataAdapterAdhocGroupMemberInfo.Update(m_DataTableAdhocGroupMemberInfo.GetChanges(DataRowState.Deleted));
                        m_DatasetAdhocGroupsAndMembers.AcceptChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Renames a group only when its stored name differs from the requested one.
        /// </summary>
        public void HandleLocalGrpRename(CDBAdhocInfoMessage cDBAdhocInfoMessage)
        {
            //Issue : Local Admin rename the adhoc grp
            DataRow rDataRow = m_DataTableAdhocGroupsInfo.AsEnumerable().Where(row => 
                row.Field<long>("ADGroupID") == cDBAdhocInfoMessage.m_strADGroupID).SingleOrDefault();

            // The comparison is ordinal and case sensitive, so a change of letter case alone still
            // causes a write; an unknown group id, or an unchanged name, causes no write and no
            // audit entry.
            if (rDataRow != null && rDataRow["ADGroupName"].ToString() != cDBAdhocInfoMessage.m_strADGroupName)
            {
                rDataRow["ADGroupName"] = cDBAdhocInfoMessage.m_strADGroupName;
                m_OdbcDataAdapterAdhocGroupsInfo.Update(m_DataTableAdhocGroupsInfo.GetChanges(DataRowState.Modified));
                m_DatasetAdhocGroupsAndMembers.AcceptChanges();
                postLoggertNotification(eLogMesssageType.Error, m_intfModuleLoader.GetAuditString("DB", AuditType.EVT, Direction.NONE, "Local Group renamed"));
            }
        }

        /// <summary>
        /// Returns the members of one group as selectable entries, each carrying the given
        /// isSelected value; a group with no members gives an empty list.
        /// </summary>
        public List<CSelectedMember> GetLocalGroupMembers(CDBAdhocInfoMessage cDBAdhocInfoMessage, bool isSelected = true)
        {
            // Group ids are compared as strings, so the long id and the stored column value must
            // format the same way.
            List<CSelectedMember> adMembers = m_DatasetAdhocGroupsAndMembers.Tables["LocalGroupMembers"].AsEnumerable().
                Where(member => member["ADGroupID"].ToString() == cDBAdhocInfoMessage.m_strADGroupID.ToString()).
                Select(member => new CSelectedMember()
                {
                    MEMBER = member["GroupMember"].ToString(),
                    NAME = member["MemberDisplayName"].ToString(),
                    IsSelected = isSelected
                }).ToList<CSelectedMember>();
            return adMembers;
        }

        /// <summary>
        /// Copies a contact's new name and types into every group membership of that MDN, since one
        /// member can sit in several groups.
        /// </summary>
        public void UpdateLocalGroupMembers(CDBContactMessage cDBContactMessage)
        {
            //Issue : Admin change the name of Disti member. 
            bool bAddToArray = false;

            //Issue comes after resincyng the disti grps in CAT. Old named member remain.
            //Issue : member name might differ in diffrenet Group so we will have to update all.
            DataRow[] member = m_DataTableAdhocGroupMemberInfo.AsEnumerable().Where(row => 
                row.Field<string>("GroupMember") == cDBContactMessage.m_strMDN).ToArray();
            foreach (DataRow row in member)
            {

                // Only a name change triggers the write; ClientType and ContactType are assigned
                // to every matching row but sent only when some name also changed.
                if (row["MemberDisplayName"].ToString() != cDBContactMessage.m_strName)
                {
                    bAddToArray = true;
                    row["MemberDisplayName"] = cDBContactMessage.m_strName;
                }
                row["ClientType"] = cDBContactMessage.clientType;
                row["ContactType"] = cDBContactMessage.memberCorp;

            }
            if (bAddToArray)
            {
                m_OdbcDataAdapterAdhocGroupMemberInfo.Update(m_DataTableAdhocGroupMemberInfo.GetChanges(DataRowState.Modified));
                m_DataTableAdhocGroupMemberInfo.AcceptChanges();
            }

            // The audit entry is posted even when nothing was written.
            postLoggertNotification(eLogMesssageType.Error, m_intfModuleLoader.GetAuditString("DB", AuditType.EVT, Direction.NONE, "Local Group member name updated"));
        }

        /// <summary>
        /// Removes a contact from every group it belongs to, logs one message per membership, then
        /// deletes groups that became empty.
        /// </summary>
        public void DeleteLocalGroupMembers(CDBContactMessage cDBContactMessage)
        {
            bool bDelete = false;
            DataRow[] member = m_DataTableAdhocGroupMemberInfo.AsEnumerable().Where(row => row.Field<string>("GroupMember") == cDBContactMessage.m_strMDN).ToArray();
            foreach (DataRow row in member)
            {
                string strConactGroupName = string.Empty;
                // The group name is looked up only for the log text; when the group row is missing
                // the name stays empty.
                DataRow rDataRow = m_DataTableAdhocGroupsInfo.AsEnumerable().Where(groupRow => groupRow.Field<long>("ADGroupID") == (long)row["ADGroupID"]).FirstOrDefault();
                if (rDataRow != null && rDataRow["ADGroupName"] != null)
                {
                    strConactGroupName = rDataRow["ADGroupName"].ToString();
                }
                bDelete = true;
                row.Delete();
            
                postLoggertNotification(eLogMesssageType.Normal, string.Format("Contact Deleted from local group. Local Group Name :{0}, Contact Name :{1}, Contact MDN :{2}", strConactGroupName, cDBContactMessage.m_strName, cDBContactMessage.m_strMDN));
            }
            if (bDelete)
            {
                // All the contact's memberships are deleted in one Update, and AcceptChanges
                // clears the Deleted rows before DeleteInvalidLocalGroups reads the table.
                m_OdbcDataAdapterAdhocGroupMemberInfo.Update(m_DataTableAdhocGroupMemberInfo.GetChanges(DataRowState.Deleted));
                m_DataTableAdhocGroupMemberInfo.AcceptChanges();
            }

            postLoggertNotification(eLogMesssageType.Error, m_intfModuleLoader.GetAuditString("DB", AuditType.EVT, Direction.NONE, "Local Group member deleted from CAT"));
            // Runs even when no membership was removed, so any group already lacking members is
            // also deleted.
            DeleteInvalidLocalGroups();
        }

        /// <summary>
        /// Checks the name against the LocalGroup table without regard to letter case.
        /// </summary>
        public bool IsUniqueGrpName(string groupName)
        {
            int nGroups = 0;
            // Example: an existing group named "Team" makes "TEAM" count as one match, so the name
            // is not unique.
            nGroups =
                    (from row in this.m_DatasetAdhocGroupsAndMembers.Tables["LocalGroup"].AsEnumerable()
                     where row.Field<string>("ADGroupName").ToLower() == groupName.ToLower()
                     select row).ToArray().Length;
            if (nGroups == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Marks activated contacts as deactivated in memory and deletes every other contact from
        /// the database. Always returns 0 and resets m_nTotalContacts to 0.
        /// </summary>
        public int SetContactDeActivation() //Marking all the contact to De-Activated state
        {
            m_nTotalContacts = 0;
            try
            {
                
                // Rows are read by index because deleted rows leave the collection during the
                // loop.
                for (int i = 0; i < m_ContactInfoDataSet.Tables["ContactTable"].Rows.Count; i++)
                {
                    DataRow rContactInfoRow = m_ContactInfoDataSet.Tables["ContactTable"].Rows[i];

                    if ((int)rContactInfoRow["IsActivated"] == (int)CIPAStatus.IPA_ACTIVATED)
                    {
                        rContactInfoRow["IsActivated"] = (int)CIPAStatus.IPA_DEACTIVATED;
                        // AcceptChanges marks the changed row Unchanged without an adapter Update,
                        // so the new IsActivated value is held only in memory.
                        m_ContactInfoDataSet.AcceptChanges();
                    }
                    else
                    {

                        rContactInfoRow.Delete();
                        // After AcceptChanges the deleted row leaves Rows and the next row moves
                        // to the same index. Example: with rows X (not activated) and Y at i = 0,
                        // X is removed, Y moves to 0, i becomes -1 and the loop increment brings
                        // it back to 0.
                        i--;
                        m_OdbcDataAdapterContacts.Update(m_ContactInfoDataSet.Tables["ContactTable"].GetChanges(DataRowState.Deleted));
                        m_ContactInfoDataSet.Tables["ContactTable"].AcceptChanges();
                    }
                }


               
            }
            catch (DBConcurrencyException dbConcErr)
            {
                postLoggertNotification(eLogMesssageType.Critical, "DBConcurrencyException while SetContactDeActivation " + dbConcErr.ToString());
                // On a concurrency conflict the error is logged and PrepareContactHandling is
                // called; the remaining rows are not processed.
                PrepareContactHandling();
            }
            catch (Exception e)
            {
                postLoggertNotification(eLogMesssageType.Critical, e.Message);
            }
            return 0;
            
        }

        private void PrepareGroupHandling()
        {
            // Group handling part of code
            m_GroupInfoDataSet = new DataSet();
            // Builds two linked tables: pre-arranged groups and their members, keyed by GroupID.
            m_OdbcDataTableGroupsInfo = new DataTable("PreArrangedGroup");
            m_OdbcDataTableGroupsMemberInfo = new DataTable("PreArrangedGroupMembers");

            DataColumn DataColumnGroups;
            // grab the column information and fill the table.
            DataColumnGroups = new DataColumn("GroupID");
            DataColumnGroups.DataType = System.Type.GetType("System.String");

            m_OdbcDataTableGroupsInfo.Columns.Add(DataColumnGroups);
            DataColumnGroups = new DataColumn("GroupDisplayName");
            DataColumnGroups.DataType = System.Type.GetType("System.String");
            m_OdbcDataTableGroupsInfo.Columns.Add(DataColumnGroups);
            DataColumnGroups = new DataColumn("IsActivated");
            DataColumnGroups.DataType = System.Type.GetType("System.Boolean");
            m_OdbcDataTableGroupsInfo.Columns.Add(DataColumnGroups);

            // set the primary key, otherwise a new row will be added for each update.
            m_OdbcDataTableGroupsInfo.PrimaryKey = new[] { m_OdbcDataTableGroupsInfo.Columns["GroupID"] };
            m_GroupInfoDataSet.Tables.Add(m_OdbcDataTableGroupsInfo);

            DataColumnGroups = new DataColumn("GroupID");
            DataColumnGroups.DataType = System.Type.GetType("System.String");
            m_OdbcDataTableGroupsMemberInfo.Columns.Add(DataColumnGroups);

            DataColumnGroups = new DataColumn("GroupMemberURI");
            DataColumnGroups.DataType = System.Type.GetType("System.String");
            m_OdbcDataTableGroupsMemberInfo.Columns.Add(DataColumnGroups);

            DataColumnGroups = new DataColumn("ClientType");
            DataColumnGroups.DataType = System.Type.GetType("System.Int32");
            m_OdbcDataTableGroupsMemberInfo.Columns.Add(DataColumnGroups);

            DataColumnGroups = new DataColumn("GroupMemberDisplayName");
            DataColumnGroups.DataType = System.Type.GetType("System.String");
            m_OdbcDataTableGroupsMemberInfo.Columns.Add(DataColumnGroups);

            DataColumnGroups = new DataColumn("IsModified");
            DataColumnGroups.DataType = System.Type.GetType("System.Boolean");
            m_OdbcDataTableGroupsMemberInfo.Columns.Add(DataColumnGroups);

            DataColumnGroups = new DataColumn("ContactType");
            DataColumnGroups.DataType = System.Type.GetType("System.Int32");
            m_OdbcDataTableGroupsMemberInfo.Columns.Add(DataColumnGroups);

            m_GroupInfoDataSet.Tables.Add(m_OdbcDataTableGroupsMemberInfo);

            // The relation is created with the default constraints, so a member row whose GroupID
            // is not in the group table cannot be added.
            DataColumn parentCol = m_GroupInfoDataSet.Tables["PreArrangedGroup"].Columns["GroupID"];
            DataColumn childCol = m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Columns["GroupID"];
            m_GroupInfoDataSet.Relations.Add("ParentChild", parentCol, childCol);

            // The composite key lets one member URI appear in several groups but only once in each
            // group.
            DataColumn[] prikey = new DataColumn[2];
            prikey[0] = m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Columns["GroupID"];
            prikey[1] = m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].Columns["GroupMemberURI"];
            m_GroupInfoDataSet.Tables["PreArrangedGroupMembers"].PrimaryKey = prikey;

            // group handling part of code done
        }
       
        /// <summary>
        /// Handler for an adapter's FillError event; it only writes a marker to the console and
        /// leaves the event arguments unchanged.
        /// </summary>
        private void m_OdbcDataAdapterIPA_FillError(object sender, FillErrorEventArgs e)
        {
            Console.Write("Error");
        } 
        #endregion
        #endregion
    }
}
