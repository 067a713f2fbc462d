/*
 * Serves the anchor buyer dashboard as read-only GET actions that each build an empty
 * MdlAbmDashboard, fill it through one DaAbmDashboard instance and return it with status 200.
 * Every action follows the same order: it reads the Authorization header, turns it into a
 * logintoken through session_values, then passes that token's anchorbuyer_gid with any query
 * values to the data layer. The buyer identity therefore always comes from the token, never from
 * the query string. The getsessionvalues field is shared by the actions, and each one reassigns it
 * before reading it.
 */
namespace tellera.abm.Controllers
{
    using tellera.abm.DataAccess;
    using tellera.abm.Models;
    using tellera.utilities.Functions;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Web.Http;

    [RoutePrefix("api/Anchorbuyerdashboard")]
    [Authorize]
    public class AnchorbuyerdashboardController : ApiController
    {
        /// <summary>
        /// Data layer shared by all actions; it writes results into the model it is given instead
        /// of returning them.
        /// </summary>
        private readonly DaAbmDashboard objanchorbuyerdashboard = new DaAbmDashboard();
        private session_values Objgetgid = new session_values();
        /// <summary>
        /// Reassigned from the request token at the start of every action here, so its initial
        /// empty instance is never read.
        /// </summary>
        tellera.utilities.Models.logintoken getsessionvalues = new tellera.utilities.Models.logintoken();

        //Anchorbuyerdashboard count
        [ActionName("Dashboardcount")]
        [HttpGet]
        public HttpResponseMessage Dashboardcount(string name)
        {
            var obj = new MdlAbmDashboard();
            
            // GetValues throws when no Authorization header is sent; FirstOrDefault keeps only the
            // first value, and the raw header text is passed on unchanged.
            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            // name comes from the query string and obj is filled in place, so the response is
            // whatever the data layer wrote into it.
            objanchorbuyerdashboard.DaDashboardcount(name, getsessionvalues.anchorbuyer_gid, obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Institutionlist

        [ActionName("Getinstitutionlist")]
        [HttpGet]
        public HttpResponseMessage Getinstitutionlist()
        {
            var obj = new MdlAbmDashboard();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            objanchorbuyerdashboard.DaGetinstitutionlist(getsessionvalues.anchorbuyer_gid, obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Anchorbuyer details
        [ActionName("GetAnchorbuyerdropdown")]
        [HttpGet]
        public HttpResponseMessage GetAnchorbuyerdropdown(string name)
        {
            var obj = new MdlAbmDashboard();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            // Unlike Dashboardcount, the buyer id goes before name here, so argument order differs
            // between data-layer calls.
            objanchorbuyerdashboard.DaGetAnchorbuyerdropdown(getsessionvalues.anchorbuyer_gid, name, obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Supplier details
        [ActionName("GetSupplierlist")]
        [HttpGet]
        public HttpResponseMessage GetSupplierlist(string anchorbuyer2tag_gid,string gettype)
        {
            var obj = new MdlAbmDashboard();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            // anchorbuyer2tag_gid and gettype come from the caller, while the buyer scope still
            // comes from the token.
            objanchorbuyerdashboard.DaGetSupplierlist(anchorbuyer2tag_gid, getsessionvalues.anchorbuyer_gid, gettype,  obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Anchorbuyer logo summary
        [ActionName("GetAnchorbuyerLogosummary")]
        [HttpGet]
        public HttpResponseMessage GetAnchorbuyerLogosummary()
        {
            var obj = new MdlAbmDashboard();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            objanchorbuyerdashboard.DaGetAnchorbuyerLogosummary(getsessionvalues.anchorbuyer_gid, obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }

        //Donut chart count
        [ActionName("GetDonuChartCount")]
        [HttpGet]
        public HttpResponseMessage GetDonuChartCount(string member)
        {
            var obj = new MdlAbmDashboard();

            var token = Request.Headers.GetValues("Authorization").FirstOrDefault();
            getsessionvalues = Objgetgid.gettokensvalues(token);

            // member is passed through unchecked to select which chart counts the data layer
            // computes.
            objanchorbuyerdashboard.DaDonuChartCount(getsessionvalues.anchorbuyer_gid, member, obj);
            return Request.CreateResponse(HttpStatusCode.OK, obj);
        }
    }
}
