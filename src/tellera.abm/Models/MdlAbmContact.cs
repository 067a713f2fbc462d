/*
 * Shapes contact data as a response object: contact inherits status and message from result and
 * adds invoice, institution, supplier and anchor buyer fields, along with nested lists of gst
 * entries and address entries. Every value is a plain string, so amounts, dates and flags arrive
 * unparsed and no checks are made here.
 */
using tellera.system.Models;
using System.Collections.Generic;

namespace tellera.abm.Models
{
    /// <summary>
    /// Because it extends result, a single contact object serves as both the payload and the
    /// success flag with its message.
    /// </summary>
    public class contact : result
    {
        /// <summary>
        /// Amount and date are held as text, so a caller must parse them before any arithmetic or
        /// comparison.
        /// </summary>
        public string invoice_amount { get; set; }
        public string invoiceref_no { get; set; }
        public string invoice_date { get; set; }
        public string approval_status { get; set; }
        public string anchorbuyer2tag_gid { get; set; }
        public string invoiceapproval_gid { get; set; }
        public string institution_gid { get; set; }
        public string institution_name { get; set; }
        public string institution_flag { get; set; }
        public string supplier_gid { get; set; }
        public string supplier_name { get; set; }
        public string sub_limit { get; set; }
        public string invoiceuploadedby { get; set; }
        public string destination { get; set; }
        public string dispatched { get; set; }
        public string termsofdelivery { get; set; }
        public string rasiedby { get; set; }
        public string send_by { get; set; }
        public string anchorbuyer_gid { get; set; }
        public string anchorbuyer_name { get; set; }
        public string anchorbuyer_code { get; set; }
        public string lgltrade_name { get; set; }
        public string corporate_pan_no { get; set; }
        public string cin { get; set; }
        public string udayam_reg_no { get; set; }
        public string contact_person_name { get; set; }
        public string mobile_no { get; set; }
        public string amount { get; set; }
        public string logo_path { get; set; }
        /// <summary>
        /// These lists stay null unless they are assigned, so callers must check for null before
        /// iterating them.
        /// </summary>
        public List<gst> gst_list { get; set; }
        public List<address> address_list { get; set; }
    }

    /// <summary>
    /// One entry in address_list, where a primary_status value can be kept for each address.
    /// </summary>
    public class address
    {
        public string anchorbuyer2address_gid { get; set; }
        public string addresstype { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postal_code { get; set; }
        public string country_name { get; set; }
        public string Taluk { get; set; }
        public string LandMark { get; set; }
        public string District { get; set; }
        /// <summary>
        /// Coordinates are text too, and no range or format is enforced on them.
        /// </summary>
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string primary_status { get; set; }
    }
}
