/*
 * Helpers shared by the modules. They number gids from a MySQL counter table, keep an audit trail
 * of column edits, map DataTable rows onto objects by property name, and remove a local file copy.
 * The database work goes through the dbconn instance each object holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Reflection;

namespace tellera.utilities.Functions
{
    public class cmnfunctions
    {
        dbconn objdbconn = new dbconn();

        // A new gid: the prefix and the next value of its counter in adm_mst_tgidcounter.
        public string GetMasterGID(string prefix)
        {
            using (OdbcConnection conn = objdbconn.GetConn())
            {
                // MySQL upsert: the first use of a prefix stores 1 and each later use adds 1.
                // LAST_INSERT_ID(expr) remembers the new value for this connection. The duplicate
                // branch only fires if prefix is a unique key.
                new OdbcCommand("insert into adm_mst_tgidcounter(prefix,last_value) values('" + prefix.Replace("'", "''") + "',LAST_INSERT_ID(1)) "
                    + "on duplicate key update last_value=LAST_INSERT_ID(last_value+1)", conn).ExecuteNonQuery();
                // This must run on the same connection as the upsert, because LAST_INSERT_ID is
                // kept per connection. A counter at 2 becomes 3 and gives INAG00000003; past eight
                // digits the number just grows longer.
                return prefix + new OdbcCommand("select LAST_INSERT_ID()", conn).ExecuteScalar().ToString().PadLeft(8, '0');
            }
        }

        // One row in adm_trn_teditlog for each column whose value changed.
        public void DaMstEditlog(string[] columns, string[] oldvalues, string[] newvalues, string gid, string user_gid, string screen, string table)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                string oldvalue = oldvalues[i] ?? "", newvalue = newvalues[i] ?? "";
                decimal oldnumber, newnumber;
                // Values equal as text or as numbers count as unchanged. So 6000 against 6000.00
                // writes no row, while 5000.00 against 6000.00 does.
                if (oldvalue == newvalue || (decimal.TryParse(oldvalue, out oldnumber) && decimal.TryParse(newvalue, out newnumber) && oldnumber == newnumber))
                    continue;
                objdbconn.ExecuteNonQuerySQL("insert into adm_trn_teditlog(reference_gid,screen_name,table_name,column_name,old_value,new_value,updated_by,updated_date) values(?,?,?,?,?,?,?,?)",
                    new object[] { gid, screen, table, columns[i], oldvalue, newvalue, user_gid, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            }
        }

        public static List<T> ConvertDataTable<T>(DataTable dt) where T : new()
        {
            List<T> list = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                T item = new T();
                foreach (DataColumn column in dt.Columns)
                {
                    PropertyInfo property = typeof(T).GetProperty(column.ColumnName);
                    // Columns with no property of exactly the same name, and NULL cells, are
                    // skipped. The property then keeps the value a new T gives it.
                    if (property != null && dr[column] != DBNull.Value)
                        property.SetValue(item, Convert.ChangeType(dr[column], property.PropertyType));
                }
                list.Add(item);
            }
            return list;
        }

        // Called once the file went to blob storage: removes its local copy, if there is one.
        public void uploadFile(string localfolder, string filename)
        {
            string file = Path.Combine(localfolder, filename);
            if (File.Exists(file))
                File.Delete(file);
        }
    }
}
