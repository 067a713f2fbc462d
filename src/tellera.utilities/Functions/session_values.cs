/*
 * Every public lookup returns the same row through gettokenrow, so callers get the same values
 * whichever name they call. An unknown token yields a logintoken left as new.
 */
using System.Data.Odbc;
using tellera.utilities.Models;

namespace tellera.utilities.Functions
{
    // The gids of the user a login token belongs to, from the token table (adm_mst_ttoken).
    public class session_values
    {
        dbconn objdbconn = new dbconn();

        public logintoken gettokensvalues(string token) { return gettokenrow(token); }

        public logintoken gettokenvaluesupplier(string token) { return gettokenrow(token); }

        public logintoken gettokenvalueinstitution(string token) { return gettokenrow(token); }

        public logintoken gettokenvalueactualsupplier(string token) { return gettokenrow(token); }

        public logintoken gettokenvalues(string token) { return gettokenrow(token); }

        private logintoken gettokenrow(string token)
        {
            logintoken values = new logintoken();
            // GetDataReader has already moved to the first row, so the reads below take that row
            // directly.
            OdbcDataReader reader = objdbconn.GetDataReader("select user_gid,anchorbuyer_gid,anchorsupplier_gid,supplier_gid,institution_gid from adm_mst_ttoken where token=?", new[] { token });
            if (reader.HasRows)
            {
                // A NULL column reads as DBNull, whose ToString gives an empty string.
                values.user_gid = reader["user_gid"].ToString();
                values.anchorbuyer_gid = reader["anchorbuyer_gid"].ToString();
                values.anchorsupplier_gid = reader["anchorsupplier_gid"].ToString();
                values.supplier_gid = reader["supplier_gid"].ToString();
                values.institution_gid = reader["institution_gid"].ToString();
            }
            // Closing the reader also closes the connection it opened.
            reader.Close();
            return values;
        }
    }
}
