/*
 * SetConnString has to run first; Adapter then runs a parameterised query on its own connection,
 * filling and returning a DataTable, and the using blocks close it afterwards.
 */
using System.Data;
using System.Data.Odbc;
using System.IO;

namespace DevBMSStudio.DataBLL
{
    /// <summary>
    /// Reads the protocol file, an SQLite database, through the SQLite ODBC driver.
    /// </summary>
    public static class AccessHelper
    {
        private static string connString;

        public static void SetConnString(string fileName)
        {
            // The full path is fixed now, so later changes of the working directory do not move
            // the database.
            connString = "Driver={SQLite3 ODBC Driver};Database=" + Path.GetFullPath(fileName);
        }

        public static DataTable Adapter(string sql, OdbcParameter[] parameters)
        {
            using (var conn = new OdbcConnection(connString))
            using (var cmd = new OdbcCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                var dt = new DataTable();
                new OdbcDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }
    }
}
