/*
 * xUnit creates one instance per test. Its constructor makes a fresh temp directory and points
 * PLCOMMPRO_DIR at it, so each panel starts empty, and Dispose deletes the directory afterwards.
 * Seed writes a panel table as a file of tab-separated Key=Value records, one per line. Stored
 * reads a table back, giving an empty array when the file was never written. Connected collects
 * each ErrorConnectingDevice event in _errors so error text can be asserted. Live swipes are fed
 * by appending to a swipes file while the Windows Forms message loop is pumped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AccessUtils;
using DeviceConnections;
using Xunit;
using Connector = ZKC3Connector.ZKC3Connector;

namespace ZKC3Connector.Tests
{
    // Each test runs the connector, as the host creates it, on its own stand-in panel (stubs/plcommpro).
    public class ZKC3ConnectorTests : IDisposable
    {
        private readonly string _panel = Path.Combine(Path.GetTempPath(), "c3-panel-" + Guid.NewGuid().ToString("N"));
        private readonly List<DeviceConnErrorEventArgs> _errors = new List<DeviceConnErrorEventArgs>();

        public ZKC3ConnectorTests()
        {
            Directory.CreateDirectory(this._panel);
            // Set before Connected runs, so the connector's calls read and write the tables in
            // this test's directory.
            Environment.SetEnvironmentVariable("PLCOMMPRO_DIR", this._panel);
        }

        public void Dispose()
        {
            Directory.Delete(this._panel, true);
        }

        private Connector Connected(string ip = "127.0.0.1")
        {
            Connector connector = new Connector("1", "C3", "", 0, ip, 4370, true, 1, true, true, false, false, false,
                false, 0, false, 0, 0, 0, false, false, 0, true);
            connector.ErrorConnectingDevice += (sender, e) => this._errors.Add(e);
            // The result is not checked here; a test that cares calls ConnectEthernet again or
            // asserts on the operations.
            connector.ConnectEthernet();
            return connector;
        }

        private void Seed(string table, params string[] records)
        {
            File.WriteAllLines(Path.Combine(this._panel, table), records);
        }

        private string[] Stored(string table)
        {
            string path = Path.Combine(this._panel, table);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        [Fact]
        public void ConnectsOnlyWhereAPanelAnswers()
        {
            Connector connector = this.Connected();
            Assert.True(connector.ConnectEthernet());
            Assert.True(connector.CheckConnection());
            Assert.True(connector.Disconnect());
            // A second Disconnect returns false, and CheckConnection then reports no connection.
            Assert.False(connector.Disconnect());
            Assert.False(connector.CheckConnection());

            Assert.False(this.Connected("127.0.0.2").ConnectEthernet());
        }

        [Fact]
        public void RaisesUserVerifyForAKnownCardSwipedAtThePanel()
        {
            // Card 1002 maps to pin A7, which is not a number, and card 5555 has no user at all.
            this.Seed("user", "CardNo=1001\tPin=7", "CardNo=1002\tPin=A7");
            Connector connector = this.Connected();
            List<DeviceConnVerifyEventArgs> verified = new List<DeviceConnVerifyEventArgs>();
            connector.UserVerify += (sender, e) => verified.Add(e);
            // Lines appended to swipes are read as swipes at the panel. The connector's timer
            // fires only while messages are pumped, so the loop calls DoEvents every 50 ms until
            // done() holds or 10 seconds pass.
            Action<string, Func<bool>> swipeAndWait = (swipes, done) =>
            {
                File.AppendAllText(Path.Combine(this._panel, "swipes"), swipes);
                DateTime until = DateTime.Now.AddSeconds(10);
                while (!done() && DateTime.Now < until)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
            };

            // A record whose pin is no number is reported, and the timer goes on reading the panel.
            swipeAndWait("5555,1\n1002,1\n", () => this._errors.Count > 0);
            // Card 1001 maps to pin 7, and this is the only swipe that produces a UserVerify
            // event.
            swipeAndWait("1001,2\n", () => verified.Count > 0);
            connector.Disconnect();

            // Card 5555 raised neither an error nor an event, so exactly one error and one
            // verification are recorded.
            Assert.Equal("Could not read the device's log.", Assert.Single(this._errors).Error);
            DeviceConnVerifyEventArgs verify = Assert.Single(verified);
            Assert.Equal(7, verify.Pin);
            // VerifyTime is only checked to lie within 30 seconds of now.
            Assert.True(Math.Abs((DateTime.Now - verify.VerifyTime).TotalSeconds) < 30);
        }

        [Fact]
        public void GivesUsersTheirCards()
        {
            Connector connector = this.Connected();
            Assert.True(connector.SetUserInfo(1, "Ann", "", 0, true, "1001", "", ""));
            // The longer overload takes two extra arguments and still stores a plain Pin and
            // CardNo record.
            Assert.True(connector.SetUserInfo(2, "Bob", "", 0, true, "1002", true, "1", "", ""));
            Assert.True(connector.SetUserInfo(1, "Ann", "", 0, true, "1003", "", ""));

            // Setting pin 1 again replaces its card with 1003 instead of adding a record, and the
            // name is not stored.
            Assert.Equal(new[] { "Pin=1\tCardNo=1003", "Pin=2\tCardNo=1002" }, this.Stored("user"));
        }

        [Fact]
        public void ReadsOneUser()
        {
            this.Seed("user", "CardNo=1001\tPin=1", "CardNo=1002\tPin=2\tPassword=99");

            // Only the Pin=2 record comes back, with its Password field in the Password column.
            DataRow row = Assert.Single(this.Connected().GetUserInfo(2).Rows.Cast<DataRow>());
            Assert.Equal("2", row["EnrollNumber"]);
            Assert.Equal("1002", row["CardNumber"]);
            Assert.Equal("99", row["Password"]);
        }

        [Fact]
        public void ReadsAllUsers()
        {
            this.Seed("user", "CardNo=1001\tPin=1", "CardNo=1002\tPin=2");
            Connector connector = this.Connected();

            // Both overloads return the same pins and cards in file order.
            foreach (DataTable users in new[] { connector.GetAllUserInfo(), connector.GetAllUserInfo(false, false, false) })
            {
                Assert.Equal(new[] { "1:1001", "2:1002" },
                    users.Rows.Cast<DataRow>().Select(r => r["EnrollNumber"] + ":" + r["CardNumber"]));
            }
        }

        [Fact]
        public void PutsAUserInAGroup()
        {
            this.Seed("user", "CardNo=1001\tPin=1");

            Assert.True(this.Connected().SetUserGroup(1, "3", 3));
            // The group is appended to the existing record, and the card is kept.
            Assert.Equal(new[] { "CardNo=1001\tPin=1\tGroup=3" }, this.Stored("user"));
        }

        [Fact]
        public void GivesAUserAccessTimeZones()
        {
            // One userauthorize record is written for each time zone in the list, each with
            // AuthorizeDoorId=3.
            Assert.True(this.Connected().SetUserTZ(1, new ArrayList { 1, 2 }));
            // The failed connection writes nothing, so only the two records from the first call
            // remain.
            Assert.False(this.Connected("127.0.0.2").SetUserTZ(1, new ArrayList { 1 }));
            Assert.Equal(new[]
            {
                "Pin=1\tAuthorizeTimezoneId=1\tAuthorizeDoorId=3",
                "Pin=1\tAuthorizeTimezoneId=2\tAuthorizeDoorId=3"
            }, this.Stored("userauthorize"));
        }

        [Fact]
        public void DefinesAnAccessTimeZoneWithTheWeeksIntervalsEncoded()
        {
            Hashtable week = new Hashtable();
            week[DayOfWeek.Monday] = new ArrayList
            {
                new DayScheduleBlock { StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(12, 0, 0) },
                new DayScheduleBlock { StartTime = new TimeSpan(13, 0, 0), EndTime = new TimeSpan(17, 30, 0) }
            };
            week[DayOfWeek.Saturday] = new ArrayList
            {
                new DayScheduleBlock { StartTime = new TimeSpan(9, 15, 0), EndTime = new TimeSpan(10, 0, 0) }
            };

            Assert.True(this.Connected().SetTZInfo(5, week));

            string[] fields = Assert.Single(this.Stored("timezone")).Split('\t');
            // The 22 fields are TimezoneId plus three slots for each of seven days, Sunday first.
            // That puts Monday at fields 4 to 6 and Saturday at 19 to 21, and unused slots are 0.
            Assert.Equal(22, fields.Length);
            Assert.Equal("TimezoneId=5", fields[0]);
            // Each slot equals the start as HHmm times 65536 plus the end as HHmm: 800 × 65536 +
            // 1200 = 52430000, and 1300 × 65536 + 1730 = 85198530.
            Assert.Equal(new[] { "SunTime1=0", "SunTime2=0", "SunTime3=0", "MonTime1=52430000", "MonTime2=85198530", "MonTime3=0" },
                fields.Skip(1).Take(6));
            // Likewise, 915 × 65536 + 1000 = 59966440 for Saturday 9:15 to 10:00.
            Assert.Equal(new[] { "SatTime1=59966440", "SatTime2=0", "SatTime3=0" }, fields.Skip(19));
        }

        [Fact]
        public void SetsThePanelsClockShiftedByTheGmtHours()
        {
            Assert.True(this.Connected().SetDeviceTime(-3));

            // The params table holds a single DateTime=seconds record.
            int seconds = int.Parse(Assert.Single(this.Stored("params")).Substring("DateTime=".Length));
            int days = seconds / 86400;
            // The value counts 86400 seconds per day, over months of 31 days and years of 12 such
            // months since 2000.
            DateTime clock = new DateTime(2000 + days / 372, days / 31 % 12 + 1, days % 31 + 1).AddSeconds(seconds % 86400);
            // The clock must match local time shifted by the same -3 hours, within one minute.
            Assert.True(Math.Abs((DateTime.Now.AddHours(-3) - clock).TotalMinutes) < 1);
        }

        [Fact]
        public void OpensOnlyThePanelsFourDoors()
        {
            Connector connector = this.Connected();
            // Arguments are seconds then door: door 4 opens for 5 seconds, and door 5 is refused.
            Assert.True(connector.UnlockDoor(5, 4));
            Assert.False(connector.UnlockDoor(5, 5));
        }

        [Fact]
        public void RestartsThePanel()
        {
            Assert.True(this.Connected().Restart());
        }

        [Fact]
        public void DownloadsTheAccessLogOfKnownUsers()
        {
            this.Seed("transaction",
                "Cardno=1001\tPin=7\tVerified=4\tDoorID=1\tEventType=0\tInOutState=0\tTime_second=841295167",
                "Cardno=5555\tPin=0\tVerified=4\tDoorID=1\tEventType=27\tInOutState=0\tTime_second=841295170");
            Connector connector = this.Connected();

            // Only the pin 7 record becomes a row; the pin 0 record with EventType 27 is left out.
            DataRow row = Assert.Single(connector.GetGeneralLogData(false, DateTime.Now, DateTime.Now).Rows.Cast<DataRow>());
            Assert.Equal("7", row["EnrollNumber"]);
            // 841295167 splits into 9737 days and 18367 seconds. The days give 26 years of 372,
            // then month 3 and day 4, and the seconds give 05:06:07.
            Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), row["DateTime"]);
            // With filtering on, only records inside the range count: the record's day yields one
            // row, the next day none.
            Assert.Single(connector.GetGeneralLogData(true, new DateTime(2026, 3, 4), new DateTime(2026, 3, 5)).Rows);
            Assert.Empty(connector.GetGeneralLogData(true, new DateTime(2026, 3, 5), new DateTime(2026, 3, 6)).Rows);

            Assert.Single(connector.GetNewRecords().Rows);
            // GetNewRecords raises one error whose text equals GetStringFromLastError.
            Assert.Equal(connector.GetStringFromLastError(), Assert.Single(this._errors).Error);
        }

        [Fact]
        public void ClearsTheAccessLog()
        {
            this.Seed("transaction", "Cardno=1001\tPin=7\tVerified=4\tDoorID=1\tEventType=0\tInOutState=0\tTime_second=1");
            Connector connector = this.Connected();

            // ClearLog clears no period: asked for one, it deletes nothing and reports it.
            Assert.False(connector.ClearLog(true, DateTime.Now.AddDays(-1), DateTime.Now));
            Assert.Single(this.Stored("transaction"));
            Assert.Equal("Could not clear the device's log.", Assert.Single(this._errors).Error);
            // With false the whole log is cleared, after which reading it gives no rows.
            Assert.True(connector.ClearLog(false, DateTime.Now, DateTime.Now));
            Assert.Empty(connector.GetGeneralLogData(false, DateTime.Now, DateTime.Now).Rows);
        }

        [Fact]
        public void ClearsAllData()
        {
            this.Seed("user", "CardNo=1001\tPin=7");
            this.Seed("userauthorize", "Pin=7\tAuthorizeTimezoneId=1\tAuthorizeDoorId=3");
            this.Seed("holiday", "Holiday=20261225\tHolidayType=1\tLoop=1");
            this.Seed("transaction", "Cardno=1001\tPin=7\tVerified=4\tDoorID=1\tEventType=0\tInOutState=0\tTime_second=1");

            Assert.True(this.Connected().ClearAllData());
            // Stored returns an empty array for a table that is emptied or removed, so either
            // outcome passes.
            Assert.All(new[] { "user", "userauthorize", "holiday", "transaction" }, table => Assert.Empty(this.Stored(table)));
        }

        [Fact]
        public void ReportsUnsupportedOperations()
        {
            Connector connector = this.Connected();

            Assert.False(connector.ConnectCOM());
            Assert.False(connector.ReadCard());
            // Each unsupported call returns false and raises exactly one error.
            Assert.Equal(2, this._errors.Count);
            Assert.All(this._errors, e => Assert.Equal("The device does not support this operation.", e.Error));
        }
    }
}
