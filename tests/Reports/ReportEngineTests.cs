using System;
using System.Collections.Generic;
using System.Linq;
using DispatcherShared;
using ReportEngine;
using ReportsCommonInterfaceInfrastructure;
using Xunit;

namespace Dispatcher.Tests.Reporting
{
    /// <summary>
    /// Runs ReportEngine queries in an application domain based in the test database's folder, so that
    /// SharedProperties reads that folder's DispatcherLocal.config. Lambdas passed in capture
    /// nothing (they cross the domain boundary).
    /// </summary>
    public sealed class ReportRunner : MarshalByRefObject
    {
        /// <summary>
        /// ToArray runs the query in this domain, so only a string array goes back.
        /// </summary>
        public string[] Run(Func<Reports, IEnumerable<string>> query)
        {
            // A new Reports per call, so no state passes from one query to the next.
            var reports = new Reports();
            reports.SetLiterals(new ResourceManagerExt());
            return query(reports).ToArray();
        }
    }

    [Collection("Reports")]
    public class ReportEngineTests
    {
        private readonly ReportRunner _runner;

        public ReportEngineTests(ReportDatabase database)
        {
            // ApplicationBase is the database folder, so config files are found there and not in
            // the test's bin.
            var domain = AppDomain.CreateDomain("reports", null, new AppDomainSetup { ApplicationBase = database.Folder });
            _runner = (ReportRunner)domain.CreateInstanceAndUnwrap(typeof(ReportRunner).Assembly.FullName, typeof(ReportRunner).FullName);
        }

        /// <summary>
        /// Runs from local 2 March 00:00 to 3 March 00:00. Each call makes a new object, so With's
        /// changes stay in one query.
        /// </summary>
        private static ReportDefination OnSecondMarch()
        {
            // The "any" values as the generator and the viewer set them.
            return new ReportDefination { IsDynamic = true, FromDate = ReportDatabase.March(2, 0), ToDate = ReportDatabase.March(3, 0), AlertType = AlertTypes.None, ActionStatus = ActionStatus.None, CallType = CallTypes.NONE };
        }

        [Fact]
        public void FindAlertsData_AppliesTheViewerFilters()
        {
            // Newest first: Carol (11:00), Bob (10:00), Alice (9:00).
            Assert.Equal(new[] { "Carol|Ad hoc Group Missed Call|Incoming|Completed", "Bob|One-to-One Missed Call|Outgoing|Parked", "Alice|Instant Personal Alert|Incoming|Attended" },
                _runner.Run(r => r.FindAlertsData(OnSecondMarch(), 0, "ALL").Select(a => a.Name + "|" + a.Type + "|" + a.Direction + "|" + a.ActionStatus)));
            Assert.Equal(new[] { "Alice" }, _runner.Run(r => r.FindAlertsData(With(OnSecondMarch(), d => d.AlertType = AlertTypes.IPA), 0, "ALL").Select(a => a.Name)));
            Assert.Equal(new[] { "Bob" }, _runner.Run(r => r.FindAlertsData(With(OnSecondMarch(), d => d.Direction = Direction.OUTGOING), 0, "ALL").Select(a => a.Name)));
            Assert.Equal(new[] { "Carol" }, _runner.Run(r => r.FindAlertsData(With(OnSecondMarch(), d => d.ActionStatus = ActionStatus.COMPLETED), 0, "ALL").Select(a => a.Name)));
            // A partial, upper-case name still finds Carol.
            Assert.Equal(new[] { "Carol" }, _runner.Run(r => r.FindAlertsData(With(OnSecondMarch(), d => d.Name = "CAR"), 0, "ALL").Select(a => a.Name)));
            // The viewer's "any" items (ALL, NONE) add no filter; without a start date the 5 March alert comes too.
            Assert.Equal(4, _runner.Run(r => r.FindAlertsData(new ReportDefination { IsDynamic = true, AlertType = AlertTypes.ALL, ActionStatus = ActionStatus.NONE, Direction = Direction.NONE }, 0, "ALL").Select(a => a.Name)).Length);
        }

        [Fact]
        public void FindCallsData_FiltersByTypeAndDirectionAndPages()
        {
            Assert.Equal(new[] { "Team|Pre-arranged Group Call|Outgoing|30", "Alice|One-to-One Call|Incoming|12.5" },
                _runner.Run(r => r.FindCallsData(OnSecondMarch(), 0, "ALL").Select(c => c.Name + "|" + c.Type + "|" + c.Direction + "|" + c.Duration)));
            Assert.Equal(new[] { "Alice" }, _runner.Run(r => r.FindCallsData(With(OnSecondMarch(), d => d.CallType = CallTypes.ONETOONE), 0, "ALL").Select(c => c.Name)));
            Assert.Equal(new[] { "Team" }, _runner.Run(r => r.FindCallsData(With(OnSecondMarch(), d => d.Direction = Direction.OUTGOING), 0, "ALL").Select(c => c.Name)));
            // With these arguments only the older of the two calls comes back.
            Assert.Equal(new[] { "Alice" }, _runner.Run(r => r.FindCallsData(OnSecondMarch(), 1, "1").Select(c => c.Name)));
        }

        [Fact]
        public void FindAuditData_FiltersByActionName()
        {
            // Newest first: the 18:00 logout, then the 9:00 login.
            Assert.Equal(new[] { "LOGOUT|Logged out|operator", "LOGIN|Logged in|operator" },
                _runner.Run(r => r.FindAuditData(OnSecondMarch(), 0, "ALL").Select(a => a.ActionName + "|" + a.Message + "|" + a.WindowsUser)));
            Assert.Equal(new[] { "Logged in" }, _runner.Run(r => r.FindAuditData(With(OnSecondMarch(), d => d.ActionName = "LOGIN"), 0, "ALL").Select(a => a.Message)));
        }

        [Fact]
        public void FindLocationData_KeepsKnownContactsAndFiltersPresence()
        {
            // The 1009 row has no contact and is dropped; the 5 March row is outside the range.
            Assert.Equal(new[] { "Alice|12.96|Available", "Bob|12.97|Do not disturb", "Alice|12.95|Available" },
                _runner.Run(r => r.FindLocationData(OnSecondMarch(), 0, "ALL").Select(l => l.Name + "|" + l.Latitude + "|" + l.PresenceStatus)));
            Assert.Equal(new[] { "Bob" }, _runner.Run(r => r.FindLocationData(With(OnSecondMarch(), d => d.PresenceStatus = "DND"), 0, "ALL").Select(l => l.Name)));
        }

        [Fact]
        public void GetRowCount_CountsEveryRowOfTheClosedRange()
        {
            // Counts rows, not listed items: 4 locations on 2 March, although FindLocationData
            // returns 3.
            Assert.Equal(new[] { "3", "2", "2", "4" }, _runner.Run(r => new[] { "Alerts", "CallLogs", "AUDIT", "LocationData" }.Select(t => r.GetRowCount(t, OnSecondMarch()).ToString())));
        }

        [Fact]
        public void Tracking_ListsContactsAndGivesTheTrackOldestFirst()
        {
            // 1009 has no contact name, so it is listed by its number.
            Assert.Equal(new[] { "Alice", "Bob", "1009" }, _runner.Run(r => r.GetContactInformation().Select(c => c.Name)));
            // Oldest first. The seeded MCC 0 row is expected as GPS and the MCC 404 row as
            // Network.
            Assert.Equal(new[] { "12.95|GPS", "12.96|Network" },
                _runner.Run(r => r.GetLocationInformation(new TrackParams { MDN = "1001", StartDate = ReportDatabase.March(2, 0), EndDate = ReportDatabase.March(3, 0) })
                    .ContactCoorinates.Select(c => c.Latitude + "|" + c.LocationType)));
        }

        /// <summary>
        /// Changes and returns the same instance.
        /// </summary>
        private static ReportDefination With(ReportDefination definition, Action<ReportDefination> filter)
        {
            filter(definition);
            return definition;
        }
    }
}
