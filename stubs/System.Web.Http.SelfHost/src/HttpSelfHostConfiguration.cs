// Stand-in for System.Web.Http.SelfHost.HttpSelfHostConfiguration (Microsoft.AspNet.WebApi.SelfHost, not served), not the real thing.
// An HttpConfiguration for a base address; routes are matched below the address's path.
using System;

namespace System.Web.Http.SelfHost
{
    public class HttpSelfHostConfiguration : HttpConfiguration
    {
        public HttpSelfHostConfiguration(string baseAddress)
            : this(new Uri(baseAddress, UriKind.Absolute))
        {
        }

        public HttpSelfHostConfiguration(Uri baseAddress)
            : base(new HttpRouteCollection(baseAddress.AbsolutePath))
        {
            BaseAddress = baseAddress;
        }

        public Uri BaseAddress { get; }
    }
}
