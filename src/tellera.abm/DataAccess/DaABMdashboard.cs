/*
 * Reads dashboard data for an anchor buyer from an ODBC database through dbconn and writes the
 * results into a caller-supplied MdlAbmDashboard instead of returning them. Most methods first map
 * an institution trade name to institution_gid, then build SQL strings with EscapeSql-escaped
 * inputs and turn the rows into anchorbuyer, supplier_list or donutchart_count lists. Every method
 * sets values.status to true at its end. On any exception it logs the latest query text and the
 * error through LogForAudit and sets status to false. The query text, reader and table are
 * instance fields shared by all methods, so one instance should serve one call at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using tellera.abm.Models;
using tellera.utilities.Functions;
using System.Data.Odbc;
using System.Web;

namespace tellera.abm.DataAccess
{
    public class DaAbmDashboard
    {
        HttpPostedFile httpPostedFile;
        OdbcDataReader objodbcDataReader;
        String lsmaster_value, lschecklist_name, lsdocumentgid;
        /// <summary>
        /// Reader field reused for each reader query in DaDashboardcount; each reader is closed
        /// before the field is given the next one.
        /// </summary>
        OdbcDataReader objODBCDatareader;
        Dictionary<string, object> objGetReaderScalar;
        /// <summary>
        /// Table field overwritten by each method's grid query.
        /// </summary>
        DataTable dt_datatable;
        /// <summary>
        /// Single helper used for every scalar, reader and table query and for audit logging.
        /// </summary>
        dbconn objdbconn = new dbconn();

        /// <summary>
        /// Holds the latest query text. Each catch block writes it to the audit log, so it shows
        /// the last assignment before the failure, which is not always the statement that failed.
        /// </summary>
        string msSQL = string.Empty;

        /// <summary>
        /// Doubles each backslash and each single quote so the value can sit between single quotes
        /// in the SQL text; for example O'Brien becomes O''Brien. Null passes through as null, and
        /// C# concatenates null as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Fills headline totals (anchor amount, supplier and invoice counts, utilized and
        /// available limit) and a per-supplier grid for one anchor buyer, under the institution
        /// whose legal trade name is name.
        /// </summary>
        public void DaDashboardcount(string name, string anchorbuyer_gid, MdlAbmDashboard values)
        {
            try
            {
                // Escaped once here and then reused in every query below.
                anchorbuyer_gid = EscapeSql(anchorbuyer_gid);

                //Institution gid
                msSQL = " select institution_gid from bsb_mst_tinstitution where lgltrade_name= '" + EscapeSql(name) + "'";
                // Later queries filter on this gid. It is also overwritten inside the grid loop
                // with each tag's institution_gid.
                values.institution_gid = objdbconn.GetExecuteScalar(msSQL);

                // checking anchorbuyer Record

                msSQL = "select anchorbuyer_gid from  bsb_mst_tanchorbuyer  where anchorbuyer_gid='" + anchorbuyer_gid + "' and institution_gid='" + values.institution_gid + "'";
                // Only HasRows is used. A match in bsb_mst_tanchorbuyer selects queries that read
                // the anchor amount from that table; otherwise the same queries read it from
                // bsb_mst_tanchorbuyerforinstitution.
                objODBCDatareader = objdbconn.GetDataReader(msSQL);

                string totalsublimit, msSQL1, msSQL2;

                if (objODBCDatareader.HasRows)
                {
                    // Headline row: the anchor amount, the number of suppliers tagged to this
                    // anchor and institution, and the number of invoices raised against any of
                    // those tags. The self join on anchorbuyer_gid can repeat the row; only the
                    // current row is read below.
                    msSQL = @" SELECT 
    a.amount AS amount,
    COALESCE((
        SELECT COUNT(*)
        FROM bsb_mst_tanchorbuyer2tagsupplier as ab
        WHERE ab.anchorbuyer_gid = a.anchorbuyer_gid and ab.institution_gid=a.institution_gid
    ), 0) AS suppliercount,
    COALESCE((
        SELECT COUNT(*) 
        FROM abm_trn_tbuyerinvoice
        WHERE anchorbuyer2tag_gid IN(
            SELECT anchorbuyer2tag_gid
            FROM bsb_mst_tanchorbuyer2tagsupplier 
            WHERE anchorbuyer_gid = a.anchorbuyer_gid and institution_gid=a. institution_gid)
        
    ), 0) AS invoicecount
FROM 
    bsb_mst_tanchorbuyer a 
LEFT JOIN 
    bsb_mst_tanchorbuyer b 
ON 
    b.anchorbuyer_gid = a.anchorbuyer_gid
WHERE 
    a.anchorbuyer_gid = '" + anchorbuyer_gid + "' and a.institution_gid='" + values.institution_gid + "' ";

                    // Sum of all tagged suppliers' sub-limits, which is reported as the utilized
                    // amount. COALESCE gives 0 when no supplier is tagged.
                    msSQL1 = @" select COALESCE(sum(sub_limit),0) as amount from bsb_mst_tanchorbuyer2tagsupplier  
  where anchorbuyer_gid = '" + anchorbuyer_gid + "' and institution_gid='" + values.institution_gid + "' ";

                    // Grid rows, one per tag. Each row holds the invoice count and the
                    // raised-invoice total for that supplier under this anchor and institution,
                    // plus the anchor amount joined from bsb_mst_tanchorbuyer.
                    msSQL2 = "select a.anchorbuyer2tag_gid,a.supplier_name,a.supplier_gid,a.sub_limit,(SELECT count(*) FROM abm_trn_tbuyerinvoice WHERE anchorbuyer_gid ='" + anchorbuyer_gid + "'  and institution_gid='" + values.institution_gid + "' and  supplier_gid=a.supplier_gid) as invoicecount,(SELECT COALESCE(SUM(buyerinvoice_amount), 0) FROM abm_trn_tbuyerinvoice WHERE anchorbuyer_gid = '" + anchorbuyer_gid + "'  and institution_gid='" + values.institution_gid + "' and  supplier_gid=a.supplier_gid) as rasiedinvoice,b.amount from bsb_mst_tanchorbuyer2tagsupplier a left join bsb_mst_tanchorbuyer b on a.anchorbuyer_gid = b.anchorbuyer_gid where a.anchorbuyer_gid = '" + anchorbuyer_gid + "' and a.institution_gid='" + values.institution_gid + "' GROUP BY   a.anchorbuyer2tag_gid ";

                }
                else
                {
                    // Same headline query as the branch above, but the anchor amount comes from
                    // bsb_mst_tanchorbuyerforinstitution.
                    msSQL = @" SELECT 
    a.amount AS amount,
    COALESCE((
        SELECT COUNT(*)
        FROM bsb_mst_tanchorbuyer2tagsupplier as ab
        WHERE ab.anchorbuyer_gid = a.anchorbuyer_gid and ab.institution_gid=a.institution_gid
    ), 0) AS suppliercount,
    COALESCE((
        SELECT COUNT(*) 
        FROM abm_trn_tbuyerinvoice
        WHERE anchorbuyer2tag_gid IN(
            SELECT anchorbuyer2tag_gid
            FROM bsb_mst_tanchorbuyer2tagsupplier 
            WHERE anchorbuyer_gid = a.anchorbuyer_gid and institution_gid=a. institution_gid)
        
    ), 0) AS invoicecount
FROM 
    bsb_mst_tanchorbuyerforinstitution a 
LEFT JOIN 
    bsb_mst_tanchorbuyerforinstitution b 
ON 
    b.anchorbuyer_gid = a.anchorbuyer_gid
WHERE 
    a.anchorbuyer_gid = '" + anchorbuyer_gid + "' and a.institution_gid='" + values.institution_gid + "' ";

                    msSQL1 = @" select COALESCE(sum(sub_limit),0) as amount from bsb_mst_tanchorbuyer2tagsupplier  
  where anchorbuyer_gid = '" + anchorbuyer_gid + "'and institution_gid='" + values.institution_gid + "' ";

                    // Same grid query as the branch above, joining the anchor amount from
                    // bsb_mst_tanchorbuyerforinstitution.
                    msSQL2 = "select a.anchorbuyer2tag_gid,a.supplier_name,a.supplier_gid,a.sub_limit,(SELECT count(*) FROM abm_trn_tbuyerinvoice WHERE anchorbuyer_gid ='" + anchorbuyer_gid + "'  and institution_gid='" + values.institution_gid + "' and  supplier_gid=a.supplier_gid) as invoicecount,(SELECT COALESCE(SUM(buyerinvoice_amount), 0) FROM abm_trn_tbuyerinvoice WHERE anchorbuyer_gid = '" + anchorbuyer_gid + "'  and institution_gid='" + values.institution_gid + "' and  supplier_gid=a.supplier_gid) as rasiedinvoice,b.amount from bsb_mst_tanchorbuyer2tagsupplier a left join bsb_mst_tanchorbuyerforinstitution b on a.anchorbuyer_gid = b.anchorbuyer_gid where a.anchorbuyer_gid = '" + anchorbuyer_gid + "' and a.institution_gid='" + values.institution_gid + "' GROUP BY  a.anchorbuyer2tag_gid ";

                }
                // The existence reader must be closed before the field is reassigned to the
                // headline reader.
                objODBCDatareader.Close();

                objODBCDatareader = objdbconn.GetDataReader(msSQL);
                // Without a headline row, suppliercount, amount and invoicecount keep whatever the
                // model already held.
                if (objODBCDatareader.HasRows)
                {
                    values.suppliercount = objODBCDatareader["suppliercount"].ToString();
                    values.amount = objODBCDatareader["amount"].ToString();
                    values.invoicecount = objODBCDatareader["invoicecount"].ToString();
                }
                objODBCDatareader.Close();

                totalsublimit = objdbconn.GetExecuteScalar(msSQL1);
                // Available limit is the anchor amount minus the summed sub-limits, e.g. 100000 -
                // 60000 = 40000. double.Parse throws on a null or non-numeric string, which sends
                // control to the catch block with status false.
                double availablelimit = (double.Parse(values.amount) - (double.Parse(totalsublimit)));
                values.utilizedamount = totalsublimit;
                values.availablelimit = availablelimit.ToString();


                //MsSQL for gridvalues
                dt_datatable = objdbconn.GetDataTable(msSQL2);

                // Recomputed for each tag; declared outside the loop only to hold the current
                // row's value.
                double availablevalue = 0;
                List<anchorbuyer> contactList = new List<anchorbuyer>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    // Running total of sub_limit across grid rows, published as
                    // values.totalsublimit.
                    double totalsublimitcall = 0;
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        // This tag gid drives every per-row invoice, disbursement and repayment
                        // query below.
                        string anchorbuyer2tag_gid = dr["anchorbuyer2tag_gid"].ToString();
                        string sublimit = dr["sub_limit"].ToString();

                        // Invoices still open on this tag, meaning any status other than Rejected
                        // and Approved.
                        msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid='" + anchorbuyer2tag_gid + "' and status <> 'Rejected' and status <> 'Approved'";
                        string totalAmt = objdbconn.GetExecuteScalar(msSQL);

                        // Approved invoices not yet marked as disbursed (disbursementflag is
                        // null).
                        msSQL = " select COALESCE(sum(buyerinvoice_amount),0) as totalamount from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid='" + anchorbuyer2tag_gid + "' and  status='Approved' and disbursementflag is null";
                        string balanceinvoice = objdbconn.GetExecuteScalar(msSQL);

                        // Committed amount against the sub-limit: open plus
                        // approved-but-undisbursed, e.g. 8000 + 2000 = 10000.
                        totalAmt = (double.Parse(totalAmt) + double.Parse(balanceinvoice)).ToString();

                        //get members for other checks

                        msSQL = " select supplier_gid,anchorbuyer_gid,institution_gid from  bsb_mst_tanchorbuyer2tagsupplier  where anchorbuyer2tag_gid='" + anchorbuyer2tag_gid + "'";
                        objODBCDatareader = objdbconn.GetDataReader(msSQL);
                        if (objODBCDatareader.HasRows)
                        {
                            values.supplier_gid = objODBCDatareader["supplier_gid"].ToString();
                            values.anchorbuyer_gid = objODBCDatareader["anchorbuyer_gid"].ToString();
                            values.institution_gid = objODBCDatareader["institution_gid"].ToString();
                        }
                        objODBCDatareader.Close();

                        // Total disbursed to this supplier under this anchor and institution.
                        msSQL = " select COALESCE(sum(disbursement_amount),0) from   ins_trn_disbursementdetails where institution_gid='" + values.institution_gid + "'  and anchorbuyer_gid='" + values.anchorbuyer_gid + "' and supplier_gid='" + values.supplier_gid + "'";
                        string amount = objdbconn.GetExecuteScalar(msSQL);

                        // Total principal the supplier has repaid, which is added back to the
                        // limit.
                        msSQL = " select COALESCE(sum(principleamount),0) from ins_trn_trepaymentdetailsforsupplier where institution_gid='" + values.institution_gid + "'  and anchorbuyer_gid='" + values.anchorbuyer_gid + "' and supplier_gid='" + values.supplier_gid + "'";
                        string amount1 = objdbconn.GetExecuteScalar(msSQL);
                        // Limit left after financing is sub-limit minus disbursed plus repaid,
                        // e.g. 50000 - 20000 + 5000 = 35000.
                        double totalamount = double.Parse(sublimit) - double.Parse(amount) + double.Parse(amount1);

                        totalsublimitcall = totalsublimitcall + double.Parse(dr["sub_limit"].ToString());
                        // Available for new invoices is the financing figure minus the committed
                        // amount, e.g. 35000 - 10000 = 25000. It goes negative when commitments
                        // exceed the remaining limit.
                        availablevalue = totalamount - double.Parse(totalAmt);
                        contactList.Add(new anchorbuyer()
                        {
                            supplier_name = dr["supplier_name"].ToString(),
                            amount = dr["amount"].ToString(),
                            invoicecount = dr["invoicecount"].ToString(),
                            rasiedinvoiceamount = dr["rasiedinvoice"].ToString(),
                            disbursementamount = amount,
                            repaymentamount = amount1,
                            sub_limit = dr["sub_limit"].ToString(),
                            availableamount = availablevalue.ToString(),
                        });
                    }
                    // The list is assigned only when the grid has rows.
                    values.anchorbuyer = contactList;
                    values.totalsublimit = totalsublimitcall.ToString();
                    dt_datatable.Dispose();
                }
                else
                {
                    // With no grid rows, values.anchorbuyer is left unchanged and only the
                    // sub-limit total is reset.
                    values.totalsublimit = "0";
                }

                

                values.status = true;
            }
            catch (Exception objException)
            {
                // The log line carries a timestamp, the method name, the latest msSQL and the
                // exception message.
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********" + "DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                objException.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Lists the suppliers tagged to one anchor buyer under the institution named by name, for
        /// a selection list. Each entry carries the anchorbuyer2tag_gid that identifies that
        /// supplier tag.
        /// </summary>
        public void DaGetAnchorbuyerdropdown(string anchorbuyer_gid, string name, MdlAbmDashboard values)
        {
            try
            {
                anchorbuyer_gid = EscapeSql(anchorbuyer_gid);

                msSQL = " select institution_gid from bsb_mst_tinstitution where lgltrade_name= '" + EscapeSql(name) + "'";
                values.institution_gid = objdbconn.GetExecuteScalar(msSQL);

                //MsSQL for gridvalues
                msSQL = "select   a.anchorbuyer2tag_gid,a.supplier_name,a.supplier_gid,b.amount from bsb_mst_tanchorbuyer2tagSupplier a left join bsb_mst_tanchorbuyer b on a.anchorbuyer_gid = b.anchorbuyer_gid  where a.anchorbuyer_gid = '" + anchorbuyer_gid + "' and a.institution_gid='" + values.institution_gid + "' ";

                dt_datatable = objdbconn.GetDataTable(msSQL);

                List<anchorbuyer> contactList = new List<anchorbuyer>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        contactList.Add(new anchorbuyer()
                        {
                            supplier_gid = dr["supplier_gid"].ToString(),
                            supplier_name = dr["supplier_name"].ToString(),
                            amount = dr["amount"].ToString(),
                            anchorbuyer2tag_gid = dr["anchorbuyer2tag_gid"].ToString()

                        });
                    }
                    // Set only when rows exist; otherwise the model's previous list stays.
                    values.anchorbuyer = contactList;
                }

                dt_datatable.Dispose();
                values.status = true;
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********" + "DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                objException.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Lists each institution the anchor buyer is linked to, drawn from both anchor tables,
        /// with the status of each link.
        /// </summary>
        public void DaGetinstitutionlist(string anchorbuyer_gid, MdlAbmDashboard values)
        {



            try
            {
                anchorbuyer_gid = EscapeSql(anchorbuyer_gid);

                //MsSQL for gridvalues
                msSQL = " select b.lgltrade_name,a.status from bsb_mst_tanchorbuyer a left join bsb_mst_tinstitution b on  b.institution_gid=a.institution_gid where a.anchorbuyer_gid='" + anchorbuyer_gid + "'  union all select b.lgltrade_name,a.status from bsb_mst_tanchorbuyerforinstitution a   left join bsb_mst_tinstitution b on b.institution_gid=a.institution_gid  where a.anchorbuyer_gid='" + anchorbuyer_gid + "' order by status desc";

                dt_datatable = objdbconn.GetDataTable(msSQL);

                List<anchorbuyer> contactList = new List<anchorbuyer>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        contactList.Add(new anchorbuyer()
                        {
                            member = dr["lgltrade_name"].ToString(),
                            Status = dr["status"].ToString()


                        });
                    }
                    values.anchorbuyer = contactList;
                }
                dt_datatable.Dispose();

                values.status = true;
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********" + "DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                objException.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Builds the supplier grid for an anchor buyer with no institution filter. A gettype of
        /// "all" lists every tagged supplier and ignores anchorbuyer2tag_gid; any other value, null
        /// included, restricts the grid to that one tag.
        /// </summary>
        public void DaGetSupplierlist(string anchorbuyer2tag_gid, string anchorbuyer_gid, string gettype, MdlAbmDashboard values)
        {
            try
            {
                anchorbuyer2tag_gid = EscapeSql(anchorbuyer2tag_gid);
                anchorbuyer_gid = EscapeSql(anchorbuyer_gid);

                //MsSQL for gridvalues
                msSQL = " SELECT d.buyer_ref_no as supplier_RefNo, a.anchorbuyer_gid,a.lgltrade_name AS anchorbuyer_name,b.supplier_gid,b.supplier_name,COALESCE(b.sub_limit,0) as sublimit,  COALESCE(SUM(c.buyerinvoice_amount),0) AS rasiedinvoiceamout,  COALESCE((b.sub_limit - COALESCE(SUM(c.buyerinvoice_amount),0)),0) AS availablelimit,  COALESCE((select count(*) from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid=b.anchorbuyer2tag_gid),0) as invoicecount FROM bsb_mst_tanchorbuyer a  LEFT JOIN bsb_mst_tanchorbuyer2tagSupplier b ON b.anchorbuyer_gid = a.anchorbuyer_gid   LEFT JOIN abm_trn_tbuyerinvoice c ON c.anchorbuyer2tag_gid = b.anchorbuyer2tag_gid  left join bsb_mst_tbuyer d on d.buyer_gid=b.supplier_gid where a.anchorbuyer_gid = '" + anchorbuyer_gid + "' ";
                if (gettype != "all")
                {
                    // Restricts the grid to the single requested tag.
                    msSQL = msSQL + " and b.anchorbuyer2tag_gid = '" + anchorbuyer2tag_gid + "' ";
                }
                // Groups per supplier under the anchor, giving one row per tagged supplier.
                msSQL = msSQL + " GROUP BY a.anchorbuyer_gid,a.lgltrade_name,b.supplier_gid,b.supplier_name ";

                // Totals are accumulated for every row but published only for a single-tag
                // request.
                double totalutilized = 0;
                double totalavailablelimit = 0;
                double totalsublimit = 0;
                double totalrasiedinvoiceamout = 0;

                dt_datatable = objdbconn.GetDataTable(msSQL);

                List<supplier_list> contactList = new List<supplier_list>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        totalrasiedinvoiceamout = totalrasiedinvoiceamout + double.Parse(dr["rasiedinvoiceamout"].ToString());
                        totalavailablelimit = totalavailablelimit + double.Parse(dr["availablelimit"].ToString());
                        // Utilized is summed from the same raised-invoice column, so it always
                        // equals totalrasiedinvoiceamout.
                        totalutilized = totalutilized + double.Parse(dr["rasiedinvoiceamout"].ToString());
                        totalsublimit = totalsublimit + double.Parse(dr["sublimit"].ToString());
                        contactList.Add(new supplier_list()
                        {
                            supplier_RefNo = dr["supplier_RefNo"].ToString(),
                            supplier_gid = dr["supplier_gid"].ToString(),
                            supplier_name = dr["supplier_name"].ToString(),
                            sublimit = dr["sublimit"].ToString(),
                            invoicecount = dr["invoicecount"].ToString(),
                            rasiedinvoiceamout = dr["rasiedinvoiceamout"].ToString(),
                            availablelimit = dr["availablelimit"].ToString()
                        });
                    }
                    values.supplier_list = contactList;
                    // With no rows, neither the list nor the totals on values are touched.
                    if (gettype != "all")
                    {
                        values.totalutilized = totalutilized.ToString();
                        values.totalavailablelimit = totalavailablelimit.ToString();
                        values.totalsublimit = totalsublimit.ToString();
                        values.totalrasiedinvoiceamout = totalrasiedinvoiceamout.ToString();
                    }
                    else
                    {
                        // For the all-suppliers view the totals are reported as zero.
                        values.totalutilized = "0";
                        values.totalavailablelimit = "0";
                        values.totalsublimit = "0";
                        values.totalrasiedinvoiceamout = "0";
                    }
                }
                dt_datatable.Dispose();
                values.status = true;
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********" + "DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                objException.StackTrace.ToString();
                values.status = false;
            }
        }
        /// <summary>
        /// Returns the stored logo path and file name for the anchor buyer, carried in
        /// supplier_list entries.
        /// </summary>
        public void DaGetAnchorbuyerLogosummary(string anchorbuyer_gid, MdlAbmDashboard values)
        {

            try
            {
                anchorbuyer_gid = EscapeSql(anchorbuyer_gid);

                msSQL = " SELECT a.logo_path,a.logo_name  from bsb_mst_tanchorbuyer a  WHERE a.anchorbuyer_gid = '" + anchorbuyer_gid + "' order by a.anchorbuyer_gid desc ";

                dt_datatable = objdbconn.GetDataTable(msSQL);

                List<supplier_list> contactList = new List<supplier_list>();
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        contactList.Add(new supplier_list()
                        {
                            logo_path = dr["logo_path"].ToString(),
                            logo_name = dr["logo_name"].ToString()
                        });
                    }
                    // Set only when a logo row exists for this anchor buyer.
                    values.supplier_list = contactList;
                }
                values.status = true;
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********" + "DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                objException.StackTrace.ToString();
                values.status = false;
            }
        }
        /// <summary>
        /// Counts the anchor buyer's invoices by status, under the institution whose trade name is
        /// member, for a donut chart.
        /// </summary>
        public void DaDonuChartCount(string anchorbuyer_gid, string member,MdlAbmDashboard values)
        {
            try
            {
                anchorbuyer_gid = EscapeSql(anchorbuyer_gid);

                msSQL = " SELECT institution_gid from bsb_mst_tinstitution where lgltrade_name='"+ EscapeSql(member) +"' ";
                string institution_gid = objdbconn.GetExecuteScalar(msSQL);


                // Four scalar subqueries in one SELECT without a FROM clause, so the result is a
                // single row. Invoices in any other status are not counted. For example, 3
                // Pending, 5 Approved, 1 Rejected and 0 Hold produce one entry holding those four
                // strings.
                msSQL = " SELECT (SELECT COUNT(status) FROM abm_trn_tbuyerinvoice WHERE status = 'Pending'  and anchorbuyer_gid ='" + anchorbuyer_gid + "' and institution_gid='"+ institution_gid + "') AS Pending, (SELECT COUNT(status) FROM abm_trn_tbuyerinvoice WHERE status = 'Approved' and anchorbuyer_gid ='" + anchorbuyer_gid + "' and institution_gid='" + institution_gid + "') AS Approved,  (SELECT COUNT(status) FROM abm_trn_tbuyerinvoice WHERE status = 'Rejected' and anchorbuyer_gid ='" + anchorbuyer_gid + "' and institution_gid='" + institution_gid + "') AS Rejected, (SELECT COUNT(status) FROM abm_trn_tbuyerinvoice WHERE status = 'Hold' and anchorbuyer_gid ='" + anchorbuyer_gid + "' and institution_gid='" + institution_gid + "') AS Hold; ";

                dt_datatable = objdbconn.GetDataTable(msSQL);

                List<donutchart_count> donut = new List<donutchart_count>();
                if (dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        donut.Add(new donutchart_count()
                        {
                            Pending = dr["Pending"].ToString(),
                            Approved = dr["Approved"].ToString(),
                            Rejected = dr["Rejected"].ToString(),
                            Hold = dr["Hold"].ToString()
                            
                        });

                        // Assigned inside the loop; with the single row this sets a one-item list
                        // once.
                        values.donutchart_count = donut;
                    }

                }
                dt_datatable.Dispose();
                values.status = true;
            }
            catch (Exception objException)
            {
                string strline = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********" + "DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + objException.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strline, "ABM");
                objException.StackTrace.ToString();
                values.status = false;
            }

        }



    }
}
