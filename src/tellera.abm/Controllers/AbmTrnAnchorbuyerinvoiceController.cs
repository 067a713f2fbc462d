/*
 * Handles anchor buyer invoices from creation and document upload through editing, approval,
 * sending to an institution and query exchanges with institutions and suppliers. Most actions read
 * the Authorization header, resolve it through session_values into a logintoken, and pass the role
 * id from it with request values to one DaAbmTrnAnchorbuyerinvoice instance. That instance fills a
 * model or updates the posted contact, which is then returned with status 200. The role id comes
 * from the buyer resolver in most actions, and from the supplier or institution resolver in two.
 * Some actions skip the token and use only caller-supplied ids, and several pass the raw token
 * down so the data layer resolves identity itself.
 */
namespace tellera.abm.Controllers
{
    using tellera.abm.DataAccess;
    using tellera.abm.Models;
    using tellera.utilities.Functions;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Web;
    using System.Web.Http;

    [RoutePrefix("api/AbmTrnAnchorbuyerinvoice")]
    [Authorize]
    public class AbmTrnAnchorbuyerinvoiceController : ApiController
    {
        /// <summary>
        /// Data layer for every action; it fills the model or contact passed in rather than
        /// returning a result.
        /// </summary>
        private readonly DaAbmTrnAnchorbuyerinvoice objBuyerSupplier = new DaAbmTrnAnchorbuyerinvoice();
        session_values Objgetgid = new session_values();
        /// <summary>
        /// Shared across actions and overwritten from the current request's token before each read;
        /// actions that never resolve the token leave it untouched.
        /// </summary>
        tellera.utilities.Models.logintoken getsessionvalues = new tellera.utilities.Models.logintoken();

        // Institution List 
        [ActionName("GetInstitution")]
        [HttpGet]
        public HttpResponseMessage GetInstitution()
        {
            var obj = new MdlAbmTrnAnchorbuyerinvoice();

            // GetValues throws when the Authorization header is missing, and only the first value
            // is used.
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            objBuyerSupplier.DaGetInstitution(getsessionvalues.anchorbuyer_gid,obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Supplier List 

        [ActionName("GetSupplier")]
        [HttpGet]
        public HttpResponseMessage GetSupplier(string institution_gid)
        {
            var obj = new MdlAbmTrnAnchorbuyerinvoice();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            // The model goes first here and the buyer id last, an order that differs between
            // data-layer methods.
            objBuyerSupplier.DaGetSupplier(obj, institution_gid, getsessionvalues.anchorbuyer_gid);

            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Loan Details 
        [ActionName("Getdetails")]
        [HttpGet]
        public HttpResponseMessage Getdetails(string anchorbuyer2tag_gid)
        {
            // The token is not read, so the result depends only on the anchorbuyer2tag_gid the
            // caller supplies.
            var obj = new MdlAbmTrnAnchorbuyerinvoice();

            objBuyerSupplier.DaGetdetails(obj, anchorbuyer2tag_gid);

            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Add Anchor Buyer Invoice
        [ActionName("AddBuyerinvoice")]
        [HttpPost]
        public HttpResponseMessage AddBuyerinvoice(contact values)
        {
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);
            // values is both input and response body, so any fields the data layer sets on it are
            // returned to the client.
            objBuyerSupplier.DaAddBuyerinvoice(values, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, values);
        }

        //Add Anchor Buyer Invoice Document Upload
        [ActionName("AddBuyerinvoiceDocumentUpload")]
        [HttpPost]
        public HttpResponseMessage AddBuyerinvoiceDocumentUpload()
        {
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);
            // The System.Web request is handed over so the data layer can read posted files and
            // form fields directly; HttpContext.Current is only set under ASP.NET hosting.
            var httpRequest = HttpContext.Current.Request;
            // Collects the upload outcome written by the data layer; it is returned even if
            // nothing was written into it.
            var obj = new upload_result();
            objBuyerSupplier.DaAddBuyerinvoiceDocumentUpload(httpRequest, getsessionvalues.anchorbuyer_gid, obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Supplier Invoice Details
        [ActionName("Suppliersummary")]
        [HttpGet]
        public HttpResponseMessage Suppliersummary()
        {
            var obj = new MdlAbmTrnAnchorbuyerinvoice();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            // Suppliersummary, Supplierholdsummary and Suppliersendsummary share one model type
            // and differ only in which buyer summary method fills it.
            objBuyerSupplier.DaGetBuyersummary(obj, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        // hold invoice Details
        [ActionName("Supplierholdsummary")]
        [HttpGet]
        public HttpResponseMessage Supplierholdsummary()
        {
            var obj = new MdlAbmTrnAnchorbuyerinvoice();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            objBuyerSupplier.DaGetholdBuyersummary(obj, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        // send to institution
        [ActionName("Suppliersendsummary")]
        [HttpGet]
        public HttpResponseMessage Suppliersendsummary()
        {
            var obj = new MdlAbmTrnAnchorbuyerinvoice();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            objBuyerSupplier.DaGetsendBuyersummary(obj, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Buyer Invoice Document Details
        [ActionName("GetBuyerinvoiceDocsummary")]
        [HttpGet]
        public HttpResponseMessage GetBuyerinvoiceDocsummary(string invoiceapproval_gid)
        {
            // Scoped by both the invoice approval id and the buyer id from the token.
            var obj = new contact_list();
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);
            objBuyerSupplier.DaGetBuyerinvoiceDocsummary(obj, invoiceapproval_gid, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Loan Invoice Details
        [ActionName("Buyerinvoicesummary")]
        [HttpGet]
        public HttpResponseMessage Buyerinvoicesummary(string anchorbuyer2tag_gid)
        {
            var obj = new MdlAbmTrnSupplierSummary();
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);
            // Fills a supplier-summary model rather than the invoice model, keyed by the tagged
            // relation and the token's buyer id.
            objBuyerSupplier.DaBuyerinvoicesummary(obj, anchorbuyer2tag_gid, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //invoice send to institute 

        [ActionName("Sendtoinstitution")]
        [HttpPost]
        public HttpResponseMessage Sendtoinstitution(contact values)
        {
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            // Buyer id goes first and values second here, the reverse of AddBuyerinvoice.
            objBuyerSupplier.DaSendtoinstitution(getsessionvalues.anchorbuyer_gid, values);
            return Request.CreateResponse(HttpStatusCode.OK, values);
        }

        //Anchorbuyerapproval status
        [ActionName("PostapprovalStatus")]
        [HttpPost]
        public HttpResponseMessage PostapprovalStatus(contact values)
        {
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);
            // The posted status is applied under the buyer id from the token and echoed back in
            // values.
            objBuyerSupplier.DaapprovalStatus(values, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, values);
        }
        //Edit Anchorbuyer invoice

        [ActionName("invoiceedit")]
        [HttpGet]
        public HttpResponseMessage invoiceedit(string invoiceapproval_gid)
        {
            var obj = new MdlAbmTrnSupplierSummary();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            // The token is resolved, but only invoiceapproval_gid reaches the data layer.
            getsessionvalues = Objgetgid.gettokensvalues(token);

            objBuyerSupplier.Dainvoiceedit(obj, invoiceapproval_gid);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //update anchorbuyer invoice

        [ActionName("updateinvoice")]
        [HttpPost]
        public HttpResponseMessage updateinvoice(contact values)
        {
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            // The raw token is passed instead of a resolved id, so the data layer works out the
            // caller itself.
            objBuyerSupplier.Daupdateinvoice(values,token);
            return Request.CreateResponse(HttpStatusCode.OK, values);
        }

        //update anchorbuyer invoice for supplier

        [ActionName("updateinvoiceforsupplier")]
        [HttpPost]
        public HttpResponseMessage updateinvoiceforsupplier(contact values)
        {
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);
            // Uses the buyer id from the token, unlike updateinvoice, which passes the raw token.
            objBuyerSupplier.Daupdateinvoiceforsupplier(values, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, values);
        }

        //Delete Anchorbuyer invoice Document
        [ActionName("DocumentDelete")]
        [HttpGet]
        public HttpResponseMessage DocumentDelete(string buyerinvoiceupload_gid)
        {
            var obj = new contact();
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);
            // The upload row id comes from the query string; the outcome is written into a new
            // contact that is returned.
            objBuyerSupplier.DaDocumentDelete(buyerinvoiceupload_gid, obj, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Condition for buyer
        [ActionName("condition")]
        [HttpGet]
        public HttpResponseMessage condition(string buyerinvoice_refno)
        {
            var obj = new contact();
            // No token is read; the result depends only on the reference number supplied.
            objBuyerSupplier.Dacondition(obj, buyerinvoice_refno);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }


        //Reply query to institution
        [ActionName("Replytoquery")]
        [HttpGet]
        public HttpResponseMessage responsequery(string anchorbuyerinstitutionquery_gid,string responsequery, string reponse_by)
        {
            var obj = new contact_list();
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            // Routed by the ActionName Replytoquery, not the method name; reponse_by and the reply
            // text come from the query string, and the raw token goes to the data layer.
            objBuyerSupplier.DaReplytoquery(obj,anchorbuyerinstitutionquery_gid,responsequery, reponse_by, token);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Reply to query to supplier
        [ActionName("Replytoquerytoanchor")]
        [HttpGet]
        public HttpResponseMessage Replytoquerytoanchor(string anchorbuyersupplierquery_gid, string responsequery)
        {
            var obj = new contact_list();
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            // The raw token is passed down, and the result is keyed only by the supplier query id
            // and reply text.
            objBuyerSupplier.DaReplytoquerytoanchor(obj, anchorbuyersupplierquery_gid, responsequery, token);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        // Get query start 

        [ActionName("Getqurysummary")]
        [HttpGet]
        public HttpResponseMessage Getqurysummary(string invoiceapproval_gid)
        {
            var obj = new contact();
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);
            
            // Scoped by the token's buyer id and the invoice approval id.
            objBuyerSupplier.DaGetqurysummary(obj, getsessionvalues.anchorbuyer_gid, invoiceapproval_gid);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Anchorbuyer Logos

        [ActionName("GetAnchorbuyerLogosummary")]
        [HttpGet]
        public HttpResponseMessage GetAnchorbuyerLogosummary(string user_gid)
        {
            // The user id comes from the query string, not the token, so any caller passing the
            // Authorize check can choose whose logos to read.
            var obj = new contact_list();
            objBuyerSupplier.DaGetAnchorbuyerLogosummary(user_gid, obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Query Details for anchorbuyer
        [ActionName("Getanchorbuyerqueryfrominstitution")]
        [HttpGet]
        public HttpResponseMessage Getanchorbuyerqueryfrominstitution(string name)
        {
            var obj = new contact_list();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            // Called without the Da prefix used elsewhere; name filters and the token's buyer id
            // scopes.
            objBuyerSupplier.Getanchorbuyerqueryfrominstitution(name, getsessionvalues.anchorbuyer_gid, obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Query Details for anchorsupplier

        [ActionName("Getanchorsupplierqueryfrominstitution")]
        [HttpGet]
        public HttpResponseMessage Getanchorsupplierqueryfrominstitution(string name)
        {
            var obj = new contact_list();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            // Uses the supplier resolver, so anchorsupplier_gid rather than anchorbuyer_gid scopes
            // the result.
            getsessionvalues = Objgetgid.gettokenvaluesupplier(token);

            objBuyerSupplier.Getanchorsupplierqueryfrominstitution(name, getsessionvalues.anchorsupplier_gid, obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }


        //Institution Logos

        [ActionName("GetinstitutionLogosummary")]
        [HttpGet]
        public HttpResponseMessage GetinstitutionLogosummary()
        {
            var obj = new contact_list();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            // Uses the institution resolver, and institution_gid scopes the logos.
            getsessionvalues = Objgetgid.gettokenvalueinstitution(token);

            objBuyerSupplier.DaGetinstitutionLogosummary(getsessionvalues.institution_gid, obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Get query All start and end for supplier & anchorbuyer
        ///Buyer

        [ActionName("AnchorSuplierRefNo")]
        [HttpGet]
        public HttpResponseMessage AnchorSuplierRefNo(string supplierinvoice_refno)
        {
            var obj = new contact();
            // No token is read; only the reference number is used.
            objBuyerSupplier.DaAnchorSuplierRefNo(obj, supplierinvoice_refno);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        ///Supplier

        [ActionName("AnchorBuyerRefNo")]
        [HttpGet]
        public HttpResponseMessage AnchorBuyerRefNo(string supplierinvoice_refno)
        {
            var obj = new contact();
            // Calls the same DaAnchorSuplierRefNo as AnchorSuplierRefNo, so both routes return the
            // same data for the same reference number.
            objBuyerSupplier.DaAnchorSuplierRefNo(obj, supplierinvoice_refno);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }


       //rasie query to supplier
       
        [ActionName("rasiequerytosupplier")]
        [HttpGet]
        public HttpResponseMessage rasiequery(string invoiceapproval_gid,string query, string rasiedby)
        {
            var obj = new contact_list();
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            // query and rasiedby come from the query string, and the raw token is passed so the
            // data layer resolves the sender.
            objBuyerSupplier.Darasiequerytosupplier(obj, token,invoiceapproval_gid, query, rasiedby);
            return Request.CreateResponse(HttpStatusCode.OK,obj);
        }

        //query summary for supplier

        [ActionName("querysummaryforsupplier")]
        [HttpGet]
        public HttpResponseMessage querysummary(string invoiceapproval_gid)
        {
            var obj = new contact_list();
            // No token is read; queries are looked up by invoiceapproval_gid alone.
            objBuyerSupplier.Daquerysummaryforsupplier(obj, invoiceapproval_gid);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }
    }
}
