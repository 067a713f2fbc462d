/*
 * Runs WebApiConfig.Register at application start to configure Web API.
 */
using System.Web;
using System.Web.Http;

namespace tellera.abm
{
    public class Global : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
