/*
 * Holds the identifiers of a logged-in user and the parties linked to them, along with a set of
 * fixed user-facing message texts.
 */
namespace tellera.utilities.Models
{
    public class logintoken
    {
        public string user_gid { get; set; }
        public string anchorbuyer_gid { get; set; }
        public string anchorsupplier_gid { get; set; }
        public string supplier_gid { get; set; }
        public string institution_gid { get; set; }
    }

    /// <summary>
    /// These are mutable instance fields rather than constants, so each instance carries its own
    /// copy of every text.
    /// </summary>
    public class ToasterMessage
    {
        public string SCFINVADD = "Invoice Uploaded Successfully";
        public string SCFINVADDERR = "Error Occured While Uploading the document";
        public string BSBABISUCC002 = "Invoice Updated Successfully";
        public string BSBABISUCC003 = "Document Deleted Successfully";
        public string BSBABIERR002 = "Error Occured While Deleting the Document";
        public string BSBPROERR004 = "Error Occured";
    }
}
