/*
 * Holds the data a dashboard is filled from: headline totals, limit figures, status counts, and
 * row lists of anchor buyers and suppliers. Every type here derives from result in
 * tellera.system.Models. All figures, including amounts and counts, are strings, so any sum,
 * comparison or sort has to parse them first. A property that is never set stays null, and neither
 * list is created here, so a caller must assign a list before adding rows to it.
 */
using tellera.system.Models;
using System.Collections.Generic;
using System.Web;


namespace tellera.abm.Models
{
    public class MdlAbmDashboard : result
    {
      
        /// <summary>
        /// The property has the same name as the anchorbuyer class, but the generic argument still
        /// refers to that class.
        /// </summary>
        public List<anchorbuyer> anchorbuyer { get; set; }
        public List<donutchart_count> donutchart_count { get; set; }
        public string institution_gid { get; set; }
        public string anchorbuyer_gid { get; set; }
        public string supplier_gid { get; set; }
        
        public string totalavailablelimit { get; set; }
        public string totalutilized { get; set; }
        public string totalsublimit { get; set; }
        
        public string suppliercount { get; set; }
        public string amount { get; set; }
        public string invoicecount { get; set; }
        public string utilizedamount { get; set; }
        public string availablelimit { get; set; }
        public string sanctionlimit { get; set; }

        /// <summary>
        /// These four institution status counts are stored as flat strings, and donutchart_count
        /// carries the same four statuses as a row type. Filling one shape does not fill the other.
        /// </summary>
        public string inspending { get; set; }
        public string insApproved { get; set; }
        public string insHold { get; set; }
        public string insRejected { get; set; }

        /// <summary>
        /// Only two anchor statuses exist here, approved and pending, with no hold or rejected
        /// counterpart.
        /// </summary>
        public string ancApproved { get; set; }
        public string ancpending { get; set; }
        public string totaldisbursementamount { get; set; }
        public string totalrepaymentamount { get; set; }
        public string sub_limit { get; set; }
        public string available_amount { get; set; }
        
      
        public string totalrasiedinvoiceamout { get; set; }
        public List<supplier_list> supplier_list { get; set; }
       


    }
    /// <summary>
    /// One supplier row. Its limits and its raised invoice amount are text, so ordering them as
    /// strings puts "9" after "10" unless they are parsed first.
    /// </summary>
    public class supplier_list : result
    {
        public string supplier_gid { get; set; }
        public string supplier_RefNo { get; set; }
        public string supplier_name { get; set; }
        public string sublimit { get; set; }
        public string invoicecount { get; set; }
        public string rasiedinvoiceamout { get; set; }
        public string availablelimit { get; set; }
        public string logo_path { get; set; }
        public string logo_name { get; set; }
        
    }


    /// <summary>
    /// One row that mixes buyer, supplier and tag identifiers with disbursement, repayment and
    /// limit figures. The dashboard's anchorbuyer list is made of these rows.
    /// </summary>
    public class anchorbuyer : result
    {
        public string Status { get; set; }
        public string institution_gid { get; set; }
        public string lgltrade_name { get; set; }
        public string disbursementamount { get; set; }
        public string repaymentamount { get; set; }
        public string member { get; set; }
        public string supplier_gid { get; set; }
        public string supplier_name { get; set; }
        public string amount { get; set; }
        public string logo_path { get; set; }
        public string buyer_name { get; set; }
        public string anchorbuyer2tag_gid { get; set; }
        public string anchorbuyer_gid { get; set; }
        public string invoicecount { get; set; }
        public string rasiedinvoiceamount { get; set; }
        public string sub_limit { get; set; }
        public string availableamount { get; set; }
        public string buyerinvoice_refno { get; set; }
        public string totalsublimit { get; set; }


    }
    /// <summary>
    /// Holds the four status counts as named strings, such as Pending = "3".
    /// </summary>
    public class donutchart_count : result
    {
        public string Pending { get; set; }
        public string Approved { get; set; }
        public string Hold { get; set; }
        public string Rejected { get; set; }
    }

    /// <summary>
    /// Repeats six summary properties of MdlAbmDashboard, suppliercount through sanctionlimit,
    /// without its lists or status counts. A value set on one class is not copied to the other.
    /// </summary>
    public class AbmDashboard : result
    {

        public string suppliercount { get; set; }
        public string amount { get; set; }
        public string invoicecount { get; set; }
        public string utilizedamount { get; set; }
        public string availablelimit { get; set; }
        public string sanctionlimit { get; set; }
     



    }
        
}
