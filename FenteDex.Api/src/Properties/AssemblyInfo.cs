using System.Runtime.CompilerServices;
using System.Web;

// PreStart.Init grava a connection string do tenant no web.config antes do Application_Start.
[assembly: PreApplicationStartMethod(typeof(FenteDex.Api.PreStart), "Init")]
[assembly: InternalsVisibleTo("FenteDex.Tests")]
