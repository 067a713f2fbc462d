/*
 * Shapes data for an anchor-buyer invoice screen. It holds lists of institutions, suppliers and
 * pending buyer invoices, three approval counts, and one record's address, contact and limit
 * fields. Each class derives from result in tellera.system.Models. The row classes carry a Status
 * string next to each name and gid pair. Only the counts are numeric; every other field is a
 * string that stays null until set.
 */
using tellera.system.Models;
using System.Collections.Generic;
using System.Web;

namespace tellera.abm.Models
{
    public class MdlAbmTrnAnchorbuyerinvoice : result
    {
        
        /// <summary>
        /// All three lists start as null, so code that adds rows must assign a list first.
        /// </summary>
        public List<institutionlist> institution_list { get; set; }
         public List<supplierlist> supplier_list { get; set; }
         public List<buyerinvoicependinglist> buyerinvoicepending_list { get; set; }

        /// <summary>
        /// These counts are int rather than string, so an unset count reads as 0 instead of null.
        /// </summary>
        public int count_approved { get; set; }
        public int count_hold { get; set; }
        public int count_send { get; set; }

        /// <summary>
        /// Location and contact fields are all plain strings, including longitude and latitude.
        /// Anything that measures or formats a position has to parse these values first.
        /// </summary>
        public string rdbinterchangeability { get; set; }
        public string amount { get; set; }
        public string anchorbuyer_gid { get; set; }
        public string institution_gid { get; set; }
        public string longitude { get; set; }
        public string latitude { get; set; }
        public string District { get; set; }
        public string LandMark { get; set; }
        public string Taluk { get; set; }
        public string country_name { get; set; }
        public string available_amount { get; set; }
        public string totalinvoiceamount { get; set; }
        public string contact_type { get; set; }
        public string supplier_gid { get; set; }
        public string postal_code { get; set; }
        public string state { get; set; }
        public string city { get; set; }
        public string address2 { get; set; }
        public string address1 { get; set; }
        /// <summary>
        /// Limit and amount values are text. A sub_limit of "50000" and an available_amount of
        /// "12000" must be parsed before they can be subtracted or compared.
        /// </summary>
        public string sub_limit { get; set; }
        public string address_type { get; set; }
        public string contact_person_name { get; set; }
        public string mobile_no { get; set; }




    }

    public class supplierlist : result
    {
      public string Status { get; set; }
        public string supplier_name { get; set; }
        public string supplier_gid { get; set; }
        public string anchorbuyer2tag_gid { get; set; }
        

    }
    public class institutionlist : result
    {
        public string Status { get; set; }
        public string institution_name { get; set; }
        public string institution_gid { get; set; }
       

    }
    /// <summary>
    /// One pending buyer invoice. It holds names next to the gid values for anchor buyer,
    /// institution and supplier, plus its own invoice fields and invoiceapproval_gid, so a single
    /// row can be shown or acted on without a further lookup.
    /// </summary>
    public class buyerinvoicependinglist : result
    {
        /// <summary>
        /// This value is carried as a string, and it is left as it stands.
        /// </summary>
        public string inticateflag { get; set; }
        public string anchorbuyer_name { get; set; }
        public string anchorbuyer_gid { get; set; }
        public string institution_name { get; set; }
        public string institution_gid { get; set; }
        public string supplier_name { get; set; }
        public string supplier_gid { get; set; }
        public string anchorbuyer2tag_gid { get; set; }
        public string Status { get; set; }
        public string created_date { get; set; }
        public string created_by { get; set; }
        public string sub_limit { get; set; }
        public string buyerinvoice_amount { get; set; }
        public string buyerinvoice_date { get; set; }
        public string buyerinvoice_refno { get; set; }
        public string invoiceapproval_gid { get; set; }
      
        
        

    }
}
