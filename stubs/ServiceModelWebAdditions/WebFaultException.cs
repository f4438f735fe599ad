// Stand-in for System.ServiceModel.Web.WebFaultException, which Mono's System.ServiceModel.Web lacks:
// a fault that carries the HTTP status code the client is to get.
using System.Net;
using System.ServiceModel;

namespace System.ServiceModel.Web
{
    public class WebFaultException : FaultException
    {
        public WebFaultException(HttpStatusCode statusCode)
            : base(statusCode.ToString())
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }
}
