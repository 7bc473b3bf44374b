/*
 * Builds the empty DataTable schemas that connector results are returned in: users, access-log
 * records, and finger templates held either as bytes or as strings. Each call makes a new table,
 * so a caller fills its own rows.
 */
using System;
using System.Data;

namespace AccessUtils
{
    public static class AccessUtils
    {
        public static DataTable GenerateUserInformationTable()
        {
            DataTable table = new DataTable("UserInformation");
            table.Columns.Add("EnrollNumber", typeof(string));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Password", typeof(string));
            table.Columns.Add("Privilege", typeof(int));
            table.Columns.Add("Enabled", typeof(bool));
            table.Columns.Add("CardNumber", typeof(string));
            // FingerPrints, Faces and Palms each hold a nested DataTable per user row, which is
            // why the example program leaves DataTable values out when printing.
            table.Columns.Add("FingerPrints", typeof(DataTable));
            table.Columns.Add("HasAccess", typeof(bool));
            table.Columns.Add("ScheduleGroup", typeof(int));
            table.Columns.Add("Faces", typeof(DataTable));
            table.Columns.Add("Palms", typeof(DataTable));
            return table;
        }

        public static DataTable GenerateGeneralLogTable()
        {
            DataTable table = new DataTable("GeneralLog");
            // EnrollNumber is text here as in the user table, so pin 7 reads back as "7", which is
            // how the tests compare it.
            table.Columns.Add("EnrollNumber", typeof(string));
            table.Columns.Add("VerifyMethod", typeof(int));
            table.Columns.Add("VerifyMode", typeof(int));
            table.Columns.Add("InOutMode", typeof(int));
            table.Columns.Add("DateTime", typeof(DateTime));
            table.Columns.Add("WorkCode", typeof(string));
            table.Columns.Add("DoorNumber", typeof(int));
            return table;
        }

        public static DataTable GenerateFingerTable()
        {
            DataTable table = new DataTable("Fingers");
            table.Columns.Add("FingerIndex", typeof(int));
            table.Columns.Add("Template", typeof(byte[]));
            return table;
        }

        /// <summary>
        /// Same columns as GenerateFingerTable, but Template holds the template as a string instead
        /// of a byte array.
        /// </summary>
        public static DataTable GenerateFingerStrTable()
        {
            DataTable table = new DataTable("FingersStr");
            table.Columns.Add("FingerIndex", typeof(int));
            table.Columns.Add("Template", typeof(string));
            return table;
        }
    }
}
