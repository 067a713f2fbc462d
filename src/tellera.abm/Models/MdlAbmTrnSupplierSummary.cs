/*
 * Models a supplier summary. One object carries the fields of a single buyer invoice and a
 * supplier's totals, together with three row lists for buyers, buyer invoices and uploaded invoice
 * documents. Most classes derive from result in tellera.system.Models, but buyerinvoicelist does
 * not. That class and both document classes start every string as string.Empty, while the other
 * classes leave unset strings null. Amounts, dates and counts are strings throughout, so anything
 * that adds, compares or sorts them has to parse them first.
 */
using tellera.system.Models;
using System.Collections.Generic;
using System.Web;

namespace tellera.abm.Models
{
    public class MdlAbmTrnSupplierSummary : result
    {
        public string rdbinterchangeability { get; set; }
        public string termsofdelivery { get; set; }
        public string dispatched { get; set; }
        public string destination { get; set; }
        public string available_anchor { get; set; }
        public string created_date { get; set; }
        public string lgltrade_name { get; set; }
        public string totalinvoiceamount { get; set; }
        public string totalsublimit { get; set; }
        public string sub_limit { get; set; }
        public string available_amount { get; set; }
        /// <summary>
        /// These lists are null until assigned. The buyerinvoicelist property shares its name with
        /// its element type, which still resolves to the class.
        /// </summary>
        public List<buyerlist> buyer_list { get; set; }
        public List<documentinvoice_list> documentinvoice_list { get; set; }
        public List<buyerinvoicelist> buyerinvoicelist { get; set; }
        
        public string amount { get; set; }
        public string institution_name { get; set; }
        public string institution_gid { get; set; }
        public string supplier_gid { get; set; }
        public string supplier_name { get; set; }
        public string anchorbuyer2tag_gid { get; set; }
        public string anchorbuyer_name { get; set; }
        public string anchorbuyer_gid { get; set; }
        /// <summary>
        /// The same invoice fields appear at the top level for a single invoice and again in each
        /// buyerinvoicelist row. Setting one does not fill the other.
        /// </summary>
        public string buyerinvoice_refno { get; set; }
        public string approval_status { get; set; }
        public string invoiceapproval_gid { get; set; }
        public string Status { get; set; }
        public string contact_type { get; set; }
        public string buyerinvoice_date { get; set; }
        public string buyerinvoice_amount { get; set; }


    }
    /// <summary>
    /// One buyer row. invoice_count and inprogress_count are strings, so a plain string comparison
    /// ranks "10" below "9".
    /// </summary>
    public class buyerlist : result
    {
       
        public string institution_name { get; set; }
        public string totalinvoiceamount { get; set; }
        public string contact_type { get; set; }
        public string supplier_gid { get; set; }
        public string invoice_count { get; set; }
        public string buyerinvoice_date { get; set; }
        public string supplier_refno { get; set; }
        public string inprogress_count { get; set; }
        public string buyerinvoice_gid { get; set; }
        public string anchorbuyer2tag_gid { get; set; }
        public string sub_limit { get; set; }
        public string buyerinvoice_amount { get; set; }
        public string buyerinvoice_refno { get; set; }
        public string supplier_name { get; set; }
    }


    /// <summary>
    /// This class does not derive from result, so it carries none of result's members. Every field
    /// starts as string.Empty, so a row that is created but never filled reads "" everywhere, and a
    /// null test on its fields never matches.
    /// </summary>
    public class buyerinvoicelist
    {
        /// <summary>
        /// The supplier-side invoice fields are kept beside the buyer-side ones, linked through
        /// anchorsupplier2tag_gid and anchorbuyer2tag_gid.
        /// </summary>
        public string supplierinvoice_amount { get; set; } = string.Empty;
        public string supplierinvoice_date { get; set; } = string.Empty;
        public string supplierinvoice_refno { get; set; } = string.Empty;
        public string supplierinvoice_gid { get; set; } = string.Empty;
        public string anchorsupplier2tag_gid { get; set; } = string.Empty;
        public string anchorbuyer2tag_gid { get; set; } = string.Empty;

        public string supplier_gid { get; set; } = string.Empty;
        public string buyerinvoice_refno { get; set; } = string.Empty;
        public string buyerinvoice_amount { get; set; } = string.Empty;
        public string approval_status { get; set; } = string.Empty;
        public string supplier_name { get; set; } = string.Empty;

        public string buyerinvoice_date { get; set; } = string.Empty;
        public string buyerinvoice_gid { get; set; } = string.Empty;
        public string invoiceapproval_gid { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public string institution_name { get; set; } = string.Empty;
        /// <summary>
        /// This flag is a string, so a check on it compares text, not a boolean.
        /// </summary>
        public string disbursementflag{ get; set; } = string.Empty;




    }
        /// <summary>
        /// Has the same six fields as documentinvoice_list, which adds only buyerinvoiceupload_gid.
        /// The summary holds lists only of documentinvoice_list.
        /// </summary>
        public class document_list : result
    {
        
            public string anchorsupplier2taggid { get; set; }=string.Empty;
            public string docupload_name { get; set; } = string.Empty;
            public string file_path { get; set; } = string.Empty;
            public string created_by { get; set; } = string.Empty;
            public string docupload_type { get; set; } = string.Empty;
            public string created_date { get; set; } = string.Empty;
        

    }
    public class documentinvoice_list : result
    {

        public string anchorsupplier2taggid { get; set; } = string.Empty;
        public string docupload_name { get; set; } = string.Empty;
        public string file_path { get; set; } = string.Empty;
        public string created_by { get; set; } = string.Empty;
        public string docupload_type { get; set; } = string.Empty;
        public string created_date { get; set; } = string.Empty;
        /// <summary>
        /// Holds the gid of the upload for each document row, and it starts as string.Empty when
        /// not set.
        /// </summary>
        public string buyerinvoiceupload_gid { get; set; } = string.Empty;
    }
}
