// Stand-in for System.Web.Http.Cors.EnableCorsAttribute (Microsoft.AspNet.WebApi.Cors, not served), not the real thing.
// Holds the allowed origins, headers and methods ("*" = any); EnableCors applies it to every answer.
using System;

namespace System.Web.Http.Cors
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class EnableCorsAttribute : Attribute
    {
        public EnableCorsAttribute(string origins, string headers, string methods)
        {
            Origins = origins;
            Headers = headers;
            Methods = methods;
        }

        public string Origins { get; }
        public string Headers { get; }
        public string Methods { get; }
    }
}
