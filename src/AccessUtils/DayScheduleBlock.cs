/*
 * Packs a week of schedule intervals into one tab-separated string of twenty-one Name=value
 * fields, three per day from Sunday to Saturday, from a Hashtable keyed by DayOfWeek whose values
 * are ArrayLists of DayScheduleBlock; the instance's own times are not read.
 */
using System;
using System.Collections;
using System.Text;

namespace AccessUtils
{
    // One interval of a day's schedule.
    public class DayScheduleBlock
    {
        private static readonly string[] DayNames = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }

        // The fields of a C3 panel's "timezone" row: SunTime1 to SatTime3, each interval as
        // ((beginHour * 100 + beginMinute) << 16) + (endHour * 100 + endMinute), 0 where none is given.
        public string GetTZStringZKInBio(Hashtable weekTimeZone)
        {
            StringBuilder strBuilder = new StringBuilder();
            for (int day = 0; day < DayNames.Length; day++)
            {
                // A missing day, or a value that is not an ArrayList, gives null, so all three
                // fields of that day are 0; blocks past the third are ignored.
                ArrayList blocks = weekTimeZone[(DayOfWeek)day] as ArrayList;
                for (int i = 0; i < 3; i++)
                {
                    int value = 0;
                    if (blocks != null && i < blocks.Count)
                    {
                        DayScheduleBlock block = (DayScheduleBlock)blocks[i];
                        // Example: 08:30 to 17:00 gives (830 << 16) + 1700 = 54396580.
                        value = ((block.StartTime.Hours * 100 + block.StartTime.Minutes) << 16) +
                            block.EndTime.Hours * 100 + block.EndTime.Minutes;
                    }
                    if (strBuilder.Length > 0)
                    {
                        strBuilder.Append("\t");
                    }
                    strBuilder.Append(DayNames[day] + "Time" + (i + 1) + "=" + value);
                }
            }
            return strBuilder.ToString();
        }
    }
}
