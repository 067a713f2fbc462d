/*
 * Reads and writes anchor-buyer data over ODBC: the buyer's profile with its GST and address
 * records, its tagged suppliers, the invoices raised against each supplier tag, and the documents
 * uploaded for an invoice. Each method builds SQL text in the shared msSQL field, with caller
 * values passed through EscapeSql, runs it through dbconn, and copies the rows onto the model
 * object it was given instead of returning a value. DaAddBuyerinvoice creates an invoice and hands
 * back its new gid. DaAddBuyerinvoiceDocumentUpload attaches files to an invoice by that gid,
 * storing each file in blob storage and recording its relative path, which
 * DaGetBuyerinvoiceDocsummary later returns in encrypted form. loadMenuFromDB separately turns a
 * flat module table into a nested menu of up to four levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Web.Configuration;
using System.Data.Odbc;
using System.Configuration;
using tellera.utilities.Functions;
using tellera.abm.Models;
using tellera.system.Models;

namespace tellera.abm.DataAccess
{
    /// <summary>
    /// One instance holds a single dbconn, cmnfunctions and Fnazurestorage, and its methods share
    /// msSQL, dt_datatable and the reader fields, so two calls running on the same instance at the
    /// same time would overwrite each other's query text and results.
    /// </summary>
    public class DaAbmTrnSupplierSummary
    {
        dbconn objdbconn = new dbconn();
        cmnfunctions objcmnfunctions = new cmnfunctions();
        /// <summary>
        /// Holds the statement built most recently by whichever method ran last; every catch block
        /// writes it into the audit log, so a logged error shows the query that was being built or
        /// run when the exception occurred.
        /// </summary>
        string msSQL = string.Empty;
        private HttpPostedFile httpPostedFile;
        /// <summary>
        /// A reader from GetDataReader is kept here and closed by the method that opened it once
        /// its fields have been copied to the model.
        /// </summary>
        private OdbcDataReader objodbcDataReader, objODBCDatareader;
        private string lsmaster_value, lschecklist_name, lsdocumentgid;
        string menu_ind_up_first = string.Empty;
        string menu_ind_down_first = string.Empty;
        string menu_ind_up_second = string.Empty;
        string menu_ind_down_second = string.Empty;
        private Dictionary<string, object> objGetReaderScalar;
        private string lssalutation_gid, lssalutation_code, msGetGid, msGetCode;
        private DataTable dt_datatable, dt_levelone;
        private int mnResult, mnResult1;
        private string lspath;
        /// <summary>
        /// Used for three jobs here: encrypting stored file paths before they are returned,
        /// checking uploaded files by name and content, and writing the file bytes to the
        /// frpdocument container.
        /// </summary>
        Fnazurestorage objcmnstorage = new Fnazurestorage();
        private String msGetGID;
        /// <summary>
        /// Copies the contact_type of the contact whose contact_gid equals anchorbuyer_gid onto
        /// values, taking the single scalar result of the query; status is set true when the lookup
        /// runs without throwing.
        /// </summary>
        public void Daprofilecheck(MdlAbmTrnSupplierSummary values, string anchorbuyer_gid)
        {
            try
            {
                // EscapeSql doubles quotes and backslashes so the gid stays inside the
                // single-quoted literal it is placed in.
                msSQL = "select contact_type from bsb_mst_tcontact where contact_gid='" + EscapeSql(anchorbuyer_gid) + "'";
                values.contact_type = objdbconn.GetExecuteScalar(msSQL, "", null, null, "Log");
                values.status = true;
            }
            catch (Exception ex)
            {
                // The log line carries the time in the pattern "yyyy - MM - dd HH:mm:ss" (with
                // spaces around the hyphens), the current method's name found by reflection, the
                // SQL text from msSQL and the exception message, and LogForAudit receives it with
                // the ABM tag.
                string strerrlog = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strerrlog, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }

        }


        /// <summary>
        /// Lists the suppliers tagged to one anchor buyer, one entry per tag row, each with its
        /// sub_limit, the trade name of the institution recorded on the tag and the contact
        /// reference number of the supplier.
        /// </summary>
        public void DaSuppliersummary(MdlAbmTrnSupplierSummary objcontact, string anchorbuyer_gid)
        {
            try
            {
                // The LEFT JOINs keep a tag row even when no contact or institution matches; the
                // missing columns come back as DBNull, which ToString turns into an empty string.
                // Grouping by every selected column folds rows that come out identical after the
                // joins into one.
                msSQL = "select d.lgltrade_name, c.contact_ref_no,a.anchorbuyer2tag_gid,a.supplier_gid,a.supplier_name,a.contact_type,a.sub_limit from bsb_mst_tanchorbuyer2tagSupplier a LEFT JOIN bsb_mst_tcontact c ON c.contact_gid = a.supplier_gid LEFT JOIN bsb_mst_tinstitution d ON d.institution_gid = a.institution_gid WHERE a.anchorbuyer_gid = '" + EscapeSql(anchorbuyer_gid) + "' GROUP BY a.anchorbuyer2tag_gid, a.supplier_gid, a.supplier_name, d.lgltrade_name, c.contact_ref_no, a.contact_type, a.sub_limit;";
                double totalinvoiceamount = 0; // Initialize total to zero
                dt_datatable = objdbconn.GetDataTable(msSQL, null, null, "Log");
                List<buyerlist> list = new List<buyerlist>();

                // With no rows the loop is skipped, so buyer_list is still assigned, as an empty
                // list rather than null.
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        list.Add(new buyerlist
                        {
                            institution_name = dr["lgltrade_name"].ToString(),
                            supplier_gid = dr["supplier_gid"].ToString(),
                            supplier_name = dr["supplier_name"].ToString(),
                            contact_type = dr["contact_type"].ToString(),
                            sub_limit = dr["sub_limit"].ToString(),
                            anchorbuyer2tag_gid = dr["anchorbuyer2tag_gid"].ToString(),
                            supplier_refno = dr["contact_ref_no"].ToString(),


                        });

                    }
                }
                objcontact.buyer_list = list;
                dt_datatable.Dispose();
           
            }

            catch (Exception ex)
            {
                string strerrlog = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strerrlog, "ABM");
                ex.StackTrace.ToString();
                objcontact.status = false;
            }
        }

        /// <summary>
        /// Returns the documents uploaded for one invoice, newest upload gid first, but only when
        /// that invoice belongs to anchorbuyer_gid: the subquery limits invoiceapproval_gid to
        /// invoices of that buyer, so a gid belonging to another buyer yields no rows.
        /// </summary>
        public void DaGetBuyerinvoiceDocsummary(contact_list objMdlDoclist, string invoiceapproval_gid, string anchorbuyer_gid)
        {
            try
            {
                // created_by is built as first name, last name, " || " and user code. If the
                // uploader has no matching employee or user row, CONCAT receives NULL and the
                // whole value becomes NULL, which reaches the model as an empty string.
                // created_date is formatted dd-mm-yyyy by the database.
                msSQL = " SELECT a.docupload_name,a.docupload_type,a.file_path,DATE_FORMAT(a.created_date, '%d-%m-%Y') AS created_date,  concat(c.user_firstname,' ',c.user_lastname,' || ',c.user_code) as created_by  from abm_trn_tbuyerinvoicedocument a  left join hrm_mst_temployee b on a.created_by = b.user_gid  left join adm_mst_tuser c on c.user_gid = b.user_gid  WHERE a.invoiceapproval_gid='" + EscapeSql(invoiceapproval_gid) + "' and a.invoiceapproval_gid in (select invoiceapproval_gid from abm_trn_tbuyerinvoice where anchorbuyer_gid='" + EscapeSql(anchorbuyer_gid) + "') order by buyerinvoiceupload_gid desc";
                dt_datatable = objdbconn.GetDataTable(msSQL, null, null, "Log");
                List<document_list> documentlist = new List<document_list>();

                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        documentlist.Add(new document_list
                        {
                            docupload_name = dr["docupload_name"].ToString(),
                            docupload_type = dr["docupload_type"].ToString(),
                            file_path = objcmnstorage.EncryptData(dr["file_path"].ToString()),
                            created_by = dr["created_by"].ToString(),
                            created_date = dr["created_date"].ToString(),


                        });

                    }
                    // document_list is assigned only when rows exist; with none it keeps whatever
                    // the model already held, and status is still set to true.
                    objMdlDoclist.document_list = documentlist;
                }
                objMdlDoclist.status = true;

            }

            catch (Exception ex)
            {
                string strerrlog = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                // This method logs under the BSB tag; the other methods in this class use ABM.
                objdbconn.LogForAudit(strerrlog, "BSB");
                ex.StackTrace.ToString();
                objMdlDoclist.status = false;
            }
        }


        /// <summary>
        /// Fills the header of one supplier tag (amount, institution, supplier, anchor buyer and
        /// sub_limit), then the tag's invoices, and derives how much of the sub_limit remains after
        /// subtracting the sum of those invoice amounts.
        /// </summary>
        public void DaBuyerinvoicesummary(MdlAbmTrnSupplierSummary objcontact, string anchorbuyer2tag_gid, string anchorbuyer_gid)
        {
            try
            {
                // The tag row must match both gids, so a tag belonging to another anchor buyer
                // fills nothing. The institution here is reached through the anchor buyer's
                // institution_gid, whereas DaSuppliersummary uses the institution recorded on the
                // tag row.
                msSQL = " select b.amount,d.lgltrade_name as institution_name,d.institution_gid,a.supplier_gid,a.supplier_name as supplier_name,  b.anchorbuyer_gid,b.lgltrade_name as anchorbuyer_name,a.anchorbuyer2tag_gid,a.sub_limit from bsb_mst_tanchorbuyer2tagSupplier a  left join bsb_mst_tanchorbuyer b on b.anchorbuyer_gid = a.anchorbuyer_gid   left join bsb_mst_tsupplier c on c.supplier_gid = a.supplier_gid   left join bsb_mst_tinstitution d on d.institution_gid = b.institution_gid   WHERE a.anchorbuyer2tag_gid='" + EscapeSql(anchorbuyer2tag_gid) + "' and a.anchorbuyer_gid='" + EscapeSql(anchorbuyer_gid) + "'";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, "", null, null, "Log");

                // When no row matches, every header field, sub_limit included, keeps its previous
                // value, and that sub_limit is what the available amount below is computed from.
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
                // The reader is closed before the invoice query is issued on the same dbconn.
                objODBCDatareader.Close();

                // There is no filter on approval_status, so every invoice of the tag counts toward
                // the total below, whatever its status. Dates come back formatted dd-mm-yyyy.
                msSQL = "select approval_status,invoiceapproval_gid,anchorbuyer2tag_gid,buyerinvoice_refno,buyerinvoice_amount,DATE_FORMAT(buyerinvoice_date, '%d-%m-%Y') AS buyerinvoice_date from abm_trn_tbuyerinvoice where anchorbuyer2tag_gid='" + EscapeSql(anchorbuyer2tag_gid) + "' and anchorbuyer_gid='" + EscapeSql(anchorbuyer_gid) + "' order by invoiceapproval_gid desc";
                double totalinvoiceamount = 0; // Initialize total to zero
                dt_datatable = objdbconn.GetDataTable(msSQL, null, null, "Log");
                List<buyerinvoicelist> list = new List<buyerinvoicelist>();

                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        string invoiceAmount = dr["buyerinvoice_amount"].ToString();
                        // double.Parse throws on an empty or non-numeric amount; one such row
                        // sends the method straight to the catch, so the total, available amount
                        // and invoice list are not assigned and status becomes false.
                        totalinvoiceamount += double.Parse(invoiceAmount); // Add the current amount to the total
                        list.Add(new buyerinvoicelist
                        {
                            anchorbuyer2tag_gid = dr["anchorbuyer2tag_gid"].ToString(),
                            buyerinvoice_gid = dr["invoiceapproval_gid"].ToString(),
                            approval_status = dr["approval_status"].ToString(),
                            buyerinvoice_refno = dr["buyerinvoice_refno"].ToString(),
                            buyerinvoice_amount = dr["buyerinvoice_amount"].ToString(),
                            buyerinvoice_date = dr["buyerinvoice_date"].ToString()
                        });
                    }
                }
                objcontact.totalinvoiceamount = totalinvoiceamount.ToString();
                // Example: sub_limit "500000" with invoices of 120000 and 80000 gives
                // totalinvoiceamount "200000" and available_amount "300000". With no invoices,
                // sub_limit is copied as text without parsing, so in that case an empty or
                // non-numeric limit passes through unchanged instead of throwing.
                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    objcontact.available_amount = (double.Parse(objcontact.sub_limit) - totalinvoiceamount).ToString();
                }
                else
                {
                    objcontact.available_amount = objcontact.sub_limit;
                }

                objcontact.buyerinvoicelist = list;
                dt_datatable.Dispose();
            }

            catch (Exception ex)
            {
                string strerrlog = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strerrlog, "ABM");
                ex.StackTrace.ToString();
                objcontact.status = false;
            }
        }


        /// <summary>
        /// Lists every invoice of the anchor buyer across all its supplier tags, highest
        /// invoiceapproval_gid first, taking supplier and institution names from columns stored on
        /// the invoice row itself rather than joining the master tables.
        /// </summary>
        public void DaBuyerinvoice(string anchorbuyer_gid, MdlAbmTrnSupplierSummary objcontact)
        {
            try
            {
                // The CASE turns disbursementflag 'y' into "Yes" and any other value, NULL
                // included, into "No"; the invoice date is formatted dd-mm-yyyy.
                msSQL = " select invoiceapproval_gid,buyerinvoice_refno,institution_name,status, CASE WHEN disbursementflag = 'y' THEN 'Yes'ELSE 'No'END AS disbursementflag,DATE_FORMAT(buyerinvoice_date, '%d-%m-%Y') AS buyerinvoice_date, buyerinvoice_amount, supplier_name, status from abm_trn_tbuyerinvoice   where anchorbuyer_gid ='" + EscapeSql(anchorbuyer_gid) + "'order by  invoiceapproval_gid desc";
                dt_datatable = objdbconn.GetDataTable(msSQL, null, null, "Log");
                List<buyerinvoicelist> list = new List<buyerinvoicelist>();

                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        list.Add(new buyerinvoicelist
                        {
                            invoiceapproval_gid = dr["invoiceapproval_gid"].ToString(),
                            supplier_name = dr["supplier_name"].ToString(),
                            institution_name = dr["institution_name"].ToString(),
                            Status = dr["status"].ToString(),
                            buyerinvoice_amount = dr["buyerinvoice_amount"].ToString(),
                            buyerinvoice_date = dr["buyerinvoice_date"].ToString(),
                            buyerinvoice_refno = dr["buyerinvoice_refno"].ToString(),
                            disbursementflag = dr["disbursementflag"].ToString(),
                        });

                    }
                }
                objcontact.buyerinvoicelist = list;
                dt_datatable.Dispose();
            }

            catch (Exception ex)
            {
                string strerrlog = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strerrlog, "ABM");
                ex.StackTrace.ToString();
                objcontact.status = false;
            }
        }

        /// <summary>
        /// Copies the legal trade name of the anchor buyer into values.lgltrade_name; when no buyer
        /// matches, the field keeps its previous value.
        /// </summary>
        public void DaGetEmployeename(string anchorbuyer_gid, MdlAbmTrnSupplierSummary values)
        {
            result objResult = new result();
            try
            {
                msSQL = "select lgltrade_name from bsb_mst_tanchorbuyer where anchorbuyer_gid ='" + EscapeSql(anchorbuyer_gid) + "'";
                dt_datatable = objdbconn.GetDataTable(msSQL, null, null, "Log");
                // The name is read from this reader, which is closed right after the copy.
                objodbcDataReader = objdbconn.GetDataReader(msSQL, "", null, null, "Log");
                if (objodbcDataReader.HasRows)
                {
                    values.lgltrade_name = objodbcDataReader["lgltrade_name"].ToString();

                }
                objodbcDataReader.Close();
                objResult.status = true;

            }
            catch (Exception ex)
            {
                string strerrlog = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strerrlog, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }

        /// <summary>
        /// Stores each file posted with the request under a newly generated UPFL gid plus its
        /// lower-cased extension, writes it to the frpdocument blob container and passes it to
        /// cmnfunctions.uploadFile, then inserts one abm_trn_tbuyerinvoicedocument row per file
        /// that links it to the invoice and supplier tag named in the form. The outcome is reported
        /// through objResult.
        /// </summary>
        public void DaAddBuyerinvoiceDocumentUpload(HttpRequest httpRequest, string user_gid, result objResult)
        {
            HttpFileCollection httpFileCollection;
            MemoryStream project_stream = new MemoryStream();
            String code = string.Empty;
            // The form fields anchorbuyer2tag_gid and buyerinvoice_gid identify the tag and
            // invoice; buyerinvoice_gid carries the invoiceapproval_gid that DaAddBuyerinvoice
            // returns.
            string anchorbuyer2tag_gid = httpRequest.Form["anchorbuyer2tag_gid"];
            string invoiceapproval_gid = httpRequest.Form["buyerinvoice_gid"];
            // filelist carries one document name per posted file, separated by '+'; the file at
            // index i takes lsfilelists[i], so the list needs at least as many entries as there
            // are files, or the indexing throws inside the loop and the catch sets status false. A
            // missing filelist throws here, outside the try block.
            string lsfilelist = httpRequest.Form["filelist"];
            string[] lsfilelists = lsfilelist.Split('+');
            string path = lspath;


            // The company code comes from the first row this unfiltered query returns. This query
            // and the directory creation below run before the try block, so their exceptions reach
            // the caller instead of being logged.
            msSQL = " SELECT a.company_code FROM adm_mst_tcompany a ";

            code = objdbconn.GetExecuteScalar(msSQL, "", null, null, "Log");

            // Folder layout: the file_path app setting, then /frpdocument/, the company code,
            // /BSB/BuyerInvoice/, the year and the month; the month is not zero-padded, so March
            // gives 3.
            path = System.Configuration.ConfigurationManager.AppSettings["file_path"] + "/frpdocument/" + code + "/BSB/BuyerInvoice/" + DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/";

            if (!(Directory.Exists(path)))
                Directory.CreateDirectory(path);

            try
            {
                if (httpRequest.Files.Count > 0)
                {
                    string lsupload_project = string.Empty;

                    httpFileCollection = httpRequest.Files;

                    for (int i = 0; i < httpFileCollection.Count; i++)
                    {
                        // Each stored file is named by a fresh UPFL gid, so the client's file name
                        // never becomes part of the storage path; only its extension is kept.
                        string fileGUID = objcmnfunctions.GetMasterGID("UPFL");
                        httpPostedFile = httpFileCollection[i];
                        string orgfilename = httpPostedFile.FileName;
                        string filename = fileGUID;
                        // The project_flag form field tells the name check which file types to
                        // accept; a missing field makes ToString throw, which the catch turns into
                        // status false.
                        string filetype = httpRequest.Form["project_flag"].ToString();
                        // orgfilename now holds only the lower-cased extension, so "Scan.PDF"
                        // gives ".pdf" and filename becomes the gid followed by ".pdf".
                        orgfilename = Path.GetExtension(orgfilename).ToLower();
                        filename += orgfilename;
                        var stream = httpPostedFile.InputStream;
                        MemoryStream project_stream1 = new MemoryStream();
                        // The stream is copied into memory so the same bytes can be checked for
                        // executable content and then handed to the upload.
                        stream.CopyTo(project_stream1);

                        var project_bytesdata = project_stream1.ToArray();

                        //if invalid input founds it will not allow to upload into the server
                        if (!objcmnstorage.CheckIsValidfilename(orgfilename, filetype) || objcmnstorage.CheckIsExecutable(project_bytesdata))
                        {
                            objResult.status = false;
                            objResult.message = "File format is not supported";
                            return;
                        }

                        // The blob name inside the frpdocument container repeats the folder
                        // layout, so the file_path stored below, "frpdocument/" followed by that
                        // blob name, names the same object.
                        bool statusupload = objcmnstorage.UploadStream("frpdocument", (code + "/" + "BSB/BuyerInvoice" + "/" + DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/" + fileGUID + orgfilename), project_stream1);
                        project_stream1.Close();

                        // lspath is an instance field, so it keeps this local folder after the
                        // call returns.
                        lspath = System.Configuration.ConfigurationManager.AppSettings["file_path"] + "/frpdocument/" + code + "/BSB/BuyerInvoice/" + DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/";
                        objcmnfunctions.uploadFile(lspath, filename);
                        // path is reassigned to the relative form, without the configured prefix,
                        // and that form is what gets stored.
                        path = ("frpdocument/" + code + "/BSB/BuyerInvoice" + "/" + DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/");
                        msGetGid = objcmnfunctions.GetMasterGID("BINU");
                        // The value order follows the column list: docupload_type receives the
                        // posted file's original name, docupload_name the matching filelist entry,
                        // file_path the relative path with the generated name, and created_date
                        // the date only, without the time.
                        msSQL = " insert into abm_trn_tbuyerinvoicedocument( " +
                       				" buyerinvoiceupload_gid, " +
                       				" fileupload_gid , " +
                       				" invoiceapproval_gid , " +
                       				" anchorbuyer2tag_gid , " +
                       				" docupload_type , " +
                       				" docupload_name , " +
                       				" file_path, " +
                                    " created_by, " +
                                    " created_date " +
                                " )" +
                                 "values(" +
                                        "'" + msGetGid + "'," +
                                        "'" + fileGUID + "'," +
                                        "'" + EscapeSql(invoiceapproval_gid) + "'," +
                                        "'" + EscapeSql(anchorbuyer2tag_gid) + "'," +
                                        "'" + EscapeSql(httpPostedFile.FileName) + "'," +
                                        "'" + EscapeSql(lsfilelists[i]) + "'," +
                                        "'" + EscapeSql(path + fileGUID + orgfilename) + "'," +
                                        "'" + EscapeSql(user_gid) + "'," +
                                        "'" + DateTime.Now.ToString("yyyy-MM-dd") + "')";
                        // mnResult is overwritten on every pass, so after the loop it holds only
                        // the count from the last insert.
                        mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, null, null, "Log");

                    }
                    // The message therefore depends only on the last file's insert. When the
                    // request has no files, this block is skipped and objResult is left as the
                    // caller passed it.
                    if (mnResult != 0)
                    {
                        objResult.status = true;
                        objResult.message = "Invoice Uploaded Successfully";
                    }
                    else
                    {
                        objResult.status = false;
                        objResult.message = "Error Occured While Uploading the document";
                    }
                }
            }
            catch (Exception ex)
            {
                string strerrlog = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strerrlog, "ABM");
                ex.StackTrace.ToString();
                objResult.status = false;
            }
        }

        /// <summary>
        /// Inserts one invoice row under a new BYIN gid and, when the statement runs without
        /// throwing, returns that gid in values.message.
        /// </summary>
        public void DaAddBuyerinvoice(contact values, string user_gid)
        {
            try
            {
                msGetGID = objcmnfunctions.GetMasterGID("BYIN");
                // Thousands separators are stripped before the amount is stored, so "1,25,000.50"
                // becomes "125000.50"; a null invoice_amount throws here and ends in the catch.
                string lsinvoiceamount = values.invoice_amount.Replace(",", "");
                msSQL = "insert into abm_trn_tbuyerinvoice( " +
			                "    invoiceapproval_gid, " +
			                "    anchorbuyer_gid, " +
                            "    buyerinvoice_refno, " +
                            "    anchorbuyer2tag_gid, " +
                            "    buyerinvoice_amount, " +
                            "    buyerinvoice_date, " +
                            "     approval_status, ";
                // The approval date column is added only when approval_status is exactly
                // "Approved", a case-sensitive match. The value list below branches on the same
                // test, and the two must stay in step or the column and value counts differ and
                // the insert fails.
                if (values.approval_status == "Approved")
                {
                    msSQL += "      anchorbuyerapproval_date, ";
                }
                // invoice_date must be written day-month-year with hyphens, matching the
                // '%d-%m-%Y' pattern given to STR_TO_DATE, which is also the format the read
                // methods return.
                msSQL = msSQL +
                        		" created_by, " +
                                "created_date) " +
                                " values(" +
                                "'" + msGetGID + "'," +
                                "'" + EscapeSql(user_gid) + "'," +
                                 "'" + EscapeSql(values.invoiceref_no) + "'," +
                                 "'" + EscapeSql(values.anchorbuyer2tag_gid) + "'," +
                                 "'" + EscapeSql(lsinvoiceamount) + "'," +
                                 "STR_TO_DATE('" + EscapeSql(values.invoice_date) + "', '%d-%m-%Y'), '" + EscapeSql(values.approval_status) + "',";
                if (values.approval_status == "Approved")
                {
                    // The approval time and created_date both come from the server's local clock,
                    // formatted as MySQL datetime text.
                    msSQL += "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',";
                }
                msSQL = msSQL +
                                 " '" + EscapeSql(user_gid) + "', " +
                                 "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";

                mnResult = objdbconn.ExecuteNonQuerySQL(msSQL, null, null, "Log");
                values.status = true;
                values.message = msGetGID;
            }
            catch (Exception ex)
            {
                string strerrlog = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strerrlog, "ABM");
                ex.StackTrace.ToString();
                values.status = false;
            }
        }


        /// <summary>
        /// Fills the anchor buyer's profile from three queries run in turn: the buyer's own row,
        /// its GST registrations and its addresses, each copied onto objcontact.
        /// </summary>
        public void Daprofileview(contact_list objcontact, string anchorbuyer_gid)
        {
            try
            {
                msSQL = "select corporate_pan_no,udayam_reg_no,anchorbuyer_code,lgltrade_name,cin,contact_person_name,mobile_no,amount FROM bsb_mst_tanchorbuyer where anchorbuyer_gid='" + EscapeSql(anchorbuyer_gid) + "'";
                objODBCDatareader = objdbconn.GetDataReader(msSQL, "", null, null, "Log");

                // When no buyer row matches, the profile fields keep their previous values, but
                // the GST and address queries still run and their lists are still assigned.
                if (objODBCDatareader.HasRows)
                {
                    objcontact.anchorbuyer_code = objODBCDatareader["anchorbuyer_code"].ToString();
                    objcontact.lgltrade_name = objODBCDatareader["lgltrade_name"].ToString();
                    objcontact.corporate_pan_no = objODBCDatareader["corporate_pan_no"].ToString();
                    objcontact.contact_person_name = objODBCDatareader["contact_person_name"].ToString();
                    objcontact.cin = objODBCDatareader["cin"].ToString();
                    objcontact.amount = objODBCDatareader["amount"].ToString();
                    objcontact.mobile_no = objODBCDatareader["mobile_no"].ToString();
                    objcontact.udayam_reg_no = objODBCDatareader["udayam_reg_no"].ToString();
                }

                objODBCDatareader.Close();

                msSQL = "select anchorbuyer_gid,anchorbuyer2gst_gid,gst_location,gst_no,gst_state_code,gst_state from bsb_mst_tanchorbuyer2gst where anchorbuyer_gid='" + EscapeSql(anchorbuyer_gid) + "'";
                dt_datatable = objdbconn.GetDataTable(msSQL, null, null, "Log");
                List<gst> list = new List<gst>();

                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        list.Add(new gst
                        {
                            anchorbuyer2gst_gid = dr["anchorbuyer2gst_gid"].ToString(),
                            anchorbuyer_gid = dr["anchorbuyer_gid"].ToString(),
                            gst_location = dr["gst_location"].ToString(),
                            gst_no = dr["gst_no"].ToString(),
                            gst_state_code = dr["gst_state_code"].ToString(),
                            gst_state = dr["gst_state"].ToString()
                        });

                    }
                }
                // gst_list is assigned even when empty, so callers get an empty list rather than
                // null.
                objcontact.gst_list = list;
                dt_datatable.Dispose();

                msSQL = "select anchorbuyer2address_gid,address_type,address1, address2,city,state,postal_code,country_name,Taluk,LandMark,District,latitude,longitude,primary_status from bsb_mst_tanchorbuyer2address where anchorbuyer_gid='" + EscapeSql(anchorbuyer_gid) + "'";
                dt_datatable = objdbconn.GetDataTable(msSQL, null, null, "Log");
                List<address> lists = new List<address>();

                if (dt_datatable != null && dt_datatable.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt_datatable.Rows)
                    {
                        // The model property addresstype receives the address_type column; the
                        // other properties take the column names unchanged.
                        lists.Add(new address
                        {
                            anchorbuyer2address_gid = dr["anchorbuyer2address_gid"].ToString(),
                            addresstype = dr["address_type"].ToString(),
                            address1 = dr["address1"].ToString(),
                            address2 = dr["address2"].ToString(),
                            city = dr["city"].ToString(),
                            state = dr["state"].ToString(),
                            postal_code = dr["postal_code"].ToString(),
                            country_name = dr["country_name"].ToString(),
                            Taluk = dr["Taluk"].ToString(),
                            LandMark = dr["LandMark"].ToString(),
                            District = dr["District"].ToString(),
                            latitude = dr["latitude"].ToString(),
                            longitude = dr["longitude"].ToString(),
                            primary_status = dr["primary_status"].ToString(),
                        });


                    }
                }
                objcontact.address_list = lists;
                dt_datatable.Dispose();

            }

            catch (Exception ex)
            {
                string strerrlog = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                objdbconn.LogForAudit(strerrlog, "ABM");
                ex.StackTrace.ToString();
                objcontact.status = false;
            }
        }


        /// <summary>
        /// Builds the navigation menu from every row of adm_mst_tanchorbuyermodule: level-1 rows
        /// become top entries, and each row of levels 2, 3 and 4 is placed under the entry whose
        /// module_gid equals its module_gid_parent. menu_level is compared as the text "1" to "4".
        /// </summary>
        public void loadMenuFromDB(String user_gid, menu_response values)
        {
            DataTable dt_levelone = new DataTable();
            List<sys_menu> sysmenu = new List<sys_menu>();
            List<mdlMenuData> leveloneMenu = new List<mdlMenuData>();

            msSQL = " SELECT module_gid, module_name, sref,"
               + " menu_level, module_gid_parent, display_order "
               + "  FROM adm_mst_tanchorbuyermodule ";

            dt_levelone = objdbconn.GetDataTable(msSQL, null, null, "Log");

            if (dt_levelone != null)
            {
                // The table is converted once into a list so the nested loops below filter in
                // memory instead of querying once per level.
                leveloneMenu = cmnfunctions.ConvertDataTable<mdlMenuData>(dt_levelone);
                try
                {
                    // Level-1 entries keep the order the table returned them in; only the lower
                    // levels are sorted by display_order.
                    List<mdlMenuData> dtl1Menu = leveloneMenu.Where(a => a.menu_level == "1").ToList();
                    if (dtl1Menu.Count != 0)
                    {
                        foreach (mdlMenuData dtlevelone in dtl1Menu)
                        {
                            // Sorting before GroupBy preserves display order, because GroupBy
                            // emits groups in the order their keys first appear. group.First()
                            // keeps the first row after sorting, so two rows with module_gid M and
                            // display_order 2 and 5 become one entry built from the row with order
                            // 2.
                            List<mdlMenuData> dtl2Menu = leveloneMenu.Where(a => a.menu_level == "2" && a.module_gid_parent == dtlevelone.module_gid).OrderBy(a => a.display_order).GroupBy(a => a.module_gid).Select(group => new mdlMenuData
                            {
                                module_gid = group.Key,
                                module_name = group.First().module_name,
                                sref = group.First().sref,
                                menu_level = group.First().menu_level,
                                module_gid_parent = group.First().module_gid_parent,
                                display_order = group.First().display_order
                            }).ToList();
                            List<sys_submenu> sub2submenu = new List<sys_submenu>();

                            if (dtl2Menu != null)
                            {
                                foreach (mdlMenuData dtleveltwo1 in dtl2Menu)
                                {
                                    var dtl3Menu = leveloneMenu.Where(a => a.menu_level == "3" && a.module_gid_parent == dtleveltwo1.module_gid).OrderBy(a => a.display_order).GroupBy(a => a.module_gid).Select(group => new mdlMenuData
                                    {
                                        module_gid = group.Key,
                                        module_name = group.First().module_name,
                                        sref = group.First().sref,
                                        menu_level = group.First().menu_level,
                                        module_gid_parent = group.First().module_gid_parent,
                                        display_order = group.First().display_order
                                    }).ToList();

                                    List<sys_sub1menu> submenu = new List<sys_sub1menu>();

                                    if (dtl3Menu != null)
                                    {
                                        foreach (mdlMenuData dtlevelthree in dtl3Menu)
                                        {
                                            // Level 4 is grouped by module_gid but then flattened
                                            // with SelectMany, so duplicate rows at this level all
                                            // appear, unlike levels 2 and 3.
                                            var dtl4Menu = leveloneMenu.Where(a => a.menu_level == "4" && a.module_gid_parent == dtlevelthree.module_gid).OrderBy(a => a.display_order).GroupBy(a => a.module_gid).ToList();

                                            List<sys_sub2menu> sub2menu = new List<sys_sub2menu>();

                                            if (dtl4Menu != null)
                                            {
                                                menu_ind_up_second = "fa fa-angle-up";
                                                menu_ind_down_second = "fa fa-angle-down";
                                                sub2menu = dtl4Menu.SelectMany(group => group).Select(row => new sys_sub2menu { text = row.module_name, sref = row.sref }).ToList();
                                            }

                                            submenu.Add(new sys_sub1menu { text = dtlevelthree.module_name, sref = dtlevelthree.sref, sub2menu = sub2menu });


                                        }
                                        
                                    }
                                    sub2submenu.Add(new sys_submenu { text = dtleveltwo1.module_name, sref = dtleveltwo1.sref, sub1menu = submenu });
                                }
                            }
                            else
                            {
                                menu_ind_up_first = "";
                                menu_ind_down_first = "";
                            }

                            // The top entry's indicator fields take menu_ind_up_first and
                            // menu_ind_down_first, which start empty and are only ever set to
                            // empty in this method; the label is fixed as "label label-success".
                            sysmenu.Add(new sys_menu { text = dtlevelone.module_name, sref = dtlevelone.sref, menu_indication = (menu_ind_up_first), menu_indication1 = (menu_ind_down_first), label = "label label-success", submenu = sub2submenu });
                            // menu_list is given the same growing list on every pass, so after the
                            // loop it holds all top entries; with no level-1 rows it is never
                            // assigned.
                            values.menu_list = sysmenu;
                        }

                    }

                }
                catch (Exception ex)
                {
                    string strerrlog = "*******Date*****" + DateTime.Now.ToString("yyyy - MM - dd HH:mm:ss") + " ***********DataAccess: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " *********** ******** " + msSQL + " ******** " + ex.Message.ToString() + " ***********";
                    objdbconn.LogForAudit(strerrlog, "ABM");
                    ex.StackTrace.ToString();
                    values.status = false;
                }
                finally
                {
                }
                dt_levelone.Dispose();
                values.status = true;
            }
            else
            {
                // A null table leaves values.status untouched and sets only the message.
                values.message = "No data Found";
                dt_levelone.Dispose();
            }
        }

        /// <summary>
        /// Doubles each backslash and single quote so a value can sit inside a single-quoted MySQL
        /// literal: a'b\c becomes a''b\\c. Null is returned as null, which string concatenation
        /// turns into an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return value;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
