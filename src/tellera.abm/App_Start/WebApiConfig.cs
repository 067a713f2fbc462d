/*
 * Puts token sign-in in front of every Web API request. Register maps controller/action/id routes
 * and adds TokenHandler, which looks the Authorization header up in adm_mst_ttoken before any
 * controller runs, then always passes the request on.
 */
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using tellera.utilities.Functions;

namespace tellera.abm
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
            config.MessageHandlers.Add(new TokenHandler());
        }
    }

    // Signs in a request whose Authorization header holds a token of the token table; any other stays anonymous.
    public class TokenHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The whole first header value is taken as the token; no scheme prefix is stripped.
            string token = request.Headers.Contains("Authorization") ? request.Headers.GetValues("Authorization").FirstOrDefault() : null;
            if (token != null && new dbconn().GetExecuteScalar("select count(*) from adm_mst_ttoken where token=?", new[] { token }) != "0")
            {
                // A non-empty authentication type makes the identity count as authenticated, and
                // the token itself becomes the user name.
                request.GetRequestContext().Principal = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, token) }, "Token"));
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}
