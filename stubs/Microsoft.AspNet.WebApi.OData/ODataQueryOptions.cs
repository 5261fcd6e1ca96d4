// Stand-in for Microsoft.AspNet.WebApi.OData 5.x (System.Web.Http.OData), not the real package:
// only the query options the callers read, taken raw from the request's query string, and the
// binding that fills an action parameter of type ODataQueryOptions<T> from the request.
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Controllers;
using System.Web.Http.Metadata;

namespace System.Web.Http.OData.Query
{
    /// <summary>
    /// Opções de consulta OData ($filter, $orderby, $top, $skip, $inlinecount) da requisição.
    /// </summary>
    [ODataQueryParameterBinding]
    public class ODataQueryOptions<TEntity>
    {
        public ODataQueryOptions(HttpRequestMessage request)
        {
            Request = request ?? throw new ArgumentNullException(nameof(request));
            var query = request.GetQueryNameValuePairs()
                .GroupBy(p => p.Key, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First().Value, StringComparer.OrdinalIgnoreCase);
            RawValues = new ODataRawQueryOptions
            {
                Filter = Valor(query, "$filter"),
                OrderBy = Valor(query, "$orderby"),
                Top = Valor(query, "$top"),
                Skip = Valor(query, "$skip"),
                InlineCount = Valor(query, "$inlinecount"),
            };
        }

        public HttpRequestMessage Request { get; }

        public ODataRawQueryOptions RawValues { get; }

        private static string Valor(IDictionary<string, string> query, string nome)
        {
            return query.TryGetValue(nome, out var valor) ? valor : null;
        }
    }

    /// <summary>
    /// Valores das opções de consulta como vieram na requisição (null quando ausentes).
    /// </summary>
    public class ODataRawQueryOptions
    {
        public string Filter { get; set; }
        public string OrderBy { get; set; }
        public string Top { get; set; }
        public string Skip { get; set; }
        public string InlineCount { get; set; }
    }

    /// <summary>
    /// Preenche o parâmetro da action do tipo ODataQueryOptions&lt;T&gt; a partir da requisição.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter, Inherited = true, AllowMultiple = false)]
    public sealed class ODataQueryParameterBindingAttribute : ParameterBindingAttribute
    {
        public override HttpParameterBinding GetBinding(HttpParameterDescriptor parameter)
        {
            return new ODataQueryParameterBinding(parameter);
        }

        private sealed class ODataQueryParameterBinding : HttpParameterBinding
        {
            public ODataQueryParameterBinding(HttpParameterDescriptor descriptor) : base(descriptor) { }

            public override Task ExecuteBindingAsync(ModelMetadataProvider metadataProvider, HttpActionContext actionContext, CancellationToken cancellationToken)
            {
                var valor = Activator.CreateInstance(Descriptor.ParameterType, actionContext.Request);
                SetValue(actionContext, valor);
                return Task.FromResult(0);
            }
        }
    }
}
