/*
 * Exposes HTTP GET actions that build the blocks of the SPED ICMS and PIS/COFINS tax files, plus
 * one lookup of companies. Every action reads all its inputs from request headers, not from the
 * query string or body. Block actions build a fresh SpedRepositoryIcms or SpedRepositoryPisCofins
 * inside a using block, call one Lista method and return its result with status 200. ObtemEmpresas
 * instead sets properties on the inherited Repository and then queries it. Any exception in any
 * action becomes a 500 response carrying only the exception message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.Extensions;
using FenteDex.Repository.LivrosFiscais;
using FenteDex.EFLibrary.Infrastructure.Controller;

namespace FenteDex.Controllers.LivrosFiscais
{
    /// <summary>
    /// The generic base supplies the Repository instance typed as SpedRepositoryBase. Of all the
    /// actions here, only ObtemEmpresas uses it; the block actions create their own repositories
    /// per request.
    /// </summary>
    public class SpedController : ControllerCommom<SpedRepositoryBase>
    {
        /// <summary>
        /// Serves ICMS block 0 and takes the widest set of headers: the shared period context plus
        /// nine options, five of them the inventory settings that ListaIcmsBlocoH also reads.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaIcmsBloco0()
        {
            try
            {
                // Headers are parsed by the TryGetValue<T> extension into the type given, so the
                // company id arrives as a Guid, and each header is read on its own, in no required
                // order.
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                // Both period bounds pass through SwitchToFirstTimeOfDay and
                // SwitchToLastTimeOfDay. Every action applies the same two calls, so the blocks of
                // one file are built over identical ranges when the client sends the same date
                // headers.
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");
                // The finality code is read as an int and passed on unchanged; no range is checked
                // here.
                var CodigoFinalidade = Request.Headers.TryGetValue<int>("CodigoFinalidade");
                var IndicePerfil = Request.Headers.TryGetValue<string>("IndicePerfil");
                var IsInventario = Request.Headers.TryGetValue<bool>("IsInventario");
                var IsInventarioManual = Request.Headers.TryGetValue<bool>("IsInventarioManual");
                var MotivoInventario = Request.Headers.TryGetValue<int>("MotivoInventario");
                var TipoPeriodoInventario = Request.Headers.TryGetValue<int>("TipoPeriodoInventario");
                // Unlike DataInicial and DataFinal, the inventory date is passed on as parsed,
                // without the time-of-day calls.
                var DataInventario = Request.Headers.TryGetValue<DateTime>("DataInventario");
                var IsCartoes = Request.Headers.TryGetValue<bool>("IsCartoes");
                var IsExportarValoresNfSubstItens = Request.Headers.TryGetValue<bool>("IsExportarValoresNfSubstItens");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // The five-argument ICMS context (company, record, period, parameter) is fixed at
                // construction. The using block disposes the repository when the action returns
                // and also when ListaBloco0 throws, before the catch runs.
                using (var repository = new SpedRepositoryIcms(EmpresaId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    // The nine arguments are positional, and four are bools and three are ints.
                    // Swapping two of the same type, for example IsInventario and
                    // IsInventarioManual, would still compile and silently change the output, so
                    // the order must follow the ListaBloco0 parameter list.
                    var result = repository.ListaBloco0(CodigoFinalidade, IndicePerfil, IsInventario, IsInventarioManual, MotivoInventario, TipoPeriodoInventario, DataInventario, IsCartoes, IsExportarValoresNfSubstItens);
                    // The repository result goes into a 200 response as-is; this action does not
                    // filter or reshape it.
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                // Every failure (header parsing, repository construction, the Lista call or
                // disposal) ends here as a 500 whose body holds only ex.Message. A client cannot
                // tell bad input from a server fault by status code alone.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves ICMS block 1 from the shared period context plus two bool options.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaIcmsBloco1()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");
                var IsCartoes = Request.Headers.TryGetValue<bool>("IsCartoes");
                // Read after IsCartoes, but passed to ListaBloco1 first.
                var IsCombustiveis = Request.Headers.TryGetValue<bool>("IsCombustiveis");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                using (var repository = new SpedRepositoryIcms(EmpresaId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    // The call order is IsCombustiveis, then IsCartoes, the reverse of the reading
                    // order. Both are bools, so only this position decides which option each
                    // header drives.
                    var result = repository.ListaBloco1(IsCombustiveis, IsCartoes);
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves ICMS block B from the shared period context alone; ListaBlocoB takes no further
        /// arguments.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaIcmsBlocoB()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // Same construction as the other ICMS actions, so blocks requested with equal
                // headers share company, record, period and parameter.
                using (var repository = new SpedRepositoryIcms(EmpresaId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    var result = repository.ListaBlocoB();
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves ICMS block C and adds five bool headers that are passed straight to ListaBlocoC.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaIcmsBlocoC()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");
                var IsZerarIpiNfEmitida = Request.Headers.TryGetValue<bool>("IsZerarIpiNfEmitida");
                var IsZerarIpiNfRecebida = Request.Headers.TryGetValue<bool>("IsZerarIpiNfRecebida");
                var IsConverterCst = Request.Headers.TryGetValue<bool>("IsConverterCst");
                // Distinct from IsExportarValoresNfSubstItens read next: one name ends in Itens
                // and the other does not, and each drives its own argument.
                var IsExportarValoresNfSubst = Request.Headers.TryGetValue<bool>("IsExportarValoresNfSubst");
                // The same header name is read by ListaIcmsBloco0, so a client that sends one
                // value feeds both blocks the same setting.
                var IsExportarValoresNfSubstItens = Request.Headers.TryGetValue<bool>("IsExportarValoresNfSubstItens");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                using (var repository = new SpedRepositoryIcms(EmpresaId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    // All five arguments are bools, so their order alone ties each header to its
                    // parameter in ListaBlocoC; reordering would compile without error.
                    var result = repository.ListaBlocoC(IsZerarIpiNfEmitida, IsZerarIpiNfRecebida, IsConverterCst, IsExportarValoresNfSubst, IsExportarValoresNfSubstItens);
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves ICMS block D from the shared period context alone.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaIcmsBlocoD()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // A new repository is built for each request; no state carries over from a call
                // for another block.
                using (var repository = new SpedRepositoryIcms(EmpresaId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    var result = repository.ListaBlocoD();
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves ICMS block G from the shared period context alone.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaIcmsBlocoG()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // Disposal at the end of the using block happens after CreateResponse has wrapped
                // the result.
                using (var repository = new SpedRepositoryIcms(EmpresaId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    var result = repository.ListaBlocoG();
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves ICMS block H. It reads the same five inventory headers, under the same names, as
        /// ListaIcmsBloco0.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaIcmsBlocoH()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");
                // These five values reach ListaBlocoH in the same relative order as in the
                // ListaBloco0 call: flag, manual flag, reason, period type, date.
                var IsInventario = Request.Headers.TryGetValue<bool>("IsInventario");
                var IsInventarioManual = Request.Headers.TryGetValue<bool>("IsInventarioManual");
                var MotivoInventario = Request.Headers.TryGetValue<int>("MotivoInventario");
                var TipoPeriodoInventario = Request.Headers.TryGetValue<int>("TipoPeriodoInventario");
                // As in block 0, the inventory date is not passed through the time-of-day calls.
                var DataInventario = Request.Headers.TryGetValue<DateTime>("DataInventario");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                using (var repository = new SpedRepositoryIcms(EmpresaId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    // Two bools, then two ints, then a DateTime. Only the two same-type pairs can
                    // be swapped without a compile error.
                    var result = repository.ListaBlocoH(IsInventario, IsInventarioManual, MotivoInventario, TipoPeriodoInventario, DataInventario);
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves ICMS block K from the shared period context alone.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaIcmsBlocoK()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // Same five-argument ICMS context as every other ICMS action.
                using (var repository = new SpedRepositoryIcms(EmpresaId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    var result = repository.ListaBlocoK();
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves PIS/COFINS block 0. The PIS/COFINS actions add an EmpresaMatrizId header to the
        /// context the ICMS actions use.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaPisCofinsBloco0()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                // Parsed as a Guid like EmpresaId. Together they form the first two arguments of
                // the PIS/COFINS repository.
                var EmpresaMatrizId = Request.Headers.TryGetValue<Guid>("EmpresaMatrizId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");
                var CodigoFinalidade = Request.Headers.TryGetValue<int>("CodigoFinalidade");
                // The ReciboAnterior header is read as a string and forwarded unchanged with the
                // finality code.
                var ReciboAnterior = Request.Headers.TryGetValue<string>("ReciboAnterior");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // Six-argument constructor in which EmpresaId comes before EmpresaMatrizId. Both
                // are Guids, so swapping them would compile and still run, but against the wrong
                // company.
                using (var repository = new SpedRepositoryPisCofins(EmpresaId, EmpresaMatrizId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    // Unlike the ICMS block 0 call, this one takes only the finality code and the
                    // ReciboAnterior string.
                    var result = repository.ListaBloco0(CodigoFinalidade, ReciboAnterior);
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves PIS/COFINS block 1 from the six-value context alone.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaPisCofinsBloco1()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var EmpresaMatrizId = Request.Headers.TryGetValue<Guid>("EmpresaMatrizId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // Each PIS/COFINS action builds the same six-value context from the same headers,
                // so blocks of one file agree on companies and period.
                using (var repository = new SpedRepositoryPisCofins(EmpresaId, EmpresaMatrizId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    var result = repository.ListaBloco1();
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves PIS/COFINS block A from the six-value context alone.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaPisCofinsBlocoA()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var EmpresaMatrizId = Request.Headers.TryGetValue<Guid>("EmpresaMatrizId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // Disposed on leaving the using block, whether ListaBlocoA returns or throws.
                using (var repository = new SpedRepositoryPisCofins(EmpresaId, EmpresaMatrizId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    var result = repository.ListaBlocoA();
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves PIS/COFINS block C. Like block 0 it takes one extra header, the int TipoApuracao.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaPisCofinsBlocoC()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var EmpresaMatrizId = Request.Headers.TryGetValue<Guid>("EmpresaMatrizId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");
                // Passed to ListaBlocoC as parsed; its allowed values are not checked here.
                var TipoApuracao = Request.Headers.TryGetValue<int>("TipoApuracao");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                using (var repository = new SpedRepositoryPisCofins(EmpresaId, EmpresaMatrizId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    // The context comes from the constructor; the only per-call input is
                    // TipoApuracao.
                    var result = repository.ListaBlocoC(TipoApuracao);
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves PIS/COFINS block D from the six-value context alone.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaPisCofinsBlocoD()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var EmpresaMatrizId = Request.Headers.TryGetValue<Guid>("EmpresaMatrizId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // Constructed the same way as in the other PIS/COFINS actions; only the Lista
                // method differs.
                using (var repository = new SpedRepositoryPisCofins(EmpresaId, EmpresaMatrizId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    var result = repository.ListaBlocoD();
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves PIS/COFINS block F from the six-value context alone.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaPisCofinsBlocoF()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var EmpresaMatrizId = Request.Headers.TryGetValue<Guid>("EmpresaMatrizId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // A fresh repository per request, so concurrent calls for different blocks do not
                // share this instance.
                using (var repository = new SpedRepositoryPisCofins(EmpresaId, EmpresaMatrizId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    var result = repository.ListaBlocoF();
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpGet]
        public HttpResponseMessage ListaPisCofinsBlocoI()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var EmpresaMatrizId = Request.Headers.TryGetValue<Guid>("EmpresaMatrizId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // Same six-argument construction; the result of ListaBlocoI goes into the 200
                // response as-is.
                using (var repository = new SpedRepositoryPisCofins(EmpresaId, EmpresaMatrizId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    var result = repository.ListaBlocoI();
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves PIS/COFINS block P from the six-value context alone.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ListaPisCofinsBlocoP()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var EmpresaMatrizId = Request.Headers.TryGetValue<Guid>("EmpresaMatrizId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                // Same six-argument construction; disposal follows the same using-block rule as
                // the other blocks.
                using (var repository = new SpedRepositoryPisCofins(EmpresaId, EmpresaMatrizId, RegistroId, DataInicial, DataFinal, ParametroId))
                {
                    var result = repository.ListaBlocoP();
                    return Request.CreateResponse(HttpStatusCode.OK, result);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Looks up companies using the inherited Repository and not a new per-request repository.
        /// That makes it the only action here that changes state on an object it did not create.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage ObtemEmpresas()
        {
            try
            {
                var EmpresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                // The EmpresaCnpj header is read as a string and is the only argument GetEmpresas
                // receives directly.
                var EmpresaCnpj = Request.Headers.TryGetValue<string>("EmpresaCnpj");
                var EmpresaMatrizId = Request.Headers.TryGetValue<Guid>("EmpresaMatrizId");
                var DataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial").SwitchToFirstTimeOfDay();
                var DataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal").SwitchToLastTimeOfDay();
                var ParametroId = Request.Headers.TryGetValue<string>("ParametroId");
                var RegistroId = Request.Headers.TryGetValue<string>("RegistroId");

                #region Validações

                if (string.IsNullOrEmpty(EmpresaId.ToString()))
                    throw new Exception("É necessário a empresa ID!");

                #endregion

                #region Obtendo Empresas

                // GetEmpresas takes only the CNPJ, so company, period and parameter must be set on
                // the Repository properties first. Calling GetEmpresas before these four
                // assignments would run it with whatever values the instance held.
                Repository.propEmpresaId = EmpresaId;
                // Receives the same normalized start bound that the block actions pass to their
                // constructors.
                Repository.propDtInicial = DataInicial;
                Repository.propDtFinal = DataFinal;
                Repository.propParametroId = ParametroId;

                // This action does not dispose the Repository it queries, unlike the using blocks
                // above.
                var result = Repository.GetEmpresas(EmpresaCnpj);

                #endregion

                // As in the block actions, the result is returned with status 200 and not
                // reshaped.
                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the property assignments, becomes a 500
                // response with only its message.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
