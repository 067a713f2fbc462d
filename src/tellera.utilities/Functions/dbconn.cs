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
            OdbcConnection conn = new OdbcConnection(ConfigurationManager.ConnectionStrings["conn"].ConnectionString);
            conn.Open();
            return conn;
        }

        // Returns the reader already on its first row; closing it closes its connection.
        public OdbcDataReader GetDataReader(string query, string name = "", object param1 = null, object param2 = null, string log = "")
        {
            OdbcCommand cmd = new OdbcCommand(query, GetConn());
            OdbcDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            reader.Read();
            return reader;
        }

        public DataTable GetDataTable(string query, object param1 = null, object param2 = null, string log = "")
        {
            using (OdbcConnection conn = GetConn())
            {
                DataTable dt = new DataTable();
                new OdbcDataAdapter(query, conn).Fill(dt);
                return dt;
            }
        }

        public string GetExecuteScalar(string query, string name = "", object param1 = null, object param2 = null, string log = "")
        {
            using (OdbcConnection conn = GetConn())
            {
                return new OdbcCommand(query, conn).ExecuteScalar()?.ToString();
            }
        }

        public int ExecuteNonQuerySQL(string query, object param1 = null, object param2 = null, string log = "")
        {
            using (OdbcConnection conn = GetConn())
            {
                return new OdbcCommand(query, conn).ExecuteNonQuery();
            }
        }

        // Appends the line to the day's log file of the module, under <file_path>/Logs.
        public void LogForAudit(string strline, string module)
        {
            string folder = Path.Combine(ConfigurationManager.AppSettings["file_path"], "Logs");
            lock (log_lock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, module + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt"), strline + Environment.NewLine);
            }
        }
    }
}
