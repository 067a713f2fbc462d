/*
 * Declares plain data classes that carry values between layers and add no methods of their own: an
 * upload outcome, a contact list that bundles contacts, query records, documents and a logo, two
 * query types built on the result type, and a GST registration record.
 */
using tellera.system.Models;
using System.Collections.Generic;
using System.Web;
using static System.Collections.Specialized.BitVector32;

namespace tellera.abm.Models
{
    /// <summary>
    /// Pairs a text message with a boolean status; until set, they hold null and false.
    /// </summary>
    public class upload_result
    {
        public string message { get; set; }
        public bool status { get; set; }
        
    }
    /// <summary>
    /// Inherits the members of contact and also holds a List&lt;contact&gt;, so one instance can
    /// nest more contacts; its lists start as null, not empty.
    /// </summary>
    public class contact_list : contact
    {
        public List<contact> contact { get; set; }
        public List<querylist> querylist { get; set; }
        public List<query> query { get; set; }
        public List<document_list> document_list { get; set; }
       
        public string logo { get; set; }
      

    }
    public class querylist : result
    {
        public string response_by { get; set; }
        public string anchorbuyersupplierquery_gid { get; set; }
        /// <summary>
        /// Dates are kept as strings, so no parsing or format check happens here.
        /// </summary>
        public string responsedate { get; set; }
        public string created_date { get; set; }
        public string querystatus { get; set; }
        public string supplier_gid { get; set; }
        public string queryresponse { get; set; }
        public string query { get; set; }
        public string institution_gid { get; set; }
        public string anchorbuyer_gid { get; set; }
        public string invoiceapproval_gid { get; set; }
        public string anchorbuyerinstitutionquery_gid { get; set; }
       
    }
    public class query : result
    {

        public string refno { get; set; }
      
    }
    /// <summary>
    /// Unlike the other classes here, every property starts as string.Empty, so unset fields read
    /// as empty strings rather than null.
    /// </summary>
    public class gst
    {
        
        public string anchorbuyer2gst_gid { get; set; } = string.Empty;
        public string anchorbuyer_gid { get; set; } = string.Empty;
        public string anchorsupplier_gid { get; set; } = string.Empty;
        public string anchorsupplier2gst_gid { get; set; } = string.Empty;
        public string buyer_gid { get; set; } = string.Empty;
        public string buyer2gst_gid { get; set; } = string.Empty;
        public string institution2gst_gid { get; set; } = string.Empty;
        public string gst_location { get; set; } = string.Empty;
        public string gst_no { get; set; } = string.Empty;
        public string gst_state { get; set; } = string.Empty;
        public string primary_gst { get; set; } = string.Empty;
        public string institution_gid { get; set; } = string.Empty;
        public string gst_state_code { get; set; } = string.Empty;

    }
}
