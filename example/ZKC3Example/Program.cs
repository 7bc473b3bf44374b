/*
 * Parses ADDRESS and COMMAND from the command line, connects to the panel over Ethernet, and turns
 * each command into one connector call. A bool result prints as true or false, and a table prints
 * as one comma-joined line per row. Exit code 2 means a usage error, 1 means an unreachable panel
 * or a null table, and 0 means the command finished. Event handlers are attached before
 * connecting, so connection errors and, during listen, verified swipes are printed as they arrive.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AccessUtils;
using Connector = ZKC3Connector.ZKC3Connector;

namespace ZKC3Example
{
    // Does the host program's part: creates the connector for the panel at ADDRESS, subscribes to its events and runs one job.
    public static class Program
    {
        private const string Usage = @"usage: ZKC3Example.exe ADDRESS COMMAND [ARGUMENTS]
  setuser PIN CARD
  user PIN
  users
  group PIN GROUP
  usertz PIN TZ...
  tz ID DAY=HH:mm-HH:mm...
  time GMT
  unlock DOOR SECONDS
  restart
  logs
  newlogs
  clearlog
  clearall
  listen SECONDS";

        public static int Main(string[] args)
        {
            // Only ADDRESS and COMMAND are checked here. A missing later argument throws instead
            // of printing usage: for example, "unlock 4" without SECONDS.
            if (args.Length < 2)
            {
                Console.WriteLine(Usage);
                return 2;
            }
            // Only the address comes from the command line. Port 4370 and the other arguments are
            // fixed, the same as the tests use.
            Connector connector = new Connector("1", "C3", "", 0, args[0], 4370, true, 1, true, true, false, false, false,
                false, 0, false, 0, 0, 0, false, false, 0, true);
            connector.UserVerify += (sender, e) =>
                Console.WriteLine("verified: pin " + e.Pin + " at " + e.VerifyTime.ToString("yyyy-MM-dd HH:mm:ss") + ", mode " + e.VerifyMode);
            connector.ErrorConnectingDevice += (sender, e) => Console.WriteLine("error: " + e.Error);
            // A failed connection ends the program with exit code 1 before COMMAND is looked at,
            // so even an unknown command reports the unreachable panel first.
            if (!connector.ConnectEthernet())
            {
                Console.WriteLine("The panel at " + args[0] + " was not reached.");
                return 1;
            }

            switch (args[1])
            {
                case "setuser": return Print(connector.SetUserInfo(int.Parse(args[2]), "", "", 0, true, args[3], "", ""));
                case "user": return Print(connector.GetUserInfo(int.Parse(args[2])));
                case "users": return Print(connector.GetAllUserInfo());
                // GROUP is passed both as the string and as its parsed int, so it must be numeric.
                case "group": return Print(connector.SetUserGroup(int.Parse(args[2]), args[3], int.Parse(args[3])));
                // Each TZ argument becomes a boxed int in the ArrayList: "usertz 1 1 2" sends {1,
                // 2} for pin 1.
                case "usertz": return Print(connector.SetUserTZ(int.Parse(args[2]), new ArrayList(args.Skip(3).Select(int.Parse).ToArray())));
                case "tz": return Print(connector.SetTZInfo(int.Parse(args[2]), Week(args.Skip(3))));
                case "time": return Print(connector.SetDeviceTime(int.Parse(args[2])));
                // The connector takes seconds first and door second, the reverse of the usage
                // order.
                case "unlock": return Print(connector.UnlockDoor(int.Parse(args[3]), int.Parse(args[2])));
                case "restart": return Print(connector.Restart());
                case "logs": return Print(connector.GetGeneralLogData(false, DateTime.Now, DateTime.Now));
                case "newlogs": return Print(connector.GetNewRecords());
                case "clearlog": return Print(connector.ClearLog(false, DateTime.Now, DateTime.Now));
                case "clearall": return Print(connector.ClearAllData());
                case "listen": return Listen(int.Parse(args[2]));
                default:
                    Console.WriteLine(Usage);
                    return 2;
            }
        }

        /// <summary>
        /// The exit code is 0 whatever the connector answered, so the printed word carries the
        /// outcome.
        /// </summary>
        private static int Print(bool result)
        {
            Console.WriteLine(result ? "true" : "false");
            return 0;
        }

        private static int Print(DataTable table)
        {
            if (table == null)
            {
                return 1;
            }
            foreach (DataRow row in table.Rows)
            {
                // Values that are nested DataTables, such as a user's FingerPrints, Faces and
                // Palms, are left out, so each row prints only its plain values.
                Console.WriteLine(string.Join(",", row.ItemArray.Where(value => !(value is DataTable))));
            }
            return 0;
        }

        // Each argument is DAY=HH:mm-HH:mm, DAY a DayOfWeek name; a day may come up to three times.
        private static Hashtable Week(IEnumerable intervals)
        {
            Hashtable week = new Hashtable();
            // Example: "monday=08:00-12:00" gives week[Monday] one block from 8:00 to 12:00,
            // because day names are matched ignoring case. An item without '=' or '-' throws
            // IndexOutOfRangeException.
            foreach (string interval in intervals)
            {
                string[] dayAndTimes = interval.Split('=');
                string[] times = dayAndTimes[1].Split('-');
                DayOfWeek day = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), dayAndTimes[0], true);
                if (!week.ContainsKey(day))
                {
                    // The list is created at a day's first interval, so that day's later intervals
                    // append to it.
                    week[day] = new ArrayList();
                }
                ((ArrayList)week[day]).Add(new DayScheduleBlock { StartTime = TimeSpan.Parse(times[0]), EndTime = TimeSpan.Parse(times[1]) });
            }
            return week;
        }

        // Runs the Windows Forms message loop, in which the connector's timer reads the panel's live events.
        private static int Listen(int seconds)
        {
            // Timer is the Windows Forms timer, so its Tick runs on the loop that Application.Run
            // starts. ExitThread then ends Run. A SECONDS of 0 makes Interval 0, which throws
            // ArgumentOutOfRangeException.
            Timer stop = new Timer();
            stop.Interval = seconds * 1000;
            stop.Tick += (sender, e) => Application.ExitThread();
            stop.Start();
            Application.Run();
            return 0;
        }
    }
}
