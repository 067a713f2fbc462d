/*
 * Serves the anchor buyer invoice screens through parameterized ODBC calls on the database.
 * Lookups of institutions, tagged suppliers and supplier details feed the invoice entry form, and
 * insert and update methods write abm_trn_tbuyerinvoice and its document rows. Summary methods
 * list invoices by approval stage, and query methods record and answer questions raised on an
 * invoice. Methods fill a model object passed in and report their outcome mostly through its
 * status and message, sharing instance fields for the current SQL text, reader, table and row
 * count. Available funding is derived as a limit minus disbursements and open invoices, plus
 * repayments.
 */
namespace tellera.abm.DataAccess
{
    using tellera.abm.Models;
    using tellera.utilities.Functions;
    using tellera.utilities.Models;
    using OfficeOpenXml;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Configuration;
    using System.Data;
    using System.Data.Odbc;
    using System.IO;
    using System.Web;

    /// <summary>
    /// Every method reuses the working fields below. A method must finish with the reader or table
    /// it opened before another call on the same instance replaces objODBCDatareader, dt_datatable,
    /// msSQL or mnResult.
    /// </summary>
    public class DaAbmTrnAnchorbuyerinvoice
    {
        /// <summary>
        /// Database helper through which every query here runs. Statements use ? placeholders that
        /// bind to the string array in order, so the placeholder count and the array length must
        /// match.
        /// </summary>
        dbconn objdbconn = new dbconn();

        /// <summary>
        /// Supplies the named message texts, such as SCFINVADD and BSBABISUCC002, that several
        /// methods put into the result message.
        /// </summary>
        ToasterMessage toaster = new ToasterMessage();

        /// <summary>
        /// Overwritten with decoded token values in the methods that accept a token, so its
        /// starting instance only acts as a default.
        /// </summary>
        logintoken getsessionvalues = new logintoken();

        /// <summary>
        /// Decodes a session token into an anchor buyer, supplier or platform user record,
        /// depending on which gettoken method is called.
        /// </summary>
        session_values Objgetgid = new session_values();

        /// <summary>
        /// Generates gids from a prefix (INAG, UPFL, BVAG and BIQA here), saves uploaded files to a
        /// local folder and writes edit-log rows.
        /// </summary>
        cmnfunctions objcmnfunctions = new cmnfunctions();

        /// <summary>
        /// Storage helper that checks file names and contents, uploads streams and encrypts stored
        /// file paths before they are returned in a list.
        /// </summary>
        Fnazurestorage objcmnstorage = new Fnazurestorage();

        /// <summary>
        /// Holds the statement most recently built by any method. Catch blocks put it into the
        /// audit line, so the log shows the SQL that was in progress when the exception occurred.
        /// </summary>
        private string msSQL = string.Empty;

        private HttpPostedFile httpPostedFile;
        private string lsmaster_value;
        private string lschecklist_name;
        private string lsdocumentgid;
        /// <summary>
        /// Set inside the upload loop to the local year/month folder just before each file is saved
        /// there.
        /// </summary>
        private string lspath;
        /// <summary>
        /// Shared reader. Each method closes it before opening the next query, because every read
        /// reuses this one field.
        /// </summary>
        OdbcDataReader objODBCDatareader;
        Dictionary<string, object> objGetReaderScalar;
        string lssalutation_gid;
        string lssalutation_code;
        string msGetGid;
        string msGetCode;
        /// <summary>
        /// Shared result table for the list methods; each call replaces whatever table the previous
        /// call left here.
        /// </summary>
        DataTable dt_datatable;

        DataTable dt_levelone;

        /// <summary>
        /// Affected-row count from the last insert, update or delete. Success checks compare it
        /// either with zero or with exactly one.
        /// </summary>
        int mnResult;
        /// <summary>
        /// Filled only by Daupdateinvoice from the decoded token. That method then uses it as
        /// updated_by and as the user for the edit log.
        /// </summary>
        string user_gid;

        /// <summary>
        /// Lists the institutions linked to an anchor buyer, either directly through
        /// bsb_mst_tanchorbuyer or through bsb_mst_tanchorbuyerforinstitution, each join taking
        /// only status 'Y' links. The left joins let an institution match through either table, and
        /// the group by collapses the duplicate rows an institution produces when it is linked
        /// through both.
        /// </summary>
        public void DaGetInstitution(string anchorbuyer_gid, MdlAbmTrnAnchorbuyerinvoice objcontact)
        {
            try
            {
                msSQL = " select a.institution_gid,a.lgltrade_name,a.status from bsb_mst_tinstitution a "
                    + " left join bsb_mst_tanchorbuyer b on b.institution_gid=a.institution_gid and b.status='Y' "
                    + "left join bsb_mst_tanchorbuyerforinstitution c on c.institution_gid=a.institution_gid and c.status='Y' "
                    + "where b.anchorbuyer_gid=? or c.anchorbuyer_gid=? and a.activation_flag is not null   "
                    + " group by institution_gid";
                // The same gid is bound twice, once for each of the two placeholders in the WHERE
                // clause.
                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { anchorbuyer_gid, anchorbuyer_gid });
                List<institutionlist> objlist = new List<institutionlist>();
                // A null or empty result still leaves an empty list on the model, not null, so the
                // form can bind it directly.
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        objlist.Add(new institutionlist()
                        {
                            institution_name = dr["lgltrade_name"].ToString(),
                            institution_gid = dr["institution_gid"].ToString(),
                            Status = dr["status"].ToString(),
                        });
                    }
                }
                // Status is not set to true on success. Only the failure path writes it, so
                // callers see whatever status the model already had when the query succeeds.
                objcontact.institution_list = objlist;
                dt_datatable.Dispose();
            }
            catch (Exception ex)
            {
                // Builds one audit line from the timestamp, the method name found by reflection,
                // the SQL in msSQL and the exception message, and logs it under the ABM category.
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                // Failure is reported only through the model's status; the exception is not
                // rethrown.
                objcontact.status = false;
            }
        }

        /// <summary>
        /// Returns the suppliers tagged to one anchor buyer under one institution, read from
        /// bsb_mst_tanchorbuyer2tagSupplier with both gids in the filter. Distinct removes the
        /// repeats that the joins to the anchor buyer and institution tables can produce. Each row
        /// carries anchorbuyer2tag_gid, the key that DaGetdetails takes to load one tagging.
        /// </summary>
        public void DaGetSupplier(MdlAbmTrnAnchorbuyerinvoice objcontact, string institution_gid,string anchorbuyer_gid)
        {
            try
            {
                msSQL = "select distinct c.anchorbuyer2tag_gid,c.supplier_name,c.supplier_gid,c.status from bsb_mst_tanchorbuyer a "
                     + "left join bsb_mst_tinstitution b on a.institution_gid=b.institution_gid left join bsb_mst_tanchorbuyer2tagSupplier c "
                     + "on c.anchorbuyer_gid= a.anchorbuyer_gid where c.institution_gid=? and c.anchorbuyer_gid=?";
                // Parameters follow placeholder order: institution first, then anchor buyer, which
                // is the reverse of this method's argument order.
                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { institution_gid, anchorbuyer_gid });
                List<supplierlist> objlist = new List<supplierlist>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        objlist.Add(new supplierlist()
                        {
                            Status = dr["status"].ToString(),
                            supplier_gid = dr["supplier_gid"].ToString(),
                            supplier_name = dr["supplier_name"].ToString(),
                            anchorbuyer2tag_gid = dr["anchorbuyer2tag_gid"].ToString(),
                        });
                    }
                }
                // The list is assigned even when it is empty, so a stale supplier list from an
                // earlier call is replaced.
                objcontact.supplier_list = objlist;
                dt_datatable.Dispose();
            }
            catch (Exception ex)
            {
                // Same audit format as the other methods, tagged ABM, with the supplier query text
                // included.
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                objcontact.status = false;
            }
        }


        /// <summary>
        /// Loads the address, contact, sub-limit and limit data for one supplier tagging, then
        /// computes available_amount. The tagging row's contact_type decides where the address and
        /// contact come from. A later lookup fills the supplier, anchor buyer and institution gids,
        /// and those gids feed the limit query. The result is the room left under the limits after
        /// disbursements, repayments and invoices still in progress.
        /// </summary>
        public void DaGetdetails(MdlAbmTrnAnchorbuyerinvoice objcontact, string anchorbuyer2tag_gid)
        {
            try
            {

                // Only the exact text 'Institution' takes the first branch. Any other value takes
                // the contact-table query, including a null that comes back when no tagging row
                // exists.
                string contact_type = objdbconn.GetExecuteScalar("select contact_type from bsb_mst_tanchorbuyer2tagsupplier where anchorbuyer2tag_gid=?", new[] { anchorbuyer2tag_gid });
                if (contact_type == "Institution")
                {
                    // Address columns come from bsb_mst_tcontact2address, keyed by the supplier
                    // gid. The left join keeps the tagging row even when no address is stored, and
                    // the address fields then come back empty.
                    msSQL = " select a.supplier_gid,a.contact_type,a.sub_limit,b.address_type,b.address1 ,b.address2,b.city,b.state,b.postal_code,b.country_name,b.Taluk,"
                         + " b.LandMark,b.District,b.latitude,b.longitude from bsb_mst_tanchorbuyer2tagsupplier a "
                         + " left join bsb_mst_tcontact2address b on a.supplier_gid=b.contact_gid "
                         + "where  a.anchorbuyer2tag_gid=?";
                    objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { anchorbuyer2tag_gid });
                    // Values are copied only when the reader reports rows; otherwise the model
                    // keeps the fields it had before this call.
                    if (objODBCDatareader.HasRows)
                    {
                        objcontact.sub_limit = objODBCDatareader["sub_limit"].ToString();
                        objcontact.address_type = objODBCDatareader["address_type"].ToString();
                        objcontact.address1 = objODBCDatareader["address1"].ToString();
                        objcontact.address2 = objODBCDatareader["address2"].ToString();
                        objcontact.city = objODBCDatareader["city"].ToString();
                        objcontact.state = objODBCDatareader["state"].ToString();
                        objcontact.postal_code = objODBCDatareader["postal_code"].ToString();
                        objcontact.country_name = objODBCDatareader["country_name"].ToString();
                        objcontact.LandMark = objODBCDatareader["LandMark"].ToString();
                        objcontact.Taluk = objODBCDatareader["Taluk"].ToString();
                        objcontact.longitude = objODBCDatareader["longitude"].ToString();
                        objcontact.latitude = objODBCDatareader["latitude"].ToString();
                        objcontact.District = objODBCDatareader["District"].ToString();
                        objcontact.contact_type = objODBCDatareader["contact_type"].ToString();
                        objcontact.supplier_gid = objODBCDatareader["supplier_gid"].ToString();
                    }
                    objODBCDatareader.Close();
                    // Runs only after the first reader is closed, because it needs
                    // objcontact.supplier_gid from that row. If no row was found, whatever
                    // supplier gid the model already held is bound instead.
                    msSQL = "select contact_person_name,mobile_no from bsb_mst_tcontact where contact_gid=?";
                    objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { objcontact.supplier_gid });
                    if (objODBCDatareader.HasRows)
                    {
                        objcontact.contact_person_name = objODBCDatareader["contact_person_name"].ToString();
                        objcontact.mobile_no = objODBCDatareader["mobile_no"].ToString();
                    }
                    objODBCDatareader.Close();
                }
                else
                {
                    // Builds the contact person's name from first, middle and last names separated
                    // by spaces, and turns empty address parts into '-'. In MySQL, CONCAT yields
                    // NULL if any part is NULL, and ToString turns that into an empty string. The
                    // mobile number comes from a left join, so a contact with several numbers
                    // yields several rows and only the reader's current row is copied.
                    msSQL = "select c.supplier_gid,c.sub_limit,b.mobile_no,CONCAT(a.first_name, ' ', a.middle_name, ' ', a.last_name) AS contact_person_name," +
                        "CASE WHEN a.address1 = '' THEN '-' ELSE address1 END AS address1," +
                                " CASE  WHEN a.address2 = '' THEN '-' ELSE address2 END AS address2," +
                                "CASE WHEN a.city = '' THEN '-'  ELSE city  END AS city," +
                                "CASE WHEN a.state = '' THEN '-'  ELSE state  END AS state," +
                                "CASE WHEN a.country_name = '' THEN '-' ELSE country_name END AS country_name," +
                                "CASE WHEN a.postal_code = '' THEN '-' ELSE postal_code END AS postal_code" +
                                " from bsb_mst_tcontact a" +
                                " left join bsb_mst_tcontact2mobileno b on b.contact_gid=a.contact_gid" +
                              " left join bsb_mst_tanchorbuyer2tagsupplier c on c.supplier_gid = a.contact_gid" +
                              " where  c.anchorbuyer2tag_gid=?";
                    objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { anchorbuyer2tag_gid });
                    if (objODBCDatareader.HasRows)
                    {
                        objcontact.address1 = objODBCDatareader["address1"].ToString();
                        objcontact.address2 = objODBCDatareader["address2"].ToString();
                        objcontact.city = objODBCDatareader["city"].ToString();
                        objcontact.state = objODBCDatareader["state"].ToString();
                        objcontact.postal_code = objODBCDatareader["postal_code"].ToString();
                        objcontact.country_name = objODBCDatareader["country_name"].ToString();
                        objcontact.contact_person_name = objODBCDatareader["contact_person_name"].ToString();
                        objcontact.mobile_no = objODBCDatareader["mobile_no"].ToString();
                        objcontact.supplier_gid = objODBCDatareader["supplier_gid"].ToString();
                        objcontact.sub_limit = objODBCDatareader["sub_limit"].ToString();
                    }
                    objODBCDatareader.Close();
                }
                // Reads the three gids again whichever branch ran, so both paths leave
                // institution_gid and anchorbuyer_gid set for the limit lookup that follows.
                msSQL = " select supplier_gid,anchorbuyer_gid,institution_gid from  bsb_mst_tanchorbuyer2tagsupplier "
                    + " where anchorbuyer2tag_gid=?";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { anchorbuyer2tag_gid });
                if (objODBCDatareader.HasRows)
                {
                    objcontact.supplier_gid = objODBCDatareader["supplier_gid"].ToString();
                    objcontact.anchorbuyer_gid = objODBCDatareader["anchorbuyer_gid"].ToString();
                    objcontact.institution_gid = objODBCDatareader["institution_gid"].ToString();
                }
                objODBCDatareader.Close();
                // The overall amount and the interchangeability flag are looked up first in
                // bsb_mst_tanchorbuyer. Only when no row matches there does the code try
                // bsb_mst_tanchorbuyerforinstitution.
                msSQL="select rdbinterchangeability,amount from bsb_mst_tanchorbuyer where institution_gid=? and anchorbuyer_gid=?";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });
                if (objODBCDatareader.HasRows)
                {
                    objcontact.rdbinterchangeability = objODBCDatareader["rdbinterchangeability"].ToString();
                    objcontact.amount = objODBCDatareader["amount"].ToString();
                }
                else
                {
                    // The reader from the first table is closed before the fallback query reuses
                    // the same field.
                    objODBCDatareader.Close();
                    msSQL = "select rdbinterchangeability,amount from bsb_mst_tanchorbuyerforinstitution where institution_gid=? and anchorbuyer_gid=?";
                    objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });
                    if (objODBCDatareader.HasRows)
                    {
                        objcontact.rdbinterchangeability = objODBCDatareader["rdbinterchangeability"].ToString();
                        objcontact.amount = objODBCDatareader["amount"].ToString();
                    }
                    objODBCDatareader.Close();
                }
                // Closes the reader on the path that found a row in the first table; the fallback
                // path has already closed its own reader.
                objODBCDatareader.Close();
                // When the flag is 'Y', the result is the lower of two figures: the headroom under
                // the anchor buyer's overall amount and the headroom under the supplier's
                // sub_limit. Any other value computes only the sub_limit headroom, including a
                // null left when neither table had a row.
                if (objcontact.rdbinterchangeability=="Y")
                {
                    // Invoices still counting against the limit are those in any status other than
                    // Rejected or Approved, plus Approved ones whose disbursementflag is still
                    // null. COALESCE turns an empty sum into 0 instead of NULL, so double.Parse
                    // receives a number.
                    msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where institution_gid=? and anchorbuyer_gid=? and status <> 'Rejected' and status <> 'Approved'";
                    string totalamountinvoice = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });
                    msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where institution_gid=? and anchorbuyer_gid=? and  status='Approved' and disbursementflag is null";
                    string totalamountinvoice1 = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });

                    // Adds the two invoice sums. For example, 15000 in progress plus 5000 approved
                    // but not yet disbursed gives 20000.
                    totalamountinvoice = (double.Parse(totalamountinvoice) + double.Parse(totalamountinvoice1)).ToString();

                    msSQL = " select COALESCE(sum(disbursement_amount),0) from   ins_trn_disbursementdetails where institution_gid=?"
                               + "  and anchorbuyer_gid=?";
                    string totalamount = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });

                    msSQL = " select COALESCE(sum(principleamount),0) from ins_trn_trepaymentdetailsforsupplier where institution_gid=?"
                               + "  and anchorbuyer_gid=?";
                    string repaymentamount = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });
                    // The limit is amount minus total disbursed plus principal repaid. For
                    // example, amount 100000, disbursed 40000 and repaid 10000 give 70000;
                    // subtracting the 20000 of open invoices leaves an overall available amount of
                    // 50000.
                    double limit = (double.Parse(objcontact.amount) - double.Parse(totalamount) + double.Parse(repaymentamount));
                    objcontact.available_amount = (limit - double.Parse(totalamountinvoice)).ToString();

                    // The same four sums are repeated at supplier level: invoices are matched by
                    // tagging gid, and disbursements and repayments are narrowed by supplier_gid.
                    // These are then measured against sub_limit.
                    msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid=? and status <> 'Rejected' and status <> 'Approved'";
                    string totalamountinvoice2 = objdbconn.GetExecuteScalar(msSQL, new[] { anchorbuyer2tag_gid });
                    msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid=? and  status='Approved' and disbursementflag is null";
                    string totalamountinvoice3 = objdbconn.GetExecuteScalar(msSQL, new[] { anchorbuyer2tag_gid });
                    totalamountinvoice2 = (double.Parse(totalamountinvoice2) + double.Parse(totalamountinvoice3)).ToString();

                    msSQL = " select COALESCE(sum(disbursement_amount),0) from   ins_trn_disbursementdetails where institution_gid=?"
                               + "  and anchorbuyer_gid=? and supplier_gid=?";
                    string totalamount1 = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid, objcontact.supplier_gid });

                    msSQL = " select COALESCE(sum(principleamount),0) from ins_trn_trepaymentdetailsforsupplier where institution_gid=?"
                               + "  and anchorbuyer_gid=? and supplier_gid=?";
                    string repaymentamount1 = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid, objcontact.supplier_gid });
                    // double.Parse throws if sub_limit, amount or a sum is empty or not numeric.
                    // The catch then marks the model as failed, and available_amount keeps
                    // whatever was last assigned.
                    double limit1 = (double.Parse(objcontact.sub_limit) - double.Parse(totalamount1) + double.Parse(repaymentamount1));
                    string available_amount = (limit1 - double.Parse(totalamountinvoice2)).ToString();
                    // Keeps the smaller of the two figures. With an overall 50000 and a
                    // supplier-level 30000, available_amount becomes 30000; with a supplier-level
                    // 60000 it stays 50000. On a tie the supplier-level value is taken, which is
                    // the same number.
                    if (double.Parse(available_amount) > double.Parse(objcontact.available_amount))
                    {
                        objcontact.available_amount = objcontact.available_amount;
                    }
                    else
                    {
                        objcontact.available_amount = available_amount;
                    }
                }
                else
                {
                    // Without the 'Y' flag, only the supplier-level headroom is computed. For
                    // example, sub_limit 50000 minus disbursed 20000 plus repaid 5000 is 35000,
                    // and subtracting 10000 in open invoices leaves 25000.
                    msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid=? and status <> 'Rejected' and status <> 'Approved'";
                    string totalamountinvoice = objdbconn.GetExecuteScalar(msSQL, new[] { anchorbuyer2tag_gid });
                    msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid=? and  status='Approved' and disbursementflag is null";
                    string totalamountinvoice1 = objdbconn.GetExecuteScalar(msSQL, new[] { anchorbuyer2tag_gid });
                    totalamountinvoice = (double.Parse(totalamountinvoice) + double.Parse(totalamountinvoice1)).ToString();

                    // Disbursements and repayments are filtered by institution, anchor buyer and
                    // supplier together, so other suppliers under the same anchor buyer do not
                    // reduce this figure.
                    msSQL = " select COALESCE(sum(disbursement_amount),0) from   ins_trn_disbursementdetails where institution_gid=?"
                               + "  and anchorbuyer_gid=? and supplier_gid=?";
                    string totalamount = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid, objcontact.supplier_gid });

                    msSQL = " select COALESCE(sum(principleamount),0) from ins_trn_trepaymentdetailsforsupplier where institution_gid=?"
                               + "  and anchorbuyer_gid=? and supplier_gid=?";
                    string repaymentamount = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid, objcontact.supplier_gid });
                    // Parsing fails and jumps to the catch if this tagging's sub_limit is stored
                    // empty.
                    double limit = (double.Parse(objcontact.sub_limit) - double.Parse(totalamount) + double.Parse(repaymentamount));
                    objcontact.available_amount = (limit - double.Parse(totalamountinvoice)).ToString();
                }
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                objcontact.status = false;
            }
        }

        /// <summary>
        /// Inserts a new invoice row for the anchor buyer identified by user_gid. That gid serves
        /// as anchorbuyer_gid, as created_by and as the key for looking up the anchor buyer's trade
        /// name. The row always starts with status 'Pending', and the generated INAG gid is
        /// returned in values.message.
        /// </summary>
        public void DaAddBuyerinvoice(contact values, string user_gid)
        {
            try
            {
                // The stored anchorbuyer_name comes from the master table, not from the request,
                // so it matches the anchor buyer record.
                string lgltrade_name = objdbconn.GetExecuteScalar("select lgltrade_name from bsb_mst_tanchorbuyer where anchorbuyer_gid=?", new[] { user_gid });

                msGetGid = objcmnfunctions.GetMasterGID("INAG");

                // Strips thousands separators, so an amount such as 1,25,000.50 is stored as
                // 125000.50.
                string value = values.invoice_amount.Replace(",", "");
                msSQL = "insert into abm_trn_tbuyerinvoice("
                             + " invoiceapproval_gid, institution_gid, institution_name, anchorbuyer_name, anchorbuyer_gid, supplier_name, supplier_gid, sub_limit, buyerinvoice_refno," +
                             " anchorbuyer2tag_gid, buyerinvoice_amount," +
                             " buyerinvoice_date, invoiceuploadedby, approval_status,";
                // The anchorbuyerapproval_date column and its timestamp value are added under the
                // same condition, which keeps the column list and the value list the same length.
                if (values.approval_status == "Approved")
                {
                    msSQL = msSQL + " anchorbuyerapproval_date,";
                }
                msSQL = msSQL + " status, destination, dispatched, termsofdelivery, created_by, created_date)" +

                            "  values(?,?,?,?,?,?,?,?,?,?,?, STR_TO_DATE(?, '%d-%m-%Y'),?,?,";
                            if (values.approval_status == "Approved")
                {
                    // Timestamps come from the web server's clock and are formatted into the SQL
                    // text rather than bound as parameters.
                    msSQL = msSQL + "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',";
                }
                            // The status literal 'Pending' sits between approval_status and
                            // destination, matching the order of the column list above.
                            msSQL=msSQL+ "'Pending',?,?,?,?, " +
                            "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'" + ")";


                // Eighteen values bind to the eighteen placeholders in order. The literal
                // 'Pending', the optional approval timestamp and created_date are written into the
                // SQL rather than bound.
                mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, new[] { msGetGid, values.institution_gid, values.institution_name, lgltrade_name, user_gid,
                    values.supplier_name, values.supplier_gid, values.sub_limit, values.invoiceref_no, values.anchorbuyer2tag_gid, value, values.invoice_date,
                    values.invoiceuploadedby, values.approval_status, values.destination, values.dispatched, values.termsofdelivery, user_gid });

                // Success is reported without checking mnResult; only an exception sets status to
                // false.
                values.status = true;
                values.message = msGetGid;

            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Saves each posted file for an invoice to storage and to a local disk folder laid out by
        /// year and month, then records it in abm_trn_tbuyerinvoicedocument. Form fields supply the
        /// tagging gid, the invoice gid, project_flag and a '+'-separated list of document names.
        /// The i-th name is paired with the i-th file.
        /// </summary>
        public void DaAddBuyerinvoiceDocumentUpload(HttpRequest httpRequest, string user_gid, upload_result objResult)
        {
            string company_code = string.Empty;
            string anchorbuyer2tag_gid = httpRequest.Form["anchorbuyer2tag_gid"];
            string invoiceapproval_gid = httpRequest.Form["invoiceapproval_gid"];

            string uploadlist = httpRequest.Form["filelist"];
            // With filelist set to PO+Delivery note and two files, file 0 is labelled PO and file
            // 1 Delivery note. If there are fewer names than files, result[i] throws and the catch
            // reports failure.
            string[] result = uploadlist.Split(new char[] { '+' });

            string path1 = lspath;

            msSQL = " SELECT a.company_code FROM adm_mst_tcompany a ";
            // The query has no filter, so the company code is whatever single value the scalar
            // call returns from adm_mst_tcompany.
            company_code = objdbconn.GetExecuteScalar(msSQL);

            // Folder and storage paths use the server's current year and month, with the month
            // unpadded, so March gives /3/. This directory step runs outside the try, so a failure
            // here reaches the caller.
            path1 = ConfigurationManager.AppSettings["file_path"] + "/frpdocument/" + company_code + "/ABM/BuyerInvoice/" + DateTime.Now.Year.ToString() + "/" + System.DateTime.Now.Month.ToString() + "/";
            if (!Directory.Exists(path1)) Directory.CreateDirectory(path1);

            try
            {
                if (httpRequest.Files.Count > 0)
                {
                    HttpFileCollection files = httpRequest.Files;

                    for (int i = 0; i < files.Count; i++)
                    {
                        // Each file gets its own UPFL gid, which becomes the stored file name with
                        // the original extension lowercased. For example, a.PDF is saved as the
                        // gid followed by .pdf.
                        string mngetgid = objcmnfunctions.GetMasterGID("UPFL");
                        HttpPostedFile file1 = files[i];
                        string fname = file1.FileName;
                        string filename = mngetgid;
                        // project_flag is read again for every file and passed to the file name
                        // check; a missing form field throws on ToString.
                        string project_flag = httpRequest.Form["project_flag"].ToString();
                        fname = Path.GetExtension(fname).ToLower();
                        filename += fname;

                        Stream fs = file1.InputStream;
                        MemoryStream ms = new MemoryStream();
                        // The whole upload is copied into memory so the same bytes can be checked
                        // and then uploaded.
                        fs.CopyTo(ms);
                        byte[] contents = ms.ToArray();

                        // Both the extension and the file content are checked. A rejected file
                        // ends the whole request, while files earlier in the loop stay uploaded
                        // and recorded.
                        if (!objcmnstorage.CheckIsValidfilename(fname, project_flag) || objcmnstorage.CheckIsExecutable(contents))
                        {
                            objResult.status = false;
                            objResult.message = "File format is not supported";
                            return;
                        }

                        // Uploads under frpdocument/ using the same
                        // company/ABM/BuyerInvoice/year/month layout as the local folder.
                        bool bresult = objcmnstorage.UploadStream("frpdocument/", company_code + "/ABM/BuyerInvoice/" + DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/" + mngetgid + fname, ms);
                        ms.Close();

                        lspath = ConfigurationManager.AppSettings["file_path"] + "/frpdocument/" + company_code + "/ABM/BuyerInvoice/" + DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/";
                        // Also saves a local copy through uploadFile into the year/month folder
                        // held in lspath.
                        objcmnfunctions.uploadFile(lspath, filename);

                        // path1 is switched to a path relative to the storage root. That relative
                        // path plus the file name is what the document row stores in file_path.
                        path1 = "frpdocument/" + company_code + "/ABM/BuyerInvoice/" + DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/";

                        msGetGid = objcmnfunctions.GetMasterGID("BVAG");

                        msSQL = " insert into abm_trn_tbuyerinvoicedocument("
                              + " buyerinvoiceupload_gid, fileupload_gid , invoiceapproval_gid , anchorbuyer2tag_gid , docupload_type , docupload_name , file_path, created_by, created_date )"
                              + "values(?,?,?,?,?,?,?,?,"
                              + "'" + DateTime.Now.ToString("yyyy-MM-dd") + "')";

                        // docupload_type holds the client's original file name, and docupload_name
                        // holds the label taken from filelist.
                        mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, new[] { msGetGid, mngetgid, invoiceapproval_gid, anchorbuyer2tag_gid, file1.FileName, result[i], path1 + mngetgid + fname, user_gid });
                    }

                    // mnResult here reflects only the last insert of the loop. When no files were
                    // posted this block is skipped and objResult is left unchanged.
                    if (mnResult != 0)
                    {
                        objResult.status = true;
                        objResult.message = toaster.SCFINVADD;
                    }
                    else
                    {
                        objResult.status = false;
                        objResult.message = toaster.SCFINVADDERR;
                    }
                }
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                objResult.status = false;
            }
        }

        /// <summary>
        /// Lists one anchor buyer's invoices whose anchorbuyerapprove is 'Pending', newest gid
        /// first, and stores the row count in count_approved.
        /// </summary>
        public void DaGetBuyersummary(MdlAbmTrnAnchorbuyerinvoice values, string anchorbuyer_gid)
        {
            try
            {

                // Dates are formatted in SQL as day-month-year text, so the list carries display
                // strings rather than date values.
                msSQL = "Select a.anchorbuyer2tag_gid,a.invoiceapproval_gid,a.institution_name,a.supplier_name,a.supplier_gid,a.buyerinvoice_refno,  DATE_FORMAT(a.created_date, '%d-%m-%Y') AS created_date,"
                      + "  DATE_FORMAT(a.buyerinvoice_date, '%d-%m-%Y') AS buyerinvoice_date,a.buyerinvoice_amount,a.sub_limit," +
                      "a.status from abm_trn_tbuyerinvoice a  " +
                       "left join bsb_mst_tanchorbuyer c on c.anchorbuyer_gid=a.anchorbuyer_gid " +
                      "where anchorbuyerapprove='Pending' and a.anchorbuyer_gid=? order by a.invoiceapproval_gid desc ";

                double buyerinvoice_amount = 0.0;

                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { anchorbuyer_gid });
                List<buyerinvoicependinglist> objlist = new List<buyerinvoicependinglist>();
                values.count_approved = dt_datatable.Rows.Count;
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        string lsbuyerinvoice_amount = dr["buyerinvoice_amount"].ToString();
                        buyerinvoice_amount = buyerinvoice_amount + Double.Parse(lsbuyerinvoice_amount);
                        objlist.Add(new buyerinvoicependinglist()
                        {
                            invoiceapproval_gid = dr["invoiceapproval_gid"].ToString(),
                            anchorbuyer2tag_gid = dr["anchorbuyer2tag_gid"].ToString(),
                            institution_name = dr["institution_name"].ToString(),
                            supplier_name = dr["supplier_name"].ToString(),
                            supplier_gid = dr["supplier_gid"].ToString(),
                            buyerinvoice_refno = dr["buyerinvoice_refno"].ToString(),
                            buyerinvoice_date = dr["buyerinvoice_date"].ToString(),
                            buyerinvoice_amount = dr["buyerinvoice_amount"].ToString(),
                            sub_limit = dr["sub_limit"].ToString(),
                            Status = dr["status"].ToString(),
                            created_date = dr["created_date"].ToString()
                        });
                    }
                    // The list is assigned only when rows exist; with no rows,
                    // buyerinvoicepending_list keeps whatever value it had before.
                    values.buyerinvoicepending_list = objlist;
                }
                // Status is true whenever the query ran, including when it returned no rows.
                values.status = true;
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Same listing as DaGetBuyersummary, but it selects invoices whose supplierapprove is
        /// 'Pending' and stores the row count in count_hold.
        /// </summary>
        public void DaGetholdBuyersummary(MdlAbmTrnAnchorbuyerinvoice values, string anchorbuyer_gid)
        {
            try
            {

                // The left join on bsb_mst_tanchorbuyer adds no selected columns; rows are
                // filtered on the invoice's own anchorbuyer_gid.
                msSQL = "Select a.anchorbuyer2tag_gid,a.invoiceapproval_gid,a.institution_name,a.supplier_name,a.supplier_gid,a.buyerinvoice_refno, "
                                 + " DATE_FORMAT(a.created_date, '%d-%m-%Y') AS created_date, "
                                 + " DATE_FORMAT(a.buyerinvoice_date, '%d-%m-%Y') AS buyerinvoice_date,"
                                 + "a.buyerinvoice_amount,a.sub_limit,a.status from abm_trn_tbuyerinvoice a "
                                 + " left join bsb_mst_tanchorbuyer c on c.anchorbuyer_gid=a.anchorbuyer_gid "
                                 + "where supplierapprove='Pending' and a.anchorbuyer_gid=? "
                                 + "order by a.invoiceapproval_gid desc ";

                double buyerinvoice_amount = 0.0;

                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { anchorbuyer_gid });
                List<buyerinvoicependinglist> objlist = new List<buyerinvoicependinglist>();
                // count_hold is the raw number of pending rows and is set before the list is
                // built.
                values.count_hold = dt_datatable.Rows.Count;
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        string lsbuyerinvoice_amount = dr["buyerinvoice_amount"].ToString();
                        buyerinvoice_amount = buyerinvoice_amount + Double.Parse(lsbuyerinvoice_amount);
                        objlist.Add(new buyerinvoicependinglist()
                        {
                            invoiceapproval_gid = dr["invoiceapproval_gid"].ToString(),
                            anchorbuyer2tag_gid = dr["anchorbuyer2tag_gid"].ToString(),
                            institution_name = dr["institution_name"].ToString(),
                            supplier_name = dr["supplier_name"].ToString(),
                            supplier_gid = dr["supplier_gid"].ToString(),
                            buyerinvoice_refno = dr["buyerinvoice_refno"].ToString(),
                            buyerinvoice_date = dr["buyerinvoice_date"].ToString(),
                            buyerinvoice_amount = dr["buyerinvoice_amount"].ToString(),
                            sub_limit = dr["sub_limit"].ToString(),
                            Status = dr["status"].ToString(),
                            created_date = dr["created_date"].ToString()
                        });
                    }
                    values.buyerinvoicepending_list = objlist;
                }
                values.status = true;
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Lists invoices whose institution_flag is 'N', stores their count in count_send and marks
        /// each row with inticateflag. The flag shows whether any query raised on that invoice with
        /// the institution is still status 'Y'.
        /// </summary>
        public void DaGetsendBuyersummary(MdlAbmTrnAnchorbuyerinvoice values, string anchorbuyer_gid)
        {
            try
            {
                // The derived table q reduces all query rows for an invoice to 1 if any row has
                // status 'Y', otherwise 0. Statuses N and Y together give 1, so the flag is 'Y'.
                // An invoice with no query rows gets NULL from the left join, which makes the flag
                // 'N'.
                msSQL = "Select a.anchorbuyer2tag_gid,a.invoiceapproval_gid, CASE WHEN q.inticateflag_count > 0 THEN 'Y' ELSE 'N' END AS inticateflag,"
                     + "a.institution_name,a.supplier_name,a.supplier_gid,a.buyerinvoice_refno,  DATE_FORMAT(a.created_date, '%d-%m-%Y') AS created_date,"
                     + "  DATE_FORMAT(a.buyerinvoice_date, '%d-%m-%Y') AS buyerinvoice_date,"
                     + "a.buyerinvoice_amount,a.sub_limit,a.status from abm_trn_tbuyerinvoice a  left join "
                     + "bsb_mst_tanchorbuyer c on c.anchorbuyer_gid=a.anchorbuyer_gid "
                     + " LEFT JOIN (SELECT invoiceapproval_gid,MAX(CASE WHEN status = 'Y' THEN 1 ELSE 0 END) AS inticateflag_count "
                     + "FROM abm_trn_tanchorbuyerinstitutionquery GROUP BY invoiceapproval_gid) q ON q.invoiceapproval_gid = a.invoiceapproval_gid " +
                     " where  institution_flag ='N' and a.anchorbuyer_gid=? order by a.invoiceapproval_gid desc ";

                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { anchorbuyer_gid });
                List<buyerinvoicependinglist> objlist = new List<buyerinvoicependinglist>();
                values.count_send = dt_datatable.Rows.Count;

                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        objlist.Add(new buyerinvoicependinglist()
                        {
                            invoiceapproval_gid = dr["invoiceapproval_gid"].ToString(),
                            inticateflag = dr["inticateflag"].ToString(),
                            anchorbuyer2tag_gid = dr["anchorbuyer2tag_gid"].ToString(),
                            institution_name = dr["institution_name"].ToString(),
                            supplier_name = dr["supplier_name"].ToString(),
                            supplier_gid = dr["supplier_gid"].ToString(),
                            buyerinvoice_refno = dr["buyerinvoice_refno"].ToString(),
                            buyerinvoice_date = dr["buyerinvoice_date"].ToString(),
                            buyerinvoice_amount = dr["buyerinvoice_amount"].ToString(),
                            sub_limit = dr["sub_limit"].ToString(),
                            Status = dr["status"].ToString(),
                            created_date = dr["created_date"].ToString()
                        });
                    }
                    values.buyerinvoicepending_list = objlist;

                }
                values.status = true;
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Lists the documents for one invoice, but only if that invoice belongs to the given
        /// anchor buyer, which the IN subquery enforces. The uploader appears as first name, last
        /// name and user code, joined with ' || '.
        /// </summary>
        public void DaGetBuyerinvoiceDocsummary(contact_list objMdlDoclist, string invoiceapproval_gid, string anchorbuyer_gid)
        {
            try
            {
                // The created_by join goes through hrm_mst_temployee, so an uploader with no
                // employee row gets a null name, and ToString turns that into an empty string.
                msSQL = " SELECT a.docupload_name,a.docupload_type,a.file_path,DATE_FORMAT(a.created_date, '%d-%m-%Y') AS created_date,"
                       + "  concat(c.user_firstname,' ',c.user_lastname,' || ',c.user_code) as created_by"
                       + "  from abm_trn_tbuyerinvoicedocument a "
                       + " left join hrm_mst_temployee b on a.created_by = b.user_gid"
                       + "  left join adm_mst_tuser c on c.user_gid = b.user_gid"
                       + "  WHERE a.invoiceapproval_gid=? and a.invoiceapproval_gid in (select invoiceapproval_gid from abm_trn_tbuyerinvoice where anchorbuyer_gid=?) order by buyerinvoiceupload_gid desc";

                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { invoiceapproval_gid, anchorbuyer_gid });
                List<document_list> objlist = new List<document_list>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        objlist.Add(new document_list()
                        {
                            docupload_name = dr["docupload_name"].ToString(),
                            docupload_type = dr["docupload_type"].ToString(),
                            file_path = objcmnstorage.EncryptData(dr["file_path"].ToString()),
                            created_by = dr["created_by"].ToString(),
                            created_date = dr["created_date"].ToString()
                        });
                    }
                    objMdlDoclist.document_list = objlist;
                }
                // Status is true whenever the query ran; document_list is assigned only when rows
                // exist.
                objMdlDoclist.status = true;
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                objMdlDoclist.status = false;
            }
        }

        /// <summary>
        /// Fills the supplier summary header for one tagging and computes available_amount much as
        /// DaGetdetails does. Here the limit row is read only from bsb_mst_tanchorbuyer, with no
        /// fallback table. When interchangeability is 'Y', only the overall figure is returned
        /// rather than the lower of the overall and supplier-level figures.
        /// </summary>
        public void DaBuyerinvoicesummary(MdlAbmTrnSupplierSummary objcontact, string anchorbuyer2tag_gid, string anchorbuyer_gid)
        {
            try
            {
                // The institution here is reached through the anchor buyer row
                // (b.institution_gid), not through the tagging row.
                msSQL = " select b.amount,d.lgltrade_name as institution_name,d.institution_gid,"
                      + "a.supplier_gid,a.supplier_name as supplier_name,"
                      + "  b.anchorbuyer_gid,b.lgltrade_name as anchorbuyer_name,a.anchorbuyer2tag_gid,a.sub_limit from bsb_mst_tanchorbuyer2tagSupplier a "
                      + " left join bsb_mst_tanchorbuyer b on b.anchorbuyer_gid = a.anchorbuyer_gid " +
                      "  left join bsb_mst_tsupplier c on c.supplier_gid = a.supplier_gid" +
                      "   left join bsb_mst_tinstitution d on d.institution_gid = b.institution_gid" +
                      "   WHERE a.anchorbuyer2tag_gid=? and a.anchorbuyer_gid=?";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { anchorbuyer2tag_gid, anchorbuyer_gid });
                if (objODBCDatareader.HasRows)
                {
                    objcontact.amount = objODBCDatareader["amount"].ToString();
                    objcontact.institution_name = objODBCDatareader["institution_name"].ToString();
                    objcontact.institution_gid = objODBCDatareader["institution_gid"].ToString();
                    objcontact.supplier_gid = objODBCDatareader["supplier_gid"].ToString();
                    objcontact.supplier_name = objODBCDatareader["supplier_name"].ToString();
                    objcontact.anchorbuyer_gid = objODBCDatareader["anchorbuyer_gid"].ToString();
                    objcontact.anchorbuyer_name = objODBCDatareader["anchorbuyer_name"].ToString();
                    objcontact.anchorbuyer2tag_gid = objODBCDatareader["anchorbuyer2tag_gid"].ToString();
                    objcontact.sub_limit = objODBCDatareader["sub_limit"].ToString();

                }
                objODBCDatareader.Close();
                // Replaces anchorbuyer_gid with the one stored on an existing invoice for this
                // tagging, if any; with several invoices, the reader's current row decides.
                msSQL = "select anchorbuyer_gid from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid=?";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { objcontact.anchorbuyer2tag_gid });
                if (objODBCDatareader.HasRows)
                {
                    objcontact.anchorbuyer_gid = objODBCDatareader["anchorbuyer_gid"].ToString();
                }
                objODBCDatareader.Close();
                // If no row matches, rdbinterchangeability and amount keep their earlier values.
                // The amount from the header query above then stays in place, and a null flag
                // falls to the sub_limit branch.
                msSQL="select rdbinterchangeability,amount from bsb_mst_tanchorbuyer where institution_gid=? and anchorbuyer_gid=?";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });
                if (objODBCDatareader.HasRows)
                {
                    objcontact.rdbinterchangeability = objODBCDatareader["rdbinterchangeability"].ToString();
                    objcontact.amount = objODBCDatareader["amount"].ToString();
                }
                objODBCDatareader.Close();
                // With 'Y', open invoices, disbursements and repayments are summed across the
                // whole institution and anchor buyer pair rather than per supplier.
                if (objcontact.rdbinterchangeability == "Y")
                {
                    msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where institution_gid=? and anchorbuyer_gid=? and status <> 'Rejected' and status <> 'Approved'";
                    string totalamountinvoice = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });
                    msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where institution_gid=? and anchorbuyer_gid=? and  status='Approved' and disbursementflag is null";
                    string totalamountinvoice1 = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });

                    totalamountinvoice = (double.Parse(totalamountinvoice) + double.Parse(totalamountinvoice1)).ToString();

                    msSQL = " select COALESCE(sum(disbursement_amount),0) from   ins_trn_disbursementdetails where institution_gid=?"
                               + "  and anchorbuyer_gid=?";
                    string totalamount = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });

                    msSQL = " select COALESCE(sum(principleamount),0) from ins_trn_trepaymentdetailsforsupplier where institution_gid=?"
                               + "  and anchorbuyer_gid=?";
                    string repaymentamount = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid });
                    // With amount 200000, disbursed 80000 and repaid 20000, the limit is 140000;
                    // with 30000 of open invoices, available_amount is 110000.
                    double limit = (double.Parse(objcontact.amount) - double.Parse(totalamount) + double.Parse(repaymentamount));
                    objcontact.available_amount = (limit - double.Parse(totalamountinvoice)).ToString();

                }
                else 
                {
                    // Without 'Y', the supplier-level sums are measured against sub_limit, the
                    // same calculation as the else branch of DaGetdetails.
                    msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid=? and status <> 'Rejected' and status <> 'Approved'";
                    string totalamountinvoice = objdbconn.GetExecuteScalar(msSQL, new[] { anchorbuyer2tag_gid });
                    msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid=? and  status='Approved' and disbursementflag is null";
                    string totalamountinvoice1 = objdbconn.GetExecuteScalar(msSQL, new[] { anchorbuyer2tag_gid });
                    totalamountinvoice = (double.Parse(totalamountinvoice) + double.Parse(totalamountinvoice1)).ToString();

                    msSQL = " select COALESCE(sum(disbursement_amount),0) from   ins_trn_disbursementdetails where institution_gid=?"
                               + "  and anchorbuyer_gid=? and supplier_gid=?";
                    string totalamount = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid, objcontact.supplier_gid });

                    msSQL = " select COALESCE(sum(principleamount),0) from ins_trn_trepaymentdetailsforsupplier where institution_gid=?"
                               + "  and anchorbuyer_gid=? and supplier_gid=?";
                    string repaymentamount = objdbconn.GetExecuteScalar(msSQL, new[] { objcontact.institution_gid, objcontact.anchorbuyer_gid, objcontact.supplier_gid });
                    double limit = (double.Parse(objcontact.sub_limit) - double.Parse(totalamount) + double.Parse(repaymentamount));
                    objcontact.available_amount = (limit - double.Parse(totalamountinvoice)).ToString();
                }



                dt_datatable.Dispose();
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                objcontact.status = false;
            }
        }

        /// <summary>
        /// Sets institution_flag on one invoice. user_gid is bound both as updated_by and as the
        /// anchorbuyer_gid filter, so only the anchor buyer's own invoice changes, and zero
        /// affected rows produces the error message.
        /// </summary>
        public void DaSendtoinstitution(string user_gid, contact values)
        {

            try
            {
                // updated_date is written from the web server's clock as text in the statement.
                msSQL = " update abm_trn_tbuyerinvoice set  "
                               + " institution_flag =?,  "
                               + " updated_by = ?, "
                               + " updated_date = '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' "
                               + " where invoiceapproval_gid=? and anchorbuyer_gid=?  ";
                mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, new[] { values.institution_flag, user_gid, values.invoiceapproval_gid, user_gid });

                if (mnResult != 0)
                {
                    values.status = true;
                    values.message = "Send to institution Successfully";

                }
                else
                {
                    values.message = "Error Occured !";
                    values.status = false;
                }
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Updates approval_status, and stamps anchorbuyerapproval_date only when the new status is
        /// 'Approved'. There is no try block, so database exceptions reach the caller. The method
        /// returns true in every other case, and the update's outcome is in values.status and
        /// values.message.
        /// </summary>
        public bool DaapprovalStatus(contact values, string anchorbuyer_gid)
        {

            // Only the exact text 'Approved' sets the approval date; any other status leaves an
            // existing date as it is.
            if (values.approval_status == "Approved")
            {
                msSQL = " update abm_trn_tbuyerinvoice set approval_status=?," +
                    "anchorbuyerapproval_date= '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where invoiceapproval_gid=? and anchorbuyer_gid=?";
            }
            else
            {
                msSQL = " update abm_trn_tbuyerinvoice set approval_status=? where invoiceapproval_gid=? and anchorbuyer_gid=?";
            }
            mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, new[] { values.approval_status, values.invoiceapproval_gid, anchorbuyer_gid });

            if (mnResult != 0)
            {
                values.status = true;
                values.message = " Approval Status Updated Successfully..!";

            }
            else
            {
                values.status = false;
                values.message = " Error Occured..!";
            }

            // The return value does not reflect whether any row was updated.
            return true;
        }

        /// <summary>
        /// Loads one invoice for editing, derives totalinvoiceamount and available_amount, and
        /// lists its documents with encrypted paths.
        /// </summary>
        public void Dainvoiceedit(MdlAbmTrnSupplierSummary values, string invoiceapproval_gid)
        {
            try
            {
                msSQL = " select anchorbuyer_name,anchorbuyer_gid,created_date,invoiceapproval_gid,institution_gid,institution_name,"
                        + "supplier_name,supplier_gid,buyerinvoice_refno,buyerinvoice_amount,"
                        + "DATE_FORMAT(buyerinvoice_date, '%d-%m-%Y') AS buyerinvoice_date,destination,dispatched,termsofdelivery,"
                        + " anchorbuyer2tag_gid,status,sub_limit,approval_status  from abm_trn_tbuyerinvoice "
                        + " where invoiceapproval_gid=? ";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { invoiceapproval_gid });
                if (objODBCDatareader.HasRows)
                {
                    values.anchorbuyer_name = objODBCDatareader["anchorbuyer_name"].ToString();
                    values.anchorbuyer_gid = objODBCDatareader["anchorbuyer_gid"].ToString();
                    values.invoiceapproval_gid = objODBCDatareader["invoiceapproval_gid"].ToString();
                    values.institution_gid = objODBCDatareader["institution_gid"].ToString();
                    values.institution_name = objODBCDatareader["institution_name"].ToString();
                    values.supplier_name = objODBCDatareader["supplier_name"].ToString();
                    values.supplier_gid = objODBCDatareader["supplier_gid"].ToString();
                    values.created_date = objODBCDatareader["created_date"].ToString();
                    values.buyerinvoice_refno = objODBCDatareader["buyerinvoice_refno"].ToString();
                    values.buyerinvoice_amount = objODBCDatareader["buyerinvoice_amount"].ToString();
                    values.buyerinvoice_date = objODBCDatareader["buyerinvoice_date"].ToString();
                    values.anchorbuyer2tag_gid = objODBCDatareader["anchorbuyer2tag_gid"].ToString();
                    values.Status = objODBCDatareader["status"].ToString();
                    values.approval_status = objODBCDatareader["approval_status"].ToString();
                    values.destination = objODBCDatareader["destination"].ToString();
                    values.dispatched = objODBCDatareader["dispatched"].ToString();
                    values.termsofdelivery = objODBCDatareader["termsofdelivery"].ToString();
                    values.sub_limit = objODBCDatareader["sub_limit"].ToString();
                    values.status = true;
                }

                objODBCDatareader.Close();

                //total invoice amount
                msSQL = "select buyerinvoice_amount from abm_trn_tbuyerinvoice where invoiceapproval_gid=?";
                // The filter is the invoice's own gid, so the sum covers that invoice's row.
                // available_amount is then sub_limit minus that sum; for example, 50000 minus
                // 12000 gives 38000.
                double buyerinvoice_amount = 0.0;

                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { invoiceapproval_gid });

                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        string lsbuyerinvoice_amount = dr["buyerinvoice_amount"].ToString();
                        buyerinvoice_amount = buyerinvoice_amount + Double.Parse(lsbuyerinvoice_amount);

                    }

                }
                // totalinvoiceamount is 0 when no row is found, since the running sum starts at
                // 0.0.
                values.totalinvoiceamount = buyerinvoice_amount.ToString();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    // double.Parse throws on an empty or non-numeric sub_limit, and the catch then
                    // sets status to false.
                    values.available_amount = (double.Parse(values.sub_limit) - buyerinvoice_amount).ToString();


                }
                else
                {
                    values.available_amount = values.sub_limit;
                }

                //document list
                msSQL = " SELECT a.buyerinvoiceupload_gid,a.docupload_name,a.docupload_type,a.file_path,DATE_FORMAT(a.created_date, '%d-%m-%Y') AS created_date,"
                       + "  concat(c.user_firstname,' ',c.user_lastname,' || ',c.user_code) as created_by"
                       + "  from abm_trn_tbuyerinvoicedocument a "
                       + " left join hrm_mst_temployee b on a.created_by = b.user_gid"
                       + "  left join adm_mst_tuser c on c.user_gid = b.user_gid"
                       + "  WHERE a.invoiceapproval_gid=? order by buyerinvoiceupload_gid desc";

                // Unlike DaGetBuyerinvoiceDocsummary, this query has no anchor buyer filter. It
                // also returns buyerinvoiceupload_gid, the key that DaDocumentDelete takes.
                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { invoiceapproval_gid });
                List<documentinvoice_list> objlist1 = new List<documentinvoice_list>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        // Each file_path is encrypted before it leaves the method, the same as in
                        // the document summary.
                        objlist1.Add(new documentinvoice_list()
                        {
                            docupload_name = dr["docupload_name"].ToString(),
                            buyerinvoiceupload_gid = dr["buyerinvoiceupload_gid"].ToString(),
                            docupload_type = dr["docupload_type"].ToString(),
                            file_path = objcmnstorage.EncryptData(dr["file_path"].ToString()),
                            created_by = dr["created_by"].ToString(),
                            created_date = dr["created_date"].ToString()
                        });
                    }
                    values.documentinvoice_list = objlist1;
                }
                values.status = true;
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Updates an invoice from the edit screen and records the changed fields in the edit log.
        /// The acting user comes from the token: the anchor buyer gid for 'AnchorBuyer', the
        /// supplier gid for 'Supplier', and otherwise the platform user gid.
        /// </summary>
        public void Daupdateinvoice(contact values, string token)
        {
            try
            {

                // rasiedby is compared as exact text, so 'AnchorBuyer' without a space is the only
                // value that reads the anchor buyer token.
                if (values.rasiedby == "AnchorBuyer")
                {
                    getsessionvalues = Objgetgid.gettokensvalues(token);
                    user_gid = getsessionvalues.anchorbuyer_gid;

                }
                else if (values.rasiedby == "Supplier")
                {
                    getsessionvalues = Objgetgid.gettokenvalueactualsupplier(token);
                    user_gid = getsessionvalues.supplier_gid;
                }
                else
                {
                    getsessionvalues = Objgetgid.gettokenvalues(token);
                    user_gid = getsessionvalues.user_gid;
                }

                // Old values are captured before the update in the same order as lscol and
                // lsvalues, so the three arrays line up field by field for DaMstEditlog. If the
                // invoice is not found, this list stays empty.
                List<string> existingRow = new List<string>();

                msSQL = " select anchorbuyer_name,anchorbuyer_gid,created_date,invoiceapproval_gid,institution_gid,"
                        + "institution_name,supplier_name,supplier_gid,buyerinvoice_refno,buyerinvoice_amount,"
                        + "DATE_FORMAT(buyerinvoice_date, '%d-%m-%Y') AS buyerinvoice_date,destination,dispatched,termsofdelivery,"
                        + " anchorbuyer2tag_gid,status,sub_limit,approval_status  from abm_trn_tbuyerinvoice"
                        + "  where invoiceapproval_gid=? ";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { values.invoiceapproval_gid });
                if (objODBCDatareader.HasRows)
                {
                    // The ?. and ?? operators guard only against a null object. A database NULL
                    // arrives as DBNull, whose ToString gives an empty string.
                    existingRow.Add(objODBCDatareader["anchorbuyer_name"]?.ToString() ?? "");
                    existingRow.Add(objODBCDatareader["anchorbuyer_gid"]?.ToString() ?? "");
                    existingRow.Add(objODBCDatareader["institution_gid"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["institution_name"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["supplier_name"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["supplier_gid"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["buyerinvoice_amount"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["destination"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["dispatched"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["termsofdelivery"]?.ToString() ?? string.Empty);
                }

                // New values are listed in the same order; the amount is stripped of commas so it
                // is recorded in the same form as the stored number.
                string[] lsvalues = new string[] {
                values.anchorbuyer_name,
                values.anchorbuyer_gid,
                values.institution_gid,
                values.institution_name,
                values.supplier_name,
                values.supplier_gid,
                values.invoice_amount.Replace(",",""),
                values.destination,
                values.dispatched,
                values.termsofdelivery,
            };

                string[] lscol = new string[] {  "anchorbuyer_name",
                        "anchorbuyer_gid",
                        "institution_gid",
                        "institution_name",
                        "supplier_name",
                        "supplier_gid",
                        "buyerinvoice_amount",
                        "destination",
                        "dispatched",
                        "termsofdelivery"
                       };
                objODBCDatareader.Close();
                // lsparams grows alongside the SQL text so each ? gets its value in order, and the
                // two institution fields always come first.
                List<string> lsparams = new List<string> { values.institution_gid, values.institution_name };
                msSQL = " update abm_trn_tbuyerinvoice set  "
                            + " institution_gid = ?,  "
                            + " institution_name = ?, ";
                // Supplier and anchor buyer columns are set only when a name is supplied; a null
                // or empty name leaves the stored supplier or anchor buyer unchanged.
                if (values.supplier_name != null && values.supplier_name != "")
                {
                    msSQL = msSQL + " supplier_name = ? ,  "
                            + " supplier_gid = ? , ";
                    lsparams.AddRange(new[] { values.supplier_name, values.supplier_gid });
                }
                if (values.anchorbuyer_name != null && values.anchorbuyer_name != "")
                {
                    msSQL = msSQL + " anchorbuyer_name = ? ,  "
                            + " anchorbuyer_gid = ? , ";
                    lsparams.AddRange(new[] { values.anchorbuyer_name, values.anchorbuyer_gid });
                }
                msSQL = msSQL + " buyerinvoice_amount = ? ,  "
                        + " buyerinvoice_refno = ? ,  "
                        + " buyerinvoice_date =  STR_TO_DATE(?, '%d-%m-%Y') ,  "
                        + " anchorbuyer2tag_gid = ? ,  "
                        + " destination = ? ,  "
                        + " dispatched = ? ,  "
                        + " termsofdelivery = ? ,  "
                        + " sub_limit = ? ,  "
                        + " updated_by = ? ,  "
                        + " updated_date= '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' "
                        + "where invoiceapproval_gid=? ";
                // The ten trailing values match the ten remaining placeholders, ending with the
                // invoice gid for the WHERE clause.
                lsparams.AddRange(new[] { values.invoice_amount.Replace(",",""), values.invoiceref_no, values.invoice_date, values.anchorbuyer2tag_gid,
                    values.destination, values.dispatched, values.termsofdelivery, values.sub_limit, user_gid, values.invoiceapproval_gid });
                mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, lsparams.ToArray());

                string lsscreen_name = "AnchorbuyerInvoiceEdit";
                string lstable_name = "abm_trn_tbuyerinvoice";
                string[] lsexistingvalues = existingRow.ToArray();
                // The edit log is written only when the update reported affected rows, so a failed
                // update leaves no log entry.
                if (mnResult != 0)
                {
                    // DaMstEditlog receives the column names, old values and new values as
                    // parallel arrays, plus the invoice gid, the user, the screen name and the
                    // table name.
                    objcmnfunctions.DaMstEditlog(lscol, lsexistingvalues, lsvalues, values.invoiceapproval_gid, user_gid, lsscreen_name, lstable_name);
                    values.message = toaster.BSBABISUCC002;
                    values.status = true;
                }
                else
                {
                    values.message = toaster.BSBPROERR004;
                    values.status = false;
                }
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Supplier-side edit following the same pattern as Daupdateinvoice, with eight logged
        /// fields and the acting user passed in directly. Supplier, reference number, tagging and
        /// sub_limit columns are left unchanged.
        /// </summary>
        public void Daupdateinvoiceforsupplier(contact values, string user_gid)
        {
            try
            {
                List<string> existingRow = new List<string>();

                // The supplier columns are not selected because this path neither changes nor logs
                // them.
                msSQL = " select anchorbuyer_name,anchorbuyer_gid,created_date,invoiceapproval_gid,institution_gid,"
                        + "institution_name,buyerinvoice_refno,buyerinvoice_amount,"
                        + "DATE_FORMAT(buyerinvoice_date, '%d-%m-%Y') AS buyerinvoice_date,destination,dispatched,termsofdelivery,"
                        + " anchorbuyer2tag_gid,status,sub_limit,approval_status  from abm_trn_tbuyerinvoice"
                        + "  where invoiceapproval_gid=? ";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { values.invoiceapproval_gid });
                if (objODBCDatareader.HasRows)
                {
                    existingRow.Add(objODBCDatareader["anchorbuyer_name"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["anchorbuyer_gid"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["institution_gid"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["institution_name"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["buyerinvoice_amount"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["destination"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["dispatched"]?.ToString() ?? string.Empty);
                    existingRow.Add(objODBCDatareader["termsofdelivery"]?.ToString() ?? string.Empty);
                }

                string[] lsvalues = new string[] {
                values.anchorbuyer_name,
                values.anchorbuyer_gid,
                values.institution_gid,
                values.institution_name,
                values.invoice_amount.Replace(",", ""),
                values.destination,
                values.dispatched,
                values.termsofdelivery,
            };

                string[] lscol = new string[] {  "anchorbuyer_name",
                        "anchorbuyer_gid",
                        "institution_gid",
                        "institution_name",
                        "buyerinvoice_amount",
                        "destination",
                        "dispatched",
                        "termsofdelivery"
                       };
                objODBCDatareader.Close();
                // As in Daupdateinvoice, parameters are appended in the same order as the
                // placeholders they fill.
                List<string> lsparams = new List<string> { values.institution_gid, values.institution_name };
                msSQL = "update abm_trn_tbuyerinvoice set  "
                            + " institution_gid = ?,  "
                            + " institution_name = ?, ";
                // The anchor buyer columns are updated only when a name is given; otherwise the
                // stored anchor buyer stays as it is.
                if (values.anchorbuyer_name != null && values.anchorbuyer_name != "")
                {
                    msSQL = msSQL + " anchorbuyer_name = ? ,  "
                            + " anchorbuyer_gid = ? , ";
                    lsparams.AddRange(new[] { values.anchorbuyer_name, values.anchorbuyer_gid });
                }
                msSQL = msSQL + " buyerinvoice_amount = ? ,  "
                                 + " buyerinvoice_date =  STR_TO_DATE(?, '%d-%m-%Y') ,  "
                        + " destination = ? ,  "
                        + " dispatched = ? ,  "
                        + " termsofdelivery = ? ,  "
                        + " updated_by = ? ,  "
                        + " updated_date= '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' "
                        + "where invoiceapproval_gid=? ";
                // Seven trailing values: amount, date, destination, dispatched, terms, updated_by
                // and the invoice gid for the WHERE clause.
                lsparams.AddRange(new[] { values.invoice_amount.Replace(",",""), values.invoice_date, values.destination, values.dispatched, values.termsofdelivery,
                    user_gid, values.invoiceapproval_gid });
                mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, lsparams.ToArray());

                string lsscreen_name = "SupplierInvoiceEdit";
                string lstable_name = "abm_trn_tbuyerinvoice";
                string[] lsexistingvalues = existingRow.ToArray();
                if (mnResult != 0)
                {
                    // The screen name SupplierInvoiceEdit separates these log entries from the
                    // anchor buyer edits.
                    objcmnfunctions.DaMstEditlog(lscol, lsexistingvalues, lsvalues, values.invoiceapproval_gid, user_gid, lsscreen_name, lstable_name);
                    values.message = "Invoice are Updated Successfully";
                    values.status = true;
                }
                else
                {
                    values.message = "Error Occured";
                    values.status = false;
                }
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Deletes one document row, but only when its invoice belongs to the given anchor buyer.
        /// Success requires exactly one deleted row, and this method makes no storage or file
        /// system call.
        /// </summary>
        public void DaDocumentDelete(string buyerinvoiceupload_gid, contact values, string anchorbuyer_gid)
        {
            try
            {
                // The IN subquery scopes the delete, so a document gid from another anchor buyer's
                // invoice deletes nothing and returns the error message.
                msSQL = "delete from abm_trn_tbuyerinvoicedocument where buyerinvoiceupload_gid=? and invoiceapproval_gid in (select invoiceapproval_gid from abm_trn_tbuyerinvoice where anchorbuyer_gid=?)";
                mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, new[] { buyerinvoiceupload_gid, anchorbuyer_gid });

                // A count of zero gives the BSBABIERR002 message.
                if (mnResult == 1)
                {
                    values.message = toaster.BSBABISUCC003;
                    values.status = true;
                }
                else
                {
                    values.message = toaster.BSBABIERR002;
                    values.status = false;
                }
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Checks whether an invoice reference number is unused across all buyer invoices. Status
        /// true means no row has it; false means it is taken or the check failed.
        /// </summary>
        public void Dacondition(contact values, string buyerinvoice_refno)
        {
            try
            {
                // The check is not limited to one anchor buyer or institution, so a reference
                // number used anywhere makes status false.
                msSQL = "Select buyerinvoice_refno from abm_trn_tbuyerinvoice where buyerinvoice_refno=?";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { buyerinvoice_refno });
                if (objODBCDatareader.HasRows)
                {
                    objODBCDatareader.Close();
                    values.status = false;
                }
                else
                {
                    objODBCDatareader.Close();
                    values.status = true;
                }
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Records a query from the anchor buyer to the invoice's institution, taking
        /// institution_gid from the invoice row. anchorbuyer_gid is also stored as created_by, and
        /// the catch block here writes no audit line.
        /// </summary>
        public void Darasiequery(contact values, string anchorbuyer_gid, string invoiceapproval_gid, string query)
        {
            try
            {
                // The institution is taken from the invoice rather than from the caller, so the
                // query always goes to the invoice's own institution.
                msSQL = "select institution_gid from abm_trn_tbuyerinvoice where invoiceapproval_gid=?";
                string institution_gid = objdbconn.GetExecuteScalar(msSQL, new[] { invoiceapproval_gid });
                // The BIQA prefix is also used for the supplier query table in
                // Darasiequerytosupplier.
                msGetGid = objcmnfunctions.GetMasterGID("BIQA");
                msSQL = " insert into abm_trn_tanchorbuyerinstitutionquery("
                    + " anchorbuyerinstitutionquery_gid, invoiceapproval_gid , anchorbuyer_gid , institution_gid , query , created_by, created_date )"
                    + "values(?,?,?,?,?,?,"
                    + "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";

                // New query rows take the column default for status; DaReplytoquery later sets it
                // to 'N' when the query is answered.
                mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, new[] { msGetGid, invoiceapproval_gid, anchorbuyer_gid, institution_gid, query, anchorbuyer_gid });
                if (mnResult == 1)
                {
                    values.message = "Query Raised Successfully";

                    values.status = true;
                }
                else
                {
                    values.message = "Error while Query Raising";

                    values.status = false;
                }
            }
            catch (Exception ex)
            {
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        public void DaGetqurysummary(contact values, string anchorbuyer_gid, string invoiceapproval_gid)
        {
            try
            {
                msSQL = "Select buyerinvoice_refno from abm_trn_tbuyerinvoice where buyerinvoice_refno=?";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { invoiceapproval_gid });
                if (objODBCDatareader.HasRows)
                {
                    objODBCDatareader.Close();
                    values.status = false;
                }
                else
                {
                    objODBCDatareader.Close();
                    values.status = true;
                }
            }
            catch (Exception ex)
            {
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Answers a query in abm_trn_tanchorbuyersupplierquery by storing the response, stamping
        /// responsedate and setting status to 'N'. Daquerysummaryforsupplier shows status 'N' as
        /// Close.
        /// </summary>
        public void DaReplytoquerytoanchor(contact_list values, string anchorbuyersupplierquery_gid, string responsequery, string token)
        {
            try
            {

                // The status and timestamp are literals in the statement; only the response text
                // and the query gid are bound.
                msSQL = " update abm_trn_tanchorbuyersupplierquery set status='N', queryresponse  = ?"
                    + ", responsedate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'  where anchorbuyersupplierquery_gid=?";
                int res = objdbconn.ExecuteNonQuerySQL(msSQL, new[] { responsequery, anchorbuyersupplierquery_gid });
                // Success requires exactly one updated row, so an unknown query gid reports the
                // error message.
                if (res == 1)
                {
                    values.message = "Response Query Successfully";

                    values.status = true;
                }
                else
                {
                    values.message = "Error while Response Query ";

                    values.status = false;
                }

            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "INS");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }




        /// <summary>
        /// Answers an anchor buyer to institution query and stores response_by as given. Only when
        /// response_by is 'Admin' is the token decoded, and the platform user gid is then stored as
        /// well.
        /// </summary>
        public void DaReplytoquery(contact_list values, string anchorbuyerinstitutionquery_gid, string responsequery, string reponse_by, string token)
        {
            try
            {
                string[] lsparams = new[] { responsequery, reponse_by, anchorbuyerinstitutionquery_gid };
                // The Admin branch adds a user_gid placeholder, so it replaces the three-value
                // parameter array with a four-value one in the same order as the SQL.
                if (reponse_by == "Admin")
                {
                    getsessionvalues = Objgetgid.gettokenvalues(token);
                    msSQL = " update abm_trn_tanchorbuyerinstitutionquery set status='N', queryresponse  = ?"
                           + ", responsedate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',  response_by=?,  user_gid=?  where anchorbuyerinstitutionquery_gid=?";
                    // The token is decoded only on this branch; other responders do not store a
                    // user gid.
                    lsparams = new[] { responsequery, reponse_by, getsessionvalues.user_gid, anchorbuyerinstitutionquery_gid };
                }
                else
                {
                    msSQL = " update abm_trn_tanchorbuyerinstitutionquery set status='N', queryresponse  = ?"
                            + ", responsedate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',  response_by=?  where anchorbuyerinstitutionquery_gid=?";
                }

                int res = objdbconn.ExecuteNonQuerySQL(msSQL, lsparams);
                if (res == 1)
                {
                    values.message = "Response Query Successfully";

                    values.status = true;
                }
                else
                {
                    values.message = "Error while Response Query ";

                    values.status = false;
                }

            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "INS");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Reads the logo path from bsb_mst_tcontact, using the anchor buyer gid as contact_gid.
        /// </summary>
        public void DaGetAnchorbuyerLogosummary(string anchorbuyer_gid, contact_list values)
        {
            try
            {

                // The path is returned as stored and is not encrypted, unlike the document file
                // paths.
                msSQL = " select logo_path from bsb_mst_tcontact  WHERE contact_gid = ?";
                values.logo_path = objdbconn.GetExecuteScalar(msSQL, new[] { anchorbuyer_gid });

                values.status = true;
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BSB");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Resolves the institution by its legal trade name, then lists the reference numbers of
        /// this anchor buyer's invoices that have at least one open ('Y') query. Grouping by
        /// invoice yields one reference per invoice. values.query is assigned only when rows come
        /// back, and status is not set on success.
        /// </summary>
        public void Getanchorbuyerqueryfrominstitution(string name, string anchorbuyer_gid, contact_list values)
        {
            try
            {
                // If several institutions share the same trade name, the scalar call supplies only
                // one of them.
                msSQL = "select institution_gid from bsb_mst_tinstitution where lgltrade_name=?";
                string institution_gid = objdbconn.GetExecuteScalar(msSQL, new[] { name });

                // The condition that buyerinvoice_refno is not null drops query rows whose invoice
                // no longer matches through the left join.
                msSQL = "select b.buyerinvoice_refno from abm_trn_tanchorbuyerinstitutionquery a " 
                    +"left join  abm_trn_tbuyerinvoice b on  b.invoiceapproval_gid=a.invoiceapproval_gid where a.status='Y' and b.buyerinvoice_refno is not null " 
                    +" and b.anchorbuyer_gid=? and b.institution_gid=?  group by a.invoiceapproval_gid  ";
                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { anchorbuyer_gid, institution_gid });
                List<query> objlist = new List<query>();
                if (dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        objlist.Add(new query()
                        {
                            refno = dr["buyerinvoice_refno"].ToString()
                        });
                        values.query = objlist;
                    }
                }
                dt_datatable.Dispose();
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BSB");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }
        /// <summary>
        /// Same lookup for the anchor supplier side, reading the asm_trn_ tables and joining query
        /// rows to supplier invoices on invoice_gid.
        /// </summary>
        public void Getanchorsupplierqueryfrominstitution(string name, string anchorsupplier_gid, contact_list values)
        {
            try
            {
                msSQL = "select institution_gid from bsb_mst_tinstitution where lgltrade_name=?";
                string institution_gid = objdbconn.GetExecuteScalar(msSQL, new[] { name });

                // The supplier invoice table calls its key invoice_gid, while the query table
                // keeps the column name invoiceapproval_gid.
                msSQL = "select b.supplierinvoice_refno from asm_trn_tanchorsupplierinstitutionquery a "
                    + "left join  asm_trn_tsupplierinvoice b on  b.invoice_gid=a.invoiceapproval_gid where a.status='Y' and b.supplierinvoice_refno is not null "
                    + " and b.anchorsupplier_gid=? and b.institution_gid=?  group by a.invoiceapproval_gid  ";
                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { anchorsupplier_gid, institution_gid });
                List<query> objlist = new List<query>();
                if (dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        objlist.Add(new query()
                        {
                            refno = dr["supplierinvoice_refno"].ToString()
                        });
                        values.query = objlist;
                    }
                }
                dt_datatable.Dispose();
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BSB");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Reads the institution's logo path into values.logo; a missing institution leaves
        /// whatever the scalar call returns for no row.
        /// </summary>
        public void DaGetinstitutionLogosummary(string institution_gid, contact_list values)
        {
            try
            {
                msSQL = " select logo_path  from bsb_mst_tinstitution where institution_gid=?  ";
                values.logo = objdbconn.GetExecuteScalar(msSQL, new[] { institution_gid });

                values.status = true;
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "BSB");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Same uniqueness check as Dacondition, but against supplierinvoice_refno in
        /// asm_trn_tsupplierinvoice.
        /// </summary>
        public void DaAnchorSuplierRefNo(contact values, string supplierinvoice_refno)
        {
            try
            {
                // Status true means the supplier reference number is free anywhere in the table.
                msSQL = "Select supplierinvoice_refno from asm_trn_tsupplierinvoice where supplierinvoice_refno=?";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { supplierinvoice_refno });
                if (objODBCDatareader.HasRows)
                {
                    objODBCDatareader.Close();
                    values.status = false;
                }
                else
                {
                    objODBCDatareader.Close();
                    values.status = true;
                }
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Records a query between anchor buyer and supplier on an invoice. The raiser is decoded
        /// from the token: the exact text 'Anchor Buyer' (with a space) reads the anchor buyer gid
        /// and anything else reads the supplier gid. That gid is stored as created_by.
        /// </summary>
        public void Darasiequerytosupplier(contact_list values, string token, string invoiceapproval_gid, string query, string rasiedby)
        {
            try
            {
                string user_gid;
                // This compares against 'Anchor Buyer' with a space, unlike the 'AnchorBuyer'
                // check in Daupdateinvoice.
                if (rasiedby == "Anchor Buyer")
                {
                    getsessionvalues = Objgetgid.gettokensvalues(token);
                    user_gid = getsessionvalues.anchorbuyer_gid;
                }
                else
                {
                    getsessionvalues = Objgetgid.gettokenvalueactualsupplier(token);
                    user_gid = getsessionvalues.supplier_gid;
                }

                // Both party gids come from the invoice, not from the caller; if the invoice is
                // missing, values keeps its previous anchorbuyer_gid and supplier_gid.
                msSQL = "select supplier_gid,anchorbuyer_gid from abm_trn_tbuyerinvoice where invoiceapproval_gid=?";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, new[] { invoiceapproval_gid });
                if (objODBCDatareader.HasRows)
                {
                    values.anchorbuyer_gid = objODBCDatareader["anchorbuyer_gid"].ToString();
                    values.supplier_gid = objODBCDatareader["supplier_gid"].ToString();

                }
                objODBCDatareader.Close();

                // Uses the same BIQA prefix as Darasiequery, although these rows go to a different
                // table.
                string lsquery_gid = objcmnfunctions.GetMasterGID("BIQA");
                msSQL = " insert into abm_trn_tanchorbuyersupplierquery("
                + " anchorbuyersupplierquery_gid, invoiceapproval_gid , anchorbuyer_gid , supplier_gid , query , created_by, created_date )"
                + "values(?,?,?,?,?,?,"
                + "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
                // This local mnResult hides the shared field, so the shared field keeps its last
                // value.
                int mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, new[] { lsquery_gid, invoiceapproval_gid, values.anchorbuyer_gid, values.supplier_gid, query, user_gid });
                if (mnResult == 1)
                {
                    values.message = "Query Raised Successfully";

                    values.status = true;
                }
                else
                {
                    values.message = "Error while Query Raising";

                    values.status = false;
                }
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "INS");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Lists all anchor buyer to supplier queries for an invoice, newest first. Status 'Y' is
        /// shown as Open and anything else as Close, and dates use a 12-hour clock with AM/PM
        /// through %h and %p.
        /// </summary>
        public void Daquerysummaryforsupplier(contact_list values, string invoiceapproval_gid)
        {
            try
            {
                // An unanswered query has a null responsedate, so DATE_FORMAT yields null and the
                // list shows an empty string.
                msSQL = " select anchorbuyersupplierquery_gid,response_by,DATE_FORMAT(responsedate, '%d-%m-%Y %h:%i %p') AS responsedate,invoiceapproval_gid,anchorbuyer_gid,supplier_gid,"
                     + "  query,queryresponse,case when status= 'Y' then 'Open' else 'Close' end as querystatus  ,DATE_FORMAT(created_date, '%d-%m-%Y %h:%i %p') AS created_date from abm_trn_tanchorbuyersupplierquery "
                     + " where invoiceapproval_gid = ? order by created_date desc";
                dt_datatable = objdbconn.GetDataTable(msSQL, new[] { invoiceapproval_gid });
                List<querylist> objlist = new List<querylist>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        objlist.Add(new querylist()
                        {
                            anchorbuyersupplierquery_gid = dr["anchorbuyersupplierquery_gid"].ToString(),
                            response_by = dr["response_by"].ToString(),
                            invoiceapproval_gid = dr["invoiceapproval_gid"].ToString(),
                            anchorbuyer_gid = dr["anchorbuyer_gid"].ToString(),
                            supplier_gid = dr["supplier_gid"].ToString(),
                            query = dr["query"].ToString(),
                            queryresponse = dr["queryresponse"].ToString(),
                            querystatus = dr["querystatus"].ToString(),
                            created_date = dr["created_date"].ToString(),
                            responsedate = dr["responsedate"].ToString(),
                        });
                    }
                }
                // A list is always assigned, empty when there are no rows, unlike the summary
                // methods above; status is not set on success.
                values.querylist = objlist;
                dt_datatable.Dispose();
            }
            catch (Exception ex)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "INS");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }
    }
}
