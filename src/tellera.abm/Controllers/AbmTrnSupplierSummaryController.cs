/*
 * Serves the anchor buyer's profile, supplier and invoice views, and accepts new invoices and
 * invoice documents, through HTTP endpoints under api/AbmTrnSupplierSummary. Every action except
 * the top-menu one works the same way. It reads the Authorization header and resolves it through
 * gettokensvalues into session values. It then hands anchorbuyer_gid from those values, with a
 * freshly created model, to a method on the shared DaAbmTrnSupplierSummary instance. It returns
 * that same model object with status 200, so whatever the data-access call set on it is what the
 * client receives.
 */
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.UI;
using System.Web.Http;
using System.Net.Mail;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;

using tellera.abm.Models;
using tellera.abm.DataAccess;
using tellera.system.Models;

namespace tellera.abm.Controllers

{
    [RoutePrefix("api/AbmTrnSupplierSummary")]
    [Authorize]

    public class AbmTrnSupplierSummaryController : ApiController
    {
        #region  ***********Properties**********
        /// <summary>
        /// Data-access object shared by all actions; each action passes it a model together with
        /// the caller's anchor buyer id.
        /// </summary>
        DaAbmTrnSupplierSummary objBuyerSupplier = new DaAbmTrnSupplierSummary();
        utilities.Functions.session_values Objgetgid = new utilities.Functions.session_values();
        /// <summary>
        /// Starts as an empty token model and is overwritten by each token-reading action before
        /// its anchorbuyer_gid is used, so no action depends on an earlier one having run.
        /// </summary>
        utilities.Models.logintoken getsessionvalues = new utilities.Models.logintoken();
        #endregion

        #region Profile Check
        [HttpGet]
        [ActionName("profilecheck")]
        public HttpResponseMessage profilecheck()
        {
            MdlAbmTrnSupplierSummary doselect = new MdlAbmTrnSupplierSummary();

            // HttpHeaders.GetValues throws when the header is absent, so a request without
            // Authorization fails here before the data layer is called. When several values are
            // sent, only the first is used.
            string Authorization = Request.Headers.GetValues("Authorization").FirstOrDefault();            
            getsessionvalues = Objgetgid.gettokensvalues(Authorization);

            // The buyer id comes only from the token, never from the query, so the profile checked
            // is always the caller's own.
            objBuyerSupplier.Daprofilecheck(doselect, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, doselect);

        }
        #endregion

        #region Supplier Summary
        [HttpGet]
        [ActionName("Suppliersummary")]
        public HttpResponseMessage Suppliersummary()
        {
            MdlAbmTrnSupplierSummary dissupplier = new MdlAbmTrnSupplierSummary();

            string Authorization = Request.Headers.GetValues("Authorization").FirstOrDefault();            
            getsessionvalues = Objgetgid.gettokensvalues(Authorization);

            objBuyerSupplier.DaSuppliersummary(dissupplier, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, dissupplier);

        }
        #endregion

        #region Buyerinvoice Doc Summary
        [HttpGet]
        [ActionName("GetBuyerinvoiceDocsummary")]

        public HttpResponseMessage GetBuyerinvoiceDocsummary(string invoiceapproval_gid)
        {
            contact_list objrcontact = new contact_list();
            string Authorization = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(Authorization);
            // Two ids reach the data layer here: invoiceapproval_gid from the query string picks
            // the invoice, and the token's anchor buyer id is passed alongside it.
            objBuyerSupplier.DaGetBuyerinvoiceDocsummary(objrcontact, invoiceapproval_gid, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, objrcontact);
        }
        #endregion

        #region buyer summary tag gid wise

        [HttpGet]
        [ActionName("Buyerinvoicesummary")]

        public HttpResponseMessage Buyerinvoicesummary(string anchorbuyer2tag_gid)
        {
            MdlAbmTrnSupplierSummary buyertagsupp = new MdlAbmTrnSupplierSummary();
            string Authorization = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(Authorization);
            // The tag id arrives as a query parameter and is passed before the token's buyer id.
            // Unlike the plain invoice summary, this variant is narrowed by that tag.
            objBuyerSupplier.DaBuyerinvoicesummary(buyertagsupp, anchorbuyer2tag_gid, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, buyertagsupp);

        }

        #endregion

        #region Buyerinvoice Summary
        [HttpGet]
        [ActionName("Buyerinvoice")]
        public HttpResponseMessage Buyerinvoice()
        {
            MdlAbmTrnSupplierSummary objbuyer = new MdlAbmTrnSupplierSummary();

            string Authorization = Request.Headers.GetValues("Authorization").FirstOrDefault();            
            getsessionvalues = Objgetgid.gettokensvalues(Authorization);

            // This call and DaGetEmployeename take the buyer id first and the model second, the
            // reverse of most other data-access calls here. Keep that order when editing.
            objBuyerSupplier.DaBuyerinvoice(getsessionvalues.anchorbuyer_gid, objbuyer);
            return Request.CreateResponse(HttpStatusCode.OK, objbuyer);

        }
        #endregion

        #region Prepared BY
        [HttpGet]
        [ActionName("GetEmployeename")]
        public HttpResponseMessage GetEmployeename()
        {
            MdlAbmTrnSupplierSummary doselect = new MdlAbmTrnSupplierSummary();

            string Authorization = Request.Headers.GetValues("Authorization").FirstOrDefault();            
            getsessionvalues = Objgetgid.gettokensvalues(Authorization);

            objBuyerSupplier.DaGetEmployeename(getsessionvalues.anchorbuyer_gid, doselect);
            return Request.CreateResponse(HttpStatusCode.OK, doselect);

        }

        #endregion

        #region Add Buyerinvoice
        [HttpPost]
        [ActionName("AddBuyerinvoice")]
        public HttpResponseMessage AddBuyerinvoice(contact values)
        {
            string Authorization = Request.Headers.GetValues("Authorization").FirstOrDefault();            
            getsessionvalues = Objgetgid.gettokensvalues(Authorization);

            // The posted contact object is passed in and then returned as the response body, so
            // any values the data layer writes onto it are echoed back to the client.
            objBuyerSupplier.DaAddBuyerinvoice(values, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, values);

        }
        #endregion

        #region Buyerinvoice Summary Doc Upload
        [HttpPost]
        [ActionName("AddBuyerinvoiceDocumentUpload")]
        public HttpResponseMessage AddBuyerinvoiceDocumentUpload()
        {
            System.Web.HttpRequest httpRequest;

            string Authorization = Request.Headers.GetValues("Authorization").FirstOrDefault();            
            getsessionvalues = Objgetgid.gettokensvalues(Authorization);

            // No parameter is bound for the upload. The data layer instead receives the underlying
            // ASP.NET request and works with its form fields and posted files.
            httpRequest = System.Web.HttpContext.Current.Request;
            // The outcome of the upload is reported through this result object, which is returned
            // with status 200.
            result objresult = new result();
            objBuyerSupplier.DaAddBuyerinvoiceDocumentUpload(httpRequest, getsessionvalues.anchorbuyer_gid, objresult);
            return Request.CreateResponse(HttpStatusCode.OK, objresult);
        }
        #endregion

        #region profileview
        [HttpGet]
        [ActionName("profileView")]
        public HttpResponseMessage profileview()
        {
            contact_list doconlist = new contact_list();

            string Authorization = Request.Headers.GetValues("Authorization").FirstOrDefault();            
            getsessionvalues = Objgetgid.gettokensvalues(Authorization);

            objBuyerSupplier.Daprofileview(doconlist, getsessionvalues.anchorbuyer_gid);
            return Request.CreateResponse(HttpStatusCode.OK, doconlist);

        }
        #endregion

        #region *************HTTPGET - MENU  LISTING*****************
        [ActionName("AnchorBuyertopmenu")]
        [HttpGet]
        public HttpResponseMessage getTopMenu(string user_gid)
        {
            menu_response objres = new menu_response();

            // This action does not read the Authorization header. The menu is loaded for whatever
            // user_gid the query supplies, and the filled menu_response is returned.
            objBuyerSupplier.loadMenuFromDB(user_gid, objres);

            return Request.CreateResponse(HttpStatusCode.OK, objres);

        }

        #endregion    
    }
}
