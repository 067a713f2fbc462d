using System;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.IO;

namespace tellera.utilities.Functions
{
    // ODBC access to the database named by the "conn" connection string of Web.config.
    // The optional arguments after the SQL are accepted as the callers pass them; they change nothing here.
    public class dbconn
    {
        private static readonly object log_lock = new object();

        public OdbcConnection GetConn()
        {
            // The caller owns the open connection and must dispose of it.
            OdbcConnection conn = new OdbcConnection(ConfigurationManager.ConnectionStrings["conn"].ConnectionString);
            conn.Open();
            return conn;
        }

        // Returns the reader already on its first row; closing it closes its connection.
        public OdbcDataReader GetDataReader(string query, string name = "", object param1 = null, object param2 = null, string log = "")
        {
            // The extra arguments are ignored, so the query runs with no values bound.
            return GetDataReader(query, new object[0]);
        }

        // The values fill the ? markers of the query, in order.
        public OdbcDataReader GetDataReader(string query, object[] values)
        {
            // CloseConnection ties the connection's life to the reader. The caller must close the
            // reader, or the connection stays open.
            OdbcDataReader reader = Command(query, GetConn(), values).ExecuteReader(CommandBehavior.CloseConnection);
            // The result is not checked. On an empty result there is no current row, so callers
            // test HasRows, and must not call Read again before using the first row.
            reader.Read();
            return reader;
        }

        public DataTable GetDataTable(string query, object param1 = null, object param2 = null, string log = "")
        {
            return GetDataTable(query, new object[0]);
        }

        public DataTable GetDataTable(string query, object[] values)
        {
            using (OdbcConnection conn = GetConn())
            {
                DataTable dt = new DataTable();
                new OdbcDataAdapter(Command(query, conn, values)).Fill(dt);
                return dt;
            }
        }

        public string GetExecuteScalar(string query, string name = "", object param1 = null, object param2 = null, string log = "")
        {
            return GetExecuteScalar(query, new object[0]);
        }

        public string GetExecuteScalar(string query, object[] values)
        {
            using (OdbcConnection conn = GetConn())
            {
                // Null when the query returns no row. A database NULL comes back as "" because
                // DBNull prints as empty.
                return Command(query, conn, values).ExecuteScalar()?.ToString();
            }
        }

        public int ExecuteNonQuerySQL(string query, object param1 = null, object param2 = null, string log = "")
        {
            return ExecuteNonQuerySQL(query, new object[0]);
        }

        public int ExecuteNonQuerySQL(string query, object[] values)
        {
            using (OdbcConnection conn = GetConn())
            {
                return Command(query, conn, values).ExecuteNonQuery();
            }
        }

        // A null value goes in as '', as it did when the values were quoted into the text.
        private static OdbcCommand Command(string query, OdbcConnection conn, object[] values)
        {
            OdbcCommand cmd = new OdbcCommand(query, conn);
            foreach (object value in values)
                cmd.Parameters.AddWithValue("", value ?? "");
            return cmd;
        }

        // Appends the line to the day's log file of the module, under <file_path>/Logs.
        public void LogForAudit(string strline, string module)
        {
            string folder = Path.Combine(ConfigurationManager.AppSettings["file_path"], "Logs");
            // The static lock serialises writes from every instance, but only within this process.
            lock (log_lock)
            {
                Directory.CreateDirectory(folder);
                // Module "abm" writes to a file named like "abm_yyyy-MM-dd.txt", one per local
                // date.
                File.AppendAllText(Path.Combine(folder, module + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt"), strline + Environment.NewLine);
            }
        }
    }
}
